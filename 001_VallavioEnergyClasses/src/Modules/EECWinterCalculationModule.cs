/*
 * Grades a unit's SUP side, ETA side or both into an EECclass for winter conditions, writing the
 * cleaned inputs, the intermediate pressures and the class back into the same data object.
 * Calculate first zeroes the inputs of the unused side and the heat-recovery inputs where they do
 * not apply, then rejects non-positive or inconsistent values. It then tries classes 1 to 6 in
 * turn. For each class it loads that class's constants and derives the pressure deductions
 * deltaPx, deltaPy and deltaPz, which CalculateP_ref turns into a reference power. The first class
 * whose measured-to-reference power ratio is at most 1 is taken, while a Brent root finder with a
 * thin wrapper sits alongside as a general helper.
 */
using System;
using System.Runtime.InteropServices;
using Vallavio.EnergyClasses.Helpers;
using Vallavio.EnergyClasses.Interfaces;


namespace Vallavio.EnergyClasses.Modules
{
    /// <summary>
    /// Exposed to COM under a fixed GUID; ClassInterfaceType.None means COM clients reach the class
    /// only through IEECWinterCalculationModule, so a new public member needs adding there to be
    /// callable from COM.
    /// </summary>
    [Guid("7A01A070-7232-410f-A4F0-9F5E54D19054")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class EECWinterCalculationModule : IEECWinterCalculationModule
    {
        /// <summary>
        /// On a wrong_input return only ResultError changes and the Result fields keep their
        /// earlier values, but the input fields may already have been overwritten by the zeroing
        /// steps, so callers see the cleaned inputs afterwards.
        /// </summary>
        public void Calculate(IEECWinterCalculationData data)
        {
            var isa_plus = false;

            data.ResultError = EECerror.none;

            // isa_plus needs a type other than UVU_ETA and a winter temperature above 9; for
            // example 10 sets it and 9 does not.
            if (data.InputVUType != EECVUType.UVU_ETA && data.InputWinterAirTemperature > 9) isa_plus = true;

            if (isa_plus || data.InputVUType != EECVUType.UVU) // for !isa_plus && data.InputVUType == EECVUType.UVU its better to use UVU, for ISA+ use VU. For data.InputVUType != EECVUType.UVU values are blocked.
            {
                // With the HRS drop zeroed here, CalculateDeltaPx subtracts nothing for heat
                // recovery on these paths.
                data.InputHRSPressureDropETA = 0;
                data.InputHRSPressureDropSUP = 0;
                data.InputHRSTemperatureEfficiencyETA = 0;
                data.InputHRSTemperatureEfficiencySUP = 0;
            }

            // Zeroing the unused side's fan power matters later, because Fs adds both fan powers
            // and a leftover value would inflate the ratio.
            if (data.InputVUType == EECVUType.UVU_SUP)
            {
                data.InputAirVelocityETA = 0;
                data.InputAirVolumeFlowETA = 0;
                data.InputFanPowerInputETA = 0;
                data.InputInternalStaticPressureETA = 0;
                data.InputTotalStaticPressureETA = 0;
            }

            // The mixing ratio and reheater flag are cleared as well, since they only enter
            // deltaPz and deltaPz is not computed for this type.
            if (data.InputVUType == EECVUType.UVU_ETA)
            {
                data.InputAirVelocitySUP = 0;
                data.InputAirVolumeFlowSUP = 0;
                data.InputFanPowerInputSUP = 0;
                data.InputInternalStaticPressureSUP = 0;
                data.InputTotalStaticPressureSUP = 0;
                data.InputAirMixingRatio = 0;
                data.InputElectricReHeater = false;
            }

            // Each active side needs positive flow, total static pressure, velocity and fan power,
            // and its internal static pressure may not exceed its total static pressure; for
            // example, total 300 with internal 320 fails.
            if (data.InputVUType != EECVUType.UVU_SUP && (0 >= data.InputAirVolumeFlowETA || 0 >= data.InputTotalStaticPressureETA || 0 >= data.InputAirVelocityETA || 0 >= data.InputFanPowerInputETA || 0 > data.InputTotalStaticPressureETA - data.InputInternalStaticPressureETA))
            {
                data.ResultError = EECerror.wrong_input;
                return;
            }

            // The SUP check is skipped only for UVU_ETA, whose SUP inputs were just zeroed and
            // would otherwise always fail.
            if (data.InputVUType != EECVUType.UVU_ETA && (0 >= data.InputAirVolumeFlowSUP || 0 >= data.InputTotalStaticPressureSUP || 0 >= data.InputAirVelocitySUP || 0 >= data.InputFanPowerInputSUP || 0 > data.InputTotalStaticPressureSUP - data.InputInternalStaticPressureSUP))
            {
                data.ResultError = EECerror.wrong_input;
                return;
            }

            // If Peta_ref + Psup_ref is zero on every pass, cesspa_class stays none.
            var cesspa_class = EECclass.none; // default
            double deltaPx = 0;
            double deltaPy = 0;
            double deltaPz = 0;
            double Psup_ref = 0;
            double deltaPx_eta = 0;
            double deltaPy_eta = 0;
            double deltaPz_eta = 0;
            double Peta_ref = 0;
            double Fs = 0;
            double p = 0, NgRef = 0, deltaPy_ref = 0, Eta_T = 0;

            // The factor is quadratic in the winter temperature: at 0 it is 8.1, at -10 it is
            // (0.035 - 0.79) * -10 + 8.1 = 15.65, and at 5 it is about 4.06, so colder air scales
            // deltaPz up.
            double Fpe = (-0.0035 * data.InputWinterAirTemperature - 0.79) * data.InputWinterAirTemperature + 8.1;

            // Classes run from 1 (A_plus) to 6 (E); the first class with Fs at most 1 is taken,
            // and class 6 is accepted whatever its ratio, provided its reference sum is non-zero.
            for (var CESSPA_class = 1; CESSPA_class < 7; CESSPA_class++)
            {
                SetClassConstants(CESSPA_class, ref p, ref NgRef, ref deltaPy_ref, ref Eta_T);

                // p is passed as the v argument; both sides are computed on every pass, and the
                // unused side's zeroed velocity makes its deltaPx 0.
                deltaPx_eta = CalculateDeltaPx(data.InputAirVelocityETA, data.InputInternalStaticPressureETA, data.InputHRSPressureDropETA, p);
                deltaPx = CalculateDeltaPx(data.InputAirVelocitySUP, data.InputInternalStaticPressureSUP, data.InputHRSPressureDropSUP, p);

                // deltaPy and deltaPz are credited only when isa_plus is false, so under isa_plus
                // only deltaPx reduces the pressure; the ETA-side values are computed only for
                // UVU, so for UVU_ETA they stay 0.
                if (!isa_plus)
                {
                    if (data.InputVUType == EECVUType.UVU)
                    {
                        // The result is the HRS drop above the class reference and can be
                        // negative; for example, a drop of 200 against class 1's 250 gives -50,
                        // which raises the pressure left in CalculateP_ref.
                        deltaPy_eta = data.InputHRSPressureDropETA - deltaPy_ref;
                        deltaPz_eta = CalculateDeltaPz(data.InputHRSTemperatureEfficiencyETA, data.InputElectricReHeater, Fpe, Eta_T, data.InputAirMixingRatio);
                    }

                    if (data.InputVUType != EECVUType.UVU_ETA)
                    {
                        deltaPy = data.InputHRSPressureDropSUP - deltaPy_ref;
                        deltaPz = CalculateDeltaPz(data.InputHRSTemperatureEfficiencySUP, data.InputElectricReHeater, Fpe, Eta_T, data.InputAirMixingRatio);
                    }
                }
                if (data.InputVUType != EECVUType.UVU_SUP)
                {
                    Peta_ref = CalculateP_ref(deltaPx_eta, deltaPy_eta, deltaPz_eta, NgRef, data.InputTotalStaticPressureETA, data.InputAirVolumeFlowETA, data.InputFanPowerInputETA);
                }
                if (data.InputVUType != EECVUType.UVU_ETA)
                {
                    Psup_ref = CalculateP_ref(deltaPx, deltaPy, deltaPz, NgRef, data.InputTotalStaticPressureSUP, data.InputAirVolumeFlowSUP, data.InputFanPowerInputSUP);
                }

                // Guards the division; with a zero sum this class is skipped and the loop goes on
                // to the next.
                if (Peta_ref + Psup_ref != 0)
                {
                    // The ratio is rounded to two decimals before the comparison, so 1.004 becomes
                    // 1.00 and still passes.
                    Fs = Math.Round((data.InputFanPowerInputETA + data.InputFanPowerInputSUP) / (Peta_ref + Psup_ref), 2, MidpointRounding.AwayFromZero);
                    if (Fs <= 1 || CESSPA_class == 6)
                    {
                        cesspa_class = GetClass(CESSPA_class, isa_plus, data.InputVUType);

                        break;
                    }
                }
            }

            // The reported Fpe is zeroed for UVU_ETA, since no deltaPz was computed with it.
            if (data.InputVUType == EECVUType.UVU_ETA)
            {
                Fpe = 0;
            }

            // The reported values are those of the last pass: the chosen class, or class 6 when no
            // class was chosen.
            data.ResultDeltaPxSUP = deltaPx;
            data.ResultDeltaPySUP = deltaPy;
            data.ResultDeltaPzSUP = deltaPz;
            data.ResultPsupRef = Psup_ref;
            data.ResultDeltaPxETA = deltaPx_eta;
            data.ResultDeltaPyETA = deltaPy_eta;
            data.ResultDeltaPzETA = deltaPz_eta;
            data.ResultPetaRef = Peta_ref;
            data.ResultFsPref = Fs;
            data.ResultFpe = Fpe;
            data.ResultEECClass = cesspa_class;
        }

        /// <summary>
        /// The constants of classes 1 to 5; class 6 has no case, so it keeps the class 5 constants.
        /// </summary>
        internal static void SetClassConstants(int CESSPA_class, ref double p, ref double NgRef, ref double deltaPy_ref, ref double Eta_T)
        {
            switch (CESSPA_class)
            {
                case 1:
                    p = 1.4;
                    NgRef = 64;
                    deltaPy_ref = 250;
                    Eta_T = 83;
                    break;
                case 2:
                    p = 1.6;
                    NgRef = 62;
                    deltaPy_ref = 230;
                    Eta_T = 78;
                    break;
                case 3:
                    p = 1.8;
                    NgRef = 60;
                    deltaPy_ref = 210;
                    Eta_T = 73;
                    break;
                case 4:
                    p = 2.0;
                    NgRef = 57;
                    deltaPy_ref = 190;
                    Eta_T = 68;
                    break;
                case 5:
                    p = 2.2;
                    NgRef = 52;
                    deltaPy_ref = 170;
                    Eta_T = 63;
                    break;
            }
        }

        /// <summary>
        /// Maps the index to a letter (1 A_plus through 5 D, any other index E) and to a variant:
        /// arrow for isa_plus, arrow_up for UVU_ETA, otherwise the plain letter.
        /// </summary>
        internal static EECclass GetClass(int CESSPA_class, bool isa_plus, EECVUType VUType)
        {
            EECclass cesspa_class;
            switch (CESSPA_class)
            {
                case 1:
                    cesspa_class = isa_plus ? EECclass.A_plus_arrow : VUType == EECVUType.UVU_ETA ? EECclass.A_plus_arrow_up : EECclass.A_plus;
                    break;
                case 2:
                    cesspa_class = isa_plus ? EECclass.A_arrow : VUType == EECVUType.UVU_ETA ? EECclass.A_arrow_up : EECclass.A;
                    break;
                case 3:
                    cesspa_class = isa_plus ? EECclass.B_arrow : VUType == EECVUType.UVU_ETA ? EECclass.B_arrow_up : EECclass.B;
                    break;
                case 4:
                    cesspa_class = isa_plus ? EECclass.C_arrow : VUType == EECVUType.UVU_ETA ? EECclass.C_arrow_up : EECclass.C;
                    break;
                case 5:
                    cesspa_class = isa_plus ? EECclass.D_arrow : VUType == EECVUType.UVU_ETA ? EECclass.D_arrow_up : EECclass.D;
                    break;
                default:
                    cesspa_class = isa_plus ? EECclass.E_arrow : VUType == EECVUType.UVU_ETA ? EECclass.E_arrow_up : EECclass.E;
                    break;
            }

            return cesspa_class;
        }

        /// <summary>
        /// Takes the internal static pressure minus the HRS drop, scales it by 1 - (v/velocity)^1.4
        /// and rounds to one decimal; for example, velocity 2.8, v 1.4, internal 300 and HRS 100
        /// give 200 * (1 - 0.379) = 124.2. A velocity below v makes the factor negative, and a
        /// velocity of 0 or less returns 0.
        /// </summary>
        internal static double CalculateDeltaPx(double AirVelocity, double InternalStaticPressure, double HRSPressure, double v)
        {
            return AirVelocity > 0 ? Math.Round((InternalStaticPressure - HRSPressure) * (1 - Math.Pow(v / AirVelocity, 1.4)), 1, MidpointRounding.AwayFromZero) : 0;
        }


        /// <summary>
        /// The efficiency shortfall against Eta_T, plus 5 with a reheater, is scaled by the unmixed
        /// share and by f_pe; mixing is capped at 85, so the share never drops below 0.15. For
        /// example, Eta_T 83, efficiency 75, no reheater, mixing 0 and f_pe 8.1 give 8 * 8.1 =
        /// 64.8, while an efficiency above Eta_T gives a negative result.
        /// </summary>
        private static double CalculateDeltaPz(double HRSTemperatureEfficiency, bool ReHeater, double f_pe, double Eta_T, double AirMixingRatio)
        {
            double result = Eta_T - HRSTemperatureEfficiency;
            if (ReHeater) result += 5;
            result *= (1 - Math.Min(AirMixingRatio, 85) / 100) * f_pe;
            return Math.Round(result, 1, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Subtracts the three deductions from the total static pressure, floored at 0.1, then
        /// iterates between a power estimate and an efficiency until the efficiency repeats to two
        /// decimals, returning the power / 1000 to four decimals.
        /// </summary>
        internal static double CalculateP_ref(double DeltaPx, double DeltaPy, double DeltaPz, double Ng_ref, double TotalStaticPressure, double AirVolumeFlow, double FanPowerInput)
        {
            double pressurediff = TotalStaticPressure - (DeltaPx + DeltaPy + DeltaPz);
            if (pressurediff <= 0)
                pressurediff = 0.1;
            double eta_pref = 0, olderta_pref;
            // Despite its name, eta_fan holds the power estimate, pressure times flow/3600 divided
            // by the efficiency fraction; the first guess uses Ng_ref as that efficiency.
            double eta_fan = pressurediff * (AirVolumeFlow / 3600.0) / (Ng_ref / 100.0);
            double c, d;
            // The FanPowerInput threshold of 10 only selects the constants c and d of the
            // efficiency formula.
            if (FanPowerInput <= 10)
            {
                c = 4.56;
                d = 10.5;
            }
            else
            {
                c = 1.1;
                d = 2.6;
            }

            // Example: pressure 200, flow 3600, Ng_ref 64, c 1.1 and d 2.6 start at a power of
            // 312.5, then give efficiency 60.12 and power 332.7, then 60.19 twice, returning about
            // 0.3323. The first pass compares against 0, so at least two passes run; a NaN
            // efficiency ends the loop and makes the result NaN.
            do
            {
                olderta_pref = eta_pref;
                eta_pref = c * Math.Log(eta_fan / 1000.0) - d + Ng_ref;
                eta_fan = pressurediff * (AirVolumeFlow / 3600.0) / (eta_pref / 100.0);
            } while (!double.IsNaN(eta_pref) && Math.Round(olderta_pref, 2, MidpointRounding.AwayFromZero) != Math.Round(eta_pref, 2, MidpointRounding.AwayFromZero));

            return Math.Round(eta_fan / 1000.0, 4, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Forwards every argument unchanged to FindRootBrent.
        /// </summary>
        internal static double FindRoot(Func<double, double> f, double a, double b, double vEpsilon, double xEpsilon)
        {
            return FindRootBrent(f, a, b, vEpsilon, xEpsilon);
        }

        /// <summary>
        /// A root-finding function implementing Brent's method.
        /// </summary>
        public static double FindRootBrent(Func<double, double> f, double a, double b, double vEpsilon, double xEpsilon)
        {
            // f(a) and f(b) must differ in sign or the method throws; a zero at either end also
            // throws, since the product is then 0.
            if (a > b)
                Swap(ref a, ref b);
            var fa = f(a);
            var fb = f(b);
            if (fa * fb >= 0d)
                throw new Exception("The root is not bracketed");
            // b is kept as the end with the smaller |f|, the current best estimate that is finally
            // returned.
            if (Math.Abs(fa) < Math.Abs(fb))
            {
                Swap(ref a, ref b);
                Swap(ref fa, ref fb);
            }

            // c holds the previous b and d the value before it, while mflag records whether the
            // last step was a bisection, which picks the step-size test below.
            var c = a;
            var fc = fa;
            var d = 0d;
            var mflag = true;
            var iterations = 1;
            while ((!fb.IsCloseTo(0d, vEpsilon)) && (!a.IsCloseTo(b, xEpsilon)))
            {
                iterations++;
                // iterations starts at 1 and is raised before this check, so at most 41 steps run
                // before the exception.
                if (iterations > 42)
                    throw new Exception("Cannot find the root");
                double s;
                // Takes a secant step when two function values nearly coincide, because the
                // interpolation below divides by their differences; otherwise it uses inverse
                // quadratic interpolation through a, b and c.
                if ((fc.IsCloseTo(fa, vEpsilon)) || (fc.IsCloseTo(fb, vEpsilon)))
                {
                    s = b - fb * (b - a) / (fb - fa);
                }
                else
                {
                    var tA = a * fb * fc / (fa - fb) / (fa - fc);
                    var tB = b * fa * fc / (fb - fa) / (fb - fc);
                    var tC = c * fa * fb / (fc - fa) / (fc - fb);
                    s = tA + tB + tC;
                }

                // The interpolated point is kept only if it lies between (3a + b)/4 and b and the
                // step shrinks enough compared with earlier steps; otherwise a bisection is
                // forced.
                if (s.IsBetween((3d * a + b) / 4d, b) &&
                    !(mflag && Math.Abs(s - b) >= (Math.Abs(b - c) / 2d)) &&
                    !(!mflag && Math.Abs(s - b) >= (Math.Abs(c - d) / 2d)) &&
                    !(mflag && (Math.Abs(b - c) < xEpsilon)) &&
                    !(!mflag && (Math.Abs(c - d) < xEpsilon)))
                {
                    mflag = false;
                }
                else
                {
                    s = (a + b) / 2d;
                    mflag = true;
                }

                // The new point replaces whichever end keeps the sign change: if f(a) and f(s)
                // differ in sign, the root lies between a and s.
                var fs = f(s);
                d = c;
                c = b;
                if (fa * fs < 0d)
                {
                    b = s;
                    fb = fs;
                }
                else
                {
                    a = s;
                    fa = fs;
                }

                if (Math.Abs(fa) < Math.Abs(fb))
                {
                    Swap(ref a, ref b);
                    Swap(ref fa, ref fb);
                }
            }

            return b;
        }

        private static void Swap(ref double a, ref double b)
        {
            var t = a;
            a = b;
            b = t;
        }
    }
}
