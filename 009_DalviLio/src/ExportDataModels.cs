/*
 * Holds plain data objects for three variants, grouped as boiler, electrode and heat exchanger,
 * with one input class and one output class for each, plus a flat result class built from a
 * PrineRix.MediaPadEvaporative.DataOut. Each input class derives from an abstract input base. The
 * base's protected constructor sets the shared defaults first, and then the derived constructor
 * adds or overrides its own values. Each output class derives from an abstract output base that
 * starts in a no-error state and offers SetError and HasError. Apart from those defaults and the
 * error check, the classes have no behaviour, so callers set and read the properties directly.
 */
using System;
// ReSharper disable InconsistentNaming
namespace DalviLio
{
    #region Boiler

    /// <summary>
    /// SerializableAttribute is not inherited, so each concrete class carries it itself; a derived
    /// class without the attribute could not be binary-serialized even though its base is marked.
    /// </summary>
    [Serializable]
    public class DiphusairDataInBoiler : DiphusairDataInBase
    {
        public double SteamPressure { get; set; }
        /// <summary>
        /// The constructor never sets SteamType, so it stays null until a caller assigns it, unlike
        /// the three other properties this class adds.
        /// </summary>
        public string SteamType { get; set; }
        public string ValveConnectionType { get; set; }
        public string ValveActuatorSignal { get; set; }

        /// <summary>
        /// base() runs first and sets the shared defaults, such as Airflow 3000, InletDryBulbTemp
        /// 22, InletRelativeHumidity 30 and TargetRelativeHumidity 60. The assignments below run
        /// afterwards, so HumidifierModel, which the base leaves null, becomes "MT2" for this class
        /// only.
        /// </summary>
        public DiphusairDataInBoiler() : base()
        {
            HumidifierModel = "MT2";
            SteamPressure = 2;
            ValveConnectionType = "Flanged";
            // The default is one string that names two signal ranges, not two separate values, so
            // code reading it gets the whole text.
            ValveActuatorSignal = "0-10 Vdc, 4-20 mAdc";
        }
    }

    [Serializable]
    public class DiphusairDataOutBoiler : DiphusairDataOutBase
    {
        /// <summary>
        /// Nothing here is given a default, so ValveKitCode and SteamType start null and
        /// SteamPressure starts at 0 until a producer fills them.
        /// </summary>
        public string ValveKitCode { get; set; }
        public string SteamType { get; set; }
        public double SteamPressure { get; set; }
    }

    #endregion

    #region Electrode

    [Serializable]
    public class DiphusairDataInElectric : DiphusairDataInBase
    {
        public string SteamGeneratorType { get; set; }
        public int SteamHoseLength { get; set; }
        public string DispersionType { get; set; }
        public bool AutoSteamInletsSelection { get; set; }
        /// <summary>
        /// The constructor leaves RequiredSteamInletsNumber and RequiredSteamInletsDiameter at
        /// their int default of 0 and sets AutoSteamInletsSelection to true instead.
        /// </summary>
        public int RequiredSteamInletsNumber { get; set; }
        public int RequiredSteamInletsDiameter { get; set; }

        /// <summary>
        /// Runs after the base defaults. It sets the generator type, dispersion type and the
        /// automatic inlet selection flag. Because SteamHoseLength is an int, the default hose
        /// length of 2 and any later value are whole numbers.
        /// </summary>
        public DiphusairDataInElectric() : base()
        {
            SteamGeneratorType = "ElectrodeBasic";
            SteamHoseLength = 2;
            DispersionType = "AhuDuct";
            AutoSteamInletsSelection = true;
        }
    }

    /// <summary>
    /// Electrical values such as voltage, current consumption, fuse and control voltage are
    /// strings, while power, weights, sizes and steam output are doubles. The string values carry
    /// whatever text the producer writes and must be parsed before any arithmetic.
    /// </summary>
    [Serializable]
    public class DiphusairDataOutElectric : DiphusairDataOutBase
    {
        public string SteamGeneratorType { get; set; }
        public int SteamGeneratorQuantity { get; set; }
        public string SteamGeneratorModel { get; set; }
        public double SteamGeneratorSteamOutput { get; set; }
        public string SteamGeneratorVoltage { get; set; }
        public double SteamGeneratorElectricalPower { get; set; }
        public string SteamGeneratorCurrentConsumption { get; set; }
        public string SteamGeneratorFuse { get; set; }
        public string SteamGeneratorFamily { get; set; }
        public string SteamGeneratorControlVoltage { get; set; }
        public int SteamGeneratorNumberOfSteamCylinders { get; set; }
        public int SteamGeneratorNumberOfHeaters { get; set; }
        public string SteamGeneratorSteamHoseConnection { get; set; }
        public string SteamGeneratorCondensateHoseConnection { get; set; }
        public double SteamGeneratorEmptyWeight { get; set; }
        public double SteamGeneratorOperationalWeight { get; set; }
        public double SteamGeneratorHeight { get; set; }
        public double SteamGeneratorWidth { get; set; }
        public double SteamGeneratorDepth { get; set; }
        public string SteamGeneratorWaterSupply { get; set; }
        public string SteamGeneratorFanUnitWallMounted { get; set; }
        /// <summary>
        /// These inlet and hose results match the inlet and hose inputs of DiphusairDataInElectric
        /// by name, which HmsMapProperties relies on when it copies between the two.
        /// </summary>
        public int SteamInletsNumber { get; set; }
        public int SteamInletsDiameter { get; set; }
        public int SteamHoseLength { get; set; }
        public double SteamHoseCondensateKgph { get; set; }
    }

    #endregion

    #region Heat exchanger

    [Serializable]
    public class DiphusairDataInHeatExchanger : DiphusairDataInBase
    {
        public string HeatExchangerType { get; set; }
        public string HeatExchangerWaterType { get; set; }
        public int AscWorkingTemp { get; set; }
        public int VxVworkingPressure { get; set; }

        /// <summary>
        /// Runs after the base defaults and sets the type to "Asc" and the water type to
        /// "Conductive". AscWorkingTemp and VxVworkingPressure are ints, so 125 and 50 and any
        /// later values are whole numbers.
        /// </summary>
        public DiphusairDataInHeatExchanger() : base()
        {
            HeatExchangerType = "Asc";
            HeatExchangerWaterType = "Conductive";
            AscWorkingTemp = 125;
            VxVworkingPressure = 50;
        }
    }

    /// <summary>
    /// Every result this class adds is either a string or an int, so none of the numeric results
    /// here can hold a fractional value.
    /// </summary>
    [Serializable]
    public class DiphusairDataOutHeatExchanger : DiphusairDataOutBase
    {
        public string HeatExchangerType { get; set; }
        public string HeatExchangerWaterType { get; set; }
        public string HeatExchangerProductCode { get; set; }
        public int AscWorkingTemp { get; set; }
        public int AscQintLperMin { get; set; }
        public int AscMextKgPerH { get; set; }
        public int AscDpKpa { get; set; }
        public int AscDt { get; set; }
        public int VxVworkingPressureKpaG { get; set; }
        public int VxVsteamKgPerH { get; set; }
    }

    #endregion

    #region Diphusair base

    /// <summary>
    /// The class is abstract, so it is only used through the three input classes above, which
    /// inherit the air, target, space and option inputs declared here.
    /// </summary>
    [Serializable]
    public abstract class DiphusairDataInBase
    {
        public double Altitude { get; set; }
        public double Airflow { get; set; }
        public double InletDryBulbTemp { get; set; }
        public double InletRelativeHumidity { get; set; }
        /// <summary>
        /// The constructor sets UseInletAbsoluteHumidity to false and leaves InletAbsoluteHumidity
        /// at 0. Only InletRelativeHumidity gets a non-zero inlet humidity default (30).
        /// </summary>
        public double InletAbsoluteHumidity { get; set; }
        public bool UseInletAbsoluteHumidity { get; set; }
        public bool CompensateForDispersionLosses { get; set; }
        public double TargetLoadValue { get; set; }
        public double TargetRelativeHumidity { get; set; }
        public double TargetAbsoluteHumidity { get; set; }
        /// <summary>
        /// The mode is free text, so a misspelled value is not caught at compile time. Of the three
        /// target values only TargetRelativeHumidity is defaulted (60); TargetLoadValue and
        /// TargetAbsoluteHumidity start at 0.
        /// </summary>
        public string LoadCalculationMode { get; set; }
        public string HumidifierModel { get; set; }
        public int TubeSpacing { get; set; }
        public double AvailableWidth { get; set; }
        public double AvailableHeight { get; set; }
        public double MaxAbsorptionDistance { get; set; }
        /// <summary>
        /// The constructor does not set any Option* value, so each starts at 0. The same names
        /// appear on DiphusairDataOutBase, so a name-based copy carries them across.
        /// </summary>
        public int OptionTs { get; set; }
        public int OptionFdt { get; set; }
        public int OptionHs { get; set; }
        public int OptionRs { get; set; }
        public int OptionHh { get; set; }
        public int OptionAs { get; set; }
        public int OptionFc { get; set; }
        public int OptionFcg { get; set; }
        public int OptionDhs { get; set; }
        public int OptionRhs { get; set; }
        public int OptionRhh { get; set; }
        public int OptionOceg { get; set; }
        public int OptionOche { get; set; }
        public int OptionRpcb { get; set; }
        public int OptionOvr { get; set; }
        public int OptionTc { get; set; }
        public int OptionTcg { get; set; }
        public int OptionHuw { get; set; }
        public int OptionFsw { get; set; }
        public int OptionAs1 { get; set; }

        /// <summary>
        /// Protected, so only derived constructors call it, and they always call it before their
        /// own assignments. Any default a derived class also sets therefore wins over the value set
        /// here.
        /// </summary>
        protected DiphusairDataInBase()
        {
            Altitude = 0;
            Airflow = 3000;
            InletDryBulbTemp = 22;
            InletRelativeHumidity = 30;
            UseInletAbsoluteHumidity = false;
            CompensateForDispersionLosses = false;
            LoadCalculationMode = "OutputRelativeHumidity";
            TargetRelativeHumidity = 60;
            AvailableWidth = 700;
            AvailableHeight = 700;
            MaxAbsorptionDistance = 2000;
            // Set to -1 rather than left at the int default, so an untouched TubeSpacing is -1 and
            // cannot be mistaken for an explicit 0.
            TubeSpacing = -1;
        }
    }

    /// <summary>
    /// The class is abstract and holds the results shared by the three output classes, together
    /// with an error code and description that callers check through HasError.
    /// </summary>
    [Serializable]
    public abstract class DiphusairDataOutBase
    {
        public int ErrorCode { get; set; }
        public string ErrorDescription { get; set; }
        public string ProductCode { get; set; }
        public double AbsorptionDistance { get; set; }
        /// <summary>
        /// Several results here (Airflow, AvailableWidth, AvailableHeight, Altitude,
        /// InletDryBulbTemp, InletRelativeHumidity, InletAbsoluteHumidity,
        /// CompensateForDispersionLosses) share names with the input base, so a name-based copy
        /// from an input object fills them.
        /// </summary>
        public double Airflow { get; set; }
        public double AirPressureDrop { get; set; }
        public double AirVelocity { get; set; }
        public double LoadValueKgph { get; set; }
        public double LoadValueWithCondensatesKgph { get; set; }
        public string DiphusairType { get; set; }
        public double AvailableWidth { get; set; }
        public double AvailableHeight { get; set; }
        public double TemperatureIncrease { get; set; }
        public double Altitude { get; set; }
        public double InletDryBulbTemp { get; set; }
        public double InletWetBulbTemp { get; set; }
        public double InletRelativeHumidity { get; set; }
        public double InletAbsoluteHumidity { get; set; }
        public double OutletRelativeHumidity { get; set; }
        public double OutletAbsoluteHumidity { get; set; }
        public double OutletDryBulbTemp { get; set; }
        public double OutletWetBulbTemp { get; set; }
        public bool CompensateForDispersionLosses { get; set; }
        public string FilterCode { get; set; }
        public double DimA1 { get; set; }
        public double DimA2 { get; set; }
        public double DimB1 { get; set; }
        public double DimB2 { get; set; }
        public double DimB3 { get; set; }
        public double DimB4 { get; set; }
        public int OptionTs { get; set; }
        public int OptionFdt { get; set; }
        public int OptionHs { get; set; }
        public int OptionRs { get; set; }
        public int OptionHh { get; set; }
        public int OptionAs { get; set; }
        public int OptionFc { get; set; }
        public int OptionFcg { get; set; }
        public int OptionDhs { get; set; }
        public int OptionRhs { get; set; }
        public int OptionRhh { get; set; }
        public int OptionOceg { get; set; }
        public int OptionOche { get; set; }
        public int OptionRpcb { get; set; }
        public int OptionOvr { get; set; }
        public int OptionTc { get; set; }
        public int OptionTcg { get; set; }
        public int OptionHuw { get; set; }
        public int OptionFsw { get; set; }
        public int OptionAs1 { get; set; }
        public double TotalPrice { get; set; }

        /// <summary>
        /// A new result starts without an error. The description is "-" rather than null, so
        /// reading it before any error gives a non-null string.
        /// </summary>
        protected DiphusairDataOutBase()
        {
            ErrorCode = 0;
            ErrorDescription = "-";
        }

        /// <summary>
        /// Overwrites both values on every call, so only the latest error is kept. Calling
        /// SetError(0, "text") stores the text but clears the error state.
        /// </summary>
        public void SetError(int errorCode, string errorDescription)
        {
            ErrorCode = errorCode;
            ErrorDescription = errorDescription;
        }

        /// <summary>
        /// Only ErrorCode is checked, so the description has no effect. After SetError(0, "failed")
        /// this returns false, and after SetError(5, "-") it returns true.
        /// </summary>
        public bool HasError()
        {
            return ErrorCode != 0;
        }
    }

    #endregion

    #region DataOutV2

    /// <summary>
    /// A flat result object filled by copying from PrineRix.MediaPadEvaporative.DataOut. Unlike the
    /// classes above, it has no [Serializable] attribute and no base class.
    /// </summary>
    public class DataOutV2
    {
        public string Guid { get; set; }
        public int ErrorCode { get; set; }
        public string ProductCode { get; set; }
        public string Model { get; set; }
        public int PadThickness { get; set; }
        public double ExternalWidth { get; set; }
        public double ExternalHeight { get; set; }
        public double ExternalLength { get; set; }
        public double AvailableWidth { get; set; }
        public double AvailableHeight { get; set; }
        public bool UseAlwaysDropletEliminator { get; set; }
        public double Altitude { get; set; }
        public double DropletEliminatorPressureDrop { get; set; }
        public double PanelPressureDrop { get; set; }
        public bool IsDropletEliminatorRequired { get; set; }
        public bool IncludeDropletEliminator { get; set; }
        public double TotalPressureDrop { get; set; }
        public double AirFlow { get; set; }
        public double EfficiencySat { get; set; }
        public double EffectiveSurface { get; set; }
        public double FaceVelocity { get; set; }
        public double InDryBulbTemp { get; set; }
        public double InWetBulbTemp { get; set; }
        public double InRelativeHumidity { get; set; }
        public double InAbsoluteHumidity { get; set; }
        public double OutWetBulbTemp { get; set; }
        public double OutDryBulbTemp { get; set; }
        public double OutAbsoluteHumidity { get; set; }
        public double OutRelativeHumidity { get; set; }
        public double EvaporatedWater { get; set; }
        public double EvaporatedWaterInLitresPerMin { get; set; }
        public double BleedOffWaterInLitresPerMin { get; set; }
        public double MaxCoolingTempDecrease { get; set; }
        public double InletAirDensity { get; set; }
        public double OutletAirDensity { get; set; }
        public int N300 { get; set; }
        public int N400 { get; set; }
        public int N500 { get; set; }
        public int N600 { get; set; }
        public double Irrigation300 { get; set; }
        public double Irrigation400 { get; set; }
        public double Irrigation500 { get; set; }
        public double Irrigation600 { get; set; }
        public double TotalIrrigation { get; set; }
        public int NumberOfCassettes { get; set; }
        public double WeightDry { get; set; }
        public double WeightWet { get; set; }
        public double TotalWaterConsumption { get; set; }
        public string WaterInletConnectionSize { get; set; }
        public string WaterOutletConnectionSize { get; set; }
        public double PumpConsumption { get; set; }
        public string PumpConnection { get; set; }
        public string InletWaterConnectionSideCode { get; set; }
        public string OutletWaterConnectionSideCode { get; set; }
        public double CassettesHeight { get; set; }
        public int Ac001 { get; set; }
        public int Ac002 { get; set; }
        public int Ac003 { get; set; }
        public int Ac004 { get; set; }
        public int Ac005 { get; set; }
        public int Ac006 { get; set; }
        public int Ac007 { get; set; }
        public int Ac008 { get; set; }
        public int Ac009 { get; set; }
        public int Ac010 { get; set; }
        public int Ac011 { get; set; }
        public int Ac012 { get; set; }
        public int Ac013 { get; set; }
        public int Ac014 { get; set; }
        public int Ac015 { get; set; }
        public int Ac016 { get; set; }
        public int Ac017 { get; set; }
        public int Ac018 { get; set; }
        public int Ac019 { get; set; }
        public int Ac020 { get; set; }
        public int Ac021 { get; set; }
        public int Ac022 { get; set; }
        public int Ac023 { get; set; }
        public int Ac030 { get; set; }
        public int Ac031 { get; set; }
        public int Ac032 { get; set; }
        public int Ac033 { get; set; }
        public int Ac034 { get; set; }
        public int Ac035 { get; set; }
        public double Hef2PriceList { get; set; }
        public double Hef2OptionsPriceList { get; set; }
        public double TotalPriceList { get; set; }
        public bool IsVDI { get; set; }

        /// <summary>
        /// Declaring the copying constructor removes the implicit parameterless one. This empty
        /// constructor keeps new DataOutV2() valid, which also lets the type meet new() constraints
        /// such as the one on HmsMapProperties.
        /// </summary>
        public DataOutV2() { }
        
        /// <summary>
        /// Copies each property from the same-named member of sourceDataOut. A null argument throws
        /// NullReferenceException at the first read. Strings are copied as references to the same
        /// instances.
        /// </summary>
        public DataOutV2(PrineRix.MediaPadEvaporative.DataOut sourceDataOut)
        {
            Guid = sourceDataOut.Guid;
            ErrorCode = sourceDataOut.ErrorCode;
            ProductCode = sourceDataOut.ProductCode;
            Model = sourceDataOut.Model;
            PadThickness = sourceDataOut.PadThickness;
            ExternalWidth = sourceDataOut.ExternalWidth;
            ExternalHeight = sourceDataOut.ExternalHeight;
            ExternalLength = sourceDataOut.ExternalLength;
            AvailableWidth = sourceDataOut.AvailableWidth;
            AvailableHeight = sourceDataOut.AvailableHeight;
            UseAlwaysDropletEliminator = sourceDataOut.UseAlwaysDropletEliminator;
            Altitude = sourceDataOut.Altitude;
            DropletEliminatorPressureDrop = sourceDataOut.DropletEliminatorPressureDrop;
            PanelPressureDrop = sourceDataOut.PanelPressureDrop;
            IsDropletEliminatorRequired = sourceDataOut.IsDropletEliminatorRequired;
            IncludeDropletEliminator = sourceDataOut.IncludeDropletEliminator;
            TotalPressureDrop = sourceDataOut.TotalPressureDrop;
            AirFlow = sourceDataOut.AirFlow;
            EfficiencySat = sourceDataOut.EfficiencySat;
            EffectiveSurface = sourceDataOut.EffectiveSurface;
            FaceVelocity = sourceDataOut.FaceVelocity;
            InDryBulbTemp = sourceDataOut.InDryBulbTemp;
            InWetBulbTemp = sourceDataOut.InWetBulbTemp;
            InRelativeHumidity = sourceDataOut.InRelativeHumidity;
            InAbsoluteHumidity = sourceDataOut.InAbsoluteHumidity;
            OutWetBulbTemp = sourceDataOut.OutWetBulbTemp;
            OutDryBulbTemp = sourceDataOut.OutDryBulbTemp;
            OutAbsoluteHumidity = sourceDataOut.OutAbsoluteHumidity;
            OutRelativeHumidity = sourceDataOut.OutRelativeHumidity;
            EvaporatedWater = sourceDataOut.EvaporatedWater;
            EvaporatedWaterInLitresPerMin = sourceDataOut.EvaporatedWaterInLitresPerMin;
            BleedOffWaterInLitresPerMin = sourceDataOut.BleedOffWaterInLitresPerMin;
            MaxCoolingTempDecrease = sourceDataOut.MaxCoolingTempDecrease;
            InletAirDensity = sourceDataOut.InletAirDensity;
            OutletAirDensity = sourceDataOut.OutletAirDensity;
            N300 = sourceDataOut.N300;
            N400 = sourceDataOut.N400;
            N500 = sourceDataOut.N500;
            N600 = sourceDataOut.N600;
            Irrigation300 = sourceDataOut.Irrigation300;
            Irrigation400 = sourceDataOut.Irrigation400;
            Irrigation500 = sourceDataOut.Irrigation500;
            Irrigation600 = sourceDataOut.Irrigation600;
            TotalIrrigation = sourceDataOut.TotalIrrigation;
            NumberOfCassettes = sourceDataOut.NumberOfCassettes;
            WeightDry = sourceDataOut.WeightDry;
            WeightWet = sourceDataOut.WeightWet;
            TotalWaterConsumption = sourceDataOut.TotalWaterConsumption;
            WaterInletConnectionSize = sourceDataOut.WaterInletConnectionSize;
            WaterOutletConnectionSize = sourceDataOut.WaterOutletConnectionSize;
            PumpConsumption = sourceDataOut.PumpConsumption;
            PumpConnection = sourceDataOut.PumpConnection;
            InletWaterConnectionSideCode = sourceDataOut.InletWaterConnectionSideCode;
            OutletWaterConnectionSideCode = sourceDataOut.OutletWaterConnectionSideCode;
            CassettesHeight = sourceDataOut.CassettesHeight;
            Ac001 = sourceDataOut.Ac001;
            Ac002 = sourceDataOut.Ac002;
            Ac003 = sourceDataOut.Ac003;
            Ac004 = sourceDataOut.Ac004;
            Ac005 = sourceDataOut.Ac005;
            Ac006 = sourceDataOut.Ac006;
            Ac007 = sourceDataOut.Ac007;
            Ac008 = sourceDataOut.Ac008;
            Ac009 = sourceDataOut.Ac009;
            Ac010 = sourceDataOut.Ac010;
            Ac011 = sourceDataOut.Ac011;
            Ac012 = sourceDataOut.Ac012;
            Ac013 = sourceDataOut.Ac013;
            Ac014 = sourceDataOut.Ac014;
            Ac015 = sourceDataOut.Ac015;
            Ac016 = sourceDataOut.Ac016;
            Ac017 = sourceDataOut.Ac017;
            Ac018 = sourceDataOut.Ac018;
            Ac019 = sourceDataOut.Ac019;
            Ac020 = sourceDataOut.Ac020;
            Ac021 = sourceDataOut.Ac021;
            Ac022 = sourceDataOut.Ac022;
            Ac023 = sourceDataOut.Ac023;
            Ac030 = sourceDataOut.Ac030;
            Ac031 = sourceDataOut.Ac031;
            Ac032 = sourceDataOut.Ac032;
            Ac033 = sourceDataOut.Ac033;
            Ac034 = sourceDataOut.Ac034;
            Ac035 = sourceDataOut.Ac035;
            Hef2PriceList = sourceDataOut.Hef2PriceList;
            Hef2OptionsPriceList = sourceDataOut.Hef2OptionsPriceList;
            TotalPriceList = sourceDataOut.TotalPriceList;
            // IsVDI is the result of calling IsVdi() on the source once, during construction. Like
            // every other property here, it is a snapshot: later changes to the source are not
            // reflected.
            IsVDI = sourceDataOut.IsVdi();
        }
    }
    #endregion
}
