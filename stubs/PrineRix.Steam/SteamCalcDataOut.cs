// Stand-in for PrineRix.Steam.SteamCalcDataOut and the parts it carries (options, valve kit, steam generator, heat
// exchangers), result of the steam humidifier engine of another product (outside code, not in this repository).
// Holds the values 009's Diphusair methods read.
namespace PrineRix.Steam
{
    public class SteamCalcDataOut
    {
        public int ErrorCode { get; set; }
        public string ErrorDescription { get; set; }
        public string ProductCode { get; set; }
        public double TotalPrice { get; set; }
        public double AbsorptionDistance { get; set; }
        public double Airflow { get; set; }
        public double AirPressureDrop { get; set; }
        public double AirVelocity { get; set; }
        public double LoadValueKgph { get; set; }
        public double LoadValueWithCondensatesKgph { get; set; }
        public DiphusairType DiphusairType { get; set; }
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
        public SteamCalcOptions Options { get; set; } = new SteamCalcOptions();

        // Boiler
        public double SteamPressure { get; set; }
        public SteamType SteamType { get; set; }
        public ValveKit ValveKit { get; set; }

        // Electric
        public SteamGeneratorType SteamGeneratorType { get; set; }
        public int SteamGeneratorQuantity { get; set; }
        public int SteamInletsNumber { get; set; }
        public int SteamInletsDiameter { get; set; }
        public int SteamHoseLength { get; set; }
        public double SteamHoseCondensateKgph { get; set; }
        public SteamGenerator SteamGenerator { get; set; }

        // Heat exchanger
        public HeatExchangerType HeatExchangerType { get; set; }
        public AscHeatExchanger AscHeatExchanger { get; set; }
        public VxVheatExchanger VxVheatExchanger { get; set; }

        public bool HasErrors()
        {
            return ErrorCode != 0;
        }

        public HeatExchangerBase GetHeatExchanger()
        {
            if (AscHeatExchanger != null) return AscHeatExchanger;
            return VxVheatExchanger;
        }
    }

    public class SteamCalcOption
    {
        public int Included { get; set; }
    }

    public class SteamCalcOptions
    {
        public SteamCalcOption Ts { get; } = new SteamCalcOption();
        public SteamCalcOption Fdt { get; } = new SteamCalcOption();
        public SteamCalcOption Hs { get; } = new SteamCalcOption();
        public SteamCalcOption Rs { get; } = new SteamCalcOption();
        public SteamCalcOption Hh { get; } = new SteamCalcOption();
        public SteamCalcOption As { get; } = new SteamCalcOption();
        public SteamCalcOption Fc { get; } = new SteamCalcOption();
        public SteamCalcOption Fcg { get; } = new SteamCalcOption();
        public SteamCalcOption Dhs { get; } = new SteamCalcOption();
        public SteamCalcOption Rhs { get; } = new SteamCalcOption();
        public SteamCalcOption Rhh { get; } = new SteamCalcOption();
        public SteamCalcOption Oceg { get; } = new SteamCalcOption();
        public SteamCalcOption Oche { get; } = new SteamCalcOption();
        public SteamCalcOption Rpcb { get; } = new SteamCalcOption();
        public SteamCalcOption Ovr { get; } = new SteamCalcOption();
        public SteamCalcOption Tc { get; } = new SteamCalcOption();
        public SteamCalcOption Tcg { get; } = new SteamCalcOption();
        public SteamCalcOption Huw { get; } = new SteamCalcOption();
        public SteamCalcOption Fsw { get; } = new SteamCalcOption();
    }

    public class ValveKit
    {
        public string Code { get; set; }

        public string GetValveKitCode()
        {
            return Code;
        }
    }

    public class SteamGenerator
    {
        public string TorvanixModel { get; set; }
        public double SteamOutput { get; set; }
        public string Voltage { get; set; }
        public double ElectricalPower { get; set; }
        public string CurrentConsumption { get; set; }
        public string Fuse { get; set; }
        public string SteamGeneratorFamily { get; set; }
        public string ControlVoltage { get; set; }
        public int NumberOfSteamCylinders { get; set; }
        public int NumberOfHeaters { get; set; }
        public string SteamHoseConnection { get; set; }
        public string CondensateHoseConnection { get; set; }
        public double EmptyWeight { get; set; }
        public double OperationalWeight { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public double Depth { get; set; }
        public string WaterSupply { get; set; }
        public string FanUnitWallMounted { get; set; }
    }

    public abstract class HeatExchangerBase
    {
        public string ProductCode { get; set; }

        public string GetProductCode()
        {
            return ProductCode;
        }
    }

    public class AscHeatExchanger : HeatExchangerBase
    {
        public int WorkingTemp { get; set; }
        public int QintLperMin { get; set; }
        public int MextKgPerH { get; set; }
        public int DpKpa { get; set; }
        public int Dt { get; set; }
    }

    public class VxVheatExchanger : HeatExchangerBase
    {
        public int SteamKgPerH { get; set; }
        public int WorkingPressureKpaG { get; set; }
    }
}
