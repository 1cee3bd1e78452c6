/*
 * Declares nested helper types for Coil and a lazily loaded, per-language message table. Language
 * builds one array slot per language ID. On the first request for a language it reads every
 * Message member's text from an embedded resource named after that ID and ISO code, then caches
 * it. GetMessage and GetDefaultLanguageID share the static AllLanguages array and the same lock
 * text, so either may create it first. The other types hold data: two material values, an
 * exception carrying a Message and error number, manifold dimensions converted to metres, and
 * air-side state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace Calterex.LordeRio
{
  public partial class Coil : Coil_Interface
  {

    #region TableIndexes

    /// <summary>
    /// Storage for database table id's
    /// using a class instead of a structure in order to pass table id's
    /// to procedures by reference, aka pure pointers
    /// </summary>
    private class TableIndexes
    {

      /// <summary>
      /// Friction factors for copper internally ribbed tubes
      /// excerpt from the corresponding table properties
      /// </summary>
      public Int32 tbl_FactorCircuitCopper;

      /// <summary>
      /// Friction factors for steel internally ribbed tubes
      /// excerpt from the corresponding table properties
      /// </summary>
      public Int32 tbl_FactorCircuitSteel;

      /// <summary>
      /// Tube geometry
      /// </summary>
      public Int32 tbl_Geometry;

      /// <summary>
      /// Fin geometry
      /// </summary>
      public Int32 tbl_FactorAirPressureDrop;

      /// <summary>
      /// Heat transfer factors for airside
      /// </summary>
      public Int32 tbl_FactorHeatTransfer;

      /// <summary>
      /// Airside pressure factors for heaters
      /// </summary>
      public Int32 tbl_FactorAirResistanceHeater;

      /// <summary>
      /// Airside pressure factors for coolers
      /// </summary>
      public Int32 tbl_FactorAirResistanceCooler;

      /// <summary>
      /// Airside pressure factors for condensers
      /// </summary>
      public Int32 tbl_FactorAirResistanceCond;

      /// <summary>
      /// Ethylene glycol table
      /// </summary>
      public Int32 tbl_EthyleneGlycol;

      /// <summary>
      /// Grooved tube specifications for condensers
      /// </summary>
      public Int32 tbl_TubeGroovedCond;

      /// <summary>
      /// Grooved tube specifications for evap
      /// </summary>
      public Int32 tbl_TubeGroovedEvap;

      /// <summary>
      /// Corrugation geometry 
      /// </summary>
      public Int32 tbl_Corrugation;

    }
    #endregion

    #region MaterialProperties

    /// <summary>
    /// Holds two values stored exactly as passed to the constructor, without conversion or checks;
    /// the fields stay public and writable afterwards.
    /// </summary>
    private class MaterialProperties
    {
      public double k;
      public double rho;

      public MaterialProperties(double k, double rho)
      {
        this.k = k;
        this.rho = rho;
      }
    }

    #endregion

  #region CalterexException

    /// <summary>
    /// Carries a Coil.Language.Message and an error number rather than text, so the words can be
    /// resolved later with Language.GetMessage in any defined language.
    /// </summary>
    [Serializable()]
    private class CalterexException : Exception
    {
      /// <summary>
      /// Set only through the constructors; the parameterless one leaves it 0.
      /// </summary>
      public int ErrorNumber { get; private set; }
      /// <summary>
      /// This property hides Exception.Message with an enum of the same name; code holding the
      /// object as an Exception reads the base text instead, which stays default because no
      /// constructor passes a message to base.
      /// </summary>
      public Coil.Language.Message Message { get; private set; }
      /// <summary>
      /// Publicly settable and left null by the first two constructors, so readers must allow for
      /// null.
      /// </summary>
      public List<string> MessageValues { get; set; }

      public CalterexException()
        : base()
      {
      }
      public CalterexException(Coil.Language.Message message, int ErrorNumber)
      {
        Message = message;
        this.ErrorNumber = ErrorNumber;
      }
      public CalterexException(Coil.Language.Message message, List<string> messageValues, int ErrorNumber)
      {
        Message = message;
        this.ErrorNumber = ErrorNumber;
        MessageValues = messageValues;
      }
      /// <summary>
      /// Serialization constructor, handing everything to the base Exception constructor.
      /// </summary>
      protected CalterexException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    #endregion

    #region Language

    /// <summary>
    /// Nothing is read until the first GetMessage or GetDefaultLanguageID call, and each language's
    /// resource is read only when that language is first requested.
    /// </summary>
    internal class Language
    {
      #region AllLanguages and languageinformation class

      /// <summary>
      /// Indexed directly by language ID, not list position; null until first use, then assigned
      /// once.
      /// </summary>
      private static LanguageInformation[] AllLanguages = null;

      /// <summary>
      /// Language-specific characteristics are stored in the class
      /// </summary>
      private class LanguageInformation
      {
        private string _name;
        private string _resourceFile;
        private int _ID;
        private bool _IsInitialized;
        /// <summary>
        /// Indexed by the integer value of each Message member; filled before IsInitialized is set.
        /// </summary>
        public string[] messages = null;           //this holds the error messages of the dll.

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Language (two-letter ISO language codes)</param>
        /// <param name="ID">Language ID</param>
        public LanguageInformation(string name, int ID)
        {
          this.name = name;
          this.ID = ID;
          // Starts false so the first GetMessage for this ID loads its messages.
          this.IsInitialized = false;
          // The resource name is built from the zero-padded ID and the ISO code; for example ID 2
          // with "tr" gives Calterex.LordeRio.Language.02.tr.Language. The embedded resource names
          // must match this pattern.
          this.resourceFile = "Calterex.LordeRio.Language." + ID.ToString("00") + "." + name + ".Language";
        }

        public string name
        {
          get { return _name; }
          set { _name = value; }
        }

        public string resourceFile
        {
          get { return _resourceFile; }
          set { _resourceFile = value; }
        }

        public int ID
        {
          get { return _ID; }
          set { _ID = value; }
        }

        public bool IsInitialized
        {
          get { return _IsInitialized; }
          set { _IsInitialized = value; }
        }

      }

      /// <summary>
      /// This function returns the initialized LanguageInformation array. ALL languages are stored in the returned array
      /// You have to define language names by following 2-letter ISO language codes 
      /// ISO Language Codes: http://en.wikipedia.org/wiki/ISO_639
      /// </summary>
      private static List<LanguageInformation> GetLanguageDefinitions()
      {
        //Define languages here.
        List<LanguageInformation> temp = new List<LanguageInformation>();
        // IDs must be positive and distinct: GetMessage treats 0 as the default language, and
        // entries are placed at their ID, so a repeated ID overwrites the earlier one; with 4 as
        // the largest ID the array has length 5 and slot 0 stays null.
        temp.Add(new LanguageInformation("en", 1));
        temp.Add(new LanguageInformation("tr", 2));
        temp.Add(new LanguageInformation("nl", 3));
        temp.Add(new LanguageInformation("de", 4));
        return temp;
      }

      /// <summary>
      /// Sizes the array MaxID + 1 so every ID is its own index; slots without a language stay
      /// null, which GetDefaultLanguageID skips.
      /// </summary>
      private static LanguageInformation[] GetAllLanguageInformation()
      {
        // Define and initialize languages in List<>
        List<LanguageInformation> temp = Coil.Language.GetLanguageDefinitions();

        // get max ID
        int MaxID = 0;
        for (int i = 0; i < temp.Count; i++)
        {
          if (MaxID < temp[i].ID) MaxID = temp[i].ID;
        }

        // put the language items according to their LanguageID properties
        LanguageInformation[] SortedLangInf = new LanguageInformation[MaxID + 1];
        for (int i = 0; i < temp.Count; i++)
        {
          SortedLangInf[temp[i].ID] = temp[i];
        }
        return SortedLangInf;
      }

      /// <summary>
      /// Places each member's text at its integer value; the enum has no explicit values, so these
      /// run from 0 to count − 1 and cover every slot. Lookup is by member name, so each resource
      /// needs a key for every member.
      /// </summary>
      private static string[] GetMessagesFromResource(string LanguageResource)
      {
        //return Language messages in order
        string[] temp = new string[Enum.GetValues(typeof(Message)).Length];

        //Resource manager from embedded resource.
        ResourceManager manager = new ResourceManager(LanguageResource, System.Reflection.Assembly.GetAssembly(typeof(Coil.Language)));

        foreach (Message s in Enum.GetValues(typeof(Message)))
        {
          try
          {
            temp[Convert.ToInt32(s)] = manager.GetString(s.ToString());
            // An empty text is thrown here so the catch below reports it the same way as a failed
            // lookup.
            if (temp[Convert.ToInt32(s)] == "") throw new Exception();
          }
          catch (Exception)
          {
            // Replaces any failure with a message naming the member, without the original
            // exception; one bad key aborts the whole language, IsInitialized stays false, and the
            // next call retries.
            throw new Exception("The error text of " + s.ToString() + " is not found in the language resource");
          }
        }
        return temp;
      }

      /// <summary>
      /// Returns the message in the language with the given LanguageID
      /// </summary>
      public static string GetMessage(Message message, int LanguageID)
      {
        int errnr;

        // Double-checked creation: the outer test skips locking once the array exists, the inner
        // one stops a thread that waited on the lock from rebuilding it. String literals are
        // interned, so GetDefaultLanguageID's lock on the same text uses the same monitor.
        if (AllLanguages == null)
        {
          lock ("LordeRioDLLLanguageReadAllResources")
          {
            if (AllLanguages == null)
              AllLanguages = Coil.Language.GetAllLanguageInformation();
          }
        }

        // 0 means the UI culture's language; other values index the array directly, so an ID above
        // 4 or below 0 throws IndexOutOfRangeException.
        if (LanguageID == 0) LanguageID = GetDefaultLanguageID();
        if (!AllLanguages[LanguageID].IsInitialized)
        {
          // One lock text serves every language, so two threads loading different languages run
          // one after the other.
          lock ("LordeRioDLLLanguageLoadSingleLanguage")
          {
            if (!AllLanguages[LanguageID].IsInitialized)
            {
              // Messages are stored before the flag is set; in the reverse order a thread passing
              // the outer check could index a null messages array.
              AllLanguages[LanguageID].messages = GetMessagesFromResource(AllLanguages[LanguageID].resourceFile);
              AllLanguages[LanguageID].IsInitialized = true;
            }
          }
        }

        // The member's integer value is the slot GetMessagesFromResource filled.
        errnr = Convert.ToInt32(message);
        return AllLanguages[LanguageID].messages[errnr];
      }

      public static int GetDefaultLanguageID()
      {
        int LanguageID = -1;

        if (AllLanguages == null)
        {
          lock ("LordeRioDLLLanguageReadAllResources")
          {
            if (AllLanguages == null)
              AllLanguages = Coil.Language.GetAllLanguageInformation();
          }
        }

        // Compares the UI culture's two-letter ISO code with each defined language, skipping null
        // slots; a de-DE UI culture gives "de" and ID 4, while fr-FR matches nothing and falls
        // back to ID 1.
        for (int i = 0; i < AllLanguages.Length; i++)
        {
          if ((AllLanguages[i] != null) &&
              (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == AllLanguages[i].name)
            )
          {
            LanguageID = AllLanguages[i].ID;
            break;
          }
        }
        if (LanguageID == -1) LanguageID = 1;
        return LanguageID;
      }

      #endregion

      /// <summary>
      /// Coil calculation and validation messages
      /// </summary>
      public enum Message
      {
        /// <summary>
        /// Member order fixes each integer value and thus its slot in every messages array, and
        /// member names are the resource keys, so any added or renamed member needs a matching key
        /// in each language resource that gets loaded.
        /// </summary>
        AirInletHigherThanFluidInlet,
        AirInletHigherThanFluidOutlet,
        AirInletLowerThanFluidInlet,
        AirInletLowerThanFluidOutlet,
        AirTempOutOfBoundForPartload,
        FluidInletHigherThanOutlet,
        FluidInletLowerThanOutlet,
        FluidInletOutOfRange,
        FluidInletShouldBeHigherThan_XX,
        FluidInletShouldBeLowerThan_XX,
        AirConditionsOutOfRange,
        K65onlyWith5_16,
        LordeRioDLLexpired,
        PartloadOnlyForHeaterCooler,
        SurfaceTempParamOutOfRange,
        FinThicknessNotFoundForDistance,
        FinThicknessNotFoundForMaterial,
        FinDistanceNotSupported_X,
        FluidNotSupported_X,
        GeometryNotSupported,
        GeometryNotSupportedForCondensers,
        GeometryNotSupportedForCoolers,
        GeometryNotSupportedForEvap,
        GeometryNotSupportedForHeaters,
        TubeThicknessNotSupportedForCondensers,
        TubeThicknessNotSupportedForEvap,

        ///NUMBER VALIDATION ERRORS

        InputDecimalError_XXX,
        InputInvalidValue_XXX,
        InputShouldBeHigherThan_XXXXX,
        InputShouldBeLowerThan_XXXXX,

        FanLossRatioNotZero,
        ManiFoldInDiameterNotSupported,
        ManifoldOutDiameterNotSupported,

        AirWetbulbHigherThanDrybulb,
        AirRelativeHumidityInvalid,

        RefpropFluidOutOfRange,
        RefpropFluidInternalError,
        RefpropInvalidFunctionCall,
        RefpropInvalidPhase_X,
        RefpropFluidNotCalculated,
        RefpropFluidNotCalculatedTwoPhase,
        RefpropFluidNotCalculated_X,
        RefpropFluidAtCritical_XX,
        AirPressureDropNotCalculated,
        CoolersFullCondensationOutRange,
        CoolersPartialCondensationOutRange,
        CoolersNoCondensationOutRange,
        CondensersOutRange,
        HeatersOutRange,
        CoolersMaxCapacityOutRange,
        CoolersFullyWetNoFlowOutRange,
        CoolersPartialWetNoFlowOutRange,
        ShuntCalculationOutRange,
        FanOutOfRange,
        EvaporatorDryNoShOutRange,
        EvaporatorDryShOutRange,
        EvaporatorWetNoShOutRange,
        EvaporatorWetShOutRange,
        AirsidePressureDropErrorAtDry,
        CondenserOutletInTwoPhase,

        SubcoolingTempTooLow,
        SuperHeatingTempTooHigh,

        CoilSurfaceAreaTooSmall,
        CoilSurfaceAreaTooLarge,
        CalculationNotConverged,

        ///VALIDATION ERRORS
        ValidationCoiType,
        ValidationModeShunt,
        ValidationModeFluidFlow,
        ValidationModeManifold,
        ValidationModeAtmosphericPressure,
        ValidationModePassOrCircuit,
        ValidationModeAirFlow,
        ValidationModeAirMoistureInlet,
        ValidationModeLoad,

        ValidationGeometryID,
        ValidationTubeMeterial,
        ValidationTubeThickness,
        ValidationFinMaterial,
        ValidationFinThickness,
        ValidationFinDistance,
        ValidationFinnedLength,
        ValidationNumberOfTubes,
        ValidationNumberOfRows,
        ValidationNumberOfCircuits,
        ValidationNumberOfPasses,

        ValidationManifoldSetCount,
        ValidationManifoldMaterial,
        ValidationInletManifoldDiameter,
        ValidationOutletManifoldDiameter,

        ValidationAtmosphericPressure,

        ValidationDensity,
        ValidationAltitude,

        ValidationAirVolumetricFlow,
        ValidationAirVelocity,
        ValidationAirMassFlow,

        ValidationAirOutletTemperature,
        ValidationAirInletTemperature,
        ValidationRelativeHumidity,
        ValidationWetbulbInletTemperature,
        ValidationModeCalculateAirPressureDropDry,

        ValidationNumberOfFans,
        ValidationFanFirstPolyFactorForPressure,
        ValidationFanSecondPolyFactorForPressure,
        ValidationFanThirdPolyFactorForPressure,
        ValidationFanFourthPolyFactorForPressure,
        ValidationFanMinimalVolumetricFlow,
        ValidationFanMaximalVolumetricFlow,
        ValidationPartloadAirOutletTemperature,

        ValidationFldID,
        ValidationMixtureRatio,
        ValidationFluidTemperatureAtInletSide,
        ValidationFluidTemperatureAtOutletSide,
        ValidationFluidVolumetricFlow,
        ValidationFluidMassFlow,
        ValidationCondensationTemperature,
        ValidationSuperHeatingTemperature,
        ValidationSubCoolingTemperature,

        ValidationAirOutletRelativeHumidity,

        ValidationManifoldConnectionPipeCount,

        ValidationEvaporatorSuperHeatAirInlet,
        ValidationCondenserSubCoolingAirInlet,

        ///WARNINGS

        WarningLaminarFlow,
        WarningTubeVelocity,
        WarningTubeLowerVelocity,
        WarningManifoldVelocity,
        WarningAirVelocity,
        WarningDropletEliminator,
        WarningAirVelocityCondensation,
        WarningRowPasses,
        WarningFinThickness,
        WarningFinDistance,
        WarningFanRange,
        WarningDistributorCircuits,
        WarningGeometryNotProduced_XX,

        WarningCorrugationBenefit,

        WarningSurfaceReserveOutsideOf5Percent,

        PasswordIncorrect,

        FluidPressureDropTooMuch,

        rr404A,
        ValidationTypeInteger,
        ValidationRange,
        ValidationRangeMax,
        ValidationListOfValues,
        AirPressureDropForFinDistance,
        InvalidIntepolationlowerLimit,
        InvalidIntepolationupperLimit,
        /// <summary>
        /// Last member; with implicit consecutive values, Enum.GetValues(typeof(Message)).Length
        /// equals its value plus one, the size GetMessagesFromResource allocates.
        /// </summary>
        error1,
      }
    }


    #endregion

    #region ManifoldData

    /// <summary>
    /// Dimensions are kept in metres and the setters are private, so values are fixed once the
    /// constructor has run.
    /// </summary>
    private class ManifoldData
    {
      #region Properties

      private double _OuterDiameter_m;
      /// <summary>
      /// Outer diameter
      /// </summary>
      public double OuterDiameter
      {
        get { return _OuterDiameter_m; }
        private set { _OuterDiameter_m = value; }
      }

      private double _Thickness_m;
      /// <summary>
      /// Thickness
      /// </summary>
      public double Thickness
      {
        get { return _Thickness_m; }
        private set { _Thickness_m = value; }
      }

      private double _InnerDiameter_m;
      /// <summary>
      /// Inner diameter
      /// </summary>
      public double InnerDiameter
      {
        get { return _InnerDiameter_m; }
        private set { _InnerDiameter_m = value; }
      }

      #endregion

      /// <summary>
      /// Takes millimetres and divides by 1000 before deriving the inner diameter, so all three
      /// share a unit: 22 mm and 1 mm give 0.022 m, 0.001 m and 0.020 m; a thickness of half the
      /// outer diameter or more gives zero or a negative inner diameter.
      /// </summary>
      public ManifoldData(double OuterDiameter, double Thickness)
      {
        this.OuterDiameter = OuterDiameter / 1000.0;   //convert mm -> meter
        this.Thickness = Thickness / 1000.0;           //convert mm -> meter
        this.InnerDiameter = this.OuterDiameter - 2.0 * this.Thickness;
      }
    }

    #endregion

    #region ManifoldPropertiesCache

    /// <summary>
    /// Four public fields and no logic; the values are whatever the code filling it assigns.
    /// </summary>
    private class ManifoldPropertiesCache
    {
      public double manifoldInletDiameter;
      public string geometryDiameter;
      public double circuitCoefficient;
      public int manifoldMaterialID;
    }

    #endregion

    #region Defs Namespace

    internal partial class defs
    {

      #region air

      [Serializable()]
      public partial class Air
      {
        #region properties

        /// <summary>
        /// Every property in Air is an unchecked get/set over its own backing field, so the class
        /// holds state and computes nothing; being Serializable, all these fields are included when
        /// an instance is serialized.
        /// </summary>
        private double _v;
        public double v//m/s
        {
          get { return _v; }
          set { _v = value; }
        }

        private int _ModeLoad;
        public int ModeLoad
        {
          get { return _ModeLoad; }
          set { _ModeLoad = value; }
        }

        private double _mf;
        public double mf
        {
          get { return _mf; }
          set { _mf = value; }
        }

        private double _dP;
        public double dP//airside pressure drop
        {
          get { return _dP; }
          set { _dP = value; }
        }

        private double _pressureDropReynoldsConstant;
        public double pressureDropReynoldsConstant
        {
          get { return _pressureDropReynoldsConstant; }
          set { _pressureDropReynoldsConstant = value; }
        }

        private double _pressureDropReynoldsPower;
        public double pressureDropReynoldsPower
        {
          get { return _pressureDropReynoldsPower; }
          set { _pressureDropReynoldsPower = value; }
        }

        private double _pressureDropWetPower;
        public double pressureDropWetPower
        {
          get { return _pressureDropWetPower; }
          set { _pressureDropWetPower = value; }
        }

        private double _LMTD;
        public double LMTD
        {
          get { return _LMTD; }
          set { _LMTD = value; }
        }

        /// <summary>
        /// Patmosphere and altitude are stored independently; nothing here keeps them consistent.
        /// </summary>
        private double _Patmosphere;
        public double Patmosphere
        {
          get { return _Patmosphere; }
          set { _Patmosphere = value; }
        }

        private double _altitude;
        public double altitude
        {
          get { return _altitude; }
          set { _altitude = value; }
        }

        /// <summary>
        /// The three resistance coefficients and resistanceCorrectionA sit side by side; this class
        /// does not choose among them.
        /// </summary>
        private double _resistanceDryCoefficient;
        public double resistanceDryCoefficient
        {
          get { return _resistanceDryCoefficient; }
          set { _resistanceDryCoefficient = value; }
        }

        private double _resistancePartialCoefficient;
        public double resistancePartialCoefficient
        {
          get { return _resistancePartialCoefficient; }
          set { _resistancePartialCoefficient = value; }
        }

        private double _resistanceFullyWetCoefficient;
        public double resistanceFullyWetCoefficient
        {
          get { return _resistanceFullyWetCoefficient; }
          set { _resistanceFullyWetCoefficient = value; }
        }

        private double _resistanceCorrectionA;
        public double resistanceCorrectionA
        {
          get { return _resistanceCorrectionA; }
          set { _resistanceCorrectionA = value; }
        }

        #endregion

      }

      #endregion

    }

    #endregion

  }
}
