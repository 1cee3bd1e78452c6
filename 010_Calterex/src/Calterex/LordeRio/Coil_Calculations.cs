/*
 * Sizes a condenser coil with a step-by-step method. The refrigerant path is split into superheat
 * (SH), two-phase (2P) and subcooled (SC) zones. Each zone is cut into NrOfIntervals slices, and
 * the code works out point temperatures, properties, interval loads and heat-transfer coefficients
 * for every slice. An outer loop of up to 500 passes moves the air outlet temperature until the
 * required surface matches the coil's external area. When an outlet temperature is given, that
 * pass is used directly. An inner loop of up to 10 passes refines the two-phase temperature loss
 * derived from fluid pressure drop. Results go back through the ref air, fluid and coil structs,
 * with the best pass kept in a snapshot for fallback.
 */
using System;
using static Calterex.LordeRio.Coil.Language;

namespace Calterex.LordeRio
{
    public partial class Coil : Coil_Interface
    {
        #region Methods

        #region Condenser

        /// <summary>
        /// AirOutletTemperature_C chooses the mode. When it has a value, Q and fluid.mf are fixed
        /// from it and a single outer pass runs. When it is null, the outer loop searches for the
        /// outlet temperature at which the surface reserve reaches zero. Early returns leave
        /// coil.SurfaceReserveErrorType at 1, 2, 3 or 4, and a normal finish sets it to 0.
        /// </summary>
        private void CondenserFluidOutletTemperatureStepByStep(ref defs.Air air, ref defs.Fluid fluid, ref defs.Coil coil, double? AirOutletTemperature_C)
        {
            // The material table is reloaded on each call, and the tube and fin conductivities are
            // then read from it by material ID.
            Materials = DatabaseSetMaterialInformationSBS();
            coil.tubeK = Materials[coil.tubeMaterialID].k;
            coil.finK = Materials[coil.finMaterialID].k;
            StepByStepCondenserOutput output = new StepByStepCondenserOutput();

            #region Variable entries
            // A stepCount of 0 selects the default of 15 intervals. Each zone then has 16 boundary
            // points (0..15) and 15 intervals between them.
            int NrOfIntervals = coil.stepCount == 0 ? 15 : coil.stepCount;
            #endregion Variable entries

            int lastPoint;

            #region SH
            // In every zone, point 0 and point lastPoint are the two ends, and the interval array
            // is one shorter than the point array.
            PointInformation[] pointSH = new PointInformation[NrOfIntervals + 1];
            IntervalInformation[] intervalSH = new IntervalInformation[NrOfIntervals];
            #endregion SH

            #region 2P
            PointInformation[] point2P = new PointInformation[NrOfIntervals + 1];
            IntervalInformation[] interval2P = new IntervalInformation[NrOfIntervals];
            #endregion 2P

            #region SC
            PointInformation[] pointSC = new PointInformation[NrOfIntervals + 1];
            IntervalInformation[] intervalSC = new IntervalInformation[NrOfIntervals];
            #endregion SC

            #region Total
            TotalInformationCondenser totalInfo = new TotalInformationCondenser();
            #endregion Total

            // i is declared outside the loop because the snapshot copy loops and manifold loops
            // below reuse it.
            int i = 0;
            // A single loop allocates all three zones. The interval guard skips the final index,
            // because there are N intervals but N+1 points.
            for (; i < NrOfIntervals + 1; i++)
            {
                pointSH[i] = new PointInformation();
                if (i < NrOfIntervals) intervalSH[i] = new IntervalInformation();

                point2P[i] = new PointInformation();
                if (i < NrOfIntervals) interval2P[i] = new IntervalInformation();

                pointSC[i] = new PointInformation();
                if (i < NrOfIntervals) intervalSC[i] = new IntervalInformation();
            }

            lastPoint = NrOfIntervals;

            double externalAreaTotal, areaRatio;
            // The total external area feeds the surface reserve computed after each outer pass.
            // The area ratio scales the tube wall resistance below.
            StepByStepTotalExternalArea(coil, out externalAreaTotal, out areaRatio);
            coil.externalAreaTotal = externalAreaTotal;
            coil.areaRatio = areaRatio;

            // Fin material IDs 3 and 4 get a 2e-6 m coating with conductivity 0.16 or 0.2. All
            // other materials get zero thickness. A nonzero coating k is still kept so that the kf
            // denominator never divides by zero.
            if (coil.finMaterialID == 3)
            {
                coil.finCoatingThickness = 0.000002;
                coil.finCoatingK = 0.16;
            }
            else if (coil.finMaterialID == 4)
            {
                coil.finCoatingThickness = 0.000002;
                coil.finCoatingK = 0.2;
            }
            else
            {
                coil.finCoatingThickness = 0;
                coil.finCoatingK = 0.01;
            }

            double TubeCoatingThickness;
            double kf;

            // The tube wall and coating are treated as layers in series.
            TubeCoatingThickness = (coil.tubeThickness + coil.finCoatingThickness);

            // kf is the effective conductivity of both layers: total thickness divided by the sum
            // of each thickness over its conductivity. For example, with no coating and tube k
            // 380, kf is 380 whatever the tube thickness.
            kf = (TubeCoatingThickness) / (coil.tubeThickness / coil.tubeK + coil.finCoatingThickness / coil.finCoatingK);

            double AmiF_Delta, AmiT_Delta;
            // The wall conduction resistance, thickness over kf, is multiplied by the area ratio
            // to refer it to the external surface.
            coil.tubeResistanceZeller = coil.areaRatio * ((TubeCoatingThickness) / kf);

            #region First Step
            double h1;
            double hfluid1;
            double hfluidSC2P;
            double hfluid2P2SH;
            // Among other outputs, this supplies hfluidSC2P, which later divides zone pressure
            // drops to turn them into temperature-loss terms.
            CondenserFluidTempSensitiveCalculation(fluid, out h1, out hfluid1, out hfluidSC2P, out hfluid2P2SH);

            // Refprop fluid ID 1 is queried at the air inlet temperature and atmospheric pressure
            // to obtain the air transport properties below.
            RefpropInterpolation.Result resultRefprop = RefpropObject.TemperaturePressure(1, air.i.T_K, air.Patmosphere);

            double Ps = AirCalculations.Pws(air.i.T_K);

            air.i.w = AirCalculations.w(air.i.T_K, air.i.phi, air.Patmosphere);
            air.i.rho = resultRefprop.rho;
            // Density follows the ideal-gas form for moist air, combining pressure, absolute
            // temperature and the humidity ratio w.
            air.i.rho = 28.96 * air.Patmosphere / (8314.41 * air.i.T_K) * (air.i.w + 1) / (1 + air.i.w * 28.96 / 18.02);
            air.i.k = resultRefprop.k;
            air.i.mu = resultRefprop.mu;
            air.i.Cp = resultRefprop.Cp;
            // This is the Prandtl number, mu·Cp/k, which the air-side heat-transfer step relies
            // on.
            air.i.Pr = (air.i.mu * air.i.Cp / air.i.k);
            air.i.H = AirCalculations.H(air.i.T_K, air.i.w);

            // This call runs before the enthalpy splits below, which read fluid states i, d, b and
            // o.
            CondenserRefpropCalculations(fluid, hfluid2P2SH);

            bool tout_defined = AirOutletTemperature_C.HasValue;
            double Qair;

            // With a given outlet temperature, Q is the air enthalpy rise and the fluid mass flow
            // is Q over the fluid enthalpy drop. For example, air.mf 2 with an enthalpy rise of 10
            // gives Qair 20. A fluid drop of 200 then gives fluid.mf 0.1.
            if (tout_defined)
            {
                air.o.T = (double)AirOutletTemperature_C;
                air.o.H = AirCalculations.H(air.o.T_K, air.i.w);

                Qair = air.mf * (air.o.H - air.i.H);
                fluid.mf = Qair / (fluid.i.H - fluid.o.H);
                coil.Q = Qair;
            }
            else
            {
                // The first guess is half of the sensible capacity at the full inlet temperature
                // difference. For example, air.mf 2, Cp 1, fluid.i.T 80 and air.i.T 30 give
                // QInitial 50, and air.o.T becomes 30 + 50/2 = 55.
                double QInitial = (0.5) * air.mf * air.i.Cp * (fluid.i.T - air.i.T);
                fluid.mf = QInitial / (fluid.i.H - fluid.o.H);
                air.o.T = air.i.T + QInitial / (air.mf * air.i.Cp);
                air.o.H = AirCalculations.H(air.o.T_K, air.i.w);
                coil.Q = QInitial;
            }

            // The boundary assignments later show that state d separates SH from 2P and state b
            // separates 2P from SC. The Alpha values are the enthalpy spans of each zone, and the
            // deltaH fractions sum to 1. Note that deltaH1 is the SH share and deltaH3 the SC
            // share. Example: i-o 200, i-d 30, d-b 150 and b-o 20 give 0.15, 0.75 and 0.10.
            double Alpha3 = fluid.i.H - fluid.d.H;
            double Alpha2 = fluid.d.H - fluid.b.H;
            double Alpha1 = fluid.b.H - fluid.o.H;
            double Alpha = fluid.i.H - fluid.o.H;

            double deltaH1 = Alpha3 / Alpha;
            double deltaH2 = Alpha2 / Alpha;
            double deltaH3 = Alpha1 / Alpha;

            resultRefprop = RefpropObject.TemperaturePressure(1, air.o.T_K, air.Patmosphere);
            air.o.Cp = resultRefprop.Cp;

            // Air leaves the coil at the SH end (pointSH[0]), so the air temperature at the SH/2P
            // boundary is the outlet temperature minus the SH share of Q. For example, 55 -
            // 50·0.15/(2·1) = 51.25. The clamp keeps this air at least 1 degree below fluid.d.T,
            // so heat still flows from fluid to air there.
            pointSH[lastPoint].air.T = air.o.T - ((coil.Q * deltaH1) / (air.mf * air.o.Cp));

            if (pointSH[lastPoint].air.T >= fluid.d.T)
            {
                pointSH[lastPoint].air.T = fluid.d.T - 1;
            }

            // The SC/2P boundary air temperature is the inlet temperature plus the SC share of Q.
            // It is clamped to stay 1 degree below fluid.b.T.
            pointSC[0].air.T = air.i.T + ((coil.Q * deltaH3) / (air.mf * air.i.Cp));

            if (pointSC[0].air.T >= fluid.b.T)
            {
                pointSC[0].air.T = fluid.b.T - 1;
            }

            // These values set the search bracket for the outlet temperature, between the air
            // inlet and fluid inlet temperatures. The object is also passed to the two-phase
            // coefficient step and to the outlet temperature estimator.
            EstimationInformation estimationInfo = new EstimationInformation();
            estimationInfo.T = air.o.T;
            estimationInfo.Tmin = air.i.T;
            estimationInfo.Tmax = fluid.i.T;
            estimationInfo.surfaceReserve = 100;

            // The flags start cleared each call. They are passed to
            // StepByStepCondenserEstimateAirOutletTemperature on every outer pass and read after
            // each pass to decide whether the search can stop.
            TemperatureControl tempControl = new TemperatureControl();
            tempControl.MaxT_Theoretical = fluid.i.T;
            tempControl.MinT_Theoretical = air.i.T;
            tempControl.AirOutTempNearTheoMax = false;
            tempControl.PositiveSR = false;
            tempControl.AirOutTempNearTheoMin = false;
            tempControl.NegativeSR = false;
            tempControl.CheckForTheoMaxMin = true;

            bool errorFlag = false; // to check if an execution error occurs
            // previousData holds the pass with the smallest |surfaceReserve|. Starting
            // minSurfaceReserve at 100 means the first pass with |reserve| below 100 is stored.
            PreviousDataCondenser previousData = new PreviousDataCondenser();

            previousData.totalInfo = new TotalInformationCondenser();
            previousData.pointSH = new PointInformation[NrOfIntervals + 1];
            previousData.point2P = new PointInformation[NrOfIntervals + 1];
            previousData.pointSC = new PointInformation[NrOfIntervals + 1];
            previousData.intervalSH = new IntervalInformation[NrOfIntervals + 1];
            previousData.interval2P = new IntervalInformation[NrOfIntervals + 1];
            previousData.intervalSC = new IntervalInformation[NrOfIntervals + 1];
            previousData.minSurfaceReserve = 100;
            #endregion First Step

            #region Second and left steps
            // Each outer pass reevaluates all three zones for the current air.o.T and then asks
            // the estimator for a new one.
            int countFirstLoop = 500;
            for (int counterFirstLoop = 0, k = 0; k < countFirstLoop; k++)
            {
                // On later passes Q and fluid.mf come from the estimated air.o.T rather than the
                // initial guess. The zone split and boundary air temperatures are then recomputed
                // with the same clamps as the first step.
                if (k != 0)
                {
                    CondenserFluidTempSensitiveCalculation(fluid, out h1, out hfluid1, out hfluidSC2P, out hfluid2P2SH);
                    CondenserRefpropCalculations(fluid, hfluid2P2SH);

                    air.o.H = AirCalculations.H(air.o.T_K, air.i.w);
                    coil.Q = air.mf * (air.o.H - air.i.H);
                    fluid.mf = coil.Q / (fluid.i.H - fluid.o.H);

                    resultRefprop = RefpropObject.TemperaturePressure(1, air.o.T_K, air.Patmosphere);
                    air.o.Cp = resultRefprop.Cp;

                    Alpha3 = fluid.i.H - fluid.d.H;
                    Alpha2 = fluid.d.H - fluid.b.H;
                    Alpha1 = fluid.b.H - fluid.o.H;
                    Alpha = fluid.i.H - fluid.o.H;

                    deltaH1 = Alpha3 / Alpha;
                    deltaH2 = Alpha2 / Alpha;
                    deltaH3 = Alpha1 / Alpha;

                    pointSH[lastPoint].air.T = air.o.T - ((coil.Q * deltaH1) / (air.mf * air.o.Cp));

                    if (pointSH[lastPoint].air.T >= fluid.d.T)
                    {
                        pointSH[lastPoint].air.T = fluid.d.T - 1;
                    }

                    pointSC[0].air.T = air.i.T + ((coil.Q * deltaH3) / (air.mf * air.i.Cp));

                    if (pointSC[0].air.T >= fluid.b.T)
                    {
                        pointSC[0].air.T = fluid.b.T - 1;
                    }
                }
                // The inner passes hold Q fixed. They update fluid temperatures from the zone
                // pressure drops until the two-phase temperature loss settles.
                int countLoop = 10;
                for (int j = 0; j < countLoop; j++)
                {
                    // Later inner passes refresh the fluid states after the pressure-drop update,
                    // then redo mass flow, zone fractions and boundary air temperatures with Q
                    // unchanged.
                    if (j != 0)
                    {
                        CondenserRefpropCalculations(fluid, hfluid2P2SH);
                        fluid.mf = coil.Q / (fluid.i.H - fluid.o.H);

                        Alpha3 = fluid.i.H - fluid.d.H;
                        Alpha2 = fluid.d.H - fluid.b.H;
                        Alpha1 = fluid.b.H - fluid.o.H;
                        Alpha = fluid.i.H - fluid.o.H;

                        deltaH1 = Alpha3 / Alpha;
                        deltaH2 = Alpha2 / Alpha;
                        deltaH3 = Alpha1 / Alpha;

                        pointSH[lastPoint].air.T = air.o.T - ((coil.Q * deltaH1) / (air.mf * air.o.Cp));

                        if (pointSH[lastPoint].air.T >= fluid.d.T)
                        {
                            pointSH[lastPoint].air.T = fluid.d.T - 1; // arranjo se cond. na zona sat.
                        }

                        pointSC[0].air.T = air.i.T + ((coil.Q * deltaH3) / (air.mf * air.i.Cp));

                        if (pointSC[0].air.T >= fluid.b.T)
                        {
                            pointSC[0].air.T = fluid.b.T - 1;
                        }
                    }

                    // These lines set counterflow boundary conditions. Air enters at pointSC[last]
                    // and leaves at pointSH[0]. Fluid enters at pointSH[0] and leaves at
                    // pointSC[last]. Neighbouring zones share end temperatures: 2P point 0 matches
                    // SH lastPoint, and 2P lastPoint matches SC point 0. The 2P end properties
                    // come from the saturated states d and b.
                    pointSC[lastPoint].air.T = air.i.T;
                    pointSC[lastPoint].fluid.T = fluid.o.T;
                    pointSC[0].fluid.T = fluid.b.T;
                    point2P[0].air.T = pointSH[lastPoint].air.T;
                    point2P[0].fluid.T = fluid.d.T;
                    point2P[lastPoint].air.T = pointSC[0].air.T;
                    point2P[lastPoint].fluid.T = fluid.b.T;
                    pointSH[0].air.T = air.o.T;
                    pointSH[0].fluid.T = fluid.i.T;
                    pointSH[lastPoint].fluid.T = fluid.d.T;
                    point2P[0].fluid.Cp = fluid.d.Cp;
                    point2P[0].fluid.H = fluid.d.H;
                    point2P[0].fluid.k = fluid.d.k;
                    point2P[0].fluid.mu = fluid.d.mu;
                    point2P[0].fluid.rho = fluid.d.rho;
                    point2P[0].fluid.SurfaceTension = fluid.d.SurfaceTension;
                    point2P[lastPoint].fluid.Cp = fluid.b.Cp;
                    point2P[lastPoint].fluid.H = fluid.b.H;
                    point2P[lastPoint].fluid.k = fluid.b.k;
                    point2P[lastPoint].fluid.mu = fluid.b.mu;
                    point2P[lastPoint].fluid.rho = fluid.b.rho;
                    point2P[lastPoint].fluid.SurfaceTension = fluid.b.SurfaceTension;

                    // Step 5.1 - Tp point, i.e. T, calculation
                    StepByStepCondenserPointTemperature(air, pointSH, intervalSH, NrOfIntervals);
                    // Step 5.2 - Air and fluid properties
                    StepByStepCondenserAirAndFluidProperties(air, fluid, pointSH, intervalSH, NrOfIntervals, coil, pointSH);
                    // Step 5.3 - interval capacity and LMTD calculation
                    StepByStepCondenserIntervalCapacityAndLMTD(air, fluid, pointSH, intervalSH, NrOfIntervals);
                    // Step 6 - Air-side heat transfer coefficient
                    StepByStepAirSideHeatTransfer(NrOfIntervals, pointSH, intervalSH, air, coil);
                    // Step 7 - Fluid-side heat transfer coefficient
                    StepByStepCondenserFluidSideHeatTransfer(NrOfIntervals, pointSH, intervalSH, air, fluid, coil);
                    // Step 8 - Overall heat transfer coefficient
                    StepByStepOverallHeatTransferCoefficient(NrOfIntervals, pointSH, intervalSH, coil);
                    // Step 9 - Total values
                    StepByStepCondenserTotalValues(NrOfIntervals, pointSH, intervalSH, air, fluid, coil, totalInfo.SH);

                    // Step 5.1 - Tp point, i.e. T, calculation
                    StepByStepCondenserPointTemperature(air, point2P, interval2P, NrOfIntervals);
                    // Step 5.2 - Air and fluid properties
                    StepByStepCondenserAirAndFluidProperties(air, fluid, point2P, interval2P, NrOfIntervals, coil, pointSH);
                    // Step 5.3 - interval capacity and LMTD calculation
                    StepByStepCondenserIntervalCapacityAndLMTD(air, fluid, point2P, interval2P, NrOfIntervals);
                    // Step 6 - Air-side heat transfer coefficient
                    StepByStepAirSideHeatTransfer(NrOfIntervals, point2P, interval2P, air, coil);
                    // Step 7 - Fluid-side heat transfer coefficient
                    int a = 20;
                    // The two-phase fluid-side coefficient is iterated up to 21 times. Each pass
                    // compares totalInfo.TP.hFluid with the previous value stored in
                    // estimationInfo.hfluid, and the pass index j2 is handed to the step.
                    for (int j2 = 0; j2 < a + 1; j2++)
                    {
                        // isGrav is reset to false before each pass and then passed by ref to the
                        // two-phase step.
                        bool isGrav = false;
                        StepByStepCondenser2PFluidSideHeatTransfer(point2P, interval2P, air, fluid, coil, NrOfIntervals, ref isGrav, j2, estimationInfo);
                        // Step 8 - Overall heat transfer coefficient
                        StepByStepOverallHeatTransferCoefficient(NrOfIntervals, point2P, interval2P, coil);
                        // Step 9 - Total values
                        StepByStepCondenser2PTotalValues(NrOfIntervals, point2P, interval2P, air, fluid, coil, totalInfo.TP);
                        // Pass 0 is never compared because estimationInfo.hfluid does not yet hold
                        // a value from this loop. After that, a change below 0.001 ends the loop.
                        if (j2 != 0 && Math.Abs(totalInfo.TP.hFluid - estimationInfo.hfluid) < 0.001)
                        {
                            break;
                        }
                        estimationInfo.hfluid = totalInfo.TP.hFluid;
                    }

                    // Step 5.1 - Tp point, i.e. T, calculation
                    StepByStepCondenserPointTemperature(air, pointSC, intervalSC, NrOfIntervals);
                    // Step 5.2 - Air and fluid properties
                    StepByStepCondenserAirAndFluidProperties(air, fluid, pointSC, intervalSC, NrOfIntervals, coil, pointSH);
                    // Step 5.3 - interval capacity and LMTD calculation
                    StepByStepCondenserIntervalCapacityAndLMTD(air, fluid, pointSC, intervalSC, NrOfIntervals);
                    // Step 6 - Air-side heat transfer coefficient
                    StepByStepAirSideHeatTransfer(NrOfIntervals, pointSC, intervalSC, air, coil);
                    // Step 7 - Fluid-side heat transfer coefficient
                    StepByStepCondenserFluidSideHeatTransfer(NrOfIntervals, pointSC, intervalSC, air, fluid, coil);
                    // Step 8 - Overall heat transfer coefficient
                    StepByStepOverallHeatTransferCoefficient(NrOfIntervals, pointSC, intervalSC, coil);
                    // Step 9 - Total values
                    StepByStepCondenserTotalValues(NrOfIntervals, pointSC, intervalSC, air, fluid, coil, totalInfo.SC);

                    // The air-side mean temperature difference weights each zone's dtm by its
                    // enthalpy fraction. For example, dtm 20, 10 and 5 with fractions 0.15, 0.75
                    // and 0.10 give 3 + 7.5 + 0.5 = 11.
                    air.LMTD = totalInfo.SH.dtm * deltaH1 + totalInfo.TP.dtm * deltaH2 + totalInfo.SC.dtm * deltaH3;
                    totalInfo.requiredSurface = totalInfo.SH.requiredSurface + totalInfo.TP.requiredSurface + totalInfo.SC.requiredSurface;

                    // The SH and SC zones use the single-phase tube pressure drop, while the 2P
                    // zone uses the two-phase correlation.
                    totalInfo.SH.dPFluid = CondenserFluidSidedPTube(NrOfIntervals, pointSH, intervalSH, air, fluid, coil, totalInfo);
                    totalInfo.SC.dPFluid = CondenserFluidSidedPTube(NrOfIntervals, pointSC, intervalSC, air, fluid, coil, totalInfo);
                    totalInfo.TP.dPFluid = dPTubeCondenserTwoPhase(NrOfIntervals, fluid, air, point2P, interval2P, coil, totalInfo);

                    double SH_dP_K;
                    double TP_dP_K;
                    double SC_dP_K;

                    // All three drops are divided by hfluidSC2P, giving the temperature-loss terms
                    // that feed the fluid temperature update.
                    SH_dP_K = totalInfo.SH.dPFluid / hfluidSC2P;
                    TP_dP_K = totalInfo.TP.dPFluid / hfluidSC2P;
                    SC_dP_K = totalInfo.SC.dPFluid / hfluidSC2P;

                    // The inner loop ends once the two-phase temperature loss moves by less than
                    // 0.01 between passes. Pass 0 always continues so that a first loss value can
                    // be recorded.
                    if (j != 0 && (Math.Abs(estimationInfo.TemperatureLoss - TP_dP_K) < 0.01 || j > countLoop + 1))
                    {
                        break;
                    }
                    else
                    {
                        // Fluid temperatures are corrected using the three zone losses. The h
                        // outputs then feed the refreshed fluid states on the next inner pass.
                        CondenserFluidTempSensitiveCalculationWithdK(NrOfIntervals, pointSH, pointSC, point2P, fluid, SH_dP_K, SC_dP_K, TP_dP_K, out h1, out hfluid1, out hfluid2P2SH);

                        // If the fluid leaving the SC zone is not warmer than the entering air,
                        // the coil cannot reject heat at that end. The error flag is raised and
                        // the inner loop stops.
                        if (pointSC[lastPoint].fluid.T <= pointSC[lastPoint].air.T)
                        {
                            errorFlag = true;
                            break;
                        }
                        estimationInfo.TemperatureLoss = TP_dP_K;
                    }
                }
                counterFirstLoop++;

                bool reachedBestExchangerSurface;

                #region Calculating the best exchanger surface
                double SCSurface, TPSurface, SHSurface;
                // This is recomputed after the inner loop so that it reflects the last zone
                // results.
                totalInfo.requiredSurface = totalInfo.SH.requiredSurface + totalInfo.TP.requiredSurface + totalInfo.SC.requiredSurface;

                // Reserve is available area over required area, minus 1. For example, 12 over 10
                // gives 0.2, meaning 20% spare. A negative value means the coil is too small for
                // this outlet temperature.
                coil.surfaceReserve = coil.externalAreaTotal / totalInfo.requiredSurface - 1;

                // The pass closest to zero reserve is stored through Copy() on each struct and on
                // every point and interval. It is later restored if the pass limit is reached.
                if (Math.Abs(coil.surfaceReserve) < Math.Abs(previousData.minSurfaceReserve))
                {
                    previousData.air = air.Copy();
                    previousData.coil = coil.Copy();
                    previousData.fluid = fluid.Copy();
                    previousData.totalInfo.SH = totalInfo.SH.Copy();
                    previousData.totalInfo.SC = totalInfo.SC.Copy();
                    previousData.totalInfo.TP = totalInfo.TP.Copy();
                    for (i = 0; i <= NrOfIntervals; i++)
                    {
                        previousData.pointSC[i] = pointSC[i].Copy();
                        previousData.point2P[i] = point2P[i].Copy();
                        previousData.pointSH[i] = pointSH[i].Copy();
                        if (i < NrOfIntervals)
                        {
                            previousData.intervalSH[i] = intervalSH[i].Copy();
                            previousData.intervalSC[i] = intervalSC[i].Copy();
                            previousData.interval2P[i] = interval2P[i].Copy();
                        }
                    }
                    previousData.minSurfaceReserve = coil.surfaceReserve;

                }
                // An error with a positive reserve, or any error in fixed-outlet mode, ends the
                // run with error type 4. In search mode with a negative reserve, the flag is
                // cleared and the search goes on.
                if (errorFlag && coil.surfaceReserve > 0)
                {
                    coil.SurfaceReserveErrorType = 4;
                    return;
                }
                if (errorFlag && tout_defined)
                {
                    coil.SurfaceReserveErrorType = 4;
                    return;
                }
                errorFlag = false;
                reachedBestExchangerSurface = false;
                // If the outlet guess sits at a theoretical bound and the reserve keeps the sign
                // that pushed it there, no better surface can be reached. If the flags are set but
                // the reserve has changed sign, bound checking is switched off for the rest of the
                // run.
                if (tempControl.CheckForTheoMaxMin)
                {
                    if (tempControl.AirOutTempNearTheoMax && tempControl.PositiveSR && coil.surfaceReserve > 0 ||
                        tempControl.AirOutTempNearTheoMin && tempControl.NegativeSR && coil.surfaceReserve < 0)
                        reachedBestExchangerSurface = true;
                    else if (tempControl.AirOutTempNearTheoMax && tempControl.PositiveSR || tempControl.AirOutTempNearTheoMin && tempControl.NegativeSR)
                    {
                        if (tempControl.AirOutTempNearTheoMax && tempControl.PositiveSR && coil.surfaceReserve < 0 ||
                            tempControl.AirOutTempNearTheoMin && tempControl.NegativeSR && coil.surfaceReserve > 0)
                            tempControl.CheckForTheoMaxMin = false;
                    }
                }
                // The loop exits on a given outlet temperature (single pass), a reserve below
                // 0.001 in magnitude, a reached bound, or the last allowed pass.
                if (tout_defined || Math.Abs(coil.surfaceReserve) < 0.001 || reachedBestExchangerSurface || k >= countFirstLoop - 1)
                {
                    // On the final pass the stored best pass replaces the current air, coil,
                    // fluid, zone totals, points and intervals.
                    if (k >= countFirstLoop - 1) // leave the best computation
                    {
                        air = previousData.air.Copy();
                        coil = previousData.coil.Copy();
                        fluid = previousData.fluid.Copy();
                        totalInfo.SC = previousData.totalInfo.SC;
                        totalInfo.SH = previousData.totalInfo.SH;
                        totalInfo.TP = previousData.totalInfo.TP;

                        for (i = 0; i <= NrOfIntervals; i++)
                        {
                            pointSH[i] = previousData.pointSH[i].Copy();
                            pointSC[i] = previousData.pointSC[i].Copy();
                            point2P[i] = previousData.point2P[i].Copy();

                            if (i < NrOfIntervals)
                            {
                                intervalSH[i] = previousData.intervalSH[i].Copy();
                                intervalSC[i] = previousData.intervalSC[i].Copy();
                                interval2P[i] = previousData.interval2P[i].Copy();
                            }
                        }
                    }

                    // The total tube-side fluid drop and its temperature equivalent are computed
                    // from the SH, SC and TP drops of the pass kept.
                    totalInfo.dPFluid = totalInfo.SH.dPFluid + totalInfo.SC.dPFluid + totalInfo.TP.dPFluid;

                    fluid.dP_K = totalInfo.dPFluid / hfluidSC2P;

                    // The reverse-temperature check is repeated here because the restored snapshot
                    // may differ from the last inner pass.
                    if (pointSC[lastPoint].fluid.T <= pointSC[lastPoint].air.T)
                    {
                        coil.SurfaceReserveErrorType = 4;
                        return;
                    }
                    // Error types 1 and 2 mean the search ended at the upper or lower theoretical
                    // bound with a reserve that still could not reach zero.
                    if (tempControl.AirOutTempNearTheoMax && tempControl.PositiveSR && coil.surfaceReserve > 0)
                    {
                        coil.SurfaceReserveErrorType = 1;
                        return;
                    }
                    if (tempControl.AirOutTempNearTheoMin && tempControl.NegativeSR && coil.surfaceReserve < 0)
                    {
                        coil.SurfaceReserveErrorType = 2;
                        return;
                    }
                    // The reserve is converted to percent, so 0.2 becomes 20. In search mode,
                    // anything beyond ±5 percent is reported as error type 3.
                    coil.surfaceReserve = coil.surfaceReserve * 100;
                    if (Math.Abs(coil.surfaceReserve) > 5 && !tout_defined)
                    {
                        coil.SurfaceReserveErrorType = 3;
                        return;
                    }
                    else coil.SurfaceReserveErrorType = 0;

                    // Q is the sum of the zone loads. A condenser has no latent or frost load, so
                    // the whole load is sensible.
                    coil.Q = totalInfo.SH.q + totalInfo.TP.q + totalInfo.SC.q;
                    coil.Qs = coil.Q;
                    coil.Ql = 0;
                    coil.Qfrost = 0;
                    air.LMTD = totalInfo.SH.dtm * deltaH1 + totalInfo.TP.dtm * deltaH2 + totalInfo.SC.dtm * deltaH3;
                    // The global coefficient is Q divided by the weighted LMTD times
                    // coil.surfaceExchange.
                    coil.globalExchangeCoefficient = coil.Q / (air.LMTD * (coil.surfaceExchange));

                    #region Outlet conditions
                    // Outlet air is read at SH point 0, which is the air exit end of the coil.
                    air.o.T = pointSH[0].air.T;
                    air.o.w = pointSH[0].air.w;
                    air.o.H = pointSH[0].air.H;

                    // Relative humidity and wet-bulb temperature are derived from the outlet
                    // temperature, humidity ratio and atmospheric pressure.
                    air.o.phi = AirCalculations.phi1(air.o.T_K, air.o.w, air.Patmosphere);

                    air.o.Twb_K = AirCalculations.Twb(air.o.T_K, air.o.phi, air.Patmosphere);
                    #endregion Outlet conditions

                    #region Air-side pressure drop

                    // The dry air-side pressure drop is evaluated per zone and summed.
                    totalInfo.SH.dPAirDry = StepByStepCondenserAirSidePressureDrop(NrOfIntervals, pointSH, intervalSH, air, coil, totalInfo);
                    totalInfo.SC.dPAirDry = StepByStepCondenserAirSidePressureDrop(NrOfIntervals, pointSC, intervalSC, air, coil, totalInfo);
                    totalInfo.TP.dPAirDry = StepByStepCondenserAirSidePressureDrop(NrOfIntervals, point2P, interval2P, air, coil, totalInfo);
                    air.dP = totalInfo.SH.dPAirDry + totalInfo.SC.dPAirDry + totalInfo.TP.dPAirDry;
                    #endregion Air-side pressure drop

                    #region Fluid-side pressure drop
                    double Outlet_Tubes_Mass_Velocity;
                    // Mass velocity is mass flow over the total internal cross-section of all
                    // circuits, each π·d²/4. For example, d = 0.008 m gives 5.03e-5 m² per
                    // circuit.
                    Outlet_Tubes_Mass_Velocity = fluid.mf / (coil.circuitCount * pi * Math.Pow(coil.tubeDiameterInternal, 2) / 4);
                    // For grooved tubes the internal diameter is rebuilt from external diameter
                    // minus two walls. The flow area is then taken from the groove geometry, with
                    // the intermediate values in millimetres (×1000).
                    if (coil.tubeGrooved.grooveHeight != 0) // recalcular Mass_Flow_Velocity_In
                    {
                        double g_diameter_in, g_angle, g_dx1, g_dx2, g_ax1, g_area_wet;
                        double g_length_wet;
                        double g_angle_without_apex;
                        double g_area_cross_section;
                        double facteur;
                        double OuterAreaExchanger;

                        if (coil.tubeGrooved == null)
                            coil.tubeGrooved = new defs.GroovedTubes();

                        coil.tubeDiameterInternal = coil.tubeDiameterExternal - 2 * coil.tubeThickness;

                        // This is the diameter at the groove tips, two groove heights smaller than
                        // the internal diameter.
                        g_diameter_in = coil.tubeDiameterInternal - 2 * coil.tubeGrooved.grooveHeight;

                        // With no diameter difference, the groove half-pitch term is zero.
                        if (g_diameter_in == coil.tubeDiameterInternal)
                        {

                            facteur = 0;
                        }
                        else
                        {
                            // facteur is half the circumferential pitch of one groove at the mean
                            // diameter, in millimetres. For example, D 8 mm, d 7.6 mm and 60
                            // grooves give 15.6·π/60/4 ≈ 0.204.
                            facteur = (coil.tubeDiameterInternal + g_diameter_in) * 1000 * (pi / coil.tubeGrooved.grooveCount) / 4;
                        }
                        // Groove angle, Apex angle and number of grooving Done in coil creation

                        g_angle = Math.Acos(coil.tubeGrooved.apexCos) * 180 / pi;
                        // The angle from apexCos is in degrees. Condensers with geometryID 1102
                        // use a fixed 50 degrees instead.
                        g_angle_without_apex = g_angle;
                        if (coil.type == defs.CoilType.Condenser && coil.geometryID == 1102)
                            g_angle_without_apex = 50;
                        // Dividing by 360 instead of 180 converts half of the angle to radians.
                        // The tangent therefore gives the sideways run of each groove flank per
                        // unit height.
                        g_dx1 = facteur - coil.tubeGrooved.grooveHeight * 1000 * Math.Tan((g_angle_without_apex) * pi / 360);
                        g_dx2 = facteur + coil.tubeGrooved.grooveHeight * 1000 * Math.Tan((g_angle_without_apex) * pi / 360);
                        // This is the area of a circle at the mean of the two diameters, in mm².
                        // For example, D + d = 15.6 mm gives π·15.6²/16 ≈ 47.8.
                        g_area_wet = Math.Pow(1000, 2) * Math.Pow((coil.tubeDiameterInternal + g_diameter_in), 2) * pi / 16;
                        // The wetted perimeter per groove is two flanks, each height over
                        // cos(half-angle), plus the flat part facteur minus one flank run. It is
                        // multiplied by grooveCount.
                        g_length_wet = (2 * coil.tubeGrooved.grooveHeight * 1000 / (Math.Cos(g_angle_without_apex * pi / 360)) + facteur - coil.tubeGrooved.grooveHeight * 1000 * Math.Tan(g_angle_without_apex * pi / 360)) * coil.tubeGrooved.grooveCount;


                        // A smooth tube's perimeter is simply π·D in millimetres.
                        if (coil.tubeDiameterInternal == g_diameter_in)
                        {
                            g_area_cross_section = pi * coil.tubeDiameterInternal * 1000;
                        }
                        else
                        {
                            g_area_cross_section = g_length_wet + (coil.tubeGrooved.grooveCount) * (facteur - coil.tubeGrooved.grooveHeight * 1000 * Math.Tan(g_angle_without_apex * pi / 360));
                        }

                        // The hydraulic diameter 4·A/P is converted back to metres. A zero groove
                        // height falls back to the plain internal diameter.
                        g_ax1 = 4 * g_area_wet / g_area_cross_section / 1000;
                        if (coil.tubeGrooved.grooveHeight == 0)
                        {
                            g_ax1 = coil.tubeDiameterInternal;
                        }
                        // The mm² area times circuit count over 1e6 gives m². The outlet mass
                        // velocity is recomputed on this area.
                        OuterAreaExchanger = g_area_wet * coil.circuitCount / (Math.Pow(10, 6));
                        Outlet_Tubes_Mass_Velocity = fluid.mf / OuterAreaExchanger;
                    }
                    #endregion Fluid-side pressure drop

                    double dO, dL;

                    dO = fluid.i.rho;
                    dL = fluid.o.rho;

                    // Liquid and vapour tube velocities divide the same mass velocity by the
                    // outlet and inlet fluid densities.
                    coil.tubeFluidVelocityLiquid = Outlet_Tubes_Mass_Velocity / fluid.o.rho;
                    coil.tubeFluidVelocityVapor = Outlet_Tubes_Mass_Velocity / fluid.i.rho;

                    // Volumetric flow uses the fluid density at SH point 0, the fluid inlet end.
                    fluid.vf = fluid.mf / pointSH[0].fluid.rho;
                    fluid.dP = totalInfo.dPFluid;

                    GetManifoldProperties(fluid, coil, coil);

                    // Tubes and circuits are split across manifold sets. Each set gets the floor
                    // share, and the remainder is added one each to the last sets. For example, 10
                    // tubes over 3 sets gives 3, 3, 4, since only i = 2 satisfies i + 1 > 3 - 1.
                    double[] tubeCountSets = new double[coil.manifoldSetCount];
                    double[] circuitCountSets = new double[coil.manifoldSetCount];
                    double ostTubes = coil.tubeCount % coil.manifoldSetCount;
                    double ostCircuits = coil.circuitCount % coil.manifoldSetCount;
                    bool exactSet = ostTubes == 0 && ostCircuits == 0;
                    double[] rateFlows = new double[coil.manifoldSetCount];
                    for (i = 0; i < coil.manifoldSetCount; i++)
                    {
                        double tubarActual = Math.Floor(Convert.ToDouble(coil.tubeCount) / coil.manifoldSetCount);
                        tubeCountSets[i] = tubarActual;
                        if (i + 1 > coil.manifoldSetCount - ostTubes) tubeCountSets[i]++;
                        double circuitActual = Math.Floor(Convert.ToDouble(coil.circuitCount) / coil.manifoldSetCount);
                        circuitCountSets[i] = circuitActual;
                        if (i + 1 > coil.manifoldSetCount - ostCircuits) circuitCountSets[i]++;
                    }

                    // Each set is evaluated on copies, so changing tubeCount, circuitCount and
                    // mass flow per set leaves coil and fluid untouched.
                    defs.Fluid fluidManifold = fluid.Copy();
                    defs.Coil coilManifold = coil.Copy();

                    coil.manifoldInletThickness = coilManifold.manifoldInletThickness;
                    coil.manifoldInletInnerDiameter = coilManifold.manifoldInletInnerDiameter;
                    coil.manifoldInletDiameter = coilManifold.manifoldInletDiameter;

                    coil.manifoldOutletThickness = coilManifold.manifoldOutletThickness;
                    coil.manifoldOutletInnerDiameter = coilManifold.manifoldOutletInnerDiameter;
                    coil.manifoldOutletDiameter = coilManifold.manifoldOutletDiameter;

                    coil.manifoldInletInnerDiameter = coilManifold.manifoldInletInnerDiameter;
                    coil.manifoldOutletInnerDiameter = coilManifold.manifoldOutletInnerDiameter;

                    double setManifold;

                    double ptotTupla = 0;

                    double tubarSet;
                    double circuitSet;

                    double intExc;
                    double icc;

                    // The speeds are zeroed because the loop below accumulates them as weighted
                    // sums.
                    coil.manifoldInletFluidSpeed = 0;
                    coil.manifoldOutletFluidSpeed = 0;
                    for (i = 0; i < coil.manifoldSetCount; i++)
                    {
                        tubarSet = tubeCountSets[i];
                        circuitSet = circuitCountSets[i];

                        // The tube share of a set weights its mass flow, pressure drop and speeds.
                        // With 3, 3, 4 of 10 the weights are 0.3, 0.3 and 0.4, and they sum to 1.
                        intExc = tubarSet / coil.tubeCount;
                        icc = circuitSet / coil.circuitCount;
                        fluidManifold.mf = fluid.mf * intExc;
                        coilManifold.tubeCount = tubeCountSets[i];
                        coilManifold.circuitCount = circuitCountSets[i];
                        setManifold = StepByStepCondenserFluidSidedPManifold(NrOfIntervals, fluidManifold, coilManifold);
                        ptotTupla += setManifold * intExc;
                        coil.manifoldInletFluidSpeed += coilManifold.manifoldInletFluidSpeed * intExc;
                        coil.manifoldOutletFluidSpeed += coilManifold.manifoldOutletFluidSpeed * intExc;
                    }
                    // The final fluid pressure drop is the weighted manifold drop plus the
                    // tube-side drop of all three zones.
                    coil.manifoldPressureDrop = ptotTupla;
                    fluid.dP = coil.manifoldPressureDrop + totalInfo.dPFluid;

                    // The loop stops after the results are stored. Only the exit branch reaches
                    // this break.
                    output.totalInfoCond = totalInfo;
                    break;
                }
                {
                    // The bound flags are cleared before each new estimate, so a flag only
                    // describes the latest guess.
                    tempControl.AirOutTempNearTheoMax = false;
                    tempControl.PositiveSR = false;
                    tempControl.AirOutTempNearTheoMin = false;
                    tempControl.NegativeSR = false;
                }

                // START ESTIMATE NEW AIR OUT TEMP
                StepByStepCondenserEstimateAirOutletTemperature(k, NrOfIntervals, coil.surfaceReserve, pointSH, air, fluid, coil, estimationInfo, tempControl);
                #endregion Calculating the best exchanger surface
            }
            #endregion Second and left steps
            // This is reached only when no early return happened. On error returns
            // stepByStepCondenserDetails is not assigned here.
            coil.stepByStepCondenserDetails = output;
        }
        #endregion

        #region Complete Condenser

        /// <summary>
        /// Fills the interior point temperatures of one zone from its two end points. An
        /// exponential profile is used, whose mean fluid-air difference equals the log-mean of the
        /// end differences. When the end differences are within 0.1, a linear split is used
        /// instead. The air humidity ratio at points 0 through N-2 is also set to the inlet value.
        /// </summary>
        private void StepByStepCondenserPointTemperature(defs.Air air, PointInformation[] point, IntervalInformation[] interval, int NrOfIntervals)
        {
            #region Second step
            int lastPoint = NrOfIntervals;
            // f and a are the fluid-air differences at the last point and at point 0. d and e are
            // the air and fluid temperature changes across the zone.
            double f = point[lastPoint].fluid.T - point[lastPoint].air.T;
            double d = point[0].air.T - point[lastPoint].air.T;
            double e = point[0].fluid.T - point[lastPoint].fluid.T;
            double a = point[0].fluid.T - point[0].air.T;

            double DT_L;
            // This is the log-mean difference. For example, a = 20 and f = 10 give 10/ln 2 ≈
            // 14.43. Near-equal ends use a, since the log form approaches 0/0.
            if (Math.Abs(a - f) > 0.1) DT_L = ((a - f) / Math.Log(a / f));
            else DT_L = a;

            double p;
            for (int i = 1; i < NrOfIntervals; i++)
            {
                // n9 is the fractional position of point i along the zone. For example, i = 5 of
                // 15 gives 1/3.
                double n9 = i * (1 / Convert.ToDouble(NrOfIntervals));
                if (Math.Abs(a - f) > 0.1)
                {
                    // p sets the decay length of the exponential profile.
                    p = DT_L / (e - d);
                    // Aux4 and Aux5 are scaled so that at n9 = 1 the drops equal exactly d and e,
                    // which reproduces the far end temperatures.
                    double Aux4 = d / (1 - Math.Exp(-1 / p));
                    double Aux5 = e / (1 - Math.Exp(-1 / p));

                    double Aux6 = Aux4 * (1 - Math.Exp(-n9 / p));
                    double Aux7 = Aux5 * (1 - Math.Exp(-n9 / p));
                    point[i].air.T = point[0].air.T - Aux6;
                    point[i].fluid.T = point[0].fluid.T - Aux7;
                }
                else
                {
                    // In the linear case each point is offset in proportion to n9. For example, n9
                    // = 1/3 and d = 6 give an air temperature 2 below point 0.
                    double Aux6 = n9 * d;
                    double Aux7 = n9 * e;
                    point[i].air.T = point[0].air.T - (Aux6);
                    point[i].fluid.T = point[0].fluid.T - (Aux7);
                }
                point[i - 1].air.w = air.i.w;

            }
            #endregion
        }

        /// <summary>
        /// Computes air properties at every point of a zone, then fluid properties for the SH or SC
        /// zone. The zone is recognised by its end air temperatures. Those are exact copies of
        /// air.o.T, air.i.T or pointSH[last].air.T assigned by the caller, so the == checks on
        /// doubles match.
        /// </summary>
        private void StepByStepCondenserAirAndFluidProperties(defs.Air air, defs.Fluid fluid, PointInformation[] point, IntervalInformation[] interval, int NrOfIntervals, defs.Coil coil, PointInformation[] pointSH)
        {
            #region Third step
            for (int i = 0; i < NrOfIntervals + 1; i++)
            {
                RefpropInterpolation.Result resultRefprop;
                // Air properties come from Refprop fluid 1 at the point temperature and
                // atmospheric pressure. Enthalpy and the humidity ratio stored in w both use the
                // inlet humidity ratio.
                resultRefprop = RefpropObject.TemperaturePressure(1, point[i].air.T_K, air.Patmosphere);
                double y9 = AirCalculations.Pws(point[i].air.T_K);
                point[i].air.rho = resultRefprop.rho * (1 + air.i.w);
                point[i].air.rho = 28.96 * air.Patmosphere / (8314.41 * point[i].air.T_K) * (point[i].air.w + 1) / (1 + point[i].air.w * 28.96 / 18.02);
                point[i].air.k = resultRefprop.k;
                point[i].air.mu = resultRefprop.mu;
                point[i].air.Cp = resultRefprop.Cp;
                point[i].air.Pr = (point[i].air.mu * point[i].air.Cp / point[i].air.k);
                point[i].air.H = AirCalculations.H(point[i].air.T_K, air.i.w);
                // Face velocity is mass flow over the Refprop air density over the total face
                // area. Multiplying back by face area gives the volumetric flow.
                point[i].air.v = air.mf / resultRefprop.rho / coil.faceAreaTotal;
                point[i].air.vf = point[i].air.v * coil.faceAreaTotal;
                point[i].air.w = air.i.w;
            }
            #endregion

            #region Fourth Step
            for (int i = 0; i < NrOfIntervals + 1; i++)
            {


                // The SH zone starts at the air outlet. Its interior points use properties at
                // pressure d.P, and the last point uses the saturated state d.
                if (point[0].air.T == air.o.T)
                {
                    RefpropInterpolation.Result fluidRefprop;
                    if (i < NrOfIntervals)
                    {
                        fluidRefprop = RefpropObject.TemperaturePressure(fluid.ID, point[i].fluid.T_K, fluid.d.P);

                        point[i].fluid.rho = fluidRefprop.rho;
                        point[i].fluid.Cp = fluidRefprop.Cp;
                        point[i].fluid.k = fluidRefprop.k;
                        point[i].fluid.mu = fluidRefprop.mu;
                        point[i].fluid.Pr = fluidRefprop.Pr;
                        point[i].fluid.H = fluidRefprop.H;
                    }
                    else
                    {
                        point[i].fluid.rho = fluid.d.rho;
                        point[i].fluid.Cp = fluid.d.Cp;
                        point[i].fluid.k = fluid.d.k;
                        point[i].fluid.mu = fluid.d.mu;
                        point[i].fluid.Pr = fluid.d.Pr;
                        point[i].fluid.H = fluid.d.H;
                    }
                }
                else if (point[NrOfIntervals].air.T == air.i.T)
                {
                    // When the fluid entering the SC zone equals the outlet-air match but no
                    // subcooling is set, the fluid properties are left as they are and the method
                    // returns.
                    if (fluid.r.Tsubcooling == 0)
                    {
                        return;
                    }

                    // SC point 0 takes the saturated state b. The other points are evaluated at
                    // b.P, and any failure there is reported as CalterexException code 42.
                    if (i == 0)
                    {
                        point[i].fluid.rho = fluid.b.rho;
                        point[i].fluid.Cp = fluid.b.Cp;
                        point[i].fluid.k = fluid.b.k;
                        point[i].fluid.mu = fluid.b.mu;
                        point[i].fluid.Pr = fluid.b.Pr;
                        point[i].fluid.H = fluid.b.H;
                    }
                    else
                    {
                        try
                        {
                            RefpropInterpolation.Result fluidRefprop;

                            fluidRefprop = RefpropObject.TemperaturePressure(fluid.ID, point[i].fluid.T_K, fluid.b.P);

                            point[i].fluid.rho = fluidRefprop.rho;
                            point[i].fluid.Cp = fluidRefprop.Cp;
                            point[i].fluid.k = fluidRefprop.k;
                            point[i].fluid.mu = fluidRefprop.mu;
                            point[i].fluid.Pr = fluidRefprop.Pr;
                            point[i].fluid.H = fluidRefprop.H;
                            point[i].fluid.SurfaceTension = fluidRefprop.SurfaceTension;
                        }
                        catch
                        {
                            throw new CalterexException(Message.CondenserOutletInTwoPhase, 42);
                        }
                    }
                }
                else if (point[0].air.T == pointSH[NrOfIntervals].air.T)
                {
                    // The 2P zone starts where SH ends. Its end properties are assigned by the
                    // caller, so no fluid properties are computed here.
                    return;
                }
            }
            #endregion
        }

        /// <summary>
        /// Each interval load is air mass flow times the enthalpy difference between neighbouring
        /// points. Point i-1 lies nearer the air exit, so loads are positive when air warms along
        /// the zone. For example, air.mf 2 with H 50 and 48 gives 4.
        /// </summary>
        private void StepByStepCondenserIntervalCapacityAndLMTD(defs.Air air, defs.Fluid fluid, PointInformation[] point, IntervalInformation[] interval, int NrOfIntervals)
        {
            #region Fifth Step
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                interval[i - 1].qtotal = air.mf * (point[i - 1].air.H - point[i].air.H);
            }
            #endregion Fifth Step
        }

        #endregion

        #endregion
    }
}
