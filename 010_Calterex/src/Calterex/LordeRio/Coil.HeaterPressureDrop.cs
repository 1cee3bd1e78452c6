/*
 * Estimates the heated-air outlet temperature for one coil iteration and computes the air-side,
 * tube-side and manifold pressure drops. Air enters at point[end] and leaves at point[0], while
 * the fluid enters at point[0] and leaves at point[end]. The estimator adjusts point[0].air.T and
 * keeps a Tmin/Tmax bracket in the shared EstimationInformation between calls. For the first
 * iterations, or when the fluid side is flow-driven, it uses an effectiveness-NTU estimate;
 * otherwise it uses a secant step on the surface reserve. The pressure-drop methods loop over the
 * intervals between consecutive points, add area-weighted values into TotalInformation, and divide
 * by the required surface.
 */
using System;
using System.Linq;

namespace Calterex.LordeRio
{
    public partial class Coil : Coil_Interface
    {
        #region Private Members

        /// <summary>
        /// Called once per outer iteration, with surfaceReserve as the latest area margin. It
        /// rewrites point[0].air.T, narrows previous.Tmin/Tmax, and may set flags in control. For
        /// flow-driven fluids it then recomputes the fluid outlet through
        /// SecondaryFluidOutletTemperatureCalculations.
        /// </summary>
        private void StepByStepHeaterEstimateAirOutletTemperature(int iterationCount, int NrOfIntervals, double surfaceReserve,
            PointInformation[] point, defs.Air air, defs.Fluid fluid, defs.Coil coil, TotalInformation totals,
            EstimationInformation previous, TemperatureControl control)
        {
            int end = NrOfIntervals;

            // With mass or volumetric flow given, the fluid outlet temperature is unknown, so it
            // is solved after the air estimate and may pull the air temperature back.
            bool SecondFluidSide = fluid.CalculationMode == defs.CalculationMode.MassFlow || fluid.CalculationMode == defs.CalculationMode.VolumetricFlow;

            // A margin beyond ±0.05 moves one bracket end to the current estimate, so later
            // guesses stay on the correct side. Example: bracket 20..60, T=35, reserve 0.1 gives
            // Tmin=35. Inside the ±0.05 dead band the bracket is unchanged.
            if (surfaceReserve > 0.05 && point[0].air.T < previous.Tmax && point[0].air.T > previous.Tmin)
            { previous.Tmin = point[0].air.T; }
            else if (surfaceReserve < -0.05 && point[0].air.T > previous.Tmin && point[0].air.T < previous.Tmax)
            { previous.Tmax = point[0].air.T; }
            bool IsTheoTempLimit = false;

            // May clamp the estimate next to a theoretical limit; setting IsTheoTempLimit then
            // skips both estimators below.
            if (control.CheckForTheoMaxMin) { CheckForTemperatureLimits(ref fluid, ref point, ref control, ref previous, ref surfaceReserve, ref IsTheoTempLimit); }

            // The effectiveness path runs on every call for flow-driven fluids, but otherwise only
            // while iterationCount is 0.
            if ((SecondFluidSide || iterationCount < 1) && !IsTheoTempLimit)
            {
                double epsilon = 0.0;
                double epsilonNew = 0.0;
                double epsilonStep = -0.0001;
                double epsilonStepPositive = 0.0001;
                double airH_end = point[NrOfIntervals].air.H;
                double airH_start = point[0].air.H;
                // Effective air specific heat is the enthalpy difference over the temperature
                // difference between the two ends, so those end temperatures must differ.
                double cp = (airH_start - airH_end) / (point[0].air.T - point[end].air.T);
                double cp_x_mf_air = air.mf * cp;
                double cp_x_mf_fluid = fluid.mf * point[0].fluid.Cp;
                double cp_max = Math.Max(cp_x_mf_air, cp_x_mf_fluid);
                double cp_min = Math.Min(cp_x_mf_air, cp_x_mf_fluid);
                double Ratio = cp_min / cp_max;
                // NTU uses the smaller capacity rate, and Ratio = cp_min/cp_max always lies in
                // (0,1].
                double NTU = totals.U * coil.externalAreaTotal / cp_min;

                #region Epsilon Equations

                // Counterflow effectiveness, with the Ratio = 1 limit NTU/(1+NTU). Example: NTU=1,
                // Ratio=0.5 gives 0.3935/0.6967 ≈ 0.565.
                if (Ratio < 1.0) { epsilon = (1.0 - Math.Exp(-NTU * (1.0 - Ratio))) / (1.0 - Ratio * Math.Exp(-NTU * (1.0 - Ratio))); }
                else { epsilon = NTU / (1.0 + NTU); }

                #endregion

                // The first 10 iterations take the formula directly. After that, effectiveness
                // creeps from the stored value by +0.0001 for a positive reserve and by -0.0001
                // for zero or negative.
                if (iterationCount < 10) { epsilonNew = epsilon; previous.epsilon = epsilonNew; }
                else
                {
                    if (surfaceReserve > 0) { epsilonNew = previous.epsilon + epsilonStepPositive; previous.epsilon = epsilonNew; }
                    else { epsilonNew = previous.epsilon + epsilonStep; previous.epsilon = epsilonNew; }
                }

                // The cap keeps the estimate below the theoretical maximum. The flag makes the
                // secondary routine return at once if the fluid outlet leaves its limits.
                if (epsilonNew > 0.9999) { epsilonNew = 0.9999; control.EpsilonNearTheoMax = true; }

                // Maximum heat is cp_min times (fluid inlet − air inlet), and the air outlet is
                // air inlet plus q/(mf·cp). Example: cp_min 2000 W/K, 80 and 20 °C, ε=0.5 gives
                // 60000 W; with cp_x_mf_air 3000 the result is 40 °C.
                double difference_air_fluid = cp_min * (point[0].fluid.T - point[end].air.T);
                double qk = epsilonNew * difference_air_fluid;
                // The old estimate is kept so the next secant step has two points.
                previous.T = point[0].air.T;
                point[0].air.T = qk / cp_x_mf_air + point[end].air.T;
            }
            else if (!IsTheoTempLimit)
            {
                #region New Regula Falsi 2 December 2020

                // Identical consecutive temperatures give no slope, so the else branch nudges the
                // estimate by 0.5 K to create a second point.
                if (previous.T != point[0].air.T)
                {
                    // Near convergence (|reserve| ≤ 0.1), a reserve that moved in the same
                    // direction as the temperature makes the secant unreliable. In that case it
                    // blends one third of Tmin with two thirds of T. Example: Tmin=30, T=39 gives
                    // 36.
                    if (surfaceReserve <= 0.1 && surfaceReserve >= -0.1
                        && (previous.T > point[0].air.T && previous.surfaceReserve > surfaceReserve
                          || previous.T < point[0].air.T && previous.surfaceReserve < surfaceReserve))
                    {
                        double temp = 0.0;
                        temp = point[0].air.T;
                        point[0].air.T = 1.0 / 3.0 * previous.Tmin + 2.0 / 3.0 * point[0].air.T;
                        previous.T = temp;
                        // The abandoned estimate tightens the bracket on the side indicated by the
                        // sign of the reserve.
                        if (surfaceReserve < 0) { if (temp < previous.Tmax) { previous.Tmax = temp; } }
                        else if (surfaceReserve > 0) { if (temp > previous.Tmin) { previous.Tmin = temp; } }
                    }
                    else
                    {
                        double Difference_TW = previous.surfaceReserve - surfaceReserve;

                        double temp = 0.0;
                        temp = point[0].air.T;
                        double Difference_T = temp - previous.T;
                        // This is the root of the line through (previous.T, previous reserve) and
                        // (T, reserve). Example: (30, 0.2) and (40, -0.1) give 30 + 10/0.3·0.2 ≈
                        // 36.67.
                        point[0].air.T = previous.T + Difference_T / Difference_TW * previous.surfaceReserve;
                        previous.T = temp;
                    }
                }
                else
                {
                    previous.T = point[0].air.T;
                    point[0].air.T += 0.5;
                }

                #endregion
            }

            // For fixed-outlet fluids, an estimate outside the bracket falls back to bisection.
            // Flow-driven cases are bounded in the secondary routine instead.
            if ((point[0].air.T > previous.Tmax || point[0].air.T < previous.Tmin) && !IsTheoTempLimit && !SecondFluidSide)
            { point[0].air.T = (previous.Tmin + previous.Tmax) / 2.0; }

            if (SecondFluidSide) SecondaryFluidOutletTemperatureCalculations(ref fluid, ref point, ref air, ref previous, ref control, ref IsTheoTempLimit, ref end);

            // Must come last, because the next call's secant step and sign checks compare against
            // this reserve.
            previous.surfaceReserve = surfaceReserve;
        }

        /// <summary>
        /// Runs up to 10 passes. Each pass turns the air outlet temperature into a heat rate and a
        /// fluid outlet temperature. The loop breaks once the fluid outlet lies strictly between
        /// MinT_Theoretical and the fluid inlet; otherwise it moves the air temperature and narrows
        /// the bracket. Paths flagged EpsilonNearTheoMax return early with
        /// FldOutletTempOutsideLimits set.
        /// </summary>
        private void SecondaryFluidOutletTemperatureCalculations(
            ref defs.Fluid fluid, ref PointInformation[] point, ref defs.Air air,
            ref EstimationInformation previous,
            ref TemperatureControl control, ref bool IsTheoTempLimit, ref int end)
        {
            bool AirTempChanged = false;

            const int iteration_count = 10;
            for (int count = 0; count < iteration_count; count++)
            {
                // Enthalpy is evaluated at the absolute temperature (°C + 273.15) with the inlet
                // humidity ratio.
                point[0].air.H = AirCalculations.H(point[0].air.T + 273.15, air.i.w);

                #region Heat Transfer Rate
                double Qk = air.mf * (point[0].air.H - point[end].air.H);
                #endregion

                // The first outlet guess uses the inlet Cp. The minus sign reflects heat leaving
                // the fluid as air enthalpy rises.
                point[end].fluid.T = -Qk / (fluid.mf * fluid.i.Cp) + point[0].fluid.T;

                // After the air temperature has moved, effectiveness is backed out from the new
                // heat rate, so the ±0.0001 stepping starts from a consistent value.
                if (AirTempChanged)
                {
                    double airH_end = point[end].air.H;
                    double airH_start = point[0].air.H;
                    double cp = (airH_start - airH_end) / (point[0].air.T - point[end].air.T);
                    double cp_x_mf_air = air.mf * cp;
                    double cp_x_mf_fluid = fluid.mf * point[0].fluid.Cp;
                    double cp_max = Math.Max(cp_x_mf_air, cp_x_mf_fluid);
                    double cp_min = Math.Min(cp_x_mf_air, cp_x_mf_fluid);
                    double difference_air_fluid = cp_min * (point[0].fluid.T - point[end].air.T);
                    previous.epsilon = Qk / difference_air_fluid;
                }

                // Fixed-point loop: Cp at the current outlet temperature is averaged with the
                // inlet Cp and the outlet is recomputed. It stops once the change is below 0.0001
                // K, or after 10 passes.
                for (int iteration = 0; iteration < 10; iteration++)
                {
                    double result_difference = point[end].fluid.T;
                    FluidMixtures FM = new FluidMixtures();
                    FluidMixtures.MixtureDataPoint mixtureData = new FluidMixtures.MixtureDataPoint();
                    mixtureData = FM.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, point[end].fluid.T_K);
                    fluid.o.Cp = mixtureData.Cp;
                    double cp_ave = (fluid.i.Cp + fluid.o.Cp) / 2.0;
                    point[end].fluid.T = -Qk / (fluid.mf * cp_ave) + point[0].fluid.T;
                    if (Math.Abs(point[end].fluid.T - result_difference) < 0.0001) { break; }
                }
                // fluid.o.Cp also keeps the last outlet Cp from the loop above.
                fluid.o.T = point[end].fluid.T;

                // A fluid outlet at or below the theoretical minimum means too much heat is taken,
                // so the current air temperature becomes the new upper bound.
                if (fluid.o.T <= control.MinT_Theoretical)
                {
                    if (point[0].air.T < previous.Tmax) previous.Tmax = point[0].air.T;

                    if (control.EpsilonNearTheoMax)
                    {
                        control.FldOutletTempOutsideLimits = true;
                        return;
                    }
                    else if (IsTheoTempLimit)
                    {
                        // Already at a limit: it halves the step back toward the previous estimate
                        // and returns flagged on the last pass.
                        point[0].air.T = (point[0].air.T + previous.T) / 2.0;
                        AirTempChanged = true;
                        control.FldOutletTempOutsideLimits = true;
                        if (count == iteration_count - 1)
                        {
                            return;
                        }
                    }
                    else
                    {
                        // If the lower bracket lies below the theoretical minimum, the estimate
                        // jumps to 0.1 K above it. Otherwise it bisects toward Tmin.
                        if (control.CheckForTheoMaxMin && previous.Tmin < control.MinT_Theoretical)
                        {
                            point[0].air.T = control.MinT_Theoretical + 0.1;
                            IsTheoTempLimit = true;
                            control.AirOutTempNearTheoMin = true;
                            control.FldOutletTempOutsideLimits = true;
                            AirTempChanged = true;
                        }
                        else
                        {
                            point[0].air.T = (point[0].air.T + previous.Tmin) / 2.0;
                            AirTempChanged = true;
                        }
                    }
                }
                else if (fluid.o.T >= fluid.i.T)
                {
                    if (point[0].air.T > previous.Tmin) previous.Tmin = point[0].air.T;

                    if (control.EpsilonNearTheoMax)
                    {
                        control.FldOutletTempOutsideLimits = true;
                        return;
                    }
                    else if (IsTheoTempLimit)
                    {
                        point[0].air.T = (point[0].air.T + previous.T) / 2.0;
                        AirTempChanged = true;
                        control.FldOutletTempOutsideLimits = true;

                        if (count == iteration_count - 1) { if (control.FldOutletTempOutsideLimits) return; }
                    }
                    else
                    {
                        // The offset below MaxT_Theoretical is 0.01 K when that limit is under the
                        // fluid inlet temperature, and 0.1 K otherwise, mirroring
                        // CheckForTemperatureLimits.
                        if (control.CheckForTheoMaxMin && previous.Tmax > control.MaxT_Theoretical)
                        {
                            if (control.MaxT_Theoretical < fluid.i.T)
                                point[0].air.T = control.MaxT_Theoretical - 0.01;
                            else
                                point[0].air.T = control.MaxT_Theoretical - 0.1;
                            IsTheoTempLimit = true;
                            control.AirOutTempNearTheoMax = true;
                            control.FldOutletTempOutsideLimits = true;
                            AirTempChanged = true;
                        }
                        else
                        {
                            point[0].air.T = (point[0].air.T + previous.Tmax) / 2.0;
                            AirTempChanged = true;
                        }
                    }
                }
                else
                { break; }
            }

        }

        /// <summary>
        /// The near-limit bands are 5% of the span between the theoretical extremes. Example: Max
        /// 80, Min 20 gives a span of 60, so "near max" means above 77 and "near min" below 23. It
        /// clamps only when CheckForTheoMaxMin is on and the reserve kept the same sign over two
        /// calls.
        /// </summary>
        private void CheckForTemperatureLimits(ref defs.Fluid fluid, ref PointInformation[] point,
            ref TemperatureControl control, ref EstimationInformation previous,
            ref double surfaceReserve, ref bool IsTheoTempLimit)
        {
            double TempDifference = control.MaxT_Theoretical - control.MinT_Theoretical;
            control.AirOutTempNearTheoMax = point[0].air.T > (control.MaxT_Theoretical - TempDifference * 0.05);
            control.AirOutTempNearTheoMin = point[0].air.T < (control.MinT_Theoretical + TempDifference * 0.05);

            // Both the stored reserve and the current reserve must share the sign; a zero in
            // either clears the flag.
            control.PositiveSR = previous.surfaceReserve > 0 && surfaceReserve > 0;
            control.NegativeSR = previous.surfaceReserve < 0 && surfaceReserve < 0;

            if (control.AirOutTempNearTheoMax && control.PositiveSR && control.CheckForTheoMaxMin)
            {
                // The unclamped estimate is saved so later halving steps can move back toward it.
                previous.T = point[0].air.T;
                if (control.MaxT_Theoretical < fluid.i.T)
                    point[0].air.T = control.MaxT_Theoretical - 0.01;
                else
                    point[0].air.T = control.MaxT_Theoretical - 0.1;
                IsTheoTempLimit = true;
            }
            else if (control.AirOutTempNearTheoMin && control.NegativeSR && control.CheckForTheoMaxMin)
            {
                previous.T = point[0].air.T;
                point[0].air.T = control.MinT_Theoretical + 0.1;
                IsTheoTempLimit = true;
            }
        }

        #region Pressure Drop Calculations

        /// <summary>
        /// For each interval it evaluates air properties at the mean temperature, then a tube-bank
        /// friction term and a plain-fin channel term. Both terms scale the dynamic pressure at the
        /// core velocity. It returns the area-weighted total divided by the required surface, with
        /// a fin-distance multiplier for some geometry IDs.
        /// </summary>
        private double StepByStepHeaterAirSidePressureDrop(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Air air, defs.Coil coil, TotalInformation totals)
        {
            #region Local Parameters

            double fb;             //Correction Factor for Corrugation Effect on Pressure Drop
            double ff;             //Correction Factor for Corrugation Effect on Pressure Drop
            double fp;             //Correction Factor for Corrugation Effect on Pressure Drop

            CorrugationFactors(coil, out fb, out ff, out fp);

            // The coating is counted on both faces of the fin.
            double finThicknessTotal = coil.finThickness + 2.0 * coil.finCoatingThickness;
            // Free-flow fraction: the open transverse share times the open fin-gap share. Example:
            // XT 25 mm, D 10 mm gives 0.6; pitch 2 mm with 0.2 mm total thickness gives 0.9; so a1
            // = 0.54. Core velocity is vFront/a1.
            double a1 = (coil.XT - coil.tubeDiameterExternal) / coil.XT * ((coil.finDistance - finThicknessTotal) / coil.finDistance);
            double Xbar = coil.XT / coil.tubeDiameterExternal;
            double Ybar = coil.XL / coil.tubeDiameterExternal;
            double A = 0.0;
            double B = 0.0;
            double C = 0.0;
            double Re3 = 0.0;

            #endregion

            #region Pressure-Drop Calculations of the Fluid Passing Outside the Pipes : Just for control

            //Friction factor
            for (int count = 1; count < NrOfIntervals + 1; count++)
            {
                // Properties come from the mean absolute temperature of the interval's two end
                // points.
                double T_mean = (point[count].air.T_K + point[count - 1].air.T_K) / 2.0;
                double humidityRatio = air.i.w;

                RefpropInterpolation.Result resultRefprop = RefpropObject.TemperaturePressure(1, T_mean, air.Patmosphere);

                // dH is the enthalpy slope between the two points, used as the specific heat.
                double dH = (point[count - 1].air.H - point[count].air.H) / (point[count - 1].air.T - point[count].air.T);

                // Density is scaled by (1 + w) for the moisture carried.
                double dens = resultRefprop.rho * (1.0 + humidityRatio);
                double dynvis = resultRefprop.mu;
                double thdat = resultRefprop.k;
                double Pr = dynvis * dH / thdat;

                // air.mf scaled by (1 + w), divided by the moist density, gives the volumetric
                // flow; dividing by face area gives the frontal velocity.
                double mfar = air.mf * (1.0 + humidityRatio) / dens;
                double vFront = mfar / coil.faceAreaTotal;

                // The Reynolds number uses the tube outside diameter and the core velocity
                // vFront/a1.
                double Re4 = vFront * dens * coil.tubeDiameterExternal / (a1 * dynvis);


                #region Friction Factor Equations

                // Re3 ends up holding the friction coefficient. It adds the laminar-like term B =
                // A/Re4 to the term C, which is blended in by 1 − exp(…) of Re4. Inline banks use
                // one set of pitch fits, and all other patterns use the else branch.
                if (coil.tubePattern == defs.TubePattern.inline)
                {
                    double C1 = Power(1 - 0.94 / Ybar, 0.6);          //1-0.94/Y
                    double C2 = Power(Xbar - 0.85, 1.3);
                    double C3 = Power(10.0, 0.47 * (Ybar / Xbar - 1.5));

                    A = 280.0 * pi * (0.75 + Power((Power(Ybar, 0.5) - 0.6), 2)) / (Power(Xbar, 1.6) * (4.0 * Xbar * Ybar - pi));
                    C = 0.03 * (Xbar - 1.0) * (Ybar - 1.0) + (0.22 + 1.2 * (C1 / C2)) * C3;
                    B = A / Re4;
                    // The row correction 1/X̄²·(1/rowCount − 0.1) shrinks as rows increase,
                    // turning negative beyond 10 rows.
                    C = C / Power(Re4, 0.1 * Ybar / Xbar) + 1.0 / (Xbar * Xbar) * (1.0 / coil.rowCount - 0.1);
                    Re3 = B + C * (1.0 - Math.Exp(-((Re4 + 1000.0) / 2000.0)));
                }
                else
                {
                    A = 280.0 * pi * (0.75 + Power((Power(Ybar, 0.5) - 0.6), 2)) / (Power(Xbar, 1.6) * (4.0 * Xbar * Ybar - pi));
                    double C1 = 1.2 / Power((Xbar - 0.85), 1.08);
                    double C2 = 0.4 * Power((Ybar / Xbar - 1.0), 3);
                    double C3 = 0.01 * Power((Xbar / Ybar - 1.0), 3);
                    C = 2.5 + C1 + C2 - C3;
                    C = C / Power(Re4, 0.25) + 1.0 / (Xbar * Xbar) * (1.0 / coil.rowCount - 0.1);
                    B = A / Re4;
                    Re3 = B + C * (1.0 - Math.Exp(-(Re4 + 200.0) / 1000.0));
                }
                #endregion

                #region Pressure drop on Tube Side

                // Pressure drop is the friction coefficient times rowCount times the dynamic
                // pressure at core velocity, ρ·(vFront/a1)²/2.
                interval[count - 1].dPAirTube = Re3 * coil.rowCount * dens * Power(vFront, 2) / (a1 * a1 * 2.0);

                #endregion

                #region Piain Fin

                // De is the channel diameter used for the fin-gap Reynolds number and the friction
                // correlations.
                double De = 1.8 * (coil.finDistance - finThicknessTotal) + 0.1 * coil.tubeDiameterExternal;
                double C5 = (coil.finDistance - finThicknessTotal) / (coil.XT - coil.tubeDiameterExternal);
                // The laminar correction runs from 1.5 when the gap ratio C5 is 0 down toward 0.84
                // for large C5.
                double C6 = 0.84 + 0.66 * Math.Exp(-C5 / 0.33);
                double Re6 = vFront * De * dens / (dynvis * a1);
                double Ra = Power(10.0, -3) * 0.078;
                // There are three candidates: the scaled laminar 64/Re, a fully rough value, and a
                // Colebrook iteration starting at 0.03. The iteration stops when successive values
                // differ by less than 0.001, or after 100 passes. The largest of the three
                // governs.
                double F1 = C6 * 64.0 / Re6;
                double F2 = Power(2.0 * Math.Log10(De / Ra) + 1.14, -2.0);
                double F3 = 0.03;
                double ss = 0.03;
                for (int count2 = 0; count2 < 100; count2++)
                {
                    double F0 = 2.51 / (Re6 * Power(F3, 0.5)) + Ra / (3.71 * De);
                    F3 = Power(-2.0 * Math.Log10(F0), -2);
                    if (Math.Abs(ss - F3) < 0.001) { break; }
                    ss = F3;
                }
                double F4 = Math.Max(F3, F1);
                double F5 = Math.Max(F4, F2);
                double Nf = 0.0;

                if (coil.tubePattern == defs.TubePattern.inline)
                {
                    Nf = 0.25 + F5 * coil.XL / De;
                }
                else
                {
                    // Non-inline patterns scale the row depth by 2/√3.
                    Nf = 0.25 + 2.0 / Power(3.0, 0.5) * (coil.XL * F5) / De;
                }

                // The corrugation factor fp multiplies only the fin part, not the tube part.
                interval[count - 1].dPAirFin = fp * Nf * coil.rowCount * dens * (Power(vFront, 2.0) / (a1 * a1 * 2.0));
                #endregion

                #region Dry and Total External Pressure Drop

                interval[count - 1].dPair = interval[count - 1].dPAirFin + interval[count - 1].dPAirTube;
                // No condensation term is added, so the dry drop equals the total.
                interval[count - 1].dPAirDry = interval[count - 1].dPair;

                #endregion
            }

            #endregion

            #region Area Average Pressure-Drop of the Fluid Passing Outside the Tubes

            // Values are added onto the totals with +=, so those totals must start at zero for a
            // fresh result.
            for (int count = 0; count < NrOfIntervals; count++)
            {
                totals.dPAirTubeArea += interval[count].dPAirTube * interval[count].area;

                totals.dPAirFinArea += interval[count].dPAirFin * interval[count].area;

                totals.dPAirArea += interval[count].dPair * interval[count].area;

                totals.dPAirDryArea += interval[count].dPAirDry * interval[count].area;
            }

            #endregion

            #region Required Surface Averages

            double AirPressureDropTubeArea_r = totals.dPAirTubeArea / totals.requiredSurface;
            double AirPressureDropFinArea_r = totals.dPAirFinArea / totals.requiredSurface;

            double AirPressureDropDryArea_r = totals.dPAirDryArea / totals.requiredSurface;
            double AirPressureDropArea_r = totals.dPAirArea / totals.requiredSurface;

            // The listed geometry IDs get a multiplier stepped by fin distance: below 3 mm 1.16,
            // below 5 mm 1.17165, below 8 mm 1.1952365, otherwise 1.2. Example: 4 mm gives
            // 1.17165.
            if (coil.geometryID == 60 || coil.geometryID == 61 || coil.geometryID == 41 || coil.geometryID == 42)
            {
                if (coil.finDistance < 3.0 * 0.001) { AirPressureDropArea_r *= 1.16; }
                else if (coil.finDistance < 5.0 * 0.001) { AirPressureDropArea_r *= 1.17165; }
                else if (coil.finDistance < 8.0 * 0.001) { AirPressureDropArea_r *= 1.1952365; }
                else { AirPressureDropArea_r *= 1.2; }
            }

            #endregion

            return AirPressureDropArea_r;
        }

        /// <summary>
        /// Per interval, it finds fluid properties at the mean temperature and the velocity in one
        /// circuit. The friction factor is the largest of six estimates. The drop over all passes
        /// gets an extra velocity head per pass change. The result is the area-weighted average
        /// over the required surface.
        /// </summary>
        private double StepByStepHeaterFluidSidedPTube(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Fluid fluid, defs.Coil coil, TotalInformation totals)
        {
            double PressureDrop_Fluidside = 0.0;
            double f = 0.0;
            double f1 = 0.0;
            double f4 = 0.0;
            double A = 0.0;
            double B = 0.0;
            double E = 0.0;

            // Roughness depends on tube material ID; other IDs leave it at 0.
            double e = 0;

            if (coil.tubeMaterialID == 1)          // Bakir
            {
                e = 0.04 * Power(10, -3);
            }
            if (coil.tubeMaterialID == 2)      //Aluminium
            {
                e = 0.0015 * Power(10, -3);
            }

            double Acs = pi * coil.tubeDiameterInternal * coil.tubeDiameterInternal / 4.0;
            for (int count = 1; count < NrOfIntervals + 1; count++)
            {
                double T_ave = (point[count].fluid.T_K + point[count - 1].fluid.T_K) / 2.0;
                double dens = 0;
                double viscosity = 0;
                double Cp = 0;
                FluidMixtures FM = new FluidMixtures();
                FluidMixtures.MixtureDataPoint mixtureData = new FluidMixtures.MixtureDataPoint();
                mixtureData = FM.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, T_ave);
                dens = mixtureData.rho;
                viscosity = mixtureData.Viscosity;
                Cp = mixtureData.Cp;

                // mf/dens is the volumetric flow, and dividing by circuits × tube area gives the
                // per-tube velocity. Example: 2 kg/s at 1000 kg/m³ is 0.002 m³/s; 10 circuits of
                // 1e-4 m² give 2 m/s.
                double velocity_Total_mean = fluid.mf / dens;
                double velocity_Single_mean = velocity_Total_mean / (coil.circuitCount * Acs);
                double Re_i = velocity_Single_mean * coil.tubeDiameterInternal * dens / viscosity;
                #region Friction Factor Equations
                // The laminar, Blasius and power-law candidates each depend only on Re.
                f1 = 64 / Re_i;
                f = 0.3164 / Power(Re_i, 0.25);
                f4 = 0.0054 + 0.3964 / Power(Re_i, 0.3);
                A = 0.03;
                E = 0.03;
                double Lamda = 0.03;
                double Lamda2 = 0.03;
                double Lamda_Old = 0;
                // Smooth-pipe iteration 1/√λ = 2·log10(Re·√λ). After the first pass it evaluates
                // at the mean of the last two iterates to damp oscillation. It stops at a change
                // below 1e-6, or after 100 passes.
                for (int count2 = 0; count2 < 100; count2++)
                {
                    double F0;
                    if (count2 == 0)
                    {
                        F0 = 2.0 * Math.Log10(Re_i * Power(Lamda, 0.5));
                        Lamda_Old = Lamda;
                        Lamda = Power(1.0 / F0, 2);
                    }
                    else
                    {
                        F0 = 2.0 * Math.Log10(Re_i * Power((Lamda_Old + A) / 2.0, 0.5));
                        Lamda_Old = Lamda;
                        Lamda = Power(1.0 / F0, 2);
                    }
                    if (Math.Abs(A - Lamda) < 0.000001) { break; }
                    A = Lamda;
                }
                // Fully rough value from the diameter-to-roughness ratio.
                double F1_f = 1.0 / Power(2.0 * Math.Log10(coil.tubeDiameterInternal / e) + 1.14, 2);
                double x = 0.0;
                // Colebrook iteration using roughness e, with the same two-iterate averaging and
                // stopping rule as above.
                for (int count2 = 0; count2 < 100; count2++)
                {
                    double F0;
                    if (count2 == 0)
                    {
                        F0 = 2.51 / (Re_i * Power(Lamda2, 0.5)) + e / (3.71 * coil.tubeDiameterInternal);
                        x = Lamda2;
                        Lamda2 = Power(-2.0 * Math.Log10(F0), -2);
                    }
                    else
                    {
                        F0 = 2.51 / (Re_i * Power((x + E) / 2.0, 0.5)) + e / (3.71 * coil.tubeDiameterInternal);
                        x = Lamda2;
                        Lamda2 = Power(-2.0 * Math.Log10(F0), -2);
                    }
                    if (Math.Abs(E - Lamda2) < 0.000001) { break; }
                    E = Lamda2;

                }
                B = Math.Max(f1, f);
                B = Math.Max(B, f4);
                B = Math.Max(B, Lamda);
                B = Math.Max(B, F1_f);
                B = Math.Max(B, Lamda2);

                // passCount·f·L/D is the straight-tube friction; (passCount − 1) adds one velocity
                // head for each change of pass.
                double ax = coil.passCount * B * coil.length / coil.tubeDiameterInternal + (coil.passCount - 1);
                #endregion
                interval[count - 1].dPTube = ax * dens * velocity_Single_mean * velocity_Single_mean * 0.5;
                totals.dPTubeArea += interval[count - 1].dPTube * interval[count - 1].area;
            }



            PressureDrop_Fluidside = totals.dPTubeArea / totals.requiredSurface;
            return PressureDrop_Fluidside;
        }

        /// <summary>
        /// Inlet and outlet headers are computed alike from the fluid properties at point[0] and
        /// point[NrOfIntervals]. Each speed uses the flow per connection pipe, and each friction
        /// factor is the largest of six estimates. The loss coefficient (height + 0.2)·f/D + 3
        /// multiplies each dynamic pressure, and the two results are summed. It also stores both
        /// speeds on coil.
        /// </summary>
        private double StepByStepHeaterFluidSidedPManifold(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Fluid fluid, defs.Coil coil, TotalInformation totals)
        {
            double PressureDrop_ManifoldSide = 0.0;

            double A = 0.0;
            double B = 0.0;
            double C = 0.0;
            double TotalMassFlowFluidSide = fluid.mf;

            double d = 0;
            // Roughness depends on manifold material ID; other IDs leave it at 0.
            if (coil.manifoldMaterialID == 2)          // Aluminaim
            {
                d = 0.0015 * Power(10, -3);
            }            
            if (coil.manifoldMaterialID == 1)      // Bakir
            {
                d = 0.04 * Power(10, -3);
            }            
            if (coil.manifoldMaterialID == 6 || coil.manifoldMaterialID == 5)      // Celik
            {
                d = 0.08 * Power(10, -3);
            }

            // Speed is 4·(mf/n)/(ρ·π·D²). Example: 2 kg/s, one pipe, 1000 kg/m³ and D = 0.05 m
            // give 8/7.854 ≈ 1.02 m/s.
            coil.manifoldInletFluidSpeed = 4 * (TotalMassFlowFluidSide / (coil.ManifoldConnectionPipeCount)) / (point[0].fluid.rho * coil.manifoldInletInnerDiameter * coil.manifoldInletInnerDiameter * pi);
            double Re = coil.manifoldInletFluidSpeed * coil.manifoldInletInnerDiameter * point[0].fluid.rho / point[0].fluid.mu;
            double f1 = 64 / Re;
            double f = 0.3164 / Power(Re, 0.25);
            double f4 = 0.0054 + 0.3964 / Power(Re, 0.3);
            double Lamda = 0.03;
            double Lamda2 = 0.03;
            double Lamda3 = 0.03;
            double Lamda4 = 0.03;
            double F0;
            // Unlike the tube side, these iterations are undamped and stop at a 0.001 change.
            for (int count = 0; count < 100; count++)
            {
                F0 = 2.0 * Math.Log10(Re * Power(Lamda3, 0.5));
                Lamda3 = Power(1.0 / F0, 2);

                if (Math.Abs(Lamda - Lamda3) < 0.001) { break; }
                Lamda = Lamda3;
            }

            double F1_f = 1.0 / Power(2.0 * Math.Log10(coil.manifoldInletInnerDiameter / d) + 1.14, 2);

            for (int count = 0; count < 100; count++)
            {
                F0 = 2.51 / (Re * Power(Lamda4, 0.5)) + d / (3.71 * coil.manifoldInletInnerDiameter);
                Lamda4 = Power(-2.0 * Math.Log10(F0), -2);

                if (Math.Abs(Lamda2 - Lamda4) < 0.001) { break; }
                Lamda2 = Lamda4;
            }

            A = Math.Max(f1, f);
            A = Math.Max(A, f4);
            A = Math.Max(A, Lamda3);
            A = Math.Max(A, F1_f);
            A = Math.Max(A, Lamda4);

            // The header length is the coil height plus 0.2, and the fixed 3 adds three velocity
            // heads of local loss.
            double Height_without_chamber = coil.height + 0.2;
            A = Height_without_chamber * A / coil.manifoldInletInnerDiameter + 3;
            B = A * point[0].fluid.rho * coil.manifoldInletFluidSpeed * coil.manifoldInletFluidSpeed / 2.0;

            //Manifold Front Side Second Half

            coil.manifoldOutletFluidSpeed = 4 * (TotalMassFlowFluidSide / (coil.ManifoldConnectionPipeCount)) / (point[NrOfIntervals].fluid.rho * coil.manifoldOutletInnerDiameter * coil.manifoldOutletInnerDiameter * pi);
            // The outlet header repeats the inlet steps using the end point's density and
            // viscosity.
            double Re2 = coil.manifoldOutletFluidSpeed * coil.manifoldOutletInnerDiameter * point[NrOfIntervals].fluid.rho / point[NrOfIntervals].fluid.mu;
            double f1_2 = 64 / Re2;
            double f_2 = 0.3164 / Power(Re2, 0.25);
            double f4_2 = 0.0054 + 0.3964 / Power(Re2, 0.3);
            double Lamda_2 = 0.03;
            double Lamda2_2 = 0.03;
            double Lamda3_2 = 0.03;
            double Lamda4_2 = 0.03;
            for (int count = 0; count < 100; count++)
            {
                F0 = 2.0 * Math.Log10(Re2 * Power(Lamda3_2, 0.5));
                Lamda3_2 = Power(1.0 / F0, 2);

                if (Math.Abs(Lamda_2 - Lamda3_2) < 0.001) { break; }
                Lamda_2 = Lamda3_2;
            }

            double F1_f_2 = 1.0 / Power(2.0 * Math.Log10(coil.manifoldOutletInnerDiameter / d) + 1.14, 2);

            for (int count = 0; count < 100; count++)
            {
                F0 = 2.51 / (Re2 * Power(Lamda4_2, 0.5)) + d / (3.71 * coil.manifoldOutletInnerDiameter);
                Lamda4_2 = Power(-2.0 * Math.Log10(F0), -2);

                if (Math.Abs(Lamda2_2 - Lamda4_2) < 0.001) { break; }
                Lamda2_2 = Lamda4_2;
            }

            A = Math.Max(f1_2, f_2);
            A = Math.Max(A, f4_2);
            A = Math.Max(A, Lamda3_2);
            A = Math.Max(A, F1_f_2);
            A = Math.Max(A, Lamda4_2);

            A = Height_without_chamber * A / coil.manifoldOutletInnerDiameter + 3;

            C = A * point[NrOfIntervals].fluid.rho * coil.manifoldOutletFluidSpeed * coil.manifoldOutletFluidSpeed / 2.0;

            // The two header losses add because the fluid passes through both in series.
            PressureDrop_ManifoldSide = B + C;

            return PressureDrop_ManifoldSide;
        }

        #endregion

        #endregion
    }
}
