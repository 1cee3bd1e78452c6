using System;
using System.Windows.Forms;

namespace Calterex.LordeRio
{
    public partial class Coil : Coil_Interface
    {
        #region Step-by-step Cooler

        /// <summary>
        /// Outer loop for a known fluid inlet temperature: it guesses the fluid outlet temperature,
        /// runs the core solve, and corrects the guess until the mass flow left in fluid.mf is
        /// within 0.001 of the flow held on entry, throwing after 100 passes.
        /// </summary>
        private void CoolerFluidFlowInletTempSBS(ref Coil.defs.Air air, ref Coil.defs.Fluid fluid, ref Coil.defs.Coil coil, double? AirOutletTemperature_C, ref PreviousDataHeaterCooler previousData)
        {
            StepByStepCoolerOutput output = new StepByStepCoolerOutput();
            int NrOfIntervals = (coil.stepCount == 0) ? 15 : coil.stepCount;
            // Target flow, held because the core solve overwrites fluid.mf in the calculation
            // modes where flow is derived from temperatures.
            double mFluidOld = fluid.mf;

            EstimationInformationWithFlow estimation = new EstimationInformationWithFlow();

            // Refreshes the external area first so the NTU below uses the current geometry.
            StepByStepTotalExternalArea(coil, out double areaExternalTotal, out double areaRatio);
            coil.externalAreaTotal = areaExternalTotal;
            // Capacity rates are mass flow times cp, for example 2 × 1006 = 2012 for the air
            // against 0.5 × 3800 = 1900 for the fluid, giving Cmin/Cmax = 1900 / 2012 ≈ 0.944.
            double HA_Air = air.mf * air.i.Cp;
            double HA_Fluid = fluid.mf * fluid.i.Cp;
            double HA_Min = Math.Min(HA_Air, HA_Fluid);
            double HA_Max = Math.Max(HA_Air, HA_Fluid);
            double Cmin_Cmax = HA_Min / HA_Max;

            // Largest transfer the two inlet temperatures allow, reached only by the stream with
            // the smaller capacity rate.
            double CapacityMin = HA_Min * (air.i.T - fluid.i.T);
            // A fixed constant takes the place of the overall coefficient, because no solved U
            // exists before the first pass.
            double Ustimation = 35.0;
            double NTU = Ustimation * coil.externalAreaTotal / HA_Min;

            double eps;
            // Counterflow effectiveness from NTU and the capacity ratio.
            eps = (1 - Math.Exp(-NTU * (1 - Cmin_Cmax))) / (1 - Cmin_Cmax * Math.Exp(-NTU * (1 - Cmin_Cmax)));

            // The cap keeps the estimated fluid outlet strictly short of the air inlet
            // temperature.
            if (eps > 0.9999)
                eps = 0.9999;

            double CapacityEstimation = eps * CapacityMin;
            // Energy balance on the fluid, for example eps 0.5, Cmin 1900 and a 20 K inlet
            // difference give 19000, so with m·cp = 1900 the fluid warms by 10 K.
            fluid.o.T = CapacityEstimation / (fluid.mf * fluid.i.Cp) + fluid.i.T;

            // Bracket for the outlet guess: a cooling fluid cannot leave warmer than the air
            // enters or colder than it enters itself.
            estimation.Tmax = air.i.T;
            estimation.Tmin = fluid.i.T;
            CoolerFluidFlow(air, fluid, coil);

            int NrOfIterMax = 100;
            for (int i = 0; i < NrOfIterMax; i++)
            {
                // Each pass solves the whole coil with the current outlet temperature guess, and
                // the flow it returns is compared with the target below.
                output = CoolerFluidInletAndOutletTemperatureSBS(ref air, ref fluid, ref coil, AirOutletTemperature_C);
                if (Math.Abs(mFluidOld - fluid.mf) < 0.001)
                {
                    break;
                }
                else
                {
                    // The exception is raised only when the last allowed pass still has not
                    // converged.
                    if (i == NrOfIterMax - 1)
                        throw new Exception("Maximum number of iterations reached");
                }

                if (coil.modeManifold == 0 || coil.modeManifold == 2) //calculate default inlet/outlet diameter
                {
                    coil.manifoldInletDiameter = -1;
                    coil.manifoldOutletDiameter = -1;
                }

                // A computed flow more than 5% under the target means the outlet temperature rise
                // was too large, so that guess becomes the new upper bound; a flow more than 5%
                // over it makes the guess the new lower bound.
                if (fluid.o.T < estimation.Tmax && fluid.mf < mFluidOld * 0.95)
                {
                    estimation.Tmax = fluid.o.T;
                }
                else if (fluid.o.T > estimation.Tmin && fluid.mf > mFluidOld * 1.05)
                {
                    estimation.Tmin = fluid.o.T;
                }

                // On the first pass the estimate is redone with the overall U the solve produced
                // in place of the fixed constant.
                if (i == 0)
                {
                    RefpropInterpolation.Result prop;
                    double Temp = (fluid.o.T_K + fluid.i.T_K) / 2;
                    if (fluid.ID == 0)
                        prop = RefpropObject.TemperaturePhase(0, Temp, 1);
                    else
                        prop = GetMixtureInformation(fluid.ID, Temp, fluid.mixtureRatio);

                    double surfaceReserve = 1.0 - output.totalInfo.requiredSurface / coil.externalAreaTotal;
                    HA_Air = air.mf * air.i.Cp;
                    HA_Fluid = fluid.mf * fluid.i.Cp;
                    HA_Min = Math.Min(HA_Air, HA_Fluid);
                    HA_Max = Math.Max(HA_Air, HA_Fluid);
                    Cmin_Cmax = HA_Min / HA_Max;

                    CapacityMin = HA_Min * (air.i.T - fluid.i.T);
                    // NTU from the solved U and the same external area, with capacity rates
                    // rebuilt from the flow the solve left.
                    NTU = output.totalInfo.U * coil.externalAreaTotal / HA_Min;
                    eps = (1 - Math.Exp(-NTU * (1 - Cmin_Cmax))) / (1 - Cmin_Cmax * Math.Exp(-NTU * (1 - Cmin_Cmax)));

                    CapacityEstimation = eps * CapacityMin;

                    // The pair of outlet temperature and flow from this pass is kept as the first
                    // point for the interpolation used on later passes.
                    estimation.TfluidOutlet = fluid.o.T;
                    estimation.massFlow = fluid.mf;
                    fluid.o.T = CapacityEstimation / (fluid.mf * fluid.i.Cp) + fluid.i.T;
                }
                else
                {
                    // Later passes draw a straight line through the previous and current pairs and
                    // read the temperature at the target flow, for example (12, 0.6) and (10, 0.4)
                    // give slope 10, and target 0.5 gives 10 × 0.5 + 12 − 10 × 0.6 = 11.
                    if (estimation.massFlow != fluid.mf && estimation.TfluidOutlet != fluid.o.T)
                    {
                        double differenceT = estimation.TfluidOutlet - fluid.o.T;
                        double differenceM = estimation.massFlow - fluid.mf;
                        double TfluidOld = fluid.o.T;
                        fluid.o.T = (differenceT / differenceM) * mFluidOld + estimation.TfluidOutlet - (differenceT / differenceM) * estimation.massFlow;
                        // Shifts the history so the next line is drawn through the two newest
                        // pairs.
                        estimation.TfluidOutlet = TfluidOld;
                        estimation.massFlow = fluid.mf;
                    }
                    else
                    {
                        // When the flow or the temperature did not change, no slope can be formed,
                        // so the guess is simply lowered by 0.05 K.
                        estimation.TfluidOutlet = fluid.o.T;
                        estimation.massFlow = fluid.mf;
                        fluid.o.T = fluid.o.T - 0.05;
                    }
                }
                // A guess outside the bracket is replaced by its midpoint, which keeps the search
                // within physical limits.
                if (fluid.o.T > estimation.Tmax || fluid.o.T < estimation.Tmin)
                {
                    fluid.o.T = (estimation.Tmin + estimation.Tmax) / 2;
                }
            }
            // Only the output of the last pass is kept on the coil.
            coil.stepByStepCoolerDetails = output;
        }

        /// <summary>
        /// Core step-by-step solve for one fluid state: it returns the per-point, per-interval and
        /// total details and writes results into the ref air, fluid and coil. It sets
        /// coil.SurfaceReserveErrorType to 0 on success, 1, 2 or 3 for the cases tested at the end,
        /// or 1 on the early return when the seeded fluid outlet would reach the air inlet
        /// temperature.
        /// </summary>
        private StepByStepCoolerOutput CoolerFluidInletAndOutletTemperatureSBS(ref Coil.defs.Air air, ref Coil.defs.Fluid fluid, ref Coil.defs.Coil coil, double? AirOutletTemperature_C)
        {
            // The material table is reloaded on each call, and the tube and fin conductivities are
            // read by indexing it with the coil's material IDs.
            Materials = DatabaseSetMaterialInformationSBS();
            coil.tubeK = Materials[coil.tubeMaterialID].k;
            coil.finK = Materials[coil.finMaterialID].k;
            StepByStepCoolerOutput output = new StepByStepCoolerOutput();

            StepByStepTotalExternalArea(coil, out double areaExternal, out double areaRatio);
            coil.externalAreaTotal = areaExternal;
            coil.areaRatio = areaRatio;

            // Fin material IDs 3 and 4 get a 2e-6 coating with their own conductivity; for any
            // other ID the thickness is 0, so its t/k term adds nothing and the 0.01 conductivity
            // has no effect.
            if (coil.finMaterialID == 3)
            {
                coil.finCoatingThickness = 2e-6;
                coil.finCoatingK = 0.16;
            }
            else if (coil.finMaterialID == 4)
            {
                coil.finCoatingThickness = 2e-6;
                coil.finCoatingK = 0.20;
            }
            else
            {
                coil.finCoatingThickness = 0;
                coil.finCoatingK = 0.01;
            }

            // Tube wall and coating act as layers in series: the equivalent conductivity is total
            // thickness over the sum of t/k, so the resistance equals areaRatio × (t_tube/k_tube +
            // t_coat/k_coat), for example 0.0004/390 + 2e-6/0.16 ≈ 1.35e-5 before the area ratio.
            double deltaWallCoating = coil.tubeThickness + coil.finCoatingThickness;
            double tubeCoatingEquivalentK = deltaWallCoating / ((coil.tubeThickness / coil.tubeK) + (coil.finCoatingThickness / coil.finCoatingK));
            coil.tubeResistanceZeller = coil.areaRatio * (deltaWallCoating / tubeCoatingEquivalentK);

            int NrOfIntervals = (coil.stepCount == 0) ? 15 : coil.stepCount;

            // The last point index equals the interval count, because N intervals are bounded by N
            // + 1 points.
            int NrOfPoints = NrOfIntervals;

            TotalInformation totalInformation = new TotalInformation();

            PointInformation[] pointInformation = new PointInformation[NrOfIntervals + 1];
            IntervalInformation[] intervalInformation = new IntervalInformation[NrOfIntervals];
            for (int i = 0; i < NrOfIntervals + 1; i++)
            {
                pointInformation[i] = new PointInformation();
                if (i < NrOfIntervals)
                    intervalInformation[i] = new IntervalInformation();
            }

            for (int i = 0; i < NrOfIntervals; i++)
            {
                // Every interval starts from the same kge of 0.26, which later passes refine.
                intervalInformation[i].kge = 0.26;
            }

            // In the MassFlow and VolumetricFlow modes the flow is input and the outlet
            // temperature is computed; in the other modes the outlet temperature is input and
            // fluid.mf is computed from the energy balance.
            bool isMassFlow = ((fluid.CalculationMode == Coil.defs.CalculationMode.MassFlow || fluid.CalculationMode == Coil.defs.CalculationMode.VolumetricFlow));
            FluidMixtures mixtures = new FluidMixtures();
            FluidMixtures.MixtureDataPoint mixtureData = new FluidMixtures.MixtureDataPoint();
            double Q = 0;

            // A given air outlet temperature fixes the capacity from the air enthalpy drop;
            // otherwise the capacity is estimated and later corrected through the surface reserve
            // loop.
            bool AirOutletTemperatureIsInput = AirOutletTemperature_C.HasValue;

            double eff = 0;
            if (!AirOutletTemperatureIsInput)
            {
                if (isMassFlow)
                {
                    double HA_Air = air.mf * air.i.Cp;
                    double HA_Liquid = fluid.mf * fluid.i.Cp;
                    double HA_Min = Math.Min(HA_Air, HA_Liquid);
                    double HA_Max = Math.Max(HA_Air, HA_Liquid);
                    double qMax = HA_Min * (air.i.T - fluid.i.T);

                    // Point 0 takes the air inlet and the last point takes the fluid inlet, so the
                    // profile arrays run counterflow.
                    pointInformation[0].air.T = air.i.T;
                    pointInformation[NrOfPoints].fluid.T = fluid.i.T;

                    // The initial correlations fill interval 0, whose U and kge seed the estimate
                    // below.
                    StepByStepAirSideHeatTransferCoolerInitial(NrOfIntervals, pointInformation, intervalInformation, air, coil);
                    StepByStepFluidSideHeatTransferCoolerInitial(NrOfIntervals, pointInformation, intervalInformation, air, fluid, coil, totalInformation);
                    StepByStepOverallHeatTransferCoefficientCoolerInitial(NrOfIntervals, pointInformation, intervalInformation, coil);

                    CoolingGradientCalculationInitial(NrOfIntervals, pointInformation, intervalInformation, coil);

                    // The kge from interval 0 is copied to every interval and to the total, so the
                    // first pass of the main loop starts from a uniform value.
                    for (int i = 0; i < NrOfIntervals; i++)
                    {
                        intervalInformation[i].kge = intervalInformation[0].kge;
                    }
                    totalInformation.kgeTotal = intervalInformation[0].kge;

                    double U = intervalInformation[0].U;
                    double NTU = U * coil.externalAreaTotal / HA_Min;
                    double effMin_Max = HA_Min / HA_Max;

                    // With unequal capacity rates the counterflow formula is used; at a ratio of 1
                    // that formula is 0/0, so its limit NTU/(1+NTU) is used instead, for example
                    // NTU 2 gives 0.667.
                    if (effMin_Max < 1)
                    {
                        eff = (1 - Math.Exp(-NTU * (1 - effMin_Max))) / (1 - effMin_Max * Math.Exp(-NTU * (1 - effMin_Max)));
                    }
                    else
                    {
                        eff = NTU / (1 + NTU);
                    }

                    Q = eff * qMax;

                    // Up to 11 tries, halving the effectiveness whenever the fluid outlet would
                    // not stay below the air inlet temperature.
                    int retryCount = 10;

                    for (int loop = 0; loop <= retryCount; loop++)
                    {
                        // The first outlet estimate uses the inlet cp, before the outlet cp is
                        // known.
                        fluid.o.T = fluid.i.T + Q / (fluid.mf * fluid.i.Cp);
                        pointInformation[0].fluid.T = fluid.o.T;

                        // Fixed-point loop: cp is looked up at the current outlet temperature,
                        // averaged with the inlet cp, and the outlet recomputed until it moves
                        // less than 0.01 K, for at most 10 rounds.
                        for (int i = 0; i < 10; i++)
                        {
                            double tLiqStart = pointInformation[0].fluid.T;
                            mixtureData = mixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, pointInformation[0].fluid.T_K);
                            fluid.o.Cp = mixtureData.Cp;
                            double Cp_average = (fluid.i.Cp + fluid.o.Cp) / 2;

                            fluid.o.T = fluid.i.T + Q / (fluid.mf * Cp_average);
                            pointInformation[0].fluid.T = fluid.o.T;
                            if (Math.Abs(tLiqStart - pointInformation[0].fluid.T) < 0.01)
                            {
                                break;
                            }
                        }

                        // A cooling fluid leaving at or above the air inlet temperature is
                        // impossible, so the capacity is halved; the second-to-last try forces a
                        // tiny 1e-4 share of qMax, and if even that fails on the last try the
                        // exception is thrown.
                        if (fluid.o.T >= air.i.T)
                        {
                            eff /= 2;
                            Q = eff * qMax;
                            if (loop == retryCount - 1) Q = 1e-4 * qMax;
                            if (loop == retryCount) throw new Exception("Coil surface area is too large.");
                        }
                        else
                            break;
                    }
                }
                else
                {
                    // In the flow-computed modes the outlet temperature is fixed and the capacity
                    // is seeded at half the air-side maximum, for example 0.5 × 2 × 1006 × 18 =
                    // 18108; with a 5 K fluid rise and average cp 3900 the flow becomes 18108 /
                    // 19500 ≈ 0.929.
                    Q = 0.5 * air.mf * air.i.Cp * (air.i.T - fluid.i.T);
                    mixtureData = mixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, fluid.o.T_K);
                    fluid.o.Cp = mixtureData.Cp;
                    double Cp_average = (fluid.i.Cp + fluid.o.Cp) / 2;

                    fluid.mf = Q / ((fluid.o.T - fluid.i.T) * Cp_average);


                    pointInformation[0].air.T = air.i.T;
                    pointInformation[NrOfPoints].fluid.T = fluid.i.T;

                    StepByStepAirSideHeatTransferCoolerInitial(NrOfIntervals, pointInformation, intervalInformation, air, coil);
                    StepByStepFluidSideHeatTransferCoolerInitial(NrOfIntervals, pointInformation, intervalInformation, air, fluid, coil, totalInformation);
                    CoolingGradientCalculationInitial(NrOfIntervals, pointInformation, intervalInformation, coil);
                    for (int i = 0; i < NrOfIntervals; i++)
                    {
                        intervalInformation[i].kge = intervalInformation[0].kge;
                    }
                    totalInformation.kgeTotal = intervalInformation[0].kge;
                }

                double Tliq;
                Tliq = -1;

                // The air outlet seed comes from a sensible-only balance on the air, Tin −
                // Q/(m·cp), and is stored at the last point.
                Tliq = -Q / (air.mf * air.i.Cp) + air.i.T;
                pointInformation[NrOfPoints].air.T = Tliq;
            }
            else
            {
                // The given air outlet temperature is placed at the last point, and both end
                // enthalpies are taken with the inlet humidity ratio.
                pointInformation[NrOfPoints].air.T = (double)AirOutletTemperature_C;

                pointInformation[NrOfPoints].air.H = AirCalculations.H(pointInformation[NrOfPoints].air.T + 273.15, air.i.w);
                pointInformation[0].air.T = air.i.T;
                pointInformation[0].air.H = AirCalculations.H(pointInformation[0].air.T_K, air.i.w);

                // Capacity is the air mass flow times the enthalpy drop between the two ends.
                double deltaQ = air.mf * (pointInformation[0].air.H - pointInformation[NrOfPoints].air.H);

                if (isMassFlow)
                {
                    // Same cp-averaging loop as above, but with the tighter 0.0001 K tolerance.
                    fluid.o.T = fluid.i.T + deltaQ / (fluid.mf * fluid.i.Cp);
                    pointInformation[0].fluid.T = fluid.o.T;
                    for (int i = 0; i < 10; i++)
                    {
                        double tLiqStart = pointInformation[0].fluid.T;
                        mixtureData = mixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, pointInformation[0].fluid.T_K);
                        fluid.o.Cp = mixtureData.Cp;
                        double Cp_average = (fluid.i.Cp + fluid.o.Cp) / 2;

                        fluid.o.T = fluid.i.T + deltaQ / (fluid.mf * Cp_average);
                        pointInformation[0].fluid.T = fluid.o.T;
                        if (Math.Abs(tLiqStart - pointInformation[0].fluid.T) < 0.0001)
                        {
                            break;
                        }
                    }
                    // If the outlet would reach the air inlet temperature, error type 1 is set and
                    // an empty output is returned, without any capacities written to the coil.
                    if (fluid.o.T >= air.i.T)
                    {
                        coil.SurfaceReserveErrorType = 1;
                        return output;
                    }
                }
                else
                {
                    mixtureData = mixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, fluid.o.T_K);
                    fluid.o.Cp = mixtureData.Cp;
                    double Cp_average = (fluid.i.Cp + fluid.o.Cp) / 2;
                    fluid.mf = deltaQ / ((fluid.o.T - fluid.i.T) * Cp_average);
                }
            }

            RefpropInterpolation.Result idealFluidState = RefpropObject.TemperaturePressure(1, pointInformation[0].air.T_K, air.Patmosphere);
            // Point 0 gets the air inlet state; the density is scaled by (1+w)/(1+w·18.02/28.96),
            // which uses the molar masses of water and dry air, and Pr is mu·cp/k.
            pointInformation[0].air.T = air.i.T;
            double airTwsK_i = AirCalculations.Pws(pointInformation[0].air.T_K);
            pointInformation[0].air.phi = air.i.phi;
            pointInformation[0].air.w = AirCalculations.w(pointInformation[0].air.T_K, pointInformation[0].air.phi, air.Patmosphere);
            pointInformation[0].air.rho = air.i.rho * (1 + pointInformation[0].air.w) / (1 + pointInformation[0].air.w * 18.02 / 28.96);
            pointInformation[0].air.k = air.i.k;
            pointInformation[0].air.mu = air.i.mu;
            pointInformation[0].air.Cp = air.i.Cp;
            pointInformation[0].air.Pr = (pointInformation[0].air.mu * pointInformation[0].air.Cp) / pointInformation[0].air.k;

            pointInformation[0].air.H = AirCalculations.H(pointInformation[0].air.T_K, pointInformation[0].air.w);

            // Fluid properties at point 0 are looked up at the fluid outlet temperature in kelvin,
            // while those at the last point are copied from the fluid inlet state.
            pointInformation[0].fluid.T = fluid.o.T;
            mixtureData = mixtures.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, pointInformation[0].fluid.T_K);
            pointInformation[0].fluid.rho = mixtureData.rho;
            pointInformation[0].fluid.mu = mixtureData.Viscosity;
            pointInformation[0].fluid.k = mixtureData.K;
            pointInformation[0].fluid.Cp = mixtureData.Cp;
            pointInformation[0].fluid.Pr = mixtureData.Pr;

            pointInformation[NrOfPoints].fluid.T = fluid.i.T;
            pointInformation[NrOfPoints].fluid.rho = fluid.i.rho;
            pointInformation[NrOfPoints].fluid.mu = fluid.i.mu;
            pointInformation[NrOfPoints].fluid.k = fluid.i.k;
            pointInformation[NrOfPoints].fluid.Cp = fluid.i.Cp;
            pointInformation[NrOfPoints].fluid.Pr = fluid.i.Pr;

            // Search state for the air outlet temperature: it is bracketed between the fluid and
            // air inlet temperatures, and the ±100 surface reserve values serve as starting
            // markers that the first results replace.
            EstimationInformation estimation = new EstimationInformation();
            estimation.T = pointInformation[NrOfPoints].air.T;
            estimation.Tmax = air.i.T;
            estimation.Tmin = fluid.i.T;
            estimation.surfaceReserve = 100;
            estimation.epsilon = eff;
            estimation.MinPozitiveSR = 100;
            estimation.MaxNegaticeSR = -100;

            // Flags steering the outer loop's exits and error codes, with the effectiveness kept
            // between 0.0001 and 0.9999.
            TemperatureControl TempReal_TempTheo = new TemperatureControl();

            TempReal_TempTheo.MaxT_Theoretical = air.i.T;
            TempReal_TempTheo.MinT_Theoretical = fluid.i.T;
            TempReal_TempTheo.AirOutTempNearTheoMax = false;
            TempReal_TempTheo.PositiveSR = false;
            TempReal_TempTheo.AirOutTempNearTheoMin = false;
            TempReal_TempTheo.NegativeSR = false;
            TempReal_TempTheo.CheckForTheoMaxMin = true;
            TempReal_TempTheo.EpsilonNearTheoMax = false;
            TempReal_TempTheo.eps_max = 0.9999;
            TempReal_TempTheo.eps_min = 0.0001;

            // Snapshot of the pass with the smallest absolute surface reserve; it starts at 100 so
            // the first valid pass normally replaces it, and it is restored if the loop runs out
            // or the fluid outlet is flagged outside limits.
            PreviousDataHeaterCooler minSurfaceReserveInformation = new PreviousDataHeaterCooler();

            minSurfaceReserveInformation.totalInfo = new TotalInformation();
            minSurfaceReserveInformation.point = new PointInformation[NrOfIntervals + 1];
            minSurfaceReserveInformation.interval = new IntervalInformation[NrOfIntervals];
            minSurfaceReserveInformation.minSurfaceReserve = 100;
            minSurfaceReserveInformation.air = new Coil.defs.Air();
            minSurfaceReserveInformation.fluid = new Coil.defs.Fluid();
            minSurfaceReserveInformation.coil = new Coil.defs.Coil();
            for (int i = 0; i < NrOfIntervals + 1; i++)
            {
                minSurfaceReserveInformation.point[i] = new PointInformation();
                if (i < NrOfIntervals)
                    minSurfaceReserveInformation.interval[i] = new IntervalInformation();
            }


            // Up to 500 passes, each changing the estimated air outlet temperature until the
            // required surface matches the available one.
            int count = 500;
            int loopNr = 0;
            for (int loop = 0; loop < count; loop++)
            {
                bool exit = false;
                // Intervals are solved only while the fluid outlet lies strictly between the fluid
                // and air inlet temperatures; outside that range the pass just asks to exit.
                if (fluid.o.T > TempReal_TempTheo.MinT_Theoretical && fluid.o.T < TempReal_TempTheo.MaxT_Theoretical)
                {
                    // Inner passes converge kge: 10 passes with a 1e-5 tolerance when the air
                    // outlet is given, otherwise 2 passes with 1e-3, since the outer loop keeps
                    // refining anyway.
                    int countt = (AirOutletTemperatureIsInput) ? 10 : 2;

                    for (int i = 0; i < countt; i++)
                    {
                        estimation.kge = totalInformation.kgeTotal;
                        // The order matters because each step reads fields the one before it
                        // filled: profile, moisture, properties, capacity, air-side, fluid-side
                        // and overall coefficients, gradient, then totals and LMTD.
                        StepByStepCoolerPointTemperature(air, pointInformation, intervalInformation, NrOfIntervals);
                        StepByStepMoistureContents(air, pointInformation, intervalInformation, NrOfIntervals);
                        StepByStepAirAndFluidProperties(air, fluid, pointInformation, intervalInformation, NrOfIntervals, coil);
                        StepByStepCoolerAndEvapCapacity(air, fluid, pointInformation, intervalInformation, NrOfIntervals);
                        StepByStepAirSideHeatTransfer(NrOfIntervals, pointInformation, intervalInformation, air, coil);
                        StepByStepFluidSideHeatTransfer(NrOfIntervals, pointInformation, intervalInformation, air, fluid, coil, totalInformation);
                        StepByStepOverallHeatTransferCoefficient(NrOfIntervals, pointInformation, intervalInformation, coil);
                        StepByStepCoolingGradientCalculation(NrOfIntervals, pointInformation, intervalInformation, coil);
                        StepByStepTotalValuesAndLMTD(NrOfIntervals, pointInformation, intervalInformation, air, fluid, coil, totalInformation);
                        loopNr++;
                        double var = (AirOutletTemperatureIsInput) ? 0.00001 : 0.001;
                        if (Math.Abs(estimation.kge - totalInformation.kgeTotal) < var)
                        {
                            break;
                        }
                    }

                    // Surface reserve is available over required area minus one, for example 12
                    // over 10 gives 0.2, which becomes 20 after the scaling to percent below.
                    coil.surfaceReserve = (coil.externalAreaTotal / totalInformation.requiredSurface) - 1;
                    // Keeps a deep copy of the state whenever this pass comes closer to zero
                    // reserve than any earlier pass.
                    if (Math.Abs(coil.surfaceReserve) < Math.Abs(minSurfaceReserveInformation.minSurfaceReserve))
                    {
                        minSurfaceReserveInformation.air = air.Copy();
                        minSurfaceReserveInformation.coil = coil.Copy();
                        minSurfaceReserveInformation.fluid = fluid.Copy();
                        minSurfaceReserveInformation.totalInfo = totalInformation.Copy();
                        for (int i = 0; i <= NrOfIntervals; i++)
                        {
                            minSurfaceReserveInformation.point[i] = new PointInformation();
                            minSurfaceReserveInformation.point[i] = pointInformation[i].Copy();
                            if (i < NrOfIntervals)
                                minSurfaceReserveInformation.interval[i] = intervalInformation[i].Copy();
                        }
                        minSurfaceReserveInformation.minSurfaceReserve = coil.surfaceReserve;
                    }
                }
                else
                    exit = true;

                if (fluid.o.T > TempReal_TempTheo.MinT_Theoretical && fluid.o.T < TempReal_TempTheo.MaxT_Theoretical)
                {

                    // The flags read here are the ones left by the previous pass's estimate call,
                    // since they are cleared just before it; a reserve whose sign agrees with a
                    // near-limit flag ends the loop, while an opposite sign turns these checks off
                    // for later passes.
                    if (TempReal_TempTheo.EpsilonNearTheoMax)
                    {
                        if (coil.surfaceReserve > 0)
                        {
                            exit = true;
                        }
                    }
                    if (TempReal_TempTheo.CheckForTheoMaxMin)
                    {
                        if (TempReal_TempTheo.AirOutTempNearTheoMax && TempReal_TempTheo.NegativeSR && coil.surfaceReserve < 0 || TempReal_TempTheo.AirOutTempNearTheoMin && TempReal_TempTheo.PositiveSR && coil.surfaceReserve > 0)
                            exit = true;
                        else if (TempReal_TempTheo.AirOutTempNearTheoMax && TempReal_TempTheo.NegativeSR && coil.surfaceReserve > 0 || TempReal_TempTheo.AirOutTempNearTheoMin && TempReal_TempTheo.PositiveSR && coil.surfaceReserve < 0)
                            TempReal_TempTheo.CheckForTheoMaxMin = false;
                    }
                }

                // The loop finishes after one pass when the air outlet is given, or when the
                // reserve is under 0.001, an exit was requested, or the last pass is reached.
                if (AirOutletTemperatureIsInput || Math.Abs(coil.surfaceReserve) < 0.001 || exit || loop >= count - 1)
                {
                    // On the last pass, or when the fluid outlet is flagged outside its limits,
                    // the best snapshot replaces the current state before results are written.
                    if (loop >= count - 1 || TempReal_TempTheo.FldOutletTempOutsideLimits)
                    {
                        air = minSurfaceReserveInformation.air.Copy();
                        coil = minSurfaceReserveInformation.coil.Copy();
                        fluid = minSurfaceReserveInformation.fluid.Copy();
                        totalInformation = minSurfaceReserveInformation.totalInfo;

                        for (int i = 0; i <= NrOfIntervals; i++)
                        {
                            pointInformation[i] = minSurfaceReserveInformation.point[i].Copy();
                            if (i < NrOfIntervals)
                                intervalInformation[i] = minSurfaceReserveInformation.interval[i].Copy();
                        }
                    }
                    coil.Q = totalInformation.q;
                    coil.Qs = totalInformation.qsensible;
                    coil.Ql = totalInformation.qlatent;
                    // The reserve becomes a percentage here, so the error test below compares
                    // against 5 percent.
                    coil.surfaceReserve *= 100;
                    coil.Qfrost = totalInformation.qFrost / 1000;
                    coil.mFrost = totalInformation.mFrost;
                    coil.mCondensate = totalInformation.condensingFlow;
                    // The fluid mean temperature in kelvin at the two ends sets the viscosity used
                    // for the per-circuit Reynolds number.
                    double liquidTemAverage = (pointInformation[0].fluid.T_K + pointInformation[NrOfIntervals].fluid.T_K) / 2;
                    double liquidDensity = mixtures.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, liquidTemAverage, FluidMixtures.Variable.rho);
                    double dynamicViscosity = mixtures.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, liquidTemAverage, FluidMixtures.Variable.Vs);


                    // Velocity is volumetric flow over the circuit count times the tube bore area,
                    // and Re = 4m/(circuits·π·d·mu) is the usual form for flow in a round tube.
                    fluid.vf = fluid.mf / fluid.i.rho;
                    coil.tubeFluidVelocityLiquid = fluid.vf / (coil.circuitCount * ((pi * Power(coil.tubeDiameterInternal, 2)) / 4));
                    fluid.Re = (4 * fluid.mf) / coil.circuitCount / (pi * coil.tubeDiameterInternal * dynamicViscosity);

                    GetManifoldProperties(fluid, coil, coil);

                    // Tubes and circuits are shared out over the manifold sets, with the remainder
                    // given to the last sets, for example 10 tubes over 3 sets give [3, 3, 4].
                    double[] tubesOfCircuitCount_inlet = new double[coil.manifoldSetCount];
                    double[] tubesOfCircuitCount_outlet = new double[coil.manifoldSetCount];
                    double moduloInlet = coil.tubeCount % coil.manifoldSetCount;
                    double moduloOutlet = coil.circuitCount % coil.manifoldSetCount;
                    bool Po2 = (moduloInlet == 0 && moduloOutlet == 0);

                    double[] fluidIn = new double[coil.manifoldSetCount];
                    for (int i = 0; i < coil.manifoldSetCount; i++)
                    {
                        double numberInlet = Math.Floor(Convert.ToDouble(coil.tubeCount) / coil.manifoldSetCount);
                        tubesOfCircuitCount_inlet[i] = numberInlet;
                        if (i + 1 > coil.manifoldSetCount - moduloInlet) tubesOfCircuitCount_inlet[i]++;

                        double numberOutlet = Math.Floor(Convert.ToDouble(coil.circuitCount) / coil.manifoldSetCount);
                        tubesOfCircuitCount_outlet[i] = numberOutlet;
                        if (i + 1 > coil.manifoldSetCount - moduloOutlet) tubesOfCircuitCount_outlet[i]++;
                    }

                    // Copies let each manifold set be evaluated with its own share of flow and
                    // tubes without altering the real fluid and coil.
                    Coil.defs.Fluid fluidTemp = fluid.Copy();
                    Coil.defs.Coil coilTemporary = coil.Copy();

                    double pressureDropCircuitInletAir = 0;
                    double pressureDropCircuitOutletAir = 0;

                    double pressureDropTubePart = 0;
                    double pressureDropManifPart = 0;
                    double fluidPercentage = 0;
                    double numOfCoilsPercentage = 0;

                    coil.manifoldInletFluidSpeed = 0;
                    coil.manifoldOutletFluidSpeed = 0;

                    // Each set takes the fraction of the flow set by its share of inlet tubes; its
                    // manifold pressure drop and manifold speeds are weighted by that fraction and
                    // summed.
                    for (int i = 0; i < coil.manifoldSetCount; i++)
                    {
                        fluidPercentage = tubesOfCircuitCount_inlet[i] / coil.tubeCount;
                        numOfCoilsPercentage = tubesOfCircuitCount_outlet[i] / coil.circuitCount;

                        fluidTemp.mf = fluid.mf * fluidPercentage;
                        coilTemporary.tubeCount = tubesOfCircuitCount_inlet[i];
                        coilTemporary.circuitCount = tubesOfCircuitCount_outlet[i];
                        pressureDropCircuitOutletAir = StepByStepCoolerdPManifold(NrOfIntervals, pointInformation, intervalInformation, fluidTemp, coilTemporary, totalInformation);

                        pressureDropTubePart += pressureDropCircuitInletAir * numOfCoilsPercentage;
                        pressureDropManifPart += pressureDropCircuitOutletAir * fluidPercentage;
                        coil.manifoldInletFluidSpeed += coilTemporary.manifoldInletFluidSpeed * fluidPercentage;
                        coil.manifoldOutletFluidSpeed += coilTemporary.manifoldOutletFluidSpeed * fluidPercentage;

                    }
                    coil.manifoldPressureDrop = pressureDropManifPart;

                    // The tube pressure drop is computed once for the whole coil and added to the
                    // manifold part.
                    pressureDropTubePart = StepByStepFluidSidedPTube(NrOfIntervals, pointInformation, intervalInformation, fluid, coil, totalInformation);

                    // Fluid enthalpy is updated from the capacity except in the outlet-temperature
                    // modes, where the outer loop back-calculates the inlet enthalpy instead.
                    fluid.o.T = pointInformation[0].fluid.T;
                    if (fluid.CalculationMode != Coil.defs.CalculationMode.MassFlow_OutTemperature && fluid.CalculationMode != Coil.defs.CalculationMode.VolumetricFlow_OutTemperature)
                        fluid.o.H = fluid.i.H + coil.Q / fluid.mf;
                    fluid.dP = pressureDropTubePart + pressureDropManifPart;
                    // Air outlet values come from the last point; relative humidity and wet bulb
                    // are derived from its temperature, humidity ratio and pressure.
                    air.o.T = pointInformation[NrOfPoints].air.T;
                    air.o.w = pointInformation[NrOfPoints].air.w;
                    air.o.H = pointInformation[NrOfPoints].air.H;
                    air.o.phi = AirCalculations.phi1(air.o.T_K, air.o.w, air.Patmosphere);
                    air.o.Twb_K = AirCalculations.Twb(air.o.T_K, air.o.phi, air.Patmosphere);

                    coil.TSurfaceIn = pointInformation[0].trx;
                    coil.TSurfaceOut = pointInformation[NrOfPoints].trx;

                    air.dP = StepByStepCoolerAirSidePressureDrop(NrOfIntervals, pointInformation, intervalInformation, air, coil, totalInformation, false);
                    coil.globalExchangeCoefficient = totalInformation.U;
                    // LMTD is derived back from Q = U·A·LMTD, for example 20000 / (40 × 50) = 10.
                    air.LMTD = coil.Q / (coil.globalExchangeCoefficient * coil.surfaceExchange);
                    output.point = pointInformation;
                    output.interval = intervalInformation;
                    output.totalInfo = totalInformation;
                    coil.stepByStepCoolerDetails = output;
                    // Error codes: 2 when the air outlet is near the theoretical maximum with a
                    // negative reserve; 1 for the near-minimum, effectiveness-near-maximum or
                    // fluid-out-of-limits cases; 3 when the air outlet was estimated and the
                    // reserve exceeds ±5 percent; otherwise 0.
                    if (TempReal_TempTheo.AirOutTempNearTheoMax && TempReal_TempTheo.NegativeSR && coil.surfaceReserve < 0)
                    {
                        coil.SurfaceReserveErrorType = 2;
                        return output;
                    }
                    if (TempReal_TempTheo.AirOutTempNearTheoMin && TempReal_TempTheo.PositiveSR && coil.surfaceReserve > 0)
                    {
                        coil.SurfaceReserveErrorType = 1;
                        return output;
                    }
                    if (TempReal_TempTheo.EpsilonNearTheoMax || TempReal_TempTheo.FldOutletTempOutsideLimits)
                    {
                        coil.SurfaceReserveErrorType = 1;
                        return output;
                    }
                    if (Math.Abs(coil.surfaceReserve) > 5 && !AirOutletTemperatureIsInput && !TempReal_TempTheo.EpsilonNearTheoMax)
                    {
                        coil.SurfaceReserveErrorType = 3;
                        return output;
                    }
                    coil.SurfaceReserveErrorType = 0;
                    return output;
                }

                // Flags are cleared so that only the coming estimate call can set them for the
                // next pass.
                TempReal_TempTheo.AirOutTempNearTheoMax = false;
                TempReal_TempTheo.NegativeSR = false;
                TempReal_TempTheo.AirOutTempNearTheoMin = false;
                TempReal_TempTheo.PositiveSR = false;
                TempReal_TempTheo.EpsilonNearTheoMax = false;

                // The surface reserve of this pass drives the choice of the next air outlet
                // temperature estimate.
                StepByStepEstimateAirOutletTemperature(loop, NrOfIntervals, coil.surfaceReserve, pointInformation, air, fluid, coil, totalInformation, estimation, TempReal_TempTheo);
                if (loop >= count - 1)
                {
                    if (fluid.CalculationMode != Coil.defs.CalculationMode.MassFlow)
                        throw new Exception("Maximum number of iterations reached");
                    else
                    {
                        output.point = pointInformation;
                        output.interval = intervalInformation;
                        output.totalInfo = totalInformation;
                        return output;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Outer loop for a known fluid outlet temperature: it searches for the fluid inlet
        /// temperature whose core solve returns the target flow, keeping the inlet at least 1 K
        /// above the mixture's freezing point.
        /// </summary>
        private void CoolerFluidFlowOutletTempSBS(ref Coil.defs.Air air, ref Coil.defs.Fluid fluid, ref Coil.defs.Coil coil, double? AirOutletTemperature_C, ref PreviousDataHeaterCooler previousData)
        {
            StepByStepCoolerOutput output = new StepByStepCoolerOutput();
            int NrOfIntervals = (coil.stepCount == 0) ? 15 : coil.stepCount;
            double mFluidOld = fluid.mf;

            EstimationInformationWithFlow estimation = new EstimationInformationWithFlow();

            StepByStepTotalExternalArea(coil, out double areaExternalTotal, out double areaRatio);
            coil.externalAreaTotal = areaExternalTotal;
            // The first inlet guess is 2 K below the required outlet temperature.
            fluid.i.T = fluid.o.T - 2;
            // Bracket for the inlet guess, between the air outlet and the fluid outlet
            // temperatures.
            estimation.Tmax = fluid.o.T;
            estimation.Tmin = air.o.T;
            fluid.Tfreezing = Math.Round(FreezingPoint(fluid.ID, fluid.mixtureRatio), 6);
            int NrOfIterMax = 100;
            for (int i = 0; i < NrOfIterMax; i++)
            {
                output = CoolerFluidInletAndOutletTemperatureSBS(ref air, ref fluid, ref coil, AirOutletTemperature_C);
                // Inlet enthalpy is back-calculated from the fixed outlet enthalpy, H_in = H_out −
                // Q/m.
                fluid.i.H = fluid.o.H - coil.Q / fluid.mf;
                if (Math.Abs(mFluidOld - fluid.mf) < 0.001)
                {
                    break;
                }
                else
                {
                    if (i == NrOfIterMax - 1)
                    {
                        // The freezing message is chosen when the outlet temperature equals the
                        // rounded freezing point.
                        if (fluid.o.T == fluid.Tfreezing)
                            throw new Exception("The temperature is below the freezing temperature for the selected fluid mixture");
                        else
                            throw new Exception("Maximum number of iterations reached");
                    }
                }

                if (coil.modeManifold == 0 || coil.modeManifold == 2) //calculate default inlet/outlet diameter
                {
                    coil.manifoldInletDiameter = -1;
                    coil.manifoldOutletDiameter = -1;
                }


                // The bounds are reset only when the computed flow is more than 5% off the target
                // and the inlet guess lies outside them.
                if (fluid.i.T > estimation.Tmax && fluid.mf < mFluidOld * 0.95)
                {
                    estimation.Tmax = fluid.o.T;
                }
                else if (fluid.i.T < estimation.Tmin && fluid.mf > mFluidOld * 1.05)
                {
                    estimation.Tmin = air.o.T;
                }

                // The first pass records its inlet temperature and flow and steps the inlet down 1
                // K, giving the second point the later steps need.
                if (i == 0)
                {
                    RefpropInterpolation.Result prop;
                    double Temp = (fluid.o.T_K + fluid.i.T_K) / 2;
                    if (fluid.ID == 0)
                        prop = RefpropObject.TemperaturePhase(0, Temp, 1);
                    else
                        prop = GetMixtureInformation(fluid.ID, Temp, fluid.mixtureRatio);

                    estimation.TfluidInlet = fluid.i.T;
                    estimation.massFlow = fluid.mf;
                    fluid.i.T = fluid.i.T - 1.0;
                }
                else
                {
                    if (estimation.massFlow != fluid.mf && estimation.TfluidInlet != fluid.i.T)
                    {
                        // For passes 1 to 4 the inlet is found by solving m·cp·(To − Ti) =
                        // eps·Cmin·(Ta − Ti) for Ti; for example C = 2000 on both sides, eps 0.5,
                        // To 12 and Ta 25 give Ti = (24000 − 25000)/(2000 − 1000) = −1.
                        if (i < 5)
                        {
                            double HA_Air = air.mf * air.i.Cp;
                            double HA_Liquid = mFluidOld * fluid.o.Cp;
                            double HA_Min = Math.Min(HA_Air, HA_Liquid);
                            double HA_Max = Math.Max(HA_Air, HA_Liquid);
                            double Cmin_Cmax = HA_Min / HA_Max;
                            double U = output.totalInfo.U;
                            double NTU = U * coil.externalAreaTotal / HA_Min;
                            double eps = (1 - Math.Exp(-NTU * (1 - Cmin_Cmax))) / (1 - Cmin_Cmax * Math.Exp(-NTU * (1 - Cmin_Cmax)));
                            // Capping eps at 0.99 keeps the denominator at least 1% of the liquid
                            // capacity rate when the liquid is the smaller stream.
                            if (eps > 0.99)
                            {
                                eps = 0.99;
                            }
                            fluid.i.T = (HA_Liquid * fluid.o.T - eps * HA_Min * air.i.T) / (HA_Liquid - eps * HA_Min);
                        }
                        else
                        {
                            // From pass 5 on, a power law T ∝ m^exp in kelvin is fitted through
                            // the two newest pairs and scaled to the target flow.
                            double differenceT = estimation.TfluidInlet - fluid.i.T;
                            double differenceM = estimation.massFlow - fluid.mf;
                            double TfluidOld = fluid.i.T;


                            double exp = (Math.Log((estimation.TfluidInlet + 273.15) / fluid.i.T_K)) / (Math.Log(estimation.massFlow / fluid.mf));
                            fluid.i.T = (TfluidOld + 273.15) * Power((mFluidOld / fluid.mf), exp) - 273.15;
                            // Below a tube velocity of 0.3 the power law is replaced by a
                            // logarithmic fit T = U1·ln(m) + Y1; with n = 2 the least-squares sums
                            // reduce to the exact line through both pairs, U1 = (b1 − b2)/(ln a1 −
                            // ln a2).
                            if (coil.tubeFluidVelocityLiquid < 0.3)
                            {
                                double n = 2;
                                double a1 = estimation.massFlow;
                                double b1 = estimation.TfluidInlet;
                                double a2 = fluid.mf;
                                double b2 = TfluidOld;


                                double A1 = Math.Log(a1);
                                double B1 = Math.Log(a2);
                                double A2 = Math.Log(a1) * Math.Log(a1);
                                double B2 = Math.Log(a2) * Math.Log(a2);
                                double C1 = b1 * A1;
                                double C2 = b2 * B1;

                                double sA = a1 + a2;
                                double sB = b1 + b2;
                                double sA1 = A1 + B1;
                                double sA12 = A2 + B2;
                                double sB1 = C1 + C2;

                                double T1 = sA1 / n;
                                double H1 = T1 * sA1 - sA12;

                                double HT1 = T1 * sB - sB1;

                                double U1 = HT1 / H1;
                                double Y1 = (sB - sA1 * U1) / n;

                                fluid.i.T = U1 * Math.Log(mFluidOld) + Y1;
                            }


                            // Shifts the history so the next fit uses the two newest pairs.
                            estimation.TfluidInlet = TfluidOld;
                            estimation.massFlow = fluid.mf;
                        }
                    }
                    else
                    {
                        // With no change in flow or temperature no fit is possible, so the inlet
                        // is reset to 10 K below the air inlet temperature.
                        estimation.TfluidInlet = fluid.i.T;
                        estimation.massFlow = fluid.mf;
                        fluid.i.T = air.i.T - 10.0;
                    }
                }
                // A guess at or beyond the bracket is stepped down 1 K, and if it is still not
                // below the outlet it is placed 6 K below the outlet.
                if (fluid.i.T >= estimation.Tmax || fluid.i.T <= estimation.Tmin)
                {
                    fluid.i.T = fluid.i.T - 1;
                    if (fluid.i.T >= fluid.o.T)
                    {
                        fluid.i.T = fluid.o.T - 6;
                    }
                }
                // The inlet is clamped to 1 K above the freezing point of the mixture.
                if (fluid.i.T < (fluid.Tfreezing + 1))
                {
                    fluid.i.T = fluid.Tfreezing + 1;
                }
            }
            coil.stepByStepCoolerDetails = output;
        }



        /// <summary>
        /// Lays out air and fluid temperatures over all points from the end values, assuming the
        /// air–fluid difference decays exponentially along the coil. It also sets each point's
        /// surface temperature as fluid temperature plus kge times the local difference, and the
        /// saturation humidity ratio at that surface temperature.
        /// </summary>
        private void StepByStepCoolerPointTemperature(Coil.defs.Air air, PointInformation[] point, IntervalInformation[] interval, int NrOfIntervals)
        {
            int NrOfPoints = NrOfIntervals;

            // End differences: the one at the last point is air outlet minus fluid inlet, and the
            // one at point 0 below is air inlet minus fluid outlet.
            double deltaAirLiqExtrem = point[NrOfPoints].air.T - point[NrOfPoints].fluid.T;
            double point1;
            double tempDifferenceAir = point[0].air.T - point[NrOfPoints].air.T;
            double temDifferenceFluid = point[0].fluid.T - point[NrOfPoints].fluid.T;
            double initialDiffTemp = point[0].air.T - point[0].fluid.T;
            double deltaT_LMTD;
            // LMTD when the end differences differ by more than 0.1 K, for example 10 and 5 give
            // 5/ln 2 ≈ 7.21; near-equal ends use the plain difference, avoiding the 0/0 in the log
            // form.
            if (Math.Abs(initialDiffTemp - deltaAirLiqExtrem) > 0.1)
                deltaT_LMTD = (initialDiffTemp - deltaAirLiqExtrem) / Math.Log(initialDiffTemp / deltaAirLiqExtrem);
            else
                deltaT_LMTD = initialDiffTemp;

            // Decay length as a fraction of the coil: with air 25→12 and fluid 15→7, it is
            // 7.21/(13 − 8) ≈ 1.44, so the difference at the far end is 10·e^(−1/1.44) ≈ 5, which
            // matches the end value.
            point1 = deltaT_LMTD / (tempDifferenceAir - temDifferenceFluid);
            // A zero ratio would divide by zero in the exponents below, so it is replaced by 1.
            if (point1 == 0)      //no change for inlet temps
            {
                point1 = 1;
            }
            point[0].dtx = initialDiffTemp;
            point[0].trx = point[0].fluid.T + interval[0].kge * (initialDiffTemp);
            // Saturation pressure at the surface temperature in kelvin gives the humidity ratio of
            // saturated air at the surface.
            double Pw_K = AirCalculations.Pws(point[0].trx + 273.15);
            point[0].trx_humidityS = AirCalculations.w(Pw_K, air.Patmosphere);

            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                double faze = i * 1.0 / NrOfIntervals;

                double difAir;
                double difLiq;
                if (Math.Abs(initialDiffTemp - deltaAirLiqExtrem) > 0.1)
                {
                    point[i].dtx = initialDiffTemp * Math.Exp(-(faze / point1));
                    // The constants scale the exponential curve so that at the last point the air
                    // and fluid drops equal their full end-to-end changes.
                    double constAir = tempDifferenceAir / (1 - Math.Exp(-(1 / point1)));
                    double constLiq = temDifferenceFluid / (1 - Math.Exp(-(1 / point1)));
                    difAir = constAir * (1 - Math.Exp(-(faze / point1)));
                    difLiq = constLiq * (1 - Math.Exp(-(faze / point1)));
                }
                else
                {
                    // With near-equal end differences the difference stays constant and both
                    // temperatures change linearly with position.
                    point[i].dtx = initialDiffTemp;
                    difAir = faze * tempDifferenceAir;
                    difLiq = faze * temDifferenceFluid;
                }

                point[i].air.T = point[0].air.T - difAir;
                point[i].fluid.T = point[0].fluid.T - difLiq;
                // Point i closes interval i − 1, so that interval's kge sets the surface
                // temperature here.
                point[i].trx = point[i].fluid.T + interval[i - 1].kge * point[i].dtx;

                Pw_K = AirCalculations.Pws(point[i].trx + 273.15);
                point[i].trx_humidityS = AirCalculations.w(Pw_K, air.Patmosphere);
            }
        }

        #endregion Step-by-step Cooler
    }
}
