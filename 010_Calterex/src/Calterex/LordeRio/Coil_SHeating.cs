/*
 * Models an evaporator coil as a superheated-vapour section and a two-phase section, each cut into
 * n equal steps. It iterates until the surface each section needs matches the coil's external
 * surface. EvapWithoutFlowStepByStep runs an outer search over the air outlet temperature. Inside
 * it, an inner loop alternates superheating and two-phase passes until the refrigerant
 * pressure-drop temperature and the mass flow settle. The point and interval arrays are passed by
 * reference to the helpers shown here, which write temperatures, properties and heat-transfer
 * coefficients into them in place. Air passes from the superheating points into two-phase point 0,
 * while refrigerant enters at two-phase point n and leaves at superheating point 0.
 */
using System;
using System.Runtime.InteropServices;

namespace Calterex.LordeRio
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("CF66CF7B-B72D-4A68-B07E-4409A9F69ED6")]
    public partial class Coil : Coil_Interface // SUPERHEATING
    {
        #region SUPERHEATING

        /// <summary>
        /// Computes the evaporating coil step by step (superheating and two-phase regions)
        /// </summary>
        /// <param name="air"></param>
        /// <param name="fluid"></param>
        /// <param name="coil"></param>
        /// <param name="AirOutletTemperature_C"></param>
        private void EvapWithoutFlowStepByStep(ref defs.Air air, ref defs.Fluid fluid, ref defs.Coil coil, double? AirOutletTemperature_C)
        {
            // Collects the final two-phase points, intervals and totals; it reaches the coil only
            // after the outer loop is left through its finishing break, and the returns with an
            // error type bypass it.
            StepByStepEvapOutput stepbystepdetail = new StepByStepEvapOutput();

            // The material table is loaded on each call; the tube and fin conductivities below are
            // read from it by the coil's material IDs.
            Materials = DatabaseSetMaterialInformationSBS();

            coil.tubeK = Materials[coil.tubeMaterialID].k;
            coil.finK = Materials[coil.finMaterialID].k;

            // evaporator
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
                // With no coating the thickness is zero, so its term in the Zeller sum below is 0
                // / 0.01 = 0; the nonzero conductivity keeps that term from becoming 0 / 0.
                coil.finCoatingThickness = 0;
                coil.finCoatingK = 0.01;
            }


            // A stepCount of zero selects the default of 15 steps; n steps give n + 1 points per
            // section.
            int StepCount = (coil.stepCount == 0) ? 15 : coil.stepCount;


            int n = StepCount;
            // Points are the n + 1 step boundaries and intervals are the n slices between them;
            // interval i lies between points i and i + 1.
            PointInformation[] point = new PointInformation[StepCount + 1];
            PointInformation[] pointSH = new PointInformation[StepCount + 1];
            IntervalInformation[] interval = new IntervalInformation[StepCount];
            IntervalInformation[] intervalSH = new IntervalInformation[StepCount];
            TotalInformationEvaporator totalInfoEvap = new TotalInformationEvaporator();

            for (int i = 0; i < StepCount + 1; i++)
            {
                pointSH[i] = new PointInformation();
                point[i] = new PointInformation();

                if (i < StepCount)
                    intervalSH[i] = new IntervalInformation();

                if (i < StepCount)
                    interval[i] = new IntervalInformation();
            }

            for (int i = 0; i < StepCount; i++)
            {
                // Starting surface-temperature fractions: StepByStepEvapTemperature places each
                // surface temperature this fraction of the local air–fluid difference above the
                // fluid.
                intervalSH[i].kge = 0.26;
                interval[i].kge = 0.3;
            }


            // Refrigerant leaves at evaporation plus superheat and enters at evaporation
            // temperature, so superheating point 0 is the outlet end and point n is the saturated
            // end.
            fluid.o.T = fluid.r.Tsuperheating + fluid.r.Tevaporation;
            fluid.i.T = fluid.r.Tevaporation;
            pointSH[0].fluid.T = fluid.o.T;
            pointSH[n].fluid.T = fluid.r.Tevaporation;


            // 2.Calcola la superficie esterna totale della bobina (StepByStepTotalExternalArea)
            double externalAreaTotal, areaRatio;
            StepByStepTotalExternalArea(coil, out externalAreaTotal, out areaRatio);

            // 3. Store the external area and the area ratio on the coil
            coil.externalAreaTotal = externalAreaTotal;
            coil.areaRatio = areaRatio;

            // 4.Calcolo la resistenza tube secondo la formula di Zeller
            double total = coil.tubeThickness + coil.finCoatingThickness;
            // weighted is the series conductivity of wall and coating, so the resistance equals
            // areaRatio × (tubeThickness / tubeK + coatingThickness / coatingK). Example: a 0.0004
            // m wall with k = 380 and no coating gives areaRatio × 0.0004 / 380 ≈ areaRatio ×
            // 1.05e-6.
            double weighted = total / (coil.tubeThickness / coil.tubeK + coil.finCoatingThickness / coil.finCoatingK);
            coil.tubeResistanceZeller = coil.areaRatio * (total / weighted);

            // 5. Inizializza le temperature dell'aria e del fluidofrigorigeno in ingresso evaporatore
            // Queste temperature vengono calcolate in modi differenti
            // a seconda che le variabili di uscita siano conosciute o meno
            double airInTemperature, airOutTemperature;
            double airInHr = -1;
            double airOutHr = -1;
            // Calculate the air outlet temperature
            StepByStepPredictUnknownConditions(air, fluid, coil, out airOutTemperature, out airInTemperature, out airInHr, out airOutHr);

            // The mass flow starts from the prediction's fourth output and is replaced inside the
            // inner loop by the energy balance.
            fluid.mf = airOutHr;
            // A given air outlet temperature switches to rating mode, and the outer loop then
            // finishes after its first pass instead of searching for the temperature.
            bool AirOutletTemperatureIsOK = AirOutletTemperature_C != null;

            double f1__I_I_String, f1__I__I_String, f1__I_Summ_String, f1__I_Summ_String_Div;
            if (AirOutletTemperatureIsOK)
            {
                // The air temperature drop is split between the sections in proportion to the
                // refrigerant enthalpy gained in each. Example: Cp 1 kJ/kgK and 5 K superheat give
                // 5, an enthalpy difference of 195 gives 200 in total and a share of 0.025; with
                // air entering at 27 °C and leaving at 17 °C, the boundary air is 27 − 10 × 0.025
                // = 26.75 °C.
                f1__I_I_String = fluid.d.Cp * (pointSH[0].fluid.T - pointSH[n].fluid.T);
                f1__I__I_String = fluid.d.H - fluid.i.H;
                f1__I_Summ_String = f1__I_I_String + f1__I__I_String;
                f1__I_Summ_String_Div = f1__I_I_String / f1__I_Summ_String;

                pointSH[n].air.T = air.i.T - (air.i.T - (double)AirOutletTemperature_C.Value) * f1__I_Summ_String_Div;
                point[n].air.T = (double)AirOutletTemperature_C.Value;
            }
            else
            {
                // Without a given outlet temperature, the predicted values seed the boundary and
                // outlet air temperatures.
                pointSH[n].air.T = airInTemperature;
                point[n].air.T = airOutTemperature;
            }

            // Carries the current outlet guess to the estimation step, with its bounds: the air
            // inlet temperature above and the refrigerant inlet temperature below.
            EstimationInformation estimationInfo = new EstimationInformation();
            estimationInfo.T = point[n].air.T;
            estimationInfo.Tmax = air.i.T;
            estimationInfo.Tmin = fluid.i.T;
            estimationInfo.surfaceReserve = 100;

            // The estimation step sets these flags when the guess sits at a theoretical bound;
            // while CheckForTheoMaxMin is true, the outer loop uses them to stop once the surface
            // reserve still points past that bound.
            TemperatureControl temperatureCtrl = new TemperatureControl();
            temperatureCtrl.MaxT_Theoretical = air.i.T;
            temperatureCtrl.MinT_Theoretical = fluid.i.T;
            temperatureCtrl.AirOutTempNearTheoMax = false;
            temperatureCtrl.PositiveSR = false;
            temperatureCtrl.AirOutTempNearTheoMin = false;
            temperatureCtrl.NegativeSR = false;
            temperatureCtrl.CheckForTheoMaxMin = true;

            bool TotalFluidSidedHeatTransferEvaporationIsOK = false;

            // Best state so far, chosen by smallest |surface reserve|; the start value of 100 lets
            // the first valid pass replace it. Its interval arrays have n + 1 slots, of which only
            // the first n are filled.
            PreviousDataEvaporator previousdata3 = new PreviousDataEvaporator();
            previousdata3.totalInfo = new TotalInformationEvaporator();
            previousdata3.pointSH = new PointInformation[StepCount + 1];
            previousdata3.point2P = new PointInformation[StepCount + 1];
            previousdata3.intervalSH = new IntervalInformation[StepCount + 1];
            previousdata3.interval2P = new IntervalInformation[StepCount + 1];

            previousdata3.minSurfaceReserve = 100;

            fluid.d.T_K = fluid.r.Tevaporation_K;
            // refpropT is the gap between the evaporation temperature and the phase-1 temperature
            // at fluid.d.P; it is later scaled by the liquid share when the inlet temperature is
            // set.
            double refpropT = fluid.d.T_K - RefpropObject.PressurePhase(fluid.ID, fluid.d.P, 1).T;
            double tt4 = fluid.d.T_K + 1;
            // pp is the pressure rise for a 1 K rise of the phase-2 temperature, so a pressure
            // drop divided by pp is expressed in kelvin (dpTSH).
            double pp = RefpropObject.TemperaturePhase(fluid.ID, tt4, 2).P - fluid.d.P;

            // Inlet vapour quality by enthalpy between fluid.b and fluid.d. Example: i.H 250, b.H
            // 200 and d.H 400 give (250 − 200) / (400 − 200) = 0.25.
            point[n].vaporQuality = (fluid.i.H - fluid.b.H) / (fluid.d.H - fluid.b.H);

            int TEVcounter = 0;
            const int maxTEVcounter = 500;
            double dpTSH = 0;
            // Seed for the convergence test; the first inner pass cannot exit, because the test
            // requires counter to be nonzero.
            estimationInfo.TemperatureLoss = 0.1;
            // Outer search over the air outlet temperature, at most 500 passes; each pass runs the
            // inner loop and then judges the surface reserve.
            for (int TEVcount = 0; TEVcount < maxTEVcounter; TEVcount++)
            {
                double temp_holder = 0;
                int counter = 0;
                // Inner loop: up to 10 passes alternating the superheating and two-phase solutions
                // until the pressure-drop temperature and the mass flow stop changing.
                for (; counter < 10; counter++)
                {
                    // B. Coil.exe 1st CALL
                    SuperHeatingIteration(TEVcounter, estimationInfo, n, coil, pointSH, intervalSH, air, fluid, totalInfoEvap, AirOutletTemperatureIsOK);

                    // Mean overall coefficient over the superheating intervals, each interval
                    // weighted 1/n.
                    double summatory = 0;
                    for (int i = 0; i < n; i++)
                    {
                        summatory += intervalSH[i].U / n;
                    }


                    // z22 is the air cooling across the section and z23 is the superheat, both as
                    // fractions of the gap between air inlet and evaporation; EPSTH and z24 turn
                    // them into a log-mean difference. Example: air 27 to 26 °C, evaporation 5 °C
                    // and superheat 5 K give z22 ≈ 0.0455, z23 ≈ 0.227, EPSTH ≈ 0.767 and z24 ≈
                    // 0.859, so 0.859 × 22 ≈ 18.9 K, close to the log mean of the end differences
                    // 17 and 21 K.
                    double z22 = (pointSH[0].air.T - pointSH[n].air.T) / (pointSH[0].air.T - fluid.r.Tevaporation);
                    double z23 = (fluid.r.Tsuperheating) / (pointSH[0].air.T - fluid.r.Tevaporation);
                    double EPSTH = 1;
                    if (pointSH[0].air.T != pointSH[n].air.T)
                    {
                        double b69 = 1 - z23 / z22 * Math.Log(1 / (1 - z22));
                        // The floor keeps EPSTH positive, so Math.Log(1 / EPSTH) below is defined.
                        EPSTH = Math.Max(b69, Power(10, -3));
                    }

                    // Equal air temperatures at both ends leave z24 at 1, and the difference
                    // becomes the full gap between air and evaporation temperature.
                    double z24 = 1;
                    if (pointSH[0].air.T != pointSH[n].air.T)
                    {
                        z24 = z23 / Math.Log((1 / EPSTH));
                    }

                    double delta_T_Superheat = z24 * (pointSH[0].air.T - fluid.r.Tevaporation);


                    totalInfoEvap.SH.LMTD = delta_T_Superheat;
                    // Required area is the section duty over (log-mean difference × mean U).
                    totalInfoEvap.SH.requiredSurface = totalInfoEvap.SH.q / (delta_T_Superheat * summatory);


                    // The two-phase inlet (point[0]) takes the superheating outlet state
                    point[0].air.T = pointSH[n].air.T;
                    point[0].air.rho = pointSH[n].air.rho;
                    point[0].air.k = pointSH[n].air.k;
                    point[0].air.mu = pointSH[n].air.mu;
                    point[0].air.Cp = pointSH[n].air.Cp;
                    point[0].air.CpVapor = pointSH[n].air.CpVapor;
                    point[0].air.Pr = pointSH[n].air.Pr;
                    point[0].air.H = pointSH[n].air.H;
                    point[0].air.velocity = pointSH[n].air.velocity;
                    point[0].air.vf = pointSH[n].air.vf;
                    point[0].air.w = pointSH[n].air.w;
                    point[0].fluid.T = pointSH[n].fluid.T;
                    point[0].fluid.rho = fluid.d.rho;
                    point[0].fluid.Pr = fluid.d.Pr;
                    point[0].fluid.mu = fluid.d.mu;
                    point[0].fluid.k = fluid.d.k;
                    point[0].fluid.Cp = fluid.d.Cp;
                    point[0].fluid.H = fluid.d.H;
                    // Only the first inner pass seeds the two-phase inlet with the coil inlet
                    // state; later passes keep the temperature that the previous pass set from its
                    // pressure drop.
                    if (counter == 0)
                    {
                        point[n].fluid.T = fluid.i.T;
                        point[n].fluid.H = fluid.i.H;
                    }

                    // B. Coil.exe 2nd CALL
                    TwoPhaseIteration(TEVcount, TEVcounter, estimationInfo, n, coil, point, interval, air, fluid, totalInfoEvap, AirOutletTemperatureIsOK);

                    totalInfoEvap.q = totalInfoEvap.SH.q + totalInfoEvap.TP.q;


                    double c1__I_I_String = fluid.d.Cp * (pointSH[0].fluid.T - pointSH[n].fluid.T);
                    double c1__I__I_String = fluid.d.H - fluid.i.H;
                    double c1__I_Summ_String = c1__I_I_String + c1__I__I_String;
                    // Mass flow by energy balance: total duty over the enthalpy gained per kg
                    // across both sections. Example: 10 kW over 200 kJ/kg gives 0.05 kg/s.
                    fluid.mf = totalInfoEvap.q / c1__I_Summ_String;

                    // External area divided by areaRatio gives the tube outside area on which the
                    // heat flux is based.
                    double tubeOutArea = coil.externalAreaTotal / coil.areaRatio;
                    coil.Qflux = totalInfoEvap.q / tubeOutArea;

                    totalInfoEvap.TP.dPFluid = TwoPhaseFluidSidedPTube(n, point, interval, fluid, coil, totalInfoEvap);
                    totalInfoEvap.SH.dPFluid = SuperHeatingFluidSidedPTube(n, pointSH, intervalSH, fluid, coil, totalInfoEvap);
                    totalInfoEvap.dPFluid = totalInfoEvap.TP.dPFluid + totalInfoEvap.SH.dPFluid;

                    dpTSH = totalInfoEvap.dPFluid / pp;

                    // The inlet temperature is raised by the pressure drop in kelvin and lowered
                    // by refpropT times the liquid share. Example: 5 + 1.2 − 0.5 × (1 − 0.25) =
                    // 5.825 °C.
                    point[n].fluid.T = fluid.r.Tevaporation + dpTSH - refpropT * (1 - point[n].vaporQuality);

                    // Air leaving colder than the refrigerant entering marks the pass as failed.
                    // The computed temperature is held, the evaporation temperature is put back
                    // for the next pass, and the flag is set.
                    if (point[n].air.T < point[n].fluid.T)
                    {
                        temp_holder = point[n].fluid.T;
                        point[n].fluid.T = fluid.r.Tevaporation;
                        TotalFluidSidedHeatTransferEvaporationIsOK = true;
                    }

                    // Converged when the pressure-drop temperature moves less than 0.01 K and the
                    // mass flow moves less than 0.001 between inner passes.
                    if (counter != 0 && Math.Abs(estimationInfo.TemperatureLoss - dpTSH) < 0.01 && Math.Abs(estimationInfo.massFlow - fluid.mf) < 0.001)
                    {
                        break;
                    }


                    estimationInfo.TemperatureLoss = dpTSH;
                    estimationInfo.massFlow = fluid.mf;
                } // finish iteration
                TEVcounter++;
                double asdt31 = totalInfoEvap.SH.requiredSurface + totalInfoEvap.TP.requiredSurface;
                bool monitorUpdate = false;
                if (TotalFluidSidedHeatTransferEvaporationIsOK == false)
                {
                    // Surface reserve is available area over required area minus one. Example: 12
                    // m² over 10 m² gives 0.2, a coil 20 % larger than needed; a negative value
                    // means the coil is too small.
                    coil.surfaceReserve = (coil.externalAreaTotal / asdt31) - 1;


                    // Snapshots the whole state when this pass is closer to zero reserve than any
                    // stored pass, so the last outer pass can fall back to it.
                    if (Math.Abs(coil.surfaceReserve) < Math.Abs(previousdata3.minSurfaceReserve))
                    {
                        previousdata3.air = air.Copy();
                        previousdata3.coil = coil.Copy();
                        previousdata3.fluid = fluid.Copy();
                        previousdata3.totalInfo.SH = totalInfoEvap.SH.Copy();
                        previousdata3.totalInfo.TP = totalInfoEvap.TP.Copy();
                        for (int i = 0; i <= n; i++)
                        {
                            previousdata3.point2P[i] = point[i].Copy();
                            previousdata3.pointSH[i] = pointSH[i].Copy();
                            if (i < n)
                            {
                                previousdata3.intervalSH[i] = intervalSH[i].Copy();
                                previousdata3.interval2P[i] = interval[i].Copy();
                            }
                        }
                        previousdata3.minSurfaceReserve = coil.surfaceReserve;

                    }
                    if (temperatureCtrl.CheckForTheoMaxMin == true)
                    {
                        // The guess is pinned at the theoretical maximum with the reserve still
                        // negative, or at the minimum with it still positive. Moving further
                        // cannot help, so the outer loop finishes.
                        if (temperatureCtrl.AirOutTempNearTheoMax && temperatureCtrl.NegativeSR && coil.surfaceReserve < 0 || temperatureCtrl.AirOutTempNearTheoMin && temperatureCtrl.PositiveSR && coil.surfaceReserve > 0)
                        {
                            monitorUpdate = true;
                        }
                        else if (temperatureCtrl.AirOutTempNearTheoMax && temperatureCtrl.NegativeSR && coil.surfaceReserve > 0 || temperatureCtrl.AirOutTempNearTheoMin && temperatureCtrl.PositiveSR && coil.surfaceReserve < 0)
                        {
                            // Stop checking for theoretical max./min. and proceed with check for SR tolerance
                            temperatureCtrl.CheckForTheoMaxMin = false;
                        }
                    }
                }
                else if (TotalFluidSidedHeatTransferEvaporationIsOK == true)
                {
                    point[n].fluid.T = temp_holder;
                    // A failed pass gets the held inlet temperature back and a reserve of −1.
                    coil.surfaceReserve = -1;
                }

                // In rating mode, a failed pass ends the method at once with error type 4.
                if (TotalFluidSidedHeatTransferEvaporationIsOK == true && AirOutletTemperatureIsOK == true)
                {
                    coil.SurfaceReserveErrorType = 4;
                    return;
                }

                // Reset so that each outer pass judges failure afresh from its own inner loop.
                TotalFluidSidedHeatTransferEvaporationIsOK = false;

                // Finishes in rating mode, when the reserve is within ±0.5 %, when the guess is
                // pinned at a bound, or on the last pass.
                if (AirOutletTemperatureIsOK == true ||
                    Math.Abs(coil.surfaceReserve) < 0.005 || monitorUpdate == true || TEVcount >= maxTEVcounter - 1)
                {
                    // On the last pass the closest state found is restored, not the last one
                    // computed. When no pass stored a state, the last one stays.
                    if (TEVcount >= maxTEVcounter - 1 && previousdata3.air != null)
                    {
                        air = previousdata3.air.Copy();
                        coil = previousdata3.coil.Copy();
                        fluid = previousdata3.fluid.Copy();
                        totalInfoEvap.SH = previousdata3.totalInfo.SH;
                        totalInfoEvap.TP = previousdata3.totalInfo.TP;
                        for (int i = 0; i <= n; i++)
                        {
                            pointSH[i] = previousdata3.pointSH[i].Copy();
                            point[i] = previousdata3.point2P[i].Copy();
                            if (i < n)
                            {
                                intervalSH[i] = previousdata3.intervalSH[i].Copy();
                                interval[i] = previousdata3.interval2P[i].Copy();
                            }
                            
                        }
                    }
                    // Stores the pressure drop in kelvin and recomputes the inlet temperature; air
                    // leaving no warmer than that inlet gives error type 4.
                    fluid.dP_K = totalInfoEvap.dPFluid / pp;
                    point[n].fluid.T = fluid.r.Tevaporation + dpTSH - refpropT * (1 - point[n].vaporQuality);
                    if (point[n].air.T <= point[n].fluid.T)
                    {
                        coil.SurfaceReserveErrorType = 4;
                        return;
                    }

                    //// Set error type
                    if (temperatureCtrl.AirOutTempNearTheoMax && temperatureCtrl.NegativeSR && coil.surfaceReserve < 0)
                    {
                        // Error 2 means pinned at the maximum and still short of surface; error 1
                        // below means pinned at the minimum with surface to spare.
                        coil.SurfaceReserveErrorType = 2;
                        return;
                    }

                    if (temperatureCtrl.AirOutTempNearTheoMin && temperatureCtrl.PositiveSR && coil.surfaceReserve > 0)
                    {
                        coil.SurfaceReserveErrorType = 1;
                        return;
                    }

                    // From here on the reserve is in percent; beyond ±5 % without a given outlet
                    // temperature it gives error 3, otherwise type 0 and the results are written.
                    coil.surfaceReserve = coil.surfaceReserve * 100;

                    if (Math.Abs(coil.surfaceReserve) > 5 && AirOutletTemperatureIsOK == false)
                    {
                        coil.SurfaceReserveErrorType = 3;
                        return;
                    }
                    coil.SurfaceReserveErrorType = 0;
                    // Final updates

                    coil.Q = totalInfoEvap.SH.q + totalInfoEvap.TP.q;
                    // Each coil total is the sum of the superheating and two-phase section totals.
                    coil.Qs = totalInfoEvap.SH.qsensible + totalInfoEvap.TP.qsensible;
                    coil.Ql = totalInfoEvap.SH.qlatent + totalInfoEvap.TP.qlatent;
                    coil.Qfrost = totalInfoEvap.SH.qFrost + totalInfoEvap.TP.qFrost;
                    coil.mCondensate = totalInfoEvap.SH.condensingFlow + totalInfoEvap.TP.condensingFlow;
                    coil.mFrost = totalInfoEvap.SH.mFrost + totalInfoEvap.TP.mFrost;

                    // Coil outlet air is taken from the last two-phase point.
                    air.o.T = point[n].air.T;
                    air.o.w = point[n].air.w;
                    air.o.H = point[n].air.H;

                    // U6 is the refrigerant mass flux per unit of total circuit flow area.
                    // Dividing it by the quality-weighted inlet density gives one velocity, and
                    // dividing by fluid.d.rho gives the other.
                    double U6 = fluid.mf / (coil.circuitCount * pi * Power(coil.tubeDiameterInternal, 2) / 4);
                    double U10 = fluid.b.rho + point[n].vaporQuality * (fluid.d.rho - fluid.b.rho);
                    coil.tubeFluidVelocityLiquid = U6 / U10;
                    coil.tubeFluidVelocityVapor = U6 / fluid.d.rho;
                    coil.TSurfaceIn = pointSH[0].trx;
                    coil.TSurfaceOut = point[n].trx;
                    // Outlet relative humidity and wet-bulb temperature come from the outlet
                    // temperature, humidity ratio and atmospheric pressure.
                    air.o.phi = Coil.AirCalculations.phi1(air.o.T_K, air.o.w, air.Patmosphere);
                    air.o.Twb_K = Coil.AirCalculations.Twb(air.o.T_K, air.o.phi, air.Patmosphere);

                    // The coil log-mean difference weights each section's value by its refrigerant
                    // enthalpy change; the denominator spans superheating point 0 to two-phase
                    // point n.
                    air.LMTD = (totalInfoEvap.SH.LMTD * (pointSH[0].fluid.H - pointSH[n].fluid.H) + totalInfoEvap.TP.LMTD * (point[0].fluid.H - point[n].fluid.H)) / (pointSH[0].fluid.H - point[n].fluid.H);
                    coil.globalExchangeCoefficient = coil.Q / (coil.surfaceExchange * air.LMTD);

                    // Volume flow uses the density at superheating point 0, the refrigerant
                    // outlet.
                    fluid.vf = fluid.mf / pointSH[0].fluid.rho;

                    GetManifoldPropertiesEvaporator(fluid, coil);

                    double dpManifold = StepByStepEvapdPManifold(n, pointSH, intervalSH, fluid, coil, totalInfoEvap.SH);
                    coil.manifoldPressureDrop = dpManifold;

                    // A failing distributor lookup is caught and stored as an error result, so the
                    // pressure-drop sum below still has a distributor object to read.
                    try
                    {
                        if (sporlanObject == null)
                            sporlanObject = new Sporlan();
                        // Passes the condensing temperature less subcooling, the circuit count,
                        // the coil duty and height, and a fixed size text.
                        coil.distributor = sporlanObject.GetDistributorProperties(fluid.r.RefigirantName, coil,
                                        fluid.r.Tevaporation_K, fluid.r.Tcondensation_K - fluid.r.Tsubcooling, coil.circuitCount, coil.Q, coil.height, @"7/8");
                    }
                    catch (Exception ex)
                    {
                        coil.distributor = new Sporlan.Result();
                        coil.distributor.ErrorDescription = ex.Message;
                        coil.distributor.Error = true;
                    }


                    // Refrigerant pressure drop adds both tube sections, the manifold and the
                    // distributor.
                    fluid.dP = totalInfoEvap.TP.dPFluid + totalInfoEvap.SH.dPFluid + dpManifold + coil.distributor.dP;
                    air.dP = StepByStepEvapAirSidePressureDrop(n, point, interval, air, coil, totalInfoEvap, false);
                    // Only the two-phase arrays go into the details; the superheating arrays are
                    // not stored.
                    stepbystepdetail.interval = interval;
                    stepbystepdetail.point = point;
                    stepbystepdetail.totalInfoEvap = totalInfoEvap;

                    // For Review
                    coil.Test8 = fluid.dP_K;
                    coil.Test14 = coil.surfaceReserve;
                    break;
                }
                else
                {
                    // Update air outlet temp

                    temperatureCtrl.AirOutTempNearTheoMax = false;
                    // Bound flags are cleared so the estimator sets them fresh for the new guess.
                    temperatureCtrl.NegativeSR = false;
                    temperatureCtrl.AirOutTempNearTheoMin = false;
                    temperatureCtrl.PositiveSR = false;
                    // Guess the next air out temperature
                    EvapEstimateAirOutletTemperature(TEVcount, n, coil.surfaceReserve, point, air, fluid, coil, totalInfoEvap, estimationInfo, temperatureCtrl, dpTSH);
                    // The new outlet guess is split at the section boundary by the same enthalpy
                    // share used before the loop, and both boundary points take that temperature.
                    double f3__I__I_String = fluid.d.Cp * (pointSH[0].fluid.T - pointSH[n].fluid.T);
                    double f2__I__I_String = fluid.d.H - fluid.i.H;
                    double f3__I_Summ_String = f3__I__I_String + f2__I__I_String;
                    double f3__I_Summ_String_Div = f3__I__I_String / f3__I_Summ_String;
                    point[0].air.T = air.i.T - (air.i.T - point[n].air.T) * f3__I_Summ_String_Div;
                    pointSH[n].air.T = point[0].air.T;
                }



            }
            {
                coil.stepByStepEvapDetails = stepbystepdetail;
            }

        }



        /// <summary>
        /// Computes the temperatures of air, fluid & surface in each point - superheating region (11.3.11)
        /// </summary>
        /// <param name="air"></param>
        /// <param name="point"></param>
        /// <param name="interval"></param>
        /// <param name="NrOfIntervals"></param>
        private void StepByStepEvapTemperature(defs.Air air, PointInformation[] point, IntervalInformation[] interval, int NrOfIntervals) // 
        {
            // dtInlet is the air–fluid difference at point n and dt the one at point 0; dtOutlet
            // and dtFluid are the air and fluid drops from point 0 to point n.
            int n = NrOfIntervals;
            double dtInlet = point[NrOfIntervals].air.T - point[NrOfIntervals].fluid.T;
            double dtOutlet = point[0].air.T - point[n].air.T;
            double dtFluid = point[0].fluid.T - point[NrOfIntervals].fluid.T;
            double dt = point[0].air.T - point[0].fluid.T;

            double lmtd = 0;
            // Ends within 0.1 K of each other fall back to linear steps, which avoids a logarithm
            // near zero in the divisor.
            if (Math.Abs(dt - dtInlet) > 0.1)
                lmtd = (dt - dtInlet) / Math.Log(dt / dtInlet);
            else lmtd = dt;

            // Because dtOutlet − dtFluid equals dt − dtInlet, capacityRatio reduces to 1 / ln(dt /
            // dtInlet).
            double capacityRatio = lmtd / (dtOutlet - dtFluid);

            point[0].dtx = dt;
            // The surface temperature sits the interval's kge fraction of the local difference
            // above the fluid; its saturation humidity ratio comes from the saturation pressure at
            // that temperature in kelvin.
            point[0].trx = point[0].fluid.T + interval[0].kge * dt;
            double Pws = AirCalculations.Pws(point[0].trx + 273.15);
            point[0].trx_humidityS = AirCalculations.w(Pws, air.Patmosphere);

            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                double step = i * 1.0 / NrOfIntervals;
                double qAir;
                double qFluid;

                if (Math.Abs(dt - dtInlet) > 0.1)
                {
                    // The local difference varies geometrically between the ends, dt × (dtInlet /
                    // dt)^step. Example: dt 20 and dtInlet 10 give 14.14 K at mid-length, where
                    // the air and fluid drops have reached about 0.586 of their totals; at step 1
                    // they reach the full totals.
                    point[i].dtx = dt * Math.Exp(-step / capacityRatio);
                    double dtOutletCap = dtOutlet / (1 - Math.Exp(-1 / capacityRatio));
                    double dtFluidCap = dtFluid / (1 - Math.Exp(-1 / capacityRatio));
                    qAir = dtOutletCap * (1 - Math.Exp(-step / capacityRatio));
                    qFluid = dtFluidCap * (1 - Math.Exp(-step / capacityRatio));

                }
                else
                {
                    point[i].dtx = dt;
                    qAir = step * (dtOutlet);
                    qFluid = step * (dtFluid);
                }

                point[i].air.T = point[0].air.T - qAir;
                point[i].fluid.T = point[0].fluid.T - qFluid;

                // Point i uses the fraction of interval i − 1, while point 0 uses the fraction of
                // interval 0.
                point[i].trx = point[i].fluid.T + interval[i - 1].kge * point[i].dtx;
                Pws = AirCalculations.Pws(point[i].trx + 273.15);

                point[i].trx_humidityS = AirCalculations.w(Pws, air.Patmosphere);
            }
        }

        /// <summary>
        /// Computes the air and fluid properties in each point - superheating region
        /// </summary>
        /// <param name="air"></param>
        /// <param name="fluid"></param>
        /// <param name="point"></param>
        /// <param name="interval"></param>
        /// <param name="NrOfIntervals"></param>
        private void SuperHeatingPointAirAndFluidProperties(defs.Air air, defs.Fluid fluid, PointInformation[] point, IntervalInformation[] interval, int NrOfIntervals, defs.Coil coil)
        {
            // Point == 0 is left uninitialized    
            for (int i = 0; i < NrOfIntervals + 1; i++)
            {
                if (i > 0)
                {
                    RefpropInterpolation.Result res_air = RefpropObject.TemperaturePressure(Refrigerants.Air, point[i].air.T_K, air.Patmosphere);

                    double Pws = AirCalculations.Pws(point[i].air.T_K);
                    // Moist-air density from temperature, atmospheric pressure and humidity ratio
                    // w; TwoPhaseAirProperties uses the same formula.
                    point[i].air.rho = 28.96 * air.Patmosphere / 8314.41 / point[i].air.T_K * ((point[i].air.w) + 1) / (1 + point[i].air.w * 28.96 / 18.02);
                    point[i].air.k = res_air.k;
                    point[i].air.mu = res_air.mu;
                    point[i].air.Cp = res_air.Cp;
                    point[i].air.CpVapor = 1.86;
                    point[i].air.Pr = point[i].air.mu * point[i].air.Cp / point[i].air.k;
                    point[i].air.H = AirCalculations.H(point[i].air.T_K, point[i].air.w);

                    // air.mf is divided by rho / (1 + w), the dry-air share of the density, times
                    // the total face area to give velocity; vf is that velocity times the face
                    // area.
                    point[i].air.velocity = air.mf / (point[i].air.rho / (1 + point[i].air.w) * coil.faceAreaTotal);
                    point[i].air.vf = point[i].air.velocity * coil.faceAreaTotal;

                    // At the last index, the saturated end, the dew-point properties are used
                    // instead of a pressure–temperature lookup.
                    if (i != NrOfIntervals)
                    {
                        // Interior points get properties looked up at the point temperature and
                        // the fluid.d.P pressure.
                        RefpropInterpolation.Result res_fluid = RefpropObject.TemperaturePressure(fluid.ID, point[i].fluid.T_K, fluid.d.P);

                        point[i].fluid.rho = res_fluid.rho;
                        point[i].fluid.mu = res_fluid.mu;
                        point[i].fluid.k = res_fluid.k;
                        point[i].fluid.Cp = res_fluid.Cp;
                        point[i].fluid.Pr = res_fluid.Pr;
                    }
                    else
                    {
                        point[i].fluid.rho = fluid.d.rho;
                        point[i].fluid.mu = fluid.d.mu;
                        point[i].fluid.k = fluid.d.k;
                        point[i].fluid.Cp = fluid.d.Cp;
                        point[i].fluid.Pr = fluid.d.Pr;
                    }

                }
            }
        }

        /// <summary>
        /// Computes the air properties in each point - two-phase region
        /// </summary>
        /// <param name="air"></param>
        /// <param name="fluid"></param>
        /// <param name="point"></param>
        /// <param name="interval"></param>
        /// <param name="NrOfIntervals"></param>
        private void TwoPhaseAirProperties(defs.Air air, defs.Fluid fluid, PointInformation[] point, IntervalInformation[] interval, int NrOfIntervals, defs.Coil coil)
        {
            // Same air steps as the superheating version, without fluid properties; point 0 is
            // skipped because EvapWithoutFlowStepByStep copies it from the superheating outlet.
            for (int i = 0; i < NrOfIntervals + 1; i++)
            {
                if (i > 0)
                {
                    RefpropInterpolation.Result res_air = RefpropObject.TemperaturePressure(Refrigerants.Air, point[i].air.T_K, air.Patmosphere);
                    double Pws = AirCalculations.Pws(point[i].air.T_K);
                    point[i].air.rho = 28.96 * air.Patmosphere / 8314.41 / point[i].air.T_K * ((point[i].air.w) + 1) / (1 + point[i].air.w * 28.96 / 18.02);
                    point[i].air.k = res_air.k;
                    point[i].air.mu = res_air.mu;
                    point[i].air.Cp = res_air.Cp;
                    point[i].air.CpVapor = 1.86;
                    point[i].air.Pr = point[i].air.mu * point[i].air.Cp / point[i].air.k;
                    point[i].air.H = AirCalculations.H(point[i].air.T_K, point[i].air.w);

                    point[i].air.velocity = air.mf / (point[i].air.rho / (1 + point[i].air.w) * coil.faceAreaTotal);
                    point[i].air.vf = point[i].air.velocity * coil.faceAreaTotal;
                }

            }

        }

        /// <summary>
        /// Computes the fluid enthalpy, properties and vapour quality in each point - two-phase region
        /// </summary>
        /// <param name="air"></param>
        /// <param name="fluid"></param>
        /// <param name="point"></param>
        /// <param name="interval"></param>
        private void TwoPhaseFluidProperties(defs.Air air, defs.Fluid fluid, PointInformation[] point, IntervalInformation[] interval, int NrOfIntervals, defs.Coil coil)
        {


            for (int i = 0; i < NrOfIntervals + 1; i++)
            {
                // The phase-1 enthalpy at fluid.d.P is the zero of vapour quality for every point.
                RefpropInterpolation.Result res = RefpropObject.PressurePhase(fluid.ID, fluid.d.P, 1);

                double H_bubble = res.H;

                if (i > 0)
                {
                    if (i > 0 && i != NrOfIntervals) // observations are based on the last row which is why it is skipped, the last point is state beyond flash gas region
                    {
                        // Energy balance: the enthalpy falls by the interval duty per kg of
                        // refrigerant. The last index keeps its enthalpy unchanged.
                        point[i].fluid.H = point[i - 1].fluid.H - interval[i - 1].qtotal / fluid.mf;
                    }

                    // Properties interpolate linearly between fluid.b and fluid.d by the quality
                    // the point held before this call; the quality is updated only afterwards, so
                    // the new value takes effect on the next call.
                    point[i].fluid.rho = fluid.b.rho + point[i].vaporQuality * (fluid.d.rho - fluid.b.rho);
                    point[i].fluid.mu = fluid.b.mu + point[i].vaporQuality * (fluid.d.mu - fluid.b.mu);
                    point[i].fluid.k = fluid.b.k + point[i].vaporQuality * (fluid.d.k - fluid.b.k);
                    point[i].fluid.Cp = fluid.b.Cp + point[i].vaporQuality * (fluid.d.Cp - fluid.b.Cp);
                    point[i].fluid.Pr = point[i].fluid.Cp * point[i].fluid.mu / point[i].fluid.k;
                    // Example: H 300, phase-1 H 200 and fluid.d.H 400 give a quality of 0.5.
                    point[i].vaporQuality = (point[i].fluid.H - H_bubble) / (fluid.d.H - H_bubble);
                }
            }

        }

        /// <summary>
        /// Computes the fluid-side heat transfer coefficient in each interval - superheating region
        /// </summary>
        /// <param name="NrOfIntervals"></param>
        /// <param name="point"></param>
        /// <param name="interval"></param>
        /// <param name="air"></param>
        /// <param name="fluid"></param>
        /// <param name="coil"></param>
        private void SuperHeatingFluidSideHeatTransfer(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Air air, defs.Fluid fluid, defs.Coil coil, TotalInformation totals)
        {
            // One pass per interval: interval i − 1 gets its coefficient from the mean of the
            // corrected temperatures at points i − 1 and i. Each pass also rewrites
            // coil.tubeDiameterInternal from the external diameter and wall, and creates
            // coil.tubeGrooved when it is null.
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                double sum_qtotal = 0;
                for (int j = 0; j < NrOfIntervals; j++)
                {
                    sum_qtotal += interval[j].qtotal;
                }

                point[0].TfluidCorrected = point[0].fluid.T;


                point[i].TfluidCorrected = point[i - 1].TfluidCorrected - (point[0].fluid.T - point[NrOfIntervals].fluid.T) * interval[i - 1].qtotal / sum_qtotal;
                point[i].TfluidCorrected = point[i].fluid.T;

                double tAveSSH = (point[i - 1].TfluidCorrected + point[i].TfluidCorrected) / 2;

                // Phase-2 properties at the average temperature converted to kelvin.
                RefpropInterpolation.Result tAveSSHFluid = RefpropObject.TemperaturePhase(fluid.ID, tAveSSH + 273.15, 2);

                double tAveSSH_rho = tAveSSHFluid.rho;
                double tAveSSH_mu = tAveSSHFluid.mu;

                double tAveSH_k = tAveSSHFluid.k;
                double tAveSH_Pr = tAveSSHFluid.Pr;

                tAveSSH_rho = fluid.d.rho;
                tAveSH_k = fluid.d.k;

                if (coil.tubeGrooved == null)
                    coil.tubeGrooved = new defs.GroovedTubes();

                // fi is the groove apex angle in degrees, taken from its stored cosine; Dr is the
                // internal diameter less two groove heights.
                double fi = Math.Acos(coil.tubeGrooved.apexCos) * 180 / pi;
                double df;
                double Dr;

                coil.tubeDiameterInternal = coil.tubeDiameterExternal - 2 * coil.tubeThickness;
                Dr = coil.tubeDiameterInternal - 2 * coil.tubeGrooved.grooveHeight;


                if (Dr == coil.tubeDiameterInternal)
                {
                    df = 0;
                }
                else
                {
                    // df starts as a groove spacing in millimetres: the mean of the internal and
                    // Dr diameters times π over the groove count, halved.
                    df = (coil.tubeDiameterInternal + Dr) * 1000 * (pi / coil.tubeGrooved.grooveCount) / 4;
                }


                //  Internal cross-sectional area of one tube (mm²)
                double Ad_i1_Top = Power(1000, 2) * Power((coil.tubeDiameterInternal + Dr), 2) * pi / 16;

                //  Wetted length of the groove flanks
                double Ad_i2 = (2 * coil.tubeGrooved.grooveHeight * 1000 / Math.Cos(fi * pi / 180 / 2) + df - coil.tubeGrooved.grooveHeight * 1000 * Math.Tan(fi * pi / 180 / 2)) * coil.tubeGrooved.grooveCount;


                double Ad_i;

                if (coil.tubeDiameterInternal == Dr)
                {
                    Ad_i = pi * coil.tubeDiameterInternal;
                }
                else
                {
                    Ad_i = Ad_i2 + coil.tubeGrooved.grooveCount * (df - coil.tubeGrooved.grooveHeight * 1000 * Math.Tan(fi * pi / 180 / 2));
                }

                // df then becomes the hydraulic diameter, 4 × area / wetted perimeter, divided by
                // 1000 to go from millimetres to metres; a zero groove height uses the internal
                // diameter instead.
                df = 4 * Ad_i1_Top / Ad_i / 1000;

                if (coil.tubeGrooved.grooveHeight == 0)
                {
                    df = coil.tubeDiameterInternal;
                }

                // SUPER HEATING FLUID REYNOLDS NUMBER                
                double Ad_tot = Ad_i1_Top * coil.circuitCount / Power(10, 6); // All internal x-sectional area

                // reynolds number single phase
                double v1fdno = fluid.mf / (Ad_tot * tAveSSH_rho);
                // Reynolds number from the velocity mf / (total flow area × density). Example:
                // 0.05 kg/s, 0.0005 m², density 20, viscosity 1.2e-5 and df 0.008 m give 5 m/s and
                // Re ≈ 66,700.
                double Re_fluid_1 = v1fdno * df * tAveSSH_rho / tAveSSH_mu;


                // Heat transfer coefficient single phase
                double AA1 = Power(1.82 * Math.Log10(Re_fluid_1) - 1.64, -2);
                // Gnielinski-form turbulent Nusselt number, with the friction term AA1 built from
                // log10 of Re.
                double NuSC = AA1 / 8 * (Re_fluid_1 - 1000) * tAveSH_Pr / (1 + 12.7 * (Power(tAveSH_Pr, 2.0 / 3) - 1) * Power(AA1 / 8, 0.5));

                double NuSD1 = Power(Power(3.66, 3) + Power(1.61, 3) * Re_fluid_1 * tAveSH_Pr * (df / coil.length), 1.0 / 3);
                double NuSD2 = 0.664 * Power(tAveSH_Pr, 1.0 / 3) * Power(Re_fluid_1 * (df / coil.length), 0.5);
                // The largest of the turbulent, developing-laminar and 0.664 forms is kept; for
                // positive Re and Pr, NuSD1 is not below 3.66.
                double NuSDOUT = Math.Max(NuSC, NuSD1);
                point[i - 1].fluid.Nu = Math.Max(NuSDOUT, NuSD2);


                // hFluid is Nu × k / df; alfaFluid is areaRatio / hFluid, a fluid-side resistance
                // on the external-area basis.
                interval[i - 1].hFluid = point[i - 1].fluid.Nu * tAveSH_k / df;
                interval[i - 1].alfaFluid = coil.areaRatio / interval[i - 1].hFluid;
            }
        }




        #endregion

    }
}
