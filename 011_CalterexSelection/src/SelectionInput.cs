/*
 * Holds every input for one selection run as plain settable values: air-side conditions, fluid
 * data, installed options, filter switches, result limits and a few extra flags. Each property
 * reads and writes its own private field directly, with no checks, so whether a Mode value agrees
 * with the values stored beside it depends on the code that fills and reads the object. Two
 * constructors fill it. The parameterless one opens twelve of the limit bounds to infinity. The
 * one taking a CoilInputNEW does the same and also copies a subset of load, air and fluid values
 * from that object. Copy returns a field-by-field duplicate that can be changed without touching
 * the source.
 */
namespace Calterex.Selection
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class SelectionInput
    {
        #region Private variables
        /// <summary>
        /// Backing fields for the properties below. Within this class each one is read and written
        /// only through its matching property. None has an initializer, so any field that no
        /// constructor or caller sets starts at 0, false or null.
        /// </summary>
        private int _CoilTypeID;
        private int _CoilTypeForce;
        private double _AirReferenceTemperature;
        private double _AirReferenceHumidity;
        private double _AirReferenceTemperatureWetBulb;
        private double _AirHumidityInlet;
        private double _AirHumidityOutlet;
        private double _AirMassFlowInlet;
        private double _AirTemperatureInlet;
        private double _AirTemperatureOutlet;
        private double _AirTemperatureWetbulbInlet;
        private double _AirVelocity;
        private double _AirVolumetricFlowInlet;
        private double _AirAltitude;
        private double _AirDensityInlet;
        private double _AirAtmosphericPressure;

        /// <summary>
        /// Exposed under the Option region rather than with the other air values. Neither
        /// constructor sets it, so it stays 0 until a caller assigns it.
        /// </summary>
        private double _AirFoulingFactor;

        /// <summary>
        /// Mode fields are plain ints, and this class accepts any value for them. Nothing here ties
        /// a mode to the values stored next to it.
        /// </summary>
        private int _ModeAirFlow;
        private int _ModeAirMoistureInlet;
        private int _ModeAirReferenceMassFlow;
        private int _ModeAtmosphericPressure;
        private int _ModeCalculateAirPressureDropDry;
        private int _ModeLoad;
        /// <summary>
        /// Only some Fld fields are copied by the coil-input constructor: FldID, FldMixtureRatio,
        /// the inlet and outlet temperatures and the volumetric flow. Mass flow, fouling,
        /// evaporation, condensation, superheating and subcooling stay 0 after it.
        /// </summary>
        private int _FldID;
        private double _FldMassFlow;
        private double _FldMixtureRatio;
        private double _FldTemperatureInlet;
        private double _FldTemperatureOutlet;
        private double _FldTemperatureEvaporation;
        private double _FldTemperatureCondensation;
        private double _FldTemperatureSuperHeating;
        private double _FldTemperatureSubCooling;


        private double _FldVolumetricFlowInlet;
        private double _FldFoulingFactor;
        private int _ModeFluidFlow;
        /// <summary>
        /// Options mostly come as an installed flag with a material ID and sizes. The flags are
        /// ints, not bools, and each size is stored on its own whatever the flag holds.
        /// </summary>
        private int _OptionDrainPanInstalled;
        private int _OptionMiddleDrainPanInstalled;
        private int _OptionInsulationPanInstalled;
        private int _OptionDrainPanMaterialID;
        private int _OptionMiddleDrainPanMaterialID;
        private double _OptionDrainPanThickness;
        private double _OptionMiddleDrainPanThickness;
        private int _OptionInsulationPanMaterialID;
        private double _OptionInsulationPanThickness;
        private int _OptionTurbulatorType;
        private int _OptionFanHousingInstalled;
        private double _OptionFanHousingThickness;
        private int _OptionFanHousingMaterialID;
        private int _OptionFanHousingCount;
        /// <summary>
        /// These two fields and their properties start with a lower-case letter, unlike their
        /// neighbours. The property names keep that spelling, so callers must use them exactly as
        /// written.
        /// </summary>
        private int _optionPTBInstalled;
        private int _optionTurbulator;
        private int _OptionFanInstalled;
        private double _OptionFanDiameter;
        /// <summary>
        /// The only bool field in the class; every other on/off style value here is an int.
        /// </summary>
        private bool _IsStandartFan;
        private int _OptionFanCount;
        private int _OptionFanRowCount;
        private int _OptionFanCountPerRow;
        private int _OptionFanID;
        private int _optionFanRingInstalled;
        /// <summary>
        /// One of the four string fields. With no initializer it is null until set, so any reader
        /// of it has to allow for null.
        /// </summary>
        private string _optionFanRingType;
        private double _TRValue;
        private int _OptionDefrostHeaterInstalled;
        private int _OptionDefrostHeaterID;
        private int _OptionDefrostHeaterCount;
        private int _OptionManifoldProtectionMaterialID;
        private int _OptionManifoldProtectionInstalled;
        private double _OptionManifoldProtectionThickness;
        private double _OptionManifoldProtectionHeight;
        private double _OptionManifoldProtectionWidth;
        private int _OptionCurveProtectionPlateInstalled;
        private int _OptionCurveProtectionPlateMaterialID;
        private double _OptionCurveProtectionPlateThickness;
        private double _OptionCurveProtectionPlateWidth;
        private double _OptionCurveProtectionPlateHeight;
        private int _OptionSideCoverInstalled;
        private int _OptionSideCoverMaterialID;
        private double _OptionSideCoverThickness;
        private int _OptionByPassCount;
        private int _OptionSpecificLigamentCount;
        private int _OptionAxisDistance;
        private double _ConnectionLength;
        private int _OptionDriftEliminatorInstalled;
        /// <summary>
        /// ErrorShowDialog, ErrorThrowException and LanguageID are stored like every other setting.
        /// Nothing in this class shows a dialog or throws because of their values.
        /// </summary>
        private int _ErrorShowDialog;
        private int _ErrorThrowException;
        private int _LanguageID;

        /// <summary>
        /// Filter switches for the selection run. They are stored as ints and never range-checked
        /// here.
        /// </summary>
        private int _ModeFilterOnLaminarFlow;
        private int _ModeFilterOnDryAirSidePressureDrop;
        private int _ModeFilterOnSpecialManifoldVelocity;
        private int _ModeFilterOnTRMaxPerProduct;
        private int _ModeSelectCoilWithDecimalPass;
        private int _ResultSortType;
        private int _ResultCountMaximum;
        /// <summary>
        /// Limits come as Min/Max pairs, and nothing here checks that Min is at most Max. A caller
        /// can store an empty range such as Min 10 with Max 5, and it is kept as given.
        /// </summary>
        private double _LimitCapacityMin;
        private double _LimitCapacityMax;
        private double _LimitAirOutletTemperatureMin;
        private double _LimitAirOutletTemperatureMax;
        private double _LimitFluidPressureDropMin;
        private double _LimitFluidPressureDropMax;
        private double _LimitFluidVelocityMin;
        private double _LimitFluidVelocityMax;
        private double _LimitFluidManifoldVelocityMin;
        private double _LimitFluidManifoldVelocityMax;
        private double _LimitAirPressureDropMin;
        private double _LimitAirPressureDropMax;
        private double _LimitAirvelocityMin;
        private double _LimitAirvelocityMax;
        private double _LimitTRMin;
        private double _LimitTRMax;
        /// <summary>
        /// This pair is declared Max first, the reverse of the other pairs. Field order has no
        /// effect on the properties or on Copy.
        /// </summary>
        private double _LimitSurfaceReserveMax;
        private double _LimitSurfaceReserveMin;
        /// <summary>
        /// A mode switch placed among the limits. It is stored separately from the _K Min/Max pair
        /// that follows it.
        /// </summary>
        private int _ModeFilterOnFluidPressurDrop_K;
        private double _LimitFluidPressureDrop_K_Min;
        private double _LimitFluidPressureDrop_K_Max;

        private double _LimitRelHumMin;
        private double _LimitRelHumMax;

        /// <summary>
        /// CustomStringInput and ConfigurationFileIndex are carried unchanged. Neither constructor
        /// sets them, so they start as null and 0.
        /// </summary>
        private string _CustomStringInput;
        private int _ConfigurationFileIndex;
        /// <summary>
        /// Fields from here to _IsHide back the ADDITIONAL region. Of these, only _IsHide is set by
        /// the coil-input constructor.
        /// </summary>
        private int _IsLB;
        private int _IsManifoldCoverPlate;
        private int _IsBendCoverPlate;
        private double _ManifoldConnectionLength;
        private string _FldName;
        private int _OrderCount;
        private int _FrameMaterialID;
        private int _CoverInstalled;
        private int _CoverMaterialID;
        private int _OptionDrainPlugInstalled;
        private int _OptionAirVentsInstalled;
        private int _IsHide;
        #endregion

        #region Constructor
        /// <summary>
        /// Builds an input whose numbers are 0, bool false and strings null, apart from twelve
        /// limit bounds opened to infinity below.
        /// </summary>
        public SelectionInput()
        {
            // Max set to PositiveInfinity and Min to NegativeInfinity put every finite value
            // inside the bound. For a capacity of 12.5, NegativeInfinity <= 12.5 and 12.5 <=
            // PositiveInfinity both hold. Limits not listed here keep the default 0. These include
            // LimitAirPressureDropMin, LimitFluidPressureDropMin and the TR, surface reserve, _K
            // and relative humidity pairs.
            this.LimitAirOutletTemperatureMax = double.PositiveInfinity;
            this.LimitAirOutletTemperatureMin = double.NegativeInfinity;
            this.LimitAirPressureDropMax = double.PositiveInfinity;
            this.LimitAirvelocityMax = double.PositiveInfinity;
            this.LimitAirvelocityMin = double.NegativeInfinity;
            this.LimitCapacityMax = double.PositiveInfinity;
            this.LimitCapacityMin = double.NegativeInfinity;
            this.LimitFluidManifoldVelocityMax = double.PositiveInfinity;
            this.LimitFluidManifoldVelocityMin = double.NegativeInfinity;
            this.LimitFluidPressureDropMax = double.PositiveInfinity;
            this.LimitFluidVelocityMax = double.PositiveInfinity;
            this.LimitFluidVelocityMin = double.NegativeInfinity;

        }
        /// <summary>
        /// Builds an input by copying selected members of a CoilInputNEW one at a time. Options,
        /// filter switches, result settings, reference air values and most fluid details are not
        /// copied and keep their defaults. The limits get the same open bounds as in the
        /// parameterless constructor.
        /// </summary>
        public SelectionInput(Selleno.LordeRio.CoilInputNEW coilInput)
        {
            //GENERAL
            this.CoilTypeID = coilInput.CoilType;
            // The source names the coil type CoilType, while this class stores it as CoilTypeID;
            // every other copied member keeps the same name on both sides. CoilTypeForce is not
            // copied and stays 0.
            this.ModeLoad = coilInput.ModeLoad;

            // Pressure, altitude and inlet density are all copied regardless of
            // ModeAtmosphericPressure. This constructor never inspects the mode, so the values are
            // kept exactly as they are in the source.
            this.ModeAtmosphericPressure = coilInput.ModeAtmosphericPressure;
            this.AirAtmosphericPressure = coilInput.AirAtmosphericPressure;
            this.AirAltitude = coilInput.AirAltitude;
            this.AirDensityInlet = coilInput.AirDensityInlet;

            // Volumetric flow, velocity and mass flow are all copied along with ModeAirFlow. As
            // with pressure, the mode is not read here, so none of the three is dropped or
            // recomputed.
            this.ModeAirFlow = coilInput.ModeAirFlow;
            this.AirVolumetricFlowInlet = coilInput.AirVolumetricFlowInlet;
            this.AirVelocity = coilInput.AirVelocity;
            this.AirMassFlowInlet = coilInput.AirMassFlowInlet;

            // Only the inlet air temperature is copied. AirTemperatureOutlet, AirHumidityOutlet
            // and the reference temperature, humidity and wet-bulb values stay 0.
            this.AirTemperatureInlet = coilInput.AirTemperatureInlet;

            // Humidity and wet-bulb temperature are both copied next to ModeAirMoistureInlet,
            // again without the mode being checked.
            this.ModeAirMoistureInlet = coilInput.ModeAirMoistureInlet;
            this.AirHumidityInlet = coilInput.AirHumidityInlet;
            this.AirTemperatureWetbulbInlet = coilInput.AirTemperatureWetbulbInlet;


            // Only the fluid ID is taken; FldName is not copied and stays null.
            this.FldID = coilInput.FldID;

            #region LIMITS
            // The same twelve open bounds as the parameterless constructor. This constructor does
            // not call that one, so a change to the defaults there must be repeated here, or the
            // two ways of building an input will start with different limits.
            this.LimitAirOutletTemperatureMax = double.PositiveInfinity;
            this.LimitAirOutletTemperatureMin = double.NegativeInfinity;
            this.LimitAirPressureDropMax = double.PositiveInfinity;
            this.LimitAirvelocityMax = double.PositiveInfinity;
            this.LimitAirvelocityMin = double.NegativeInfinity;
            this.LimitCapacityMax = double.PositiveInfinity;
            this.LimitCapacityMin = double.NegativeInfinity;
            this.LimitFluidManifoldVelocityMax = double.PositiveInfinity;
            this.LimitFluidManifoldVelocityMin = double.NegativeInfinity;
            this.LimitFluidPressureDropMax = double.PositiveInfinity;
            this.LimitFluidVelocityMax = double.PositiveInfinity;
            this.LimitFluidVelocityMin = double.NegativeInfinity;
            #endregion

            // Assigned outside the FLUID region, but it could sit anywhere in the constructor.
            // Each line is a separate property assignment that reads none of the others, so their
            // order does not change the result.
            this.FldMixtureRatio = coilInput.FldMixtureRatio;

            #region FLUID
            this.FldTemperatureInlet = coilInput.FldTemperatureInlet;

            // ModeFluidFlow is copied along with FldVolumetricFlowInlet only. FldMassFlow is not
            // copied, so it stays 0 whatever value the mode holds.
            this.ModeFluidFlow = coilInput.ModeFluidFlow;
            this.FldVolumetricFlowInlet = coilInput.FldVolumetricFlowInlet;
            this.FldTemperatureOutlet = coilInput.FldTemperatureOutlet;
            // IsHide belongs to the ADDITIONAL group but is copied here. It is the only value from
            // that group that this constructor sets.
            this.IsHide = coilInput.IsHide;

            #endregion


        }
        #endregion

        #region GENERAL
        /// <summary>
        /// Each property below reads and writes its backing field directly, with no validation,
        /// conversion or change notice. A value that is set is returned unchanged, including NaN,
        /// infinities and negative counts.
        /// </summary>
        public int CoilTypeID { get { return _CoilTypeID; } set { _CoilTypeID = value; } }
        public int CoilTypeForce { get { return _CoilTypeForce; } set { _CoilTypeForce = value; } }
        public double AirReferenceTemperature { get { return _AirReferenceTemperature; } set { _AirReferenceTemperature = value; } }
        public double AirReferenceHumidity { get { return _AirReferenceHumidity; } set { _AirReferenceHumidity = value; } }
        public double AirReferenceTemperatureWetBulb { get { return _AirReferenceTemperatureWetBulb; } set { _AirReferenceTemperatureWetBulb = value; } }
        public double AirHumidityInlet { get { return _AirHumidityInlet; } set { _AirHumidityInlet = value; } }
        public double AirHumidityOutlet { get { return _AirHumidityOutlet; } set { _AirHumidityOutlet = value; } }
        public double AirMassFlowInlet { get { return _AirMassFlowInlet; } set { _AirMassFlowInlet = value; } }
        public double AirTemperatureInlet { get { return _AirTemperatureInlet; } set { _AirTemperatureInlet = value; } }
        public double AirTemperatureOutlet { get { return _AirTemperatureOutlet; } set { _AirTemperatureOutlet = value; } }
        public double AirTemperatureWetbulbInlet { get { return _AirTemperatureWetbulbInlet; } set { _AirTemperatureWetbulbInlet = value; } }
        public double AirVelocity { get { return _AirVelocity; } set { _AirVelocity = value; } }
        public double AirVolumetricFlowInlet { get { return _AirVolumetricFlowInlet; } set { _AirVolumetricFlowInlet = value; } }
        public double AirAltitude { get { return _AirAltitude; } set { _AirAltitude = value; } }
        public double AirDensityInlet { get { return _AirDensityInlet; } set { _AirDensityInlet = value; } }
        public double AirAtmosphericPressure { get { return _AirAtmosphericPressure; } set { _AirAtmosphericPressure = value; } }

        #region Option
        /// <summary>
        /// The Option region runs from here to LanguageID and is nested inside GENERAL. Regions
        /// only group the code and have no effect at run time.
        /// </summary>
        public double AirFoulingFactor { get { return _AirFoulingFactor; } set { _AirFoulingFactor = value; } }

        public int ModeAirFlow { get { return _ModeAirFlow; } set { _ModeAirFlow = value; } }
        public int ModeAirMoistureInlet { get { return _ModeAirMoistureInlet; } set { _ModeAirMoistureInlet = value; } }
        public int ModeAirReferenceMassFlow { get { return _ModeAirReferenceMassFlow; } set { _ModeAirReferenceMassFlow = value; } }
        public int ModeAtmosphericPressure { get { return _ModeAtmosphericPressure; } set { _ModeAtmosphericPressure = value; } }
        public int ModeCalculateAirPressureDropDry { get { return _ModeCalculateAirPressureDropDry; } set { _ModeCalculateAirPressureDropDry = value; } }
        public int ModeLoad { get { return _ModeLoad; } set { _ModeLoad = value; } }
        public int FldID { get { return _FldID; } set { _FldID = value; } }
        public double FldMassFlow { get { return _FldMassFlow; } set { _FldMassFlow = value; } }
        public double FldMixtureRatio { get { return _FldMixtureRatio; } set { _FldMixtureRatio = value; } }
        public double FldTemperatureInlet { get { return _FldTemperatureInlet; } set { _FldTemperatureInlet = value; } }
        public double FldTemperatureOutlet { get { return _FldTemperatureOutlet; } set { _FldTemperatureOutlet = value; } }
        public double FldTemperatureEvaporation { get { return _FldTemperatureEvaporation; } set { _FldTemperatureEvaporation = value; } }
        public double FldTemperatureCondensation { get { return _FldTemperatureCondensation; } set { _FldTemperatureCondensation = value; } }
        public double FldTemperatureSuperHeating { get { return _FldTemperatureSuperHeating; } set { _FldTemperatureSuperHeating = value; } }
        public double FldTemperatureSubCooling { get { return _FldTemperatureSubCooling; } set { _FldTemperatureSubCooling = value; } }

        public double FldVolumetricFlowInlet { get { return _FldVolumetricFlowInlet; } set { _FldVolumetricFlowInlet = value; } }
        public double FldFoulingFactor { get { return _FldFoulingFactor; } set { _FldFoulingFactor = value; } }
        public int ModeFluidFlow { get { return _ModeFluidFlow; } set { _ModeFluidFlow = value; } }
        /// <summary>
        /// Installed flags are ints, and the class does not link them to the matching material,
        /// thickness or count. Those keep whatever was last assigned, whether or not the flag is
        /// set.
        /// </summary>
        public int OptionDrainPanInstalled { get { return _OptionDrainPanInstalled; } set { _OptionDrainPanInstalled = value; } }
        public int OptionMiddleDrainPanInstalled { get { return _OptionMiddleDrainPanInstalled; } set { _OptionMiddleDrainPanInstalled = value; } }
        public int OptionInsulationPanInstalled { get { return _OptionInsulationPanInstalled; } set { _OptionInsulationPanInstalled = value; } }
        public int OptionDrainPanMaterialID { get { return _OptionDrainPanMaterialID; } set { _OptionDrainPanMaterialID = value; } }
        public int OptionMiddleDrainPanMaterialID { get { return _OptionMiddleDrainPanMaterialID; } set { _OptionMiddleDrainPanMaterialID = value; } }
        public double OptionDrainPanThickness { get { return _OptionDrainPanThickness; } set { _OptionDrainPanThickness = value; } }
        public double OptionMiddleDrainPanThickness { get { return _OptionMiddleDrainPanThickness; } set { _OptionMiddleDrainPanThickness = value; } }
        public int OptionInsulationPanMaterialID { get { return _OptionInsulationPanMaterialID; } set { _OptionInsulationPanMaterialID = value; } }
        public double OptionInsulationPanThickness { get { return _OptionInsulationPanThickness; } set { _OptionInsulationPanThickness = value; } }
        public int OptionTurbulatorType { get { return _OptionTurbulatorType; } set { _OptionTurbulatorType = value; } }
        public int OptionFanHousingInstalled { get { return _OptionFanHousingInstalled; } set { _OptionFanHousingInstalled = value; } }
        public double OptionFanHousingThickness { get { return _OptionFanHousingThickness; } set { _OptionFanHousingThickness = value; } }
        public int OptionFanHousingMaterialID { get { return _OptionFanHousingMaterialID; } set { _OptionFanHousingMaterialID = value; } }
        public int OptionFanHousingCount { get { return _OptionFanHousingCount; } set { _OptionFanHousingCount = value; } }
        public int optionPTBInstalled { get { return _optionPTBInstalled; } set { _optionPTBInstalled = value; } }
        public int optionTurbulator { get { return _optionTurbulator; } set { _optionTurbulator = value; } }
        public int OptionFanInstalled { get { return _OptionFanInstalled; } set { _OptionFanInstalled = value; } }
        /// <summary>
        /// OptionFanDiameter is a double, while the fan counts are ints. Nothing here relates
        /// OptionFanCount to OptionFanRowCount times OptionFanCountPerRow, so the three values can
        /// disagree, for example a count of 5 with 2 rows of 2.
        /// </summary>
        public double OptionFanDiameter { get { return _OptionFanDiameter; } set { _OptionFanDiameter = value; } }
        public bool IsStandartFan { get { return _IsStandartFan; } set { _IsStandartFan = value; } }
        public int OptionFanCount { get { return _OptionFanCount; } set { _OptionFanCount = value; } }
        public int OptionFanRowCount { get { return _OptionFanRowCount; } set { _OptionFanRowCount = value; } }
        public int OptionFanCountPerRow { get { return _OptionFanCountPerRow; } set { _OptionFanCountPerRow = value; } }
        public int OptionFanID { get { return _OptionFanID; } set { _OptionFanID = value; } }
        public int optionFanRingInstalled { get { return _optionFanRingInstalled; } set { _optionFanRingInstalled = value; } }
        /// <summary>
        /// The only string among the option properties; it is null until assigned.
        /// </summary>
        public string optionFanRingType { get { return _optionFanRingType; } set { _optionFanRingType = value; } }
        public double TRValue { get { return _TRValue; } set { _TRValue = value; } }
        public int OptionDefrostHeaterInstalled { get { return _OptionDefrostHeaterInstalled; } set { _OptionDefrostHeaterInstalled = value; } }
        public int OptionDefrostHeaterID { get { return _OptionDefrostHeaterID; } set { _OptionDefrostHeaterID = value; } }
        public int OptionDefrostHeaterCount { get { return _OptionDefrostHeaterCount; } set { _OptionDefrostHeaterCount = value; } }
        public int OptionManifoldProtectionMaterialID { get { return _OptionManifoldProtectionMaterialID; } set { _OptionManifoldProtectionMaterialID = value; } }
        public int OptionManifoldProtectionInstalled { get { return _OptionManifoldProtectionInstalled; } set { _OptionManifoldProtectionInstalled = value; } }
        public double OptionManifoldProtectionThickness { get { return _OptionManifoldProtectionThickness; } set { _OptionManifoldProtectionThickness = value; } }
        public double OptionManifoldProtectionHeight { get { return _OptionManifoldProtectionHeight; } set { _OptionManifoldProtectionHeight = value; } }
        public double OptionManifoldProtectionWidth { get { return _OptionManifoldProtectionWidth; } set { _OptionManifoldProtectionWidth = value; } }
        public int OptionCurveProtectionPlateInstalled { get { return _OptionCurveProtectionPlateInstalled; } set { _OptionCurveProtectionPlateInstalled = value; } }
        public int OptionCurveProtectionPlateMaterialID { get { return _OptionCurveProtectionPlateMaterialID; } set { _OptionCurveProtectionPlateMaterialID = value; } }
        public double OptionCurveProtectionPlateThickness { get { return _OptionCurveProtectionPlateThickness; } set { _OptionCurveProtectionPlateThickness = value; } }
        public double OptionCurveProtectionPlateWidth { get { return _OptionCurveProtectionPlateWidth; } set { _OptionCurveProtectionPlateWidth = value; } }
        public double OptionCurveProtectionPlateHeight { get { return _OptionCurveProtectionPlateHeight; } set { _OptionCurveProtectionPlateHeight = value; } }
        public int OptionSideCoverInstalled { get { return _OptionSideCoverInstalled; } set { _OptionSideCoverInstalled = value; } }
        public int OptionSideCoverMaterialID { get { return _OptionSideCoverMaterialID; } set { _OptionSideCoverMaterialID = value; } }
        public double OptionSideCoverThickness { get { return _OptionSideCoverThickness; } set { _OptionSideCoverThickness = value; } }
        public int OptionByPassCount { get { return _OptionByPassCount; } set { _OptionByPassCount = value; } }
        public int OptionSpecificLigamentCount { get { return _OptionSpecificLigamentCount; } set { _OptionSpecificLigamentCount = value; } }
        public int OptionAxisDistance { get { return _OptionAxisDistance; } set { _OptionAxisDistance = value; } }
        public double ConnectionLength { get { return _ConnectionLength; } set { _ConnectionLength = value; } }
        public int OptionDriftEliminatorInstalled { get { return _OptionDriftEliminatorInstalled; } set { _OptionDriftEliminatorInstalled = value; } }
        /// <summary>
        /// Stored like any other int. No code in this class reads these values.
        /// </summary>
        public int ErrorShowDialog { get { return _ErrorShowDialog; } set { _ErrorShowDialog = value; } }
        public int ErrorThrowException { get { return _ErrorThrowException; } set { _ErrorThrowException = value; } }
        public int LanguageID { get { return _LanguageID; } set { _LanguageID = value; } }
        #endregion
        #endregion

        #region SELECTION

        // Filter value
        public int ModeFilterOnLaminarFlow { get { return _ModeFilterOnLaminarFlow; } set { _ModeFilterOnLaminarFlow = value; } }
        /// <summary>
        /// Filter switches and the sort and count settings are ints with no range check. A
        /// ResultCountMaximum of 0 or below is stored as given.
        /// </summary>
        public int ModeFilterOnDryAirSidePressureDrop { get { return _ModeFilterOnDryAirSidePressureDrop; } set { _ModeFilterOnDryAirSidePressureDrop = value; } }
        public int ModeFilterOnSpecialManifoldVelocity { get { return _ModeFilterOnSpecialManifoldVelocity; } set { _ModeFilterOnSpecialManifoldVelocity = value; } }
        public int ModeFilterOnTRMaxPerProduct { get { return _ModeFilterOnTRMaxPerProduct; } set { _ModeFilterOnTRMaxPerProduct = value; } }
        public int ModeSelectCoilWithDecimalPass { get { return _ModeSelectCoilWithDecimalPass; } set { _ModeSelectCoilWithDecimalPass = value; } }
        public int ResultSortType { get { return _ResultSortType; } set { _ResultSortType = value; } }
        public int ResultCountMaximum { get { return _ResultCountMaximum; } set { _ResultCountMaximum = value; } }

        #region Limit
        /// <summary>
        /// A limit that no constructor opened reads as 0, not as an open bound, until a caller sets
        /// it. The constructors list which limits start at an infinity.
        /// </summary>
        public double LimitCapacityMin { get { return _LimitCapacityMin; } set { _LimitCapacityMin = value; } }
        public double LimitCapacityMax { get { return _LimitCapacityMax; } set { _LimitCapacityMax = value; } }
        public double LimitAirOutletTemperatureMin { get { return _LimitAirOutletTemperatureMin; } set { _LimitAirOutletTemperatureMin = value; } }
        public double LimitAirOutletTemperatureMax { get { return _LimitAirOutletTemperatureMax; } set { _LimitAirOutletTemperatureMax = value; } }
        public double LimitFluidPressureDropMin { get { return _LimitFluidPressureDropMin; } set { _LimitFluidPressureDropMin = value; } }
        public double LimitFluidPressureDropMax { get { return _LimitFluidPressureDropMax; } set { _LimitFluidPressureDropMax = value; } }
        public double LimitFluidVelocityMin { get { return _LimitFluidVelocityMin; } set { _LimitFluidVelocityMin = value; } }
        public double LimitFluidVelocityMax { get { return _LimitFluidVelocityMax; } set { _LimitFluidVelocityMax = value; } }
        public double LimitFluidManifoldVelocityMin { get { return _LimitFluidManifoldVelocityMin; } set { _LimitFluidManifoldVelocityMin = value; } }
        public double LimitFluidManifoldVelocityMax { get { return _LimitFluidManifoldVelocityMax; } set { _LimitFluidManifoldVelocityMax = value; } }
        public double LimitAirPressureDropMin { get { return _LimitAirPressureDropMin; } set { _LimitAirPressureDropMin = value; } }
        public double LimitAirPressureDropMax { get { return _LimitAirPressureDropMax; } set { _LimitAirPressureDropMax = value; } }
        public double LimitAirvelocityMin { get { return _LimitAirvelocityMin; } set { _LimitAirvelocityMin = value; } }
        public double LimitAirvelocityMax { get { return _LimitAirvelocityMax; } set { _LimitAirvelocityMax = value; } }
        public double LimitTRMin { get { return _LimitTRMin; } set { _LimitTRMin = value; } }
        public double LimitTRMax { get { return _LimitTRMax; } set { _LimitTRMax = value; } }
        public double LimitSurfaceReserveMax { get { return _LimitSurfaceReserveMax; } set { _LimitSurfaceReserveMax = value; } }
        public double LimitSurfaceReserveMin { get { return _LimitSurfaceReserveMin; } set { _LimitSurfaceReserveMin = value; } }
        /// <summary>
        /// A mode switch sitting among the limits. It is stored separately from the _K Min/Max pair
        /// below it.
        /// </summary>
        public int ModeFilterOnFluidPressurDrop_K { get { return _ModeFilterOnFluidPressurDrop_K; } set { _ModeFilterOnFluidPressurDrop_K = value; } }
        public double LimitFluidPressureDrop_K_Min { get { return _LimitFluidPressureDrop_K_Min; } set { _LimitFluidPressureDrop_K_Min = value; } }
        public double LimitFluidPressureDrop_K_Max { get { return _LimitFluidPressureDrop_K_Max; } set { _LimitFluidPressureDrop_K_Max = value; } }


        /// <summary>
        /// Neither constructor sets these, so both read 0 until assigned.
        /// </summary>
        public double LimitRelHumMin { get { return _LimitRelHumMin; } set { _LimitRelHumMin = value; } }
        public double LimitRelHumMax { get { return _LimitRelHumMax; } set { _LimitRelHumMax = value; } }

        #endregion

        // Other
        public string CustomStringInput { get { return _CustomStringInput; } set { _CustomStringInput = value; } }
        public int ConfigurationFileIndex { get { return _ConfigurationFileIndex; } set { _ConfigurationFileIndex = value; } }
        /// <summary>
        /// Returns a shallow, field-by-field copy made with MemberwiseClone, without running either
        /// constructor. Every field is an int, double, bool or string, and strings cannot be
        /// changed in place. So setting a property on the copy leaves the source unchanged, and the
        /// reverse also holds. A field of a mutable reference type added later would be shared by
        /// both objects.
        /// </summary>
        public SelectionInput Copy()
        {
            // The cast holds because MemberwiseClone returns an object of the same runtime type as
            // this instance.
            return (SelectionInput)this.MemberwiseClone();
        }
        #endregion

        #region ADDITIONAL
        /// <summary>
        /// ADDITIONAL settings are stored like the rest. IsLB, the cover-plate flags and
        /// CoverInstalled are ints, not bools.
        /// </summary>
        public int IsLB { get { return _IsLB; } set { _IsLB = value; } }
        public int IsManifoldCoverPlate { get { return _IsManifoldCoverPlate; } set { _IsManifoldCoverPlate = value; } }
        public int IsBendCoverPlate { get { return _IsBendCoverPlate; } set { _IsBendCoverPlate = value; } }
        public double ManifoldConnectionLength { get { return _ManifoldConnectionLength; } set { _ManifoldConnectionLength = value; } }
        /// <summary>
        /// A string like optionFanRingType, null until assigned. This class never fills it from
        /// FldID.
        /// </summary>
        public string FldName { get { return _FldName; } set { _FldName = value; } }
        public int OrderCount { get { return _OrderCount; } set { _OrderCount = value; } }
        public int FrameMaterialID { get { return _FrameMaterialID; } set { _FrameMaterialID = value; } }
        public int CoverInstalled { get { return _CoverInstalled; } set { _CoverInstalled = value; } }
        public int CoverMaterialID { get { return _CoverMaterialID; } set { _CoverMaterialID = value; } }
        public int OptionDrainPlugInstalled { get { return _OptionDrainPlugInstalled; } set { _OptionDrainPlugInstalled = value; } }
        public int OptionAirVentsInstalled { get { return _OptionAirVentsInstalled; } set { _OptionAirVentsInstalled = value; } }
        /// <summary>
        /// The one ADDITIONAL value that the coil-input constructor fills; it is 0 after the
        /// parameterless one.
        /// </summary>
        public int IsHide { get { return _IsHide; } set { _IsHide = value; } }
        #endregion

    }
}
