using System;
using System.Runtime.InteropServices;
using Vallavio.EnergyClasses.Interfaces;


namespace Vallavio.EnergyClasses.Modules
{
    /// <summary>
    /// The summer counterpart of EECWinterCalculationModule: the same input checks, ISA+ rule,
    /// class constants and reference power, with the summer recovery terms. The value of one
    /// percent of recovery efficiency comes from the summer outdoor air against an indoor
    /// reference of 26 degrees C and 15 degrees C dew point: FpeDB from the dry-bulb excess,
    /// Fpedwp from the latent excess at the dew point, FTH the dry-bulb share of both. When the
    /// outdoor air brings no load the heat recovery is bypassed (FspBypass = 1) and the bypass
    /// pressure drop counts in Py instead of the heat-recovery one.
    /// </summary>
    [Guid("925AA825-4157-40C7-9168-6E0F3717BD20")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class EECSummerCalculationModule : IEECSummerCalculationModule
    {
        // Indoor summer reference the outdoor air is compared with.
        private const double IndoorDryBulbTemperature = 26;
        private const double IndoorDewPointTemperature = 15;
        // Pa per percent of efficiency and kelvin, the slope of the winter Fpe at 0 degrees.
        private const double FpeSlope = 0.79;
        // Standard atmospheric pressure in Pa.
        private const double AirPressure = 101325;
        // Lowest dew point searched, in degrees C.
        private const double DewPointMin = -60;

        public void Calculate(IEECSummerCalculationData data)
        {
            var isa_plus = false;

            data.ResultError = EECerror.none;

            // ISA+ as in winter: not UVU_ETA and the winter air temperature above 9.
            if (data.InputVUType != EECVUType.UVU_ETA && data.InputWinterAirTemperature > 9) isa_plus = true;

            // The HRS inputs are zeroed whenever the unit is ISA+ or not UVU, as in winter.
            if (isa_plus || data.InputVUType != EECVUType.UVU)
            {
                data.InputHRSPressureDropETA = 0;
                data.InputHRSPressureDropSUP = 0;
                data.InputHRSPressureDropBypassOnETA = 0;
                data.InputHRSPressureDropBypassOnSUP = 0;
                data.InputHRSTemperatureEfficiencyETA = 0;
                data.InputHRSTemperatureEfficiencySUP = 0;
                data.InputHRSHumidityEfficiencyETA = 0;
                data.InputHRSHumidityEfficiencySUP = 0;
            }

            if (data.InputVUType == EECVUType.UVU_SUP)
            {
                data.InputAirVelocityETA = 0;
                data.InputAirVolumeFlowETA = 0;
                data.InputFanPowerInputETA = 0;
                data.InputInternalStaticPressureETA = 0;
                data.InputTotalStaticPressureETA = 0;
            }

            if (data.InputVUType == EECVUType.UVU_ETA)
            {
                data.InputAirVelocitySUP = 0;
                data.InputAirVolumeFlowSUP = 0;
                data.InputFanPowerInputSUP = 0;
                data.InputInternalStaticPressureSUP = 0;
                data.InputTotalStaticPressureSUP = 0;
                data.InputAirMixingRatio = 0;
            }

            // The same checks as in winter for the exhaust side, skipped only for UVU_SUP.
            if (data.InputVUType != EECVUType.UVU_SUP && (0 >= data.InputAirVolumeFlowETA || 0 >= data.InputTotalStaticPressureETA || 0 >= data.InputAirVelocityETA || 0 >= data.InputFanPowerInputETA || 0 > data.InputTotalStaticPressureETA - data.InputInternalStaticPressureETA))
            {
                data.ResultError = EECerror.wrong_input;
                return;
            }

            // And for the supply side, skipped only for UVU_ETA.
            if (data.InputVUType != EECVUType.UVU_ETA && (0 >= data.InputAirVolumeFlowSUP || 0 >= data.InputTotalStaticPressureSUP || 0 >= data.InputAirVelocitySUP || 0 >= data.InputFanPowerInputSUP || 0 > data.InputTotalStaticPressureSUP - data.InputInternalStaticPressureSUP))
            {
                data.ResultError = EECerror.wrong_input;
                return;
            }

            double FpeDB = 0, Fpedwp = 0, FTH = 0, FspBypass = 0;

            // The summer air is needed only where a Pz is computed, so not for exhaust-only units.
            if (data.InputVUType != EECVUType.UVU_ETA)
            {
                var vapourPressure = CalculateVapourPressure(data.InputHumidityValueType, data.InputAirHumidityValue, data.InputAirDryBulbTemperature);
                // The humidity must lie between dry air and saturation at the dry-bulb temperature.
                if (!(vapourPressure > CalculateSaturationPressure(DewPointMin)) || vapourPressure > CalculateSaturationPressure(data.InputAirDryBulbTemperature))
                {
                    data.ResultError = EECerror.wrong_input;
                    return;
                }

                // The saturation curve has no closed inverse, so the dew point is searched for.
                var dewPoint = EECWinterCalculationModule.FindRoot(t => CalculateSaturationPressure(t) - vapourPressure, DewPointMin, data.InputAirDryBulbTemperature + 1, 0.001, 0.0001);

                // Pa per percent of temperature efficiency: the dry-bulb excess over indoors.
                FpeDB = FpeSlope * Math.Max(data.InputAirDryBulbTemperature - IndoorDryBulbTemperature, 0);
                // Pa per percent of humidity efficiency: the moisture excess at the dew point over
                // the indoor one, as the temperature difference of the same enthalpy (2501 kJ/kg
                // latent heat, 1.006 kJ/kgK specific heat).
                Fpedwp = FpeSlope * Math.Max(CalculateMoistureContent(CalculateSaturationPressure(dewPoint)) - CalculateMoistureContent(CalculateSaturationPressure(IndoorDewPointTemperature)), 0) * 2501 / 1.006;

                if (FpeDB + Fpedwp > 0)
                {
                    FTH = FpeDB / (FpeDB + Fpedwp);
                }
                else
                {
                    // No load from outdoors: the heat recovery is bypassed.
                    FspBypass = 1;
                }
            }

            var cesspa_class = EECclass.none; // default
            double deltaPx = 0;
            double deltaPyHRS = 0;
            double deltaPyHRSBypass = 0;
            double deltaPy = 0;
            double deltaPz = 0;
            double Psup_ref = 0;
            double deltaPx_eta = 0;
            double deltaPyHRS_eta = 0;
            double deltaPyHRSBypass_eta = 0;
            double deltaPy_eta = 0;
            double deltaPz_eta = 0;
            double Peta_ref = 0;
            double Fs = 0;
            double p = 0, NgRef = 0, deltaPy_ref = 0, Eta_T = 0;

            // The classes and their constants as in winter, best first, class 6 taking the class 5
            // constants and accepted whatever Fs is.
            for (var CESSPA_class = 1; CESSPA_class < 7; CESSPA_class++)
            {
                EECWinterCalculationModule.SetClassConstants(CESSPA_class, ref p, ref NgRef, ref deltaPy_ref, ref Eta_T);

                deltaPx_eta = EECWinterCalculationModule.CalculateDeltaPx(data.InputAirVelocityETA, data.InputInternalStaticPressureETA, data.InputHRSPressureDropETA, p);
                deltaPx = EECWinterCalculationModule.CalculateDeltaPx(data.InputAirVelocitySUP, data.InputInternalStaticPressureSUP, data.InputHRSPressureDropSUP, p);

                // In ISA+ the Py and Pz terms stay 0, so the reference power depends on Px alone.
                if (!isa_plus)
                {
                    if (data.InputVUType == EECVUType.UVU)
                    {
                        deltaPyHRS_eta = data.InputHRSPressureDropETA - deltaPy_ref;
                        deltaPyHRSBypass_eta = data.InputHRSPressureDropBypassOnETA - deltaPy_ref;
                        deltaPy_eta = (1 - FspBypass) * deltaPyHRS_eta + FspBypass * deltaPyHRSBypass_eta;
                        deltaPz_eta = CalculateDeltaPz(data.InputHRSTemperatureEfficiencyETA, data.InputHRSHumidityEfficiencyETA, FpeDB, Fpedwp, FTH, Eta_T, data.InputAirMixingRatio);
                    }

                    if (data.InputVUType != EECVUType.UVU_ETA)
                    {
                        deltaPyHRS = data.InputHRSPressureDropSUP - deltaPy_ref;
                        deltaPyHRSBypass = data.InputHRSPressureDropBypassOnSUP - deltaPy_ref;
                        deltaPy = (1 - FspBypass) * deltaPyHRS + FspBypass * deltaPyHRSBypass;
                        deltaPz = CalculateDeltaPz(data.InputHRSTemperatureEfficiencySUP, data.InputHRSHumidityEfficiencySUP, FpeDB, Fpedwp, FTH, Eta_T, data.InputAirMixingRatio);
                    }
                }
                if (data.InputVUType != EECVUType.UVU_SUP)
                {
                    Peta_ref = EECWinterCalculationModule.CalculateP_ref(deltaPx_eta, deltaPy_eta, deltaPz_eta, NgRef, data.InputTotalStaticPressureETA, data.InputAirVolumeFlowETA, data.InputFanPowerInputETA);
                }
                if (data.InputVUType != EECVUType.UVU_ETA)
                {
                    Psup_ref = EECWinterCalculationModule.CalculateP_ref(deltaPx, deltaPy, deltaPz, NgRef, data.InputTotalStaticPressureSUP, data.InputAirVolumeFlowSUP, data.InputFanPowerInputSUP);
                }

                if (Peta_ref + Psup_ref != 0)
                {
                    Fs = Math.Round((data.InputFanPowerInputETA + data.InputFanPowerInputSUP) / (Peta_ref + Psup_ref), 2, MidpointRounding.AwayFromZero);
                    if (Fs <= 1 || CESSPA_class == 6)
                    {
                        cesspa_class = EECWinterCalculationModule.GetClass(CESSPA_class, isa_plus, data.InputVUType);

                        break;
                    }
                }
            }

            // Results hold the values from the last class evaluated, which is the matched class
            // when the loop broke early.
            data.ResultDeltaPxSUP = deltaPx;
            data.ResultDeltaPyHRSSUP = deltaPyHRS;
            data.ResultDeltaPyHRSBypassSUP = deltaPyHRSBypass;
            data.ResultDeltaPySUP = deltaPy;
            data.ResultDeltaPzSUP = deltaPz;
            data.ResultPsupRef = Psup_ref;
            data.ResultDeltaPxETA = deltaPx_eta;
            data.ResultDeltaPyHRSETA = deltaPyHRS_eta;
            data.ResultDeltaPyHRSBypassETA = deltaPyHRSBypass_eta;
            data.ResultDeltaPyETA = deltaPy_eta;
            data.ResultDeltaPzETA = deltaPz_eta;
            data.ResultPetaRef = Peta_ref;
            data.ResultFsPref = Fs;
            data.ResultFTH = FTH;
            data.ResultFpeDB = FpeDB;
            data.ResultFpedwp = Fpedwp;
            data.ResultFspBypass = FspBypass;
            data.ResultEECClass = cesspa_class;
        }

        private static double CalculateDeltaPz(double HRSTemperatureEfficiency, double HRSHumidityEfficiency, double f_pe_db, double f_pe_dwp, double f_th, double Eta_T, double AirMixingRatio)
        {
            // The recovered share of the summer load: temperature efficiency on the dry-bulb part,
            // humidity efficiency on the dew-point part, against the class efficiency Eta_T.
            double result = Eta_T - (f_th * HRSTemperatureEfficiency + (1 - f_th) * HRSHumidityEfficiency);
            // The mixing ratio is capped at 85 percent, as in winter.
            result *= (1 - Math.Min(AirMixingRatio, 85) / 100) * (f_pe_db + f_pe_dwp);
            return Math.Round(result, 1, MidpointRounding.AwayFromZero);
        }

        private static double CalculateVapourPressure(EECHumidityInput HumidityValueType, double HumidityValue, double DryBulbTemperature)
        {
            switch (HumidityValueType)
            {
                case EECHumidityInput.absolute_humidity:
                    // g/kg dry air.
                    var x = HumidityValue / 1000.0;
                    return AirPressure * x / (0.621945 + x);
                case EECHumidityInput.wet_bulb_temperature:
                    // Moisture content from the psychrometer equation (kJ/kg, kg/kg).
                    var xs = CalculateMoistureContent(CalculateSaturationPressure(HumidityValue));
                    var xw = ((2501 - 2.326 * HumidityValue) * xs - 1.006 * (DryBulbTemperature - HumidityValue)) / (2501 + 1.86 * DryBulbTemperature - 4.186 * HumidityValue);
                    return AirPressure * xw / (0.621945 + xw);
                case EECHumidityInput.dew_point_temperature:
                    return CalculateSaturationPressure(HumidityValue);
                default:
                    // Relative humidity in percent.
                    return HumidityValue / 100.0 * CalculateSaturationPressure(DryBulbTemperature);
            }
        }

        private static double CalculateSaturationPressure(double Temperature)
        {
            // Saturation pressure over water in Pa (Hyland and Wexler), temperature in degrees C.
            var T = Temperature + 273.15;
            return Math.Exp(-5.8002206e3 / T + 1.3914993 - 4.8640239e-2 * T + 4.1764768e-5 * T * T - 1.4452093e-8 * T * T * T + 6.5459673 * Math.Log(T));
        }

        private static double CalculateMoistureContent(double VapourPressure)
        {
            // kg water per kg dry air.
            return 0.621945 * VapourPressure / (AirPressure - VapourPressure);
        }
    }
}
