/*
 * Sizes and converges a cooling coil solved as a chain of intervals, where point[i] and point[i+1]
 * bound interval[i]; air enters at point[0], and the fluid enters at point[NrOfIntervals] and
 * leaves at point[0]. StepByStepTotalValuesAndLMTD sums interval heat flows, builds a log-mean
 * temperature difference per interval and turns it into the area each interval needs, and
 * StepByStepEstimateAirOutletTemperature uses those totals and the surface reserve to pick the
 * next air outlet temperature, keeping its search state in the shared EstimationInformation.
 * StepByStepCoolerAirSidePressureDrop weights its per-interval drops by the interval areas and
 * totals.requiredSurface that the totals method sets. The manifold pressure drop and the initial
 * air-side heat transfer coefficient are computed from coil geometry and end-point properties.
 */
using System;
using System.Linq;

namespace Calterex.LordeRio
{
    public partial class Coil
    {
        #region StepByStep

        /// <summary>
        /// Gets each interval's required area from Q = U·A·ΔT, using a fluid temperature profile
        /// rebuilt from heat shares, then reports the area-weighted mean U. totals.q must be
        /// nonzero and the point arrays must hold NrOfIntervals + 1 entries.
        /// </summary>
        private void StepByStepTotalValuesAndLMTD(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Air air,
            defs.Fluid fluid, defs.Coil coil, TotalInformation totals)
        {
            // Every accumulator is zeroed first, so calling this again per iteration does not add
            // to the sums of the previous pass.
            totals.requiredSurface = 0;
            totals.UArea = 0;
            totals.q = 0;
            totals.qFrost = 0;
            totals.qlatent = 0;
            totals.qsensible = 0;
            totals.condensingFlow = 0;
            totals.LMTDArea = 0;
            totals.mFrost = 0;
            totals.kgeTotal = 0;

            for (int index = 0; index < NrOfIntervals; index = index + 1)
            {
                totals.q = totals.q + interval[index].qtotal;
                totals.qlatent = totals.qlatent + interval[index].qlatent;
                totals.qsensible = totals.qsensible + interval[index].qsensible;
                totals.qFrost = totals.qFrost + interval[index].qFrost;
                totals.condensingFlow = totals.condensingFlow + interval[index].mcondensation;
                totals.mFrost = totals.mFrost + interval[index].mFrost;
            }

            // The fluid's total temperature change is spread over the intervals in proportion to
            // each interval's share of the heat. Example: ends at 12 and 7 with interval heats 300
            // and 100 give point1 = 12 − 5·0.75 = 8.25 and point2 = 8.25 − 1.25 = 7, so the last
            // point always lands back on point[NrOfIntervals].fluid.T.
            point[0].TfluidCorrected = point[0].fluid.T;
            for (int index = 1; index < NrOfIntervals + 1; index = index + 1)
            {
                point[index].TfluidCorrected = point[index - 1].TfluidCorrected - (point[0].fluid.T - point[NrOfIntervals].fluid.T) * interval[index - 1].qtotal / totals.q;
            }

            for (int index = 1; index < NrOfIntervals + 1; index = index + 1)
            {
                double dtair1, dtair2;

                // Absolute end differences keep the logarithm's argument positive; neither may be
                // zero, or the log mean collapses and the area becomes infinite.
                dtair1 = System.Math.Abs(point[index - 1].air.T - point[index - 1].TfluidCorrected);
                dtair2 = System.Math.Abs(point[index].air.T - point[index].TfluidCorrected);

                // When both end differences match, the log-mean formula becomes 0/0, so the end
                // difference itself is used. Example: 10 and 5 give (10 − 5) / ln 2 ≈ 7.21.
                if (System.Math.Abs(dtair1 - dtair2) > 0.000001)
                {
                    interval[index - 1].dtmx = (dtair1 - dtair2) / System.Math.Log(dtair1 / dtair2);
                }
                else
                {
                    interval[index - 1].dtmx = dtair1;
                }
                // Area follows from Q = U·A·ΔT rearranged as A = Q / (U·ΔT) with the interval's
                // log-mean difference.
                interval[index - 1].area = interval[index - 1].qtotal / (interval[index - 1].U * interval[index - 1].dtmx);
            }


            for (int index = 0; index < NrOfIntervals; index = index + 1)
            {
                // UArea accumulates U·A, so dividing by the summed area below gives an
                // area-weighted mean U.
                totals.UArea = totals.UArea + interval[index].area * interval[index].U;
                totals.requiredSurface = totals.requiredSurface + interval[index].area;
                // kgeTotal is reset above, so it sums only the intervals of this call.
                totals.kgeTotal = totals.kgeTotal + interval[index].kge;
            }
            totals.U = totals.UArea / totals.requiredSurface;
            // kgeTotal ends as the plain sum of interval kge values divided by the total required
            // surface.
            totals.kgeTotal = totals.kgeTotal / totals.requiredSurface;
        }

        /// <summary>
        /// Picks the next air outlet temperature. Flow-driven modes (mass or volumetric flow) and
        /// the first iteration use an effectiveness estimate; other modes move along the surface
        /// reserve with a secant or bracketing step. The Tmin/Tmax bracket, the last outlet
        /// temperature, epsilon and reserve are kept in previous for the next call.
        /// </summary>
        private void StepByStepEstimateAirOutletTemperature
            (int iterationCount, int NrOfIntervals, double surfaceReserve, PointInformation[] point, defs.Air air,
            defs.Fluid fluid, defs.Coil coil, TotalInformation totals, EstimationInformation previous, TemperatureControl control)
        {
            // pl is the index of the last point, the air outlet.
            int pl = NrOfIntervals;
            double eps = 1.0;
            double q2 = 0;
            bool WithFlux = (fluid.CalculationMode == defs.CalculationMode.MassFlow || fluid.CalculationMode == defs.CalculationMode.VolumetricFlow);

            // Narrows the bracket: a reserve above 0.05 makes the current outlet temperature the
            // new upper bound, one below −0.05 makes it the new lower bound, but only when it lies
            // inside the current bracket.
            if (surfaceReserve > 0.05 && point[pl].air.T < previous.Tmax && point[pl].air.T > previous.Tmin)
                previous.Tmax = point[pl].air.T;
            else if (surfaceReserve < -0.05 && point[pl].air.T > previous.Tmin && point[pl].air.T < previous.Tmax)
                previous.Tmin = point[pl].air.T;

            // When the limit check moves the outlet temperature to a theoretical bound, both
            // update branches and the final clamp are skipped.
            bool IsTheoTempLimit = false;
            if (control.CheckForTheoMaxMin && !WithFlux)
            {
                CheckForTemperatureLimitsCooler(ref fluid, ref point, ref control, ref previous, ref surfaceReserve, ref IsTheoTempLimit, ref NrOfIntervals, ref WithFlux);
            }

            // Effectiveness path: used always in flow modes, and only on the first iteration
            // otherwise.
            if ((WithFlux || iterationCount < 1) && !IsTheoTempLimit)
            {
                double umax;
                double iterationlimit = 10;

                // Past ten iterations, remembers the epsilon that produced the smallest positive
                // and the negative closest to zero reserve; previous.epsilon is the value from the
                // call that led to the current reserve.
                if (iterationCount > iterationlimit)
                {
                    if (surfaceReserve > 0 && surfaceReserve < previous.MinPozitiveSR)
                    {
                        previous.eps_atMinPozitiveSR = previous.epsilon;
                        previous.MinPozitiveSR = surfaceReserve;
                    }
                    else if (surfaceReserve < 0 && surfaceReserve > previous.MaxNegaticeSR)
                    {
                        previous.eps_atMaxNegaticeSR = previous.epsilon;
                        previous.MaxNegaticeSR = surfaceReserve;
                    }
                }

                double eps_random_mini = 0.0001;
                double eps_random_maxi = 0.1;
                // The random step size is 10% of |coil.surfaceReserve|, clamped to [0.0001, 0.1].
                // Example: reserve 0.3 gives 0.03; reserve 2 gives 0.2, clamped to 0.1.
                umax = System.Math.Abs(coil.surfaceReserve) * 0.1;

                if (umax < eps_random_mini)
                    umax = eps_random_mini;
                if (umax > eps_random_maxi)
                    umax = eps_random_maxi;

                double eps_random1, eps_random2;
                eps_random1 = -1 * umax;
                eps_random2 = 1 * umax;

                //CALCULATION
                double h1 = point[0].air.H;
                double h2 = point[NrOfIntervals].air.H;
                // hb is the air enthalpy change per degree across the whole coil, so qcond is an
                // air capacity rate in enthalpy terms; inlet and outlet air temperatures must
                // differ.
                double hb = (h1 - h2) / (point[0].air.T - point[pl].air.T);
                double qcond = air.mf * hb;
                // Fluid specific heat is averaged over both coil ends.
                double Cp1 = (point[0].fluid.Cp + point[pl].fluid.Cp) / 2;
                double qmed1 = fluid.mf * Cp1;
                double cmax = System.Math.Max(qcond, qmed1);
                double cmin = System.Math.Min(qcond, qmed1);
                // cr lies in (0, 1] because cmin never exceeds cmax.
                double cr = cmin / cmax;
                // The transfer-unit count is referenced to the air-side rate qcond, not to cmin.
                double Nre = totals.U * coil.externalAreaTotal / qcond;

                if (iterationCount < iterationlimit)
                {
                    //for the first 10 loop calculation the efficiency is calculated based on NTU method
                    //it is just a convergence algorithm showed it is effectiv
                    if (cr < 1)
                    {
                        // Counterflow effectiveness. Example: Nre = 1, cr = 0.5 gives (1 − e^−0.5)
                        // / (1 − 0.5·e^−0.5) = 0.3935 / 0.6967 ≈ 0.565.
                        eps = (1 - System.Math.Exp(-Nre * (1 - cr))) / (1 - cr * System.Math.Exp(-Nre * (1 - cr)));
                    }
                    else
                    {
                        // The balanced-flow limit of the counterflow formula when cr reaches 1.
                        eps = Nre / (1 + Nre);
                    }
                }
                else
                {
                    //the calculations are done for avoiding the overshoot of solution

                    //if the surfase resrve is on difirent sides, the efficiency for zero surface reserve is calculated
                    //with the value of eps for the
                    if ((previous.surfaceReserve < 0 && coil.surfaceReserve > 0 || previous.surfaceReserve > 0 && coil.surfaceReserve < 0) &&
                        (previous.eps_atMaxNegaticeSR != 0 && previous.eps_atMinPozitiveSR != 0 ))
                    {

                        eps = (previous.eps_atMinPozitiveSR + previous.eps_atMaxNegaticeSR) / 2;
                    }
                    //else take a random move to try to get results on different side
                    else
                    {
                        // Otherwise epsilon steps up by umax on a positive reserve and down on a
                        // negative one.
                        if (surfaceReserve > 0)
                        {
                            eps = previous.epsilon + eps_random2;
                        }
                        else
                        {
                            eps = previous.epsilon + eps_random1;
                        }
                    }
                }
                //limit the efficiency to maximum allowed
                if (eps >= control.eps_max)
                {
                    // Epsilon is capped at control.eps_max, and the flag records that the cap was
                    // hit.
                    eps = control.eps_max;
                    control.EpsilonNearTheoMax = true;

                }
                //calculation of E [W]
                double Deltatmax;
                // Maximum possible heat uses the air inlet temperature and the fluid temperature
                // at point[pl], the fluid inlet end.
                Deltatmax = cmin * (point[0].air.T - point[pl].fluid.T);
                q2 = eps * Deltatmax;

                previous.T = point[pl].air.T;
                // Air-side energy balance: q2 = qcond·(Tin − Tout), solved for the outlet; the old
                // outlet value was saved in previous.T just before.
                point[pl].air.T = -q2 / qcond + point[0].air.T;
                if (WithFlux)
                {
                    // Fluid-side balance gives the fluid outlet at point[0], which is mirrored
                    // into fluid.o.T.
                    point[0].fluid.T = q2 / (fluid.mf * Cp1) + point[pl].fluid.T;
                    fluid.o.T = point[0].fluid.T;
                    //for flux calculation correct the inlet temperature
                    for (int counter = 0; counter < 10; counter++)
                    {
                        double correctedT_fluid = point[0].fluid.T;
                        FluidMixtures fluidMixture = new FluidMixtures();
                        FluidMixtures.MixtureDataPoint dataPoint = new FluidMixtures.MixtureDataPoint();
                        dataPoint = fluidMixture.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, point[0].fluid.T_K);
                        fluid.o.Cp = dataPoint.Cp;

                        double Cp_ = (fluid.i.Cp + fluid.o.Cp) / 2;
                        fluid.o.T = fluid.i.T + q2 / (fluid.mf * Cp_);
                        point[0].fluid.T = fluid.o.T;

                        if (System.Math.Abs(correctedT_fluid - point[0].fluid.T) < 0.0001)
                        {
                            break;
                        }
                    }
                }
            }
            else if (!IsTheoTempLimit)
            {
                // If the outlet temperature did not change since the last call, the secant below
                // would divide by zero, so the outlet is nudged by +0.5 instead.
                if (previous.T != point[pl].air.T)
                {
                    // Near zero reserve (within ±0.1), a temperature and reserve moving in
                    // opposite directions between calls triggers a damped step one third of the
                    // way toward Tmax, and the replaced value tightens the bracket.
                    if (surfaceReserve <= 0.1 && surfaceReserve >= -0.1 && 
                        ((previous.T > point[pl].air.T && previous.surfaceReserve < surfaceReserve) ||
                        (previous.T < point[pl].air.T && previous.surfaceReserve > surfaceReserve)))
                {
                        double swap2 = point[pl].air.T;
                    point[pl].air.T = 1.0 /3.0 * previous.Tmax + 2.0 / 3.0 * point[pl].air.T;
                    previous.T = swap2;
                    if (surfaceReserve < 0 && swap2 > previous.Tmin)
                        previous.Tmin = swap2;
                    else if (surfaceReserve > 0 && swap2 < previous.Tmax)
                        previous.Tmax = swap2;
                }
                else
                {
                    // adjust the air temperature
                    double sraire, swap2, swap1;

                    // Secant step: the outlet temperature where the line through (previous.T,
                    // previous reserve) and (current T, current reserve) crosses zero reserve.
                    // Example: (15, 0.2) and (14, −0.2) give 15 − 0.2·1/0.4 = 14.5; equal reserves
                    // would divide by zero.
                    sraire = previous.surfaceReserve - surfaceReserve;
                    swap2 = point[pl].air.T;
                    swap1 = previous.T - swap2;
                    point[pl].air.T = previous.T - previous.surfaceReserve * swap1 / sraire;

                    previous.T = swap2;
                    }
                }
                else
                {
                    previous.T = point[pl].air.T;
                    point[pl].air.T = point[pl].air.T + 0.5;
                }
            }

            // In non-flow modes a step that leaves the bracket is replaced by its midpoint.
            if ((point[pl].air.T > previous.Tmax || point[pl].air.T < previous.Tmin) && !IsTheoTempLimit && !WithFlux)
            {
                point[pl].air.T = (previous.Tmin + previous.Tmax) / 2;
            }

            // eps stays 1.0 unless the effectiveness path ran, so after a secant or bracketing
            // step previous.epsilon is 1.0.
            previous.epsilon = eps;
            previous.surfaceReserve = surfaceReserve;
        }

        /// <summary>
        /// Flags an outlet temperature within 5% of the theoretical span from either bound.
        /// Example: bounds 5 and 25 give a span of 20, so "near min" is below 6 and "near max" is
        /// above 24. Near min with a positive reserve on both this and the previous call pins the
        /// outlet just above the minimum; near max with two negative reserves pins it 0.1 below the
        /// maximum, and IsTheoTempLimit is set.
        /// </summary>
        private void CheckForTemperatureLimitsCooler(ref defs.Fluid fluid, ref PointInformation[] point, ref TemperatureControl control, ref EstimationInformation previous, 
            ref double surfaceReserve, ref bool IsTheoTempLimit, ref int NrOfIntervals, ref bool IsWithflow)
        {
            double deltaT_MaxTheoMinTheo = control.MaxT_Theoretical - control.MinT_Theoretical;
            control.AirOutTempNearTheoMax = point[NrOfIntervals].air.T > control.MaxT_Theoretical - deltaT_MaxTheoMinTheo * 0.05;
            control.AirOutTempNearTheoMin = point[NrOfIntervals].air.T < control.MinT_Theoretical + deltaT_MaxTheoMinTheo * 0.05;
            // Both flags need the same sign on two consecutive calls, so a single sign is not
            // enough to pin the temperature.
            control.PositiveSR = (previous.surfaceReserve > 0 && surfaceReserve > 0);
            control.NegativeSR = (previous.surfaceReserve < 0 && surfaceReserve < 0);

            if (control.AirOutTempNearTheoMin && control.PositiveSR && control.CheckForTheoMaxMin)
            {
                previous.T = point[NrOfIntervals].air.T;
                // The offset above the minimum is 0.01 when the minimum exceeds the fluid inlet
                // temperature, else 0.1.
                if (control.MinT_Theoretical > fluid.i.T)
                    point[NrOfIntervals].air.T = control.MinT_Theoretical + 0.01;
                else
                    point[NrOfIntervals].air.T = control.MinT_Theoretical + 0.1;
                IsTheoTempLimit = true;
            }
            else if (control.AirOutTempNearTheoMax && control.NegativeSR && control.CheckForTheoMaxMin)
            {
                previous.T = point[NrOfIntervals].air.T;
                point[NrOfIntervals].air.T = control.MaxT_Theoretical - 0.1;
                IsTheoTempLimit = true;
            }
        }

        /// <summary>
        /// Per interval, mixes air with condensate properties where condensation occurs, computes a
        /// tube-bank drop and a fin-channel drop, sums them and corrects wet intervals by an
        /// enthalpy ratio. The result is the area-weighted mean over totals.requiredSurface, dry or
        /// wet per DryConditions.
        /// </summary>
        private double StepByStepCoolerAirSidePressureDrop(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Air air,
            defs.Coil coil, TotalInformation totals, bool DryConditions)
        {
            double C, C_heat, C_dp;
            CorrugationFactors(coil, out C, out C_heat, out C_dp);

            double sf;
            // Effective fin thickness includes the coating on both faces.
            sf = coil.finThickness + 2 * coil.finCoatingThickness;
            double sigma;
            // sigma is the free-flow fraction: open share between tubes times open share between
            // fins. Example: XT 25, tube 10, fin pitch 2, sf 0.2 gives 0.6·0.9 = 0.54.
            sigma = (coil.XT - coil.tubeDiameterExternal) / coil.XT * ((coil.finDistance - sf) / coil.finDistance);
            double pt;
            // Transverse and longitudinal pitches in tube diameters; this pl is a local ratio,
            // separate from the point index of the same name elsewhere.
            pt = coil.XT / coil.tubeDiameterExternal;
            double pl;
            pl = coil.XL / coil.tubeDiameterExternal;
            double Eu = 0;
            double R = 0;
            double fi_ = 0;
            double X =0;
            double R_fin = 0;
            double R_tube = 0;
            double w_luft = 0;
            // Interval x−1 is bounded by points x−1 and x; temperature and humidity ratio are
            // averaged over those two points.
            for (int x = 1; x < NrOfIntervals + 1;x=x+1){
                double actualAirT_K = (point[x].air.T_K + point[x-1].air.T_K)/2;
                double actualAirMX = (point[x-1].air.w+ point[x].air.w)/2;
                double actualT_K = actualAirT_K;
		        // The temperature used for the condensate property lookup is held at 273.5 K or
		        // above when the mean air temperature falls below 273.2 K.
		        if (actualAirT_K < 273.2) {actualT_K = 273.5;};
                	
		        FluidMixtures fluidMixture = new FluidMixtures();
                FluidMixtures.MixtureDataPoint dataPoint = new FluidMixtures.MixtureDataPoint();
                // Properties from fluid ID 0 serve here as the condensate properties (rho_f,
                // visc_f, k_f, Cp_f) in the mixing below.
                dataPoint = fluidMixture.GetMixtureDataAllVariables(0,0,actualT_K);
                double   rho_f = dataPoint.rho;
                double   visc_f = dataPoint.Viscosity;
                double k_f = dataPoint.K;
                double Cp_f = dataPoint.Cp;
		        RefpropInterpolation.Result refpropData;
                refpropData = RefpropObject.TemperaturePressure((int)defs.UnitType.Metric, actualAirT_K, air.Patmosphere);
                double qsens = (point[x-1].air.H - point[x].air.H)/(point[x-1].air.T-point[x].air.T);
                double mui = refpropData.mu; 
                // Moist-air density scales the dry value by (1 + humidity ratio).
                double rho = refpropData.rho*(1 + actualAirMX);
                double ki = refpropData.k;
                    // With condensation, the condensed mass fraction is the drop in humidity ratio
                    // over the interval; viscosity is mass-weighted, density volume-weighted, and
                    // conductivity blended by fi_, which rises toward 0.04. Example: fraction
                    // 0.004 gives fi_ = 0.04·(1 − e^−1) ≈ 0.0253.
                    if (interval[x-1].condensation){
                    double condensedMassFraction, condensedVolumeFraction, kk;
                    condensedMassFraction = point[x-1].air.w - point[x].air.w;
                    qsens = qsens * (1 - condensedMassFraction) + Cp_f * condensedMassFraction;
                    mui = mui * (1 - condensedMassFraction) + visc_f * condensedMassFraction;
                    // Converts the condensate mass fraction into a volume fraction from the two
                    // densities.
                    condensedVolumeFraction = condensedMassFraction / rho_f / ((1 - condensedMassFraction) / rho + condensedMassFraction / rho_f);
                    rho = ((1 - condensedVolumeFraction) * point[x].air.rho + condensedVolumeFraction * rho_f);
                    kk = 1;
                    fi_ = kk * 0.04 * (1 - Math.Exp(-condensedMassFraction / 0.004));
                    ki = (1 - fi_) * ki + k_f * fi_;
                    };
                        // Volumetric flow of moist air divided by the face area gives the face
                        // velocity.
                        double w_akt = air.mf * (1 + actualAirMX) / rho;
                        w_luft = w_akt / coil.faceAreaTotal;
                        // Reynolds number on tube diameter with velocity in the free section (face
                        // velocity / sigma).
                        double g_koef; g_koef = w_luft * rho * coil.tubeDiameterExternal / (sigma * mui);  //nagysebesseg
                    // Inline and staggered banks use different fin terms X and blend factors; Eu
                    // is the same tube-bank term for both.
                    if (coil.tubePattern == Coil.defs.TubePattern.inline)
	                {
	                    double F2, F3, F1;
		                F2 = Power(pt - 0.85,1.3); 
		                F1 = Power(10,0.47 * ((pl / pt) -1.5));
		                double X_ = pl / pt;
		                F3 = Power((1 - 0.94 / pl ), 0.6);
		                Eu = 280 * pi * (0.75+  Power(Power(pl, 0.5) - 0.6, 2)) / (Power(pt, 1.6) * (4 * pt * pl - pi));
		                X = 0.03 * (pt - 1) * (pl - 1) + (0.22 + 1.2 * (F3 / F2)) * F1;
		                R = Eu / g_koef;
                        // The fin resistance adds a row-count term 1/pt²·(1/rows − 0.1).
                        R_fin = X / Power(g_koef, 0.1 * X_) + 1 / (pt * pt) * (1.0 / coil.rowCount - 0.1); //ez a Fr
                        // R_tube adds the fin share with a weight 1 − e^−(g+1000)/2000 that grows
                        // with Reynolds number.
                        R_tube = R + R_fin * (1 - Math.Exp(-(g_koef + 1000) / 2000));
	                }
	                else
	                {
                        double F1, F2, F3;
                        Eu = 280 * pi * (0.75 + Power(Power(pl, 0.5) - 0.6, 2)) / (Power(pt, 1.6) * (4 * pt * pl - pi));
	                    F1 = 1.2 / Power(pt - 0.85, 1.08);
	                    F2 = 0.4 * Power(pl/pt - 1, 3);
	                    F3 = 0.01 * Power(pt/pl -1, 3);
	                    X = 2.5 + F1 + F2 -F3;
	                    R = Eu / g_koef;
	                    R_fin = X / Power(g_koef, 0.25) + 1 / (pt * pt) * (1.0 / coil.rowCount - 0.1);
	                    R_tube = R + R_fin * (1 - Math.Exp(-(g_koef + 200) / 1000));
	                }
                        // Tube-bank drop: resistance times rows times the dynamic pressure in the
                        // free section, ρ·(w/σ)²/2.
                        interval[x-1].dPAirTube = (R_tube) * coil.rowCount * rho * Power(w_luft,2) /(sigma * sigma * 2);
                        // fp is the fin-channel characteristic length used for the channel
                        // Reynolds number Res.
                        double fp = 1.8 * (coil.finDistance - sf) + 0.1 * coil.tubeDiameterExternal;
                        double s_ = (coil.finDistance - sf) / (coil.XT - coil.tubeDiameterExternal);
                        double koef_sd = 0.84 + 0.66 * Math.Exp  ((- s_) / (0.33));
                        double Res = w_luft * fp * rho / (mui * sigma);
                        // c is the roughness term in the Colebrook expression below.
                        double c = Power(10,-3) * 0.078;
                        double f1 = koef_sd * 64 / Res;
                        double fg = Power(2 * Math.Log10 (fp/c) +1.14,-2);
                        double f, fo;
                        fo = 0.03;
                        f = 0.03;
		                // Colebrook iteration from f = 0.03: f = (−2·log10(2.51/(Re·√f) +
		                // c/(3.71·fp)))^−2, stopping at a change below 0.001 or after 100 passes.
		                for (int i = 0; i < 100; i++){
                            double B;
                            B = 2.51 / (Res * Power(fo, 0.5)) + c / ( 3.71 * fp);
                            fo = Power(-2 * Math.Log10(B),(-2));
			                if (Math.Abs(f - fo) < 0.001){break;};
			                f = fo;
		                };
                        // The largest of the laminar (koef_sd·64/Re), Colebrook and fully rough
                        // values is taken.
                        double fc = System.Math.Max (fo,f1);
                        double fid = System.Math.Max(fc,fg);
                        double c4 = 0;
                        if (coil.tubePattern == Coil.defs.TubePattern.inline)
		                {
                             c4 = 0.25 + fid * coil.XL/ fp;
		                }
                        else
		                {
                            // The staggered form scales the friction term by 2/√3.
                            c4 = 0.25 + 2 /Power(3, 0.5) * (coil.XL*fid) /fp;
                        }
		                // Fin-channel drop, scaled by the corrugation factor C_dp from
		                // CorrugationFactors.
		                interval[x-1].dPAirFin = C_dp * c4 *coil.rowCount *rho * (Power (w_luft,2) / (sigma * sigma * 2));
                        interval[x-1].dPair = interval[x-1].dPAirFin+ interval[x-1].dPAirTube;
                        // The dry value is stored before the wet correction, so DryConditions can
                        // select it later.
                        interval[x-1].dPAirDry = interval[x-1].dPair;
                    // Wet intervals scale the drop by (datahin/datahout)^0.33, both measured from
                    // the saturated outlet enthalpy. Example: a ratio of 2 multiplies the drop by
                    // about 1.257.
                    if (interval[x-1].condensation){
                        double hinlet, houtlet, houtletsat, datahout, datahin;
                        hinlet = AirCalculations.H((point[x-1].air.T_K), (point[x-1].air.w));
                            houtlet = AirCalculations.H((point[x-1].air.T_K), (point[x].air.w));
                            houtletsat = AirCalculations.H((point[x].air.T_K), (point[x].air.w));
                            datahout = houtlet - houtletsat;
                            datahin = hinlet - houtletsat;
                            interval[x-1].dPair = interval[x-1].dPair* Power (datahin/datahout,0.33);
                    }
             };
    
            // Each interval's drop is weighted by the interval area set in
            // StepByStepTotalValuesAndLMTD.
            for (int x = 0; x < NrOfIntervals;x=x+1){
                totals.dPAirTubeArea = totals.dPAirTubeArea+  interval[x].dPAirTube * interval[x].area;
                totals.dPAirFinArea = totals.dPAirFinArea+ interval[x].dPAirFin * interval[x].area;
                totals.dPAirArea = totals.dPAirArea + interval[x].dPair * interval[x].area;
                totals.dPAirDryArea = totals.dPAirDryArea + interval[x].dPAirDry * interval[x].area;
            }

            // Dividing by the required surface turns the weighted sum into a mean drop per
            // interval.
            if (DryConditions)
                return (totals.dPAirDryArea/totals.requiredSurface);
            else
                return (totals.dPAirArea/totals.requiredSurface);
        }
        
        /// <summary>
        /// Sums inlet and outlet manifold drops, inlet with fluid properties at
        /// point[NrOfIntervals] (fluid entry) and outlet at point[0]. Each side takes the largest
        /// of six friction-factor estimates, converts it with length/diameter plus a fixed 3, and
        /// multiplies by ρv²/2.
        /// </summary>
        private double StepByStepCoolerdPManifold(int NrOfIntervals, PointInformation[] point,IntervalInformation[] interval, 
            defs.Fluid fluid, defs.Coil coil, TotalInformation totals)
        {
            double dp_manifold_tmp, dp_manifold_inlet, dp_manifold_outlet;
            dp_manifold_inlet = 0; dp_manifold_outlet = 0; dp_manifold_tmp = 0;
            double m_water = fluid.mf;
            double roughness = 0;

            // Roughness comes from the manifold material ID; other IDs leave it 0, which makes H8
            // zero and drops the roughness term from the Colebrook form.
            if (coil.manifoldMaterialID == 2)
            { roughness = 0.0015 * Power(10,-3);}; //GALVANIZED STEEL
            if (coil.manifoldMaterialID == 1)
            { roughness = 0.04 * Power(10,-3);}; //STEEL
            if (coil.manifoldMaterialID == 6 || coil.manifoldMaterialID == 5)
            { roughness = 0.08 * Power(10,-3);}; //COPPER & BRASS

            // Velocity per connection pipe: 4·(ṁ/n)/(ρ·π·d²). Example: ṁ 2 kg/s, 2 pipes, ρ 1000,
            // d 0.05 gives 4·1/(1000·0.0025·π) ≈ 0.51 m/s.
            coil.manifoldInletFluidSpeed = 4* (m_water/ coil.ManifoldConnectionPipeCount) / (point[NrOfIntervals].fluid.rho * coil.manifoldInletInnerDiameter * coil.manifoldInletInnerDiameter * pi);
            double ReynoldSzam = coil.manifoldInletFluidSpeed * coil.manifoldInletInnerDiameter * point[NrOfIntervals].fluid.rho / point[NrOfIntervals].fluid.mu;
            double H2, H3, H4, H5;
            // H2 is the laminar 64/Re value, H3 the Blasius power law and H4 another power-law
            // fit.
            H2 = 64 / ReynoldSzam;
            H3 = 0.3164 / (Power(ReynoldSzam, 0.25));
            H4 = 0.0054 + 0.3964 / (Power(ReynoldSzam, 0.3));
            H5 = 0.03;
            double Hf;
            Hf = 0.03;

            // Fixed-point iteration f = (1/(2·log10(Re·√f)))², from 0.03 until the change is below
            // 0.001 or after 100 passes.
            for (int lambda = 0; lambda < 100; lambda = lambda + 1)
            {
                double ex;
                ex = 2 * Math.Log10(ReynoldSzam * Power(Hf, 0.5));
                Hf = Power((1 / ex), 2);
                if (Math.Abs(H5 - Hf) < 0.001)
                    break;

                H5 = Hf;
            }

            double H8;
            // Fully rough limit from diameter over roughness.
            H8 = 1 / (Power((2 * Math.Log10(coil.manifoldInletInnerDiameter / roughness) + 1.14), 2));
            double  lambdaH, lambdaH0;
            lambdaH0 = 0.03; 
            lambdaH = 0.03;
            // Colebrook iteration with the manifold roughness, same stopping rule.
            for (int lambda = 0; lambda < 100; lambda = lambda + 1)
            {
                double ex;

                ex = 2.51 / (ReynoldSzam * Power(lambdaH, 0.5)) + roughness / (3.71 * coil.manifoldInletInnerDiameter);
                lambdaH = Power(-2 * Math.Log10(ex), (-2));

                if (Math.Abs(lambdaH0 - lambdaH) < 0.001)
                    break;
                lambdaH0 = lambdaH;
            }
                
            // The largest of all six estimates is kept.
            dp_manifold_tmp = Math.Max(H2, H3);
            dp_manifold_tmp = Math.Max(dp_manifold_tmp, H4);
            dp_manifold_tmp = Math.Max(dp_manifold_tmp, Hf);
            dp_manifold_tmp = Math.Max(dp_manifold_tmp, H8);
            dp_manifold_tmp = Math.Max(dp_manifold_tmp, lambdaH);
            // Manifold length is coil height plus 0.2; the added 3 acts as a fixed loss
            // coefficient on top of the friction term.
            double four_side_manigold_length = 0.2 + coil.height;
            dp_manifold_tmp = dp_manifold_tmp * four_side_manigold_length / coil.manifoldInletInnerDiameter + 3;
            // Drop = loss coefficient × ρ·v²/2 with inlet-end properties.
            dp_manifold_inlet = dp_manifold_tmp * point[NrOfIntervals].fluid.rho * coil.manifoldInletFluidSpeed * coil.manifoldInletFluidSpeed / 2;

            // Outlet side repeats the same steps with point[0] properties and the outlet diameter.
            coil.manifoldOutletFluidSpeed= 4* (m_water / coil.ManifoldConnectionPipeCount) / (point[0].fluid.rho *  coil.manifoldOutletInnerDiameter *  coil.manifoldOutletInnerDiameter * pi);
            ReynoldSzam = coil.manifoldOutletFluidSpeed * coil.manifoldOutletInnerDiameter * point[0].fluid.rho / point[0].fluid.mu;
            H2 = 64.0 / ReynoldSzam;
            H3 = 0.3164 / (Power(ReynoldSzam, 0.25));
            H4 = 0.0054 + 0.3964 / (Power(ReynoldSzam, 0.3));
            H5 = 0.03;
            // Starting values are reset so the outlet iterations do not begin from the inlet
            // results.
            Hf = 0.03;
            lambdaH0 = 0.03;
            lambdaH = 0.03;
            
            for (int lambda = 0; lambda < 100; lambda = lambda + 1)
            {
                double b;
                b = 2 * Math.Log10(ReynoldSzam * Power(Hf, 0.5));
                Hf = Power((1 / b), 2);
                if (Math.Abs(H5 - Hf) < 0.001)
                    break;

                H5 = Hf;
            }

            // This rough-pipe term uses the outlet manifold diameter.
            H8 = 1/ (Power((2 * Math.Log10(coil.manifoldOutletInnerDiameter/ roughness)+ 1.14), 2));

            for (int lambda = 0; lambda < 100; lambda = lambda + 1)
            {
                double ex;

                ex = 2.51 / (ReynoldSzam * Power(lambdaH, 0.5)) + roughness / (3.71 * coil.manifoldOutletInnerDiameter);
                lambdaH = Power(-2 * Math.Log10(ex), (-2));

                if (Math.Abs(lambdaH0 - lambdaH) < 0.001)
                    break;
                lambdaH0 = lambdaH;
            }

            dp_manifold_tmp = Math.Max(H2, H3);
            dp_manifold_tmp = Math.Max(dp_manifold_tmp, H4);
            dp_manifold_tmp = Math.Max(dp_manifold_tmp, Hf);
            dp_manifold_tmp = Math.Max(dp_manifold_tmp, H8);
            dp_manifold_tmp = Math.Max(dp_manifold_tmp, lambdaH);
            dp_manifold_tmp = dp_manifold_tmp * four_side_manigold_length / coil.manifoldOutletInnerDiameter + 3;
            dp_manifold_outlet = dp_manifold_tmp * point[0].fluid.rho * coil.manifoldOutletFluidSpeed * coil.manifoldOutletFluidSpeed / 2;


            double dp_manifold;
            dp_manifold = dp_manifold_inlet + dp_manifold_outlet;
            return dp_manifold;
        }
        
        /// <summary>
        /// Returns the largest element, or 0 for an empty array.
        /// </summary>
        private double Max(double[] input)
        {
            if (input.Length == 0) return 0;
            else
            {
                double ret = input[0];
                for (int i = 1; i < input.Length; i++)
                {
                    if (ret<input[i]) ret=input[i];
                }
                return ret;
            }
        }

        /// <summary>
        /// Copies one mixture property lookup into a Result; enthalpy is taken as Cp·T_K, measured
        /// from 0 K with constant Cp.
        /// </summary>
        private RefpropInterpolation.Result GetMixtureInformation(
            int fluidID,
            double T_K,
            double MixtureRatio)
        {
            FluidMixtures fluidMixture = new FluidMixtures();
            FluidMixtures.MixtureDataPoint dataPoint = new FluidMixtures.MixtureDataPoint();
            dataPoint = fluidMixture.GetMixtureDataAllVariables(fluidID, MixtureRatio, T_K);
            RefpropInterpolation.Result ret = new RefpropInterpolation.Result();
            ret.T = T_K;
            ret.rho = dataPoint.rho;
            ret.mu = dataPoint.Viscosity;
            ret.k = dataPoint.K;
            ret.Pr = dataPoint.Pr;
            ret.Cp = dataPoint.Cp;
            ret.H = dataPoint.Cp * T_K;
            return ret;
        }

        /// <summary>
        /// Fills only interval[0] with the air-side coefficients: hAir1 from a flat-plate Nusselt
        /// number with a row correction, hAir2 from a tube-bank correlation, each reduced by a fin
        /// surface efficiency, then blended by weights into hAir and its reciprocal alfaAir.
        /// </summary>
        private void StepByStepAirSideHeatTransferCoolerInitial(
            int NrOfIntervals,
            PointInformation[] point,
            IntervalInformation[] interval,
            defs.Air air,
            defs.Coil coil)
        {
            double C, C_heat, C_dp;
            CorrugationFactors(coil, out C, out C_heat, out C_dp); 
            // Transverse and longitudinal pitch ratios to the tube diameter.
            double aa=coil.XT / coil.tubeDiameterExternal;
            double bb=coil.XL / coil.tubeDiameterExternal;

            
            double sigma = 0, PsiA = 0;
            // Void fraction; for bb below 1 the fin spacing term is not applied.
            if (bb >= 1)
            {
                sigma = (1.0 - pi /(4*aa)) * ((coil.finDistance - coil.finThickness) / coil.finDistance);
            }
            else
            {
                sigma = 1.0 - pi/ (4 * aa * bb);
            }

            // Arrangement factors give the row correction (1 + PsiA·(rows − 1))/rows. Example:
            // PsiA 1.5 and 4 rows give (1 + 4.5)/4 = 1.375.
            double PsiF = 0.7 * (( bb / aa )- 0.3);
            double Psi = Power(sigma,1.5) * Power((bb/aa)+0.7, 2);
            if (coil.tubePattern == Coil.defs.TubePattern.inline)
            {
                PsiA = 1 + PsiF / Psi;
            }
            else
            {
                PsiA = 1 + 2 / (3 * bb);
            }

            double rowCountCorrectionParameter = (1 + PsiA * (coil.rowCount - 1 )) / coil.rowCount;
  
  
            double akt_a, akt_s;
            // akt_a, half the tube circumference, is the overflow length for the flat-plate
            // Reynolds number.
            akt_a = pi / 2 * coil.tubeDiameterExternal;
            akt_s = pi * coil.tubeDiameterExternal * coil.tubeLengthTotal;
            double ktAirInlet = point[0].air.T_K;
            double As = -1.0, Re = -1, Pr = -2, Cp_f = -1, rho = -1, visc = -1,
                Kc = -1;
           if (coil.type == Coil.defs.CoilType.Cooler || coil.type == Coil.defs.CoilType.Evaporator)
           {
               As = ktAirInlet;
               if (As <= 273.17)
               {
                   As = 273.17;
               }

               FluidMixtures fluidMixture = new FluidMixtures();
               FluidMixtures.MixtureDataPoint dataPoint = new FluidMixtures.MixtureDataPoint();
               dataPoint = fluidMixture.GetMixtureDataAllVariables(0, 0, As);
               rho = dataPoint.rho;
               visc = dataPoint.Viscosity;
               Kc = dataPoint.K;
               Cp_f = dataPoint.Cp;
           }

            double ps = AirCalculations.Pws(ktAirInlet);
            double mx = point[0].air.w;
            // Outside heaters the inlet humidity ratio is capped at saturation at the inlet
            // temperature.
            double parameterMX = AirCalculations.w(ps,air.Patmosphere);

            if (!(coil.type == Coil.defs.CoilType.Heater))
                mx = Math.Min(mx, parameterMX);


            RefpropInterpolation.Result refpropData;
            refpropData = RefpropObject.TemperaturePressure((int)defs.UnitType.Metric, ktAirInlet, air.Patmosphere);

            double Cp = refpropData.Cp; 
            double mu = refpropData.mu;
            // Ideal-gas moist-air density from molar masses 28.96 and 18.02 and gas constant
            // 8314.41, with humidity ratio mx.
            double rho_akt_4 = 28.96 * air.Patmosphere / 8314.41 / ktAirInlet * (mx + 1) / (1 + mx * 28.96 / 18.02);
            double Kp = refpropData.k;


            //Requested information to calculate the heat transfer
            double akt_v1, akt_w, Ret;
            akt_v1 = air.mf * (1 + mx)/rho_akt_4;
            akt_w = akt_v1 * (1 / coil.faceAreaTotal);
            Ret = akt_w * akt_a * rho_akt_4 / (sigma * mu);
            Pr = mu*Cp/Kp;
            double Nu_luft, Nu_luft_turb;
            // Laminar and turbulent flat-plate Nusselt numbers are combined as 0.3 + √(Nu_lam² +
            // Nu_turb²).
            Nu_luft = 0.664 *Power(Ret, 0.5) * Power(Pr, 1.0 / 3.0);
            Nu_luft_turb = 0.037 * Power(Ret, 0.8) * Pr / (1 + 2.443 * Power(Ret, -0.1) * (Power(Pr, 2.0 / 3.0) - 1));
            double NU_tm;
            NU_tm = 0.3 + Power(Power(Nu_luft, 2) + Power(Nu_luft_turb, 2), 0.5);
            double NU_bordas;
            NU_bordas = rowCountCorrectionParameter * NU_tm;
            double h_feg;
            h_feg = NU_bordas;
            // h = C_heat·Nu·k / overflow length, with the corrugation heat factor.
            interval[0].hAir1 = C_heat * h_feg * Kp / akt_a;
            double dt, we;
            dt = 0.98;
            // we and m give an equivalent fin height from the tube pitch layout; x is an effective
            // conductivity of the coated fin.
            we = 1.28 *(coil.XL / coil.tubeDiameterExternal) * Power(coil.XT /coil.XL - 0.2,0.5);
            double m;
            m = coil.tubeDiameterExternal / 2 * (we - 1)*(1 + 0.35 * Math.Log(we));
            double svTotal, x;
            svTotal = coil.finThickness+2*coil.finCoatingThickness;  
            x = svTotal / (coil.finThickness/coil.finK + 2*coil.finCoatingThickness/Power(coil.finCoatingK * coil.finK * coil.finK, 1.0 / 3.0));
            double mt, phifeg;
            mt = m*Power(2 * interval[0].hAir1/(x*svTotal), 0.5);
            // Fin efficiency tanh(mt)/mt, reduced by the factor dt = 0.98.
            phifeg = Math.Tanh(mt) / mt * dt;
            double akt_a_cso, akt_A_oeps;
            // Fin area per tube cell (both faces) and total area including exposed tube between
            // fins; e = 1 − (Af/A)·(1 − ηfin) is the surface efficiency.
            akt_a_cso = 2 * (coil.XT * coil.XL - Power(coil.tubeDiameterExternal, 2) * pi / 4);
            akt_A_oeps = 2 * (coil.XT * coil.XL - Power(coil.tubeDiameterExternal, 2) * pi / 4) + coil.tubeDiameterExternal * pi * (coil.finDistance - (coil.finThickness + 2 * coil.finCoatingThickness));
            double e;
            e = 1 - akt_a_cso / akt_A_oeps * (1 - phifeg);
            interval[0].hAir1 = interval[0].hAir1 *e;
            double akt_w_csa;
            akt_w_csa = air.mf / (rho_akt_4 * coil.faceAreaMinimal);
            // Tube-bank Reynolds number uses velocity through the minimal free area and tube
            // diameter.
            Re =akt_w_csa * coil.tubeDiameterExternal * rho_akt_4 / mu;
            double alfacso;
            // The coefficient depends on pattern and row count: inline 0.1 up to 3 rows else 0.22;
            // staggered 0.33, 0.36 or 0.38.
            if (coil.tubePattern == Coil.defs.TubePattern.inline)
            {
                if (coil.rowCount <= 3)
                    alfacso = 0.1;
                else
                    alfacso = 0.22;
            }
            else
            {
                if (coil.rowCount <= 2)
                    alfacso = 0.33;
                else if (coil.rowCount == 3)
                    alfacso = 0.36;
                else
                    alfacso = 0.38;
            }
            akt_s = pi*coil.tubeDiameterExternal*coil.tubeLengthTotal;
            double Nu_au_1;
            // Nu = a·Re^0.6·(total external area / bare tube area)^−0.15·Pr^1/3.
            Nu_au_1 = alfacso * Power(Re, 0.6) * Power(coil.externalAreaTotal / akt_s, -0.15) * Power(Pr, 1.0 / 3.0);
            interval[0].hAir2 = C_heat * Nu_au_1 * Kp / coil.tubeDiameterExternal;
            // Condensers recompute we from pattern and pitch geometry; other coil types reuse the
            // value from above.
            if (coil.type == Coil.defs.CoilType.Condenser)
            {
                if (coil.tubePattern == Coil.defs.TubePattern.inline)
                {
                    if (coil.XT >= coil.XL)
                        we = 1.28 * (coil.XL / coil.tubeDiameterExternal) * Power(coil.XT / coil.XL - 0.2, 0.5);
                    else
                        we = 1.28 * (coil.XT / coil.tubeDiameterExternal) * Power(coil.XL / coil.XT - 0.2, 0.5);
                }
                else
                {
                    double diagonalDistance;
                    diagonalDistance = Math.Pow(Math.Pow(coil.XT / 2, 2) + Math.Pow(coil.XL, 2), 0.5);
                    if (coil.XL >= coil.XT / 2)
                        we = 1.27 * (coil.XT / coil.tubeDiameterExternal) * Power(diagonalDistance / coil.XT - 0.3, 0.5);
                    else
                        we = 1.27 * (2.0 * coil.XL / coil.tubeDiameterExternal) * Math.Pow(diagonalDistance / 2.0 / coil.XL - 0.3, 0.5);
                }
            }
            m = coil.tubeDiameterExternal / 2 * (we - 1) * (1+ 0.35 * Math.Log(we));
            mt = m * Power(2 * interval[0].hAir2 / (x * svTotal), 0.5);
            phifeg = Math.Tanh(mt) / mt * dt;
            e = 1 - akt_a_cso / akt_A_oeps * (1 - phifeg);
            interval[0].hAir2 = e * interval[0].hAir2;
            double Koeff_1 = 0.0, Koeff_2 = 0.0;
            // Without given ratios, staggered coolers, heaters and condensers weight hAir1 8:1
            // over hAir2; other cases use 1:1. Given ratios use coil.c1 and coil.c2.
            if (!coil.givenVDIratio)
            {
                if (coil.type == Coil.defs.CoilType.Cooler || coil.type == Coil.defs.CoilType.Heater || coil.type == Coil.defs.CoilType.Condenser)
                {
                    if (coil.tubePattern == Coil.defs.TubePattern.staggered)
                    {
                        Koeff_1 = 8;
                        Koeff_2 = 1;
                    }
                    else
                    {
                        Koeff_1 = 1;
                        Koeff_2 = 1;
                    }
                }
                else
                {
                    Koeff_1 = 1;
                    Koeff_2 = 1;
                }
            }
            else
            {
                Koeff_1 = coil.c1;
                Koeff_2 = coil.c2;
            }
            // Weighted mean. Example: hAir1 50, hAir2 80 at 8:1 gives (400 + 80)/9 ≈ 53.3.
            interval[0].hAir = (Koeff_1 * interval[0].hAir1 + Koeff_2 * interval[0].hAir2) / (Koeff_1 + Koeff_2);
            if (coil.geometryID == 60 || coil.geometryID == 61 || coil.geometryID == 41 || coil.geometryID == 42)
            {//continuous or corrugated fins
                interval[0].hAir = interval[0].hAir * 1.1;
            };
            // alfaAir is stored as the reciprocal of the coefficient.
            interval[0].alfaAir = 1 / interval[0].hAir;
        } 


        #endregion
    }
}
