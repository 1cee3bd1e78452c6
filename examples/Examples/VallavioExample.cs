using System;
using Vallavio.EnergyClasses.Data;
using Vallavio.EnergyClasses.Interfaces;
using Vallavio.EnergyClasses.Modules;

namespace Examples
{
    /// <summary>
    /// Energy classes of a supply-and-exhaust unit with heat recovery: the host fills one data
    /// object per module, calls Calculate and reads the results.
    /// </summary>
    public static class VallavioExample
    {
        public static void Run(string[] args)
        {
            // The winter module gets no humidity input. Flows, pressures, fan powers, velocities
            // and efficiencies are entered per side, and both sides use the same flow.
            IEECWinterCalculationData winter = new EECWinterCalculationData
            {
                InputVUType = EECVUType.UVU,
                InputWinterAirTemperature = -10,
                InputAirVolumeFlowSUP = 5000, InputAirVolumeFlowETA = 5000,
                InputTotalStaticPressureSUP = 700, InputTotalStaticPressureETA = 650,
                InputInternalStaticPressureSUP = 450, InputInternalStaticPressureETA = 400,
                InputFanPowerInputSUP = 1.6, InputFanPowerInputETA = 1.5,
                InputAirVelocitySUP = 2.2, InputAirVelocityETA = 2.2,
                InputHRSTemperatureEfficiencySUP = 78, InputHRSTemperatureEfficiencyETA = 78,
                InputHRSPressureDropSUP = 160, InputHRSPressureDropETA = 160,
            };
            // Calculate writes the class, error and factors into the data object rather than
            // returning them.
            new EECWinterCalculationModule().Calculate(winter);
            Console.WriteLine("winter: class {0}, error {1}", winter.ResultEECClass, winter.ResultError);
            Console.WriteLine("  Fpe {0}  Fs {1}  Psup_ref {2} kW  Peta_ref {3} kW", winter.ResultFpe, winter.ResultFsPref, winter.ResultPsupRef, winter.ResultPetaRef);
            Console.WriteLine("  SUP dPx {0} dPy {1} dPz {2}   ETA dPx {3} dPy {4} dPz {5}", winter.ResultDeltaPxSUP, winter.ResultDeltaPySUP, winter.ResultDeltaPzSUP, winter.ResultDeltaPxETA, winter.ResultDeltaPyETA, winter.ResultDeltaPzETA);

            // The summer object repeats every winter input, including InputWinterAirTemperature,
            // so change both together. InputHumidityValueType says the 40 is relative humidity.
            // Humidity efficiencies and bypass-on pressure drops are added.
            IEECSummerCalculationData summer = new EECSummerCalculationData
            {
                InputVUType = EECVUType.UVU,
                InputWinterAirTemperature = -10,
                InputAirDryBulbTemperature = 32,
                InputAirHumidityValue = 40,
                InputHumidityValueType = EECHumidityInput.relative_humidity,
                InputAirVolumeFlowSUP = 5000, InputAirVolumeFlowETA = 5000,
                InputTotalStaticPressureSUP = 700, InputTotalStaticPressureETA = 650,
                InputInternalStaticPressureSUP = 450, InputInternalStaticPressureETA = 400,
                InputFanPowerInputSUP = 1.6, InputFanPowerInputETA = 1.5,
                InputAirVelocitySUP = 2.2, InputAirVelocityETA = 2.2,
                InputHRSTemperatureEfficiencySUP = 78, InputHRSTemperatureEfficiencyETA = 78,
                InputHRSHumidityEfficiencySUP = 70, InputHRSHumidityEfficiencyETA = 70,
                InputHRSPressureDropSUP = 160, InputHRSPressureDropETA = 160,
                InputHRSPressureDropBypassOnSUP = 40, InputHRSPressureDropBypassOnETA = 40,
            };
            new EECSummerCalculationModule().Calculate(summer);
            Console.WriteLine("summer: class {0}, error {1}", summer.ResultEECClass, summer.ResultError);
            // The 0.### format keeps at most three decimals and drops trailing zeros: 0.8 prints
            // as 0.8 and 0.12345 as 0.123.
            Console.WriteLine("  FpeDB {0:0.###}  Fpedwp {1:0.###}  FTH {2:0.###}  FspBypass {3}  Fs {4}", summer.ResultFpeDB, summer.ResultFpedwp, summer.ResultFTH, summer.ResultFspBypass, summer.ResultFsPref);
            Console.WriteLine("  SUP dPx {0} dPy {1} (HRS {2}, bypass {3}) dPz {4}   Psup_ref {5} kW", summer.ResultDeltaPxSUP, summer.ResultDeltaPySUP, summer.ResultDeltaPyHRSSUP, summer.ResultDeltaPyHRSBypassSUP, summer.ResultDeltaPzSUP, summer.ResultPsupRef);
            Console.WriteLine("  ETA dPx {0} dPy {1} (HRS {2}, bypass {3}) dPz {4}   Peta_ref {5} kW", summer.ResultDeltaPxETA, summer.ResultDeltaPyETA, summer.ResultDeltaPyHRSETA, summer.ResultDeltaPyHRSBypassETA, summer.ResultDeltaPzETA, summer.ResultPetaRef);
        }
    }
}
