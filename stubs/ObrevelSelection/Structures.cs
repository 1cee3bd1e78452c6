// Stand-in for the outside selection library ObrevelSelection (fans, coils and heat-recovery units; not in this
// repository and not served by any registry): the managed structures that 018's Module1 copies to and from its
// native callers, with exactly the fields Module1 reads and writes.
namespace ObrevelSelection
{
    public enum ExchangerType { None, Counterflow, Rotary }

    public struct DB_INFO { public string Guid; public string Timestamp; }

    public struct FAN_INPUT { public string ItemNumber; public int ItemVersion; public double Airflow; public double AirPressure; }

    public struct FAN_OUTPUT
    {
        public double NominalVoltage, NominalPower, NominalCurrent, NominalRPM, NominalMaxAirflow, NominalSoundPressureLevel;
        public string InsulationClass, EnclosureClass;
        public double NominalWeight, WorkAirflow, WorkStaticPressure, WorkTotalPressure, WorkPower, WorkCurrent, WorkRPM;
        public double WorkEfficiency, WorkVoltage, WorkSFP, WorkSoundInlet, WorkSoundOutlet, WorkSoundSurrounding;
        public string InnerErrorMessage;
    }

    public struct HRU_INPUT
    {
        public string ItemNumber;
        public int ItemVersion, SoundWeightingFilter, CoilFluidType;
        public double AirflowSupply, AirflowExtract, AirPressureSupply, AirPressureExtract, ExternalPressure;
        public double AirTemperatureSummerFresh, AirTemperatureSummerExtract, AirTemperatureWinterFresh, AirTemperatureWinterExtract;
        public double AirRelativeHumiditySummerFresh, AirRelativeHumiditySummerExtract, AirRelativeHumidityWinterFresh, AirRelativeHumidityWinterExtract;
        public double CoilMaximumFluidPressureDrop, CoilMixtureRatio, CoilFluidTemperatureIn, CoilFluidTemperatureOut, CoilFluidFlow;
        public double CoilAirTemperatureIn, CoilAirTemperatureOut, CoilPowerOutput;
        public double ElectricHeaterAirTemperatureIn, ElectricHeaterAirTemperatureOut;
    }

    public struct HRU_OUTPUT
    {
        public double AirflowSupply, AirflowExtract, FaceVelocitySupply, FaceVelocityExtract;
        public double AirPressureSupply, AirPressureSupplyCompensated, AirPressureExtract, AirPressureExtractCompensated;
        public bool IsPressureCompensated;
        public double CasingPressureDrop, SFP, SFPCleanFilters, FanEfficiencySupply, FanEfficiencyExtract;
        public double MotorInputPowerSupply, MotorInputPowerExtract, MotorInputPowerFCSupply, MotorInputPowerFCExtract;
        public double FanSpeedSupply, FanSpeedExtract, FanStaticPressureSupply, FanStaticPressureExtract;
        public double SoundTotalSupply, SoundTotalExtract, SoundTotalExhaust, SoundTotalFresh, SoundTotalSurrounding, SoundTotalSurroundingSupply;
        public double[] SoundOctaveBandsSupply, SoundOctaveBandsExtract, SoundOctaveBandsExhaust, SoundOctaveBandsFresh;
        public double[] SoundOctaveBandsSurrounding, SoundOctaveBandsSurroundingSupply;
        public double FilterDimensioningPressureDropSupply, FilterInitialPressureDropSupply, FilterTerminalPressureDropSupply, FilterLengthSupply;
        public string FilterSizeSupply;
        public double FilterDimensioningPressureDropExtract, FilterInitialPressureDropExtract, FilterTerminalPressureDropExtract, FilterLengthExtract;
        public string FilterSizeExtract;
        public int FilterErrorCode;
        public double ExchangerRecoveryEfficiencySummer, ExchangerTemperatureSupplySummer, ExchangerTemperatureExtractSummer;
        public double ExchangerPressureDropSupplySummer, ExchangerPressureDropExtractSummer, ExchangerAirRelativeHumiditySupplySummer;
        public double ExchangerAirRelativeHumidityExtractSummer, ExchangerTransferredPowerSummer, ExchangerCondensateSummer;
        public double ExchangerRecoveryEfficiencyWinter, ExchangerRecoveryEfficiencyEN308Winter, ExchangerTemperatureSupplyWinter;
        public double ExchangerTemperatureExtractWinter, ExchangerPressureDropSupplyWinter, ExchangerPressureDropExtractWinter;
        public double ExchangerAirRelativeHumiditySupplyWinter, ExchangerAirRelativeHumidityExtractWinter, ExchangerTransferredPowerWinter;
        public double ExchangerCondensateWinter;
        public ExchangerType ExchangerType;
        public int ExchangerErrorCode;
        public double CoilFluidTemperatureIn, CoilFluidTemperatureOut, CoilFluidFlow, CoilFluidVelocity, CoilFluidPressureDrop;
        public double CoilAirTemperatureIn, CoilAirTemperatureOut, CoilAirPressureDrop, CoilPowerOutput, CoilVolume;
        public string CoilConnectionDiameter, CoilTubeMaterial, CoilFinMaterial;
        public double CoilFinSpacing, CoilNumberOfRows;
        public string CoilCode;
        public int CoilErrorCode;
        public double ElectricHeaterAirTemperatureOut, ElectricHeaterPowerOutput, ElectricHeaterPowerNominal, ElectricHeaterCurrentNominal;
        public int ElectricHeaterErrorCode;
        public string InnerErrorMessage;
    }

    public struct NOMINAL_DATA
    {
        public string Voltage;
        public int HeatingType;
        public double Frequency;
        public string Phase;
        public double HeatingPower;
        public string FanMotorPower, Fuse, FuseHeater;
        public double Weight;
        public string InnerErrorMessage;
    }
}

namespace ObrevelSelection.structures
{
    public struct EVAPORATOR_INPUT
    {
        public string ItemNumber;
        public double ExternalPressure, Airflow, AirTemperatureIn, AirRelativeHumidity;
        public int Refrigerant;
        public double FldTemperatureEvaporation, FldTemperatureSuperHeating, FldTemperatureSubCooling, FldTemperatureCondensation;
    }

    public struct EVAPORATOR_OUTPUT
    {
        public double FluidPressureDrop, FluidMassFlow, AirTemperatureIn, AirTemperatureOut, AirHumidityOut, AirPressureDrop, PowerOutput, Volume;
        public string ConnectionDiameter, TubeMaterial, FinMaterial;
        public double FinSpacing, NumberOfRows;
        public string Code;
        public int ErrorCode;
    }

    public struct COIL_INPUT
    {
        public string ItemNumber;
        public double ExternalPressure, Airflow, AirTemperatureIn, AirRelativeHumidity, MaximumFluidPressureDrop;
        public int FluidType;
        public double MixtureRatio, FluidTemperatureIn, FluidTemperatureOut, FluidFlow, AirTemperatureOut;
    }

    public struct COIL_OUTPUT
    {
        public double FluidTemperatureIn, FluidTemperatureOut, FluidFlow, FluidVelocity, FluidPressureDrop;
        public double AirTemperatureIn, AirTemperatureOut, AirHumidityOut, AirPressureDrop, AirPressureDrop0RH, PowerOutput, Volume;
        public string ConnectionDiameter, TubeMaterial, FinMaterial;
        public double FinSpacing, NumberOfRows;
        public string Code;
        public int ErrorCode;
    }
}
