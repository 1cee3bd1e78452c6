// Stand-in for PrineRix.Steam.SteamCalcDataIn and the enums it carries, input of the steam humidifier engine of
// another product (outside code, not in this repository). Holds the values 009's Diphusair methods set.
namespace PrineRix.Steam
{
    public enum DiphusairType { Boiler, Electric, HeatExchanger }

    public enum SteamConnectionType { Flanged }

    public enum SteamType { }

    public enum SteamGeneratorType { ElectrodeBasic }

    public enum DispersionType { AhuDuct }

    public enum HeatExchangerType { Asc, VxV }

    public enum HeatExchangerWaterType { Conductive }

    public enum LoadCalculationMode { OutputRelativeHumidity, LoadValue, OutputAbsoluteHumidity }

    public class SteamCalcDataIn
    {
        public string Model { get; set; }
        public int PadThickness { get; set; }
        public int TubeSpacing { get; set; }
        public double Altitude { get; set; }
        public double Airflow { get; set; }
        public double AvailableWidth { get; set; }
        public double AvailableHeight { get; set; }
        public double InletDryBulbTemp { get; set; }
        public double InletRelativeHumidity { get; set; }
        public double MaxAbsorptionDistance { get; set; }
        public LoadCalculationMode LoadCalculationMode { get; private set; }
        public double LoadCalculationValue { get; private set; }
        public DiphusairType DiphusairType { get; set; }
        public SteamConnectionType ValveConnectionType { get; set; }
        public string ValveActuatorSignal { get; set; }
        public SteamType SteamType { get; set; }
        public double SteamPressure { get; set; }
        public SteamGeneratorType SteamGeneratorType { get; set; }
        public int SteamHoseLength { get; set; }
        public DispersionType DispersionType { get; set; }
        public bool AutoSteamInletsSelection { get; set; }
        public int RequiredSteamInletsNumber { get; set; }
        public int RequiredSteamInletsDiameter { get; set; }
        public HeatExchangerType HeatExchangerType { get; set; }
        public HeatExchangerWaterType HeatExchangerWaterType { get; set; }
        public int AscWorkingTemp { get; set; }
        public int VxVworkingPressure { get; set; }

        public void SetLoadCalculationMode(LoadCalculationMode mode, double value)
        {
            LoadCalculationMode = mode;
            LoadCalculationValue = value;
        }

        /// <summary>The stand-in keeps its values as they are set; there is nothing more to save.</summary>
        public void SaveChanges()
        {
        }
    }
}
