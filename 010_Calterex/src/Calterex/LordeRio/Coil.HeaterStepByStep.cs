/*
 * Sizes a fluid-to-air heating coil by splitting it into counterflow intervals and iterating on
 * the air outlet temperature until the coil's external area matches the area the intervals need.
 * HeaterStepByStep first fixes both end states, either from a guess of half the theoretical
 * maximum duty or from a given air outlet temperature. It then repeats a chain of StepByStep
 * routines: temperature profile, properties, interval heat, air- and fluid-side coefficients,
 * overall U and required area. The shared point array runs from the air outlet and fluid inlet at
 * index 0 to the air inlet and fluid outlet at the last index, and each routine reads what the
 * previous one wrote. When the search ends, the final or best state is written back to the ref
 * arguments with pressure drops, manifold split and an error code on coil.
 */
using System;
using System.Linq;

namespace Calterex.LordeRio
{
    public partial class Coil : Coil_Interface
    {
        /// <summary>
        /// Returns the point and interval results and writes outputs into the ref air, fluid and
        /// coil. A null AirOutletTemperature_C makes the method search for the air outlet
        /// temperature; a value fixes it and runs a single pass. The outcome is reported in
        /// coil.SurfaceReserveErrorType: 0 for a normal finish, 1 or 2 for the temperature-limit
        /// cases, and 3 when the free search ends with more than 5 percent reserve either way.
        /// </summary>
        private StepByStepHeaterOutput HeaterStepByStep(ref defs.Air air, ref defs.Fluid fluid, ref defs.Coil coil, double? AirOutletTemperature_C)
        {
            // Conductivities are looked up by indexing Materials directly with the tube and fin
            // material IDs.
            Materials = DatabaseSetMaterialInformationSBS();
            coil.tubeK = Materials[coil.tubeMaterialID].k;
            coil.finK = Materials[coil.finMaterialID].k;

            StepByStepHeaterOutput returnArray = new StepByStepHeaterOutput();

            double S1STotalArea; double S1SalpharatioTotal;
            // The total external area feeds the surface reserve test in the main loop. The area
            // ratio refers the inside resistances to the outside area.
            StepByStepTotalExternalArea(coil, out S1STotalArea, out S1SalpharatioTotal);
            coil.externalAreaTotal = S1STotalArea;
            coil.areaRatio = S1SalpharatioTotal;

            // Fin materials 3 and 4 get a coating layer with its own conductivity. Any other
            // material has zero coating thickness, so the 0.01 conductivity adds nothing in the
            // thickness/conductivity terms here and in the fin efficiency.
            if (coil.finMaterialID == 3)
            {
                coil.finCoatingThickness = 2e-06;
                coil.finCoatingK = 0.16;
            }
            else if (coil.finMaterialID == 4)
            {
                coil.finCoatingThickness = 2e-06;
                coil.finCoatingK = 0.2;
            }
            else
            {
                coil.finCoatingThickness = 0;
                coil.finCoatingK = 0.01;
            }
            double BesadaPlastice = coil.tubeThickness + coil.finCoatingThickness;
            // BesadaPlastice / BesadaPlasticePlocevine reduces to tubeThickness/tubeK +
            // finCoatingThickness/finCoatingK, the series conduction resistance of wall and
            // coating.
            double BesadaPlasticePlocevine = BesadaPlastice / (coil.tubeThickness / coil.tubeK + coil.finCoatingThickness / coil.finCoatingK);
            // Multiplying by areaRatio refers the wall resistance to the external area, like the
            // other resistances summed in StepByStepHeaterOverallHeatTransferCoefficient. Example:
            // a 0.0004 m wall with k = 400 and no coating gives 1e-6, which becomes 2e-5 m²K/W
            // with areaRatio 20.
            coil.tubeResistanceZeller = coil.areaRatio * (BesadaPlastice / BesadaPlasticePlocevine);

            int NrOfIntervals;

            // A stepCount of 0 falls back to 15 intervals.
            int stepCount = coil.stepCount; NrOfIntervals = stepCount == 0 ? 15 : stepCount;

            // The last point index is the air inlet and fluid outlet end. Index 0 is the air
            // outlet and fluid inlet end, so the two streams run in counterflow.
            int youngest_air_temp = NrOfIntervals;

            TotalInformation totals = new TotalInformation();

            // N + 1 points bound N intervals; interval i lies between point i and point i + 1.
            PointInformation[] point = new PointInformation[NrOfIntervals + 1];

            IntervalInformation[] interval = new IntervalInformation[NrOfIntervals];

            for (int i = 0; i < NrOfIntervals + 1; i = i + 1)
            {
                point[i] = new PointInformation(); if (i < NrOfIntervals) interval[i] = new IntervalInformation();
            }

            double hi;
            //------------------------------------------------------------------------------------------------------
            //------------------------------------------------------------------------------------------------------
            bool mass_flow_calculation_mode = fluid.CalculationMode == defs.CalculationMode.MassFlow || fluid.CalculationMode == defs.CalculationMode.VolumetricFlow;

            FluidMixtures Mixture = new FluidMixtures();
            FluidMixtures.MixtureDataPoint currentPoint = new FluidMixtures.MixtureDataPoint();

            // Q_for_FluidTheoMax_calculation ends up holding a temperature, not a heat flow. It
            // becomes the upper bound for the air outlet search in mass flow mode.
            double Q_Theoretical_Max = 0, Q_for_FluidTheoMax_calculation = 0;

            bool air_out_temp_specified = AirOutletTemperature_C != null;

            if (!air_out_temp_specified)
            {
                if (mass_flow_calculation_mode)
                {
                    // Example: air 2 kg/s at Cp 1006 gives 2012 W/K, and fluid 1 kg/s at Cp 4000
                    // gives 4000 W/K. With fluid at 80 °C and air at 10 °C, Q_Max = 2012 · 70 =
                    // 140840 W.
                    double air_capacity = air.mf * air.i.Cp;
                    double fluid_capacity = fluid.mf * fluid.i.Cp;

                    double minimum_capacity = Math.Min(air_capacity, fluid_capacity);
                    double maximum_capacity = Math.Max(air_capacity, fluid_capacity);

                    double Q_Max = minimum_capacity * (fluid.i.T - air.i.T);

                    // Starting from half the maximum duty keeps the first guess between the two
                    // theoretical limits; in the example, 70420 W.
                    Q_Theoretical_Max = 0.5 * Q_Max;

                    // This is the air outlet temperature reached if the air took all of Q_Max; in
                    // the example, 10 + 140840 / 2012 = 80 °C.
                    Q_for_FluidTheoMax_calculation = air.i.T + Q_Max / (air.mf * air.i.Cp);

                    // First fluid outlet estimate, using the inlet Cp only. In the example, 80 −
                    // 70420 / 4000 ≈ 62.4 °C.
                    fluid.o.T = fluid.i.T - Q_Theoretical_Max / (fluid.mf * fluid.i.Cp);
                    point[youngest_air_temp].fluid.T = fluid.o.T;

                    double percent_difference_calculation_points = 0.0001; int maksimum_calculation_step = 10;

                    // Fixed-point iteration: the outlet Cp is evaluated at the current outlet
                    // temperature, and the outlet temperature is recomputed with the mean of inlet
                    // and outlet Cp.
                    for (int i = 0; i < maksimum_calculation_step; i++)
                    {
                        double previous_T_1 = point[youngest_air_temp].fluid.T;

                        currentPoint = Mixture.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, point[youngest_air_temp].fluid.T_K);

                        fluid.o.Cp = currentPoint.Cp;

                        // Here hi holds the mean fluid Cp, not a heat transfer coefficient.
                        hi = (fluid.i.Cp + fluid.o.Cp) / 2;

                        fluid.o.T = fluid.i.T - Q_Theoretical_Max / (fluid.mf * hi);
                        point[youngest_air_temp].fluid.T = fluid.o.T;

                        // Stops once the outlet temperature changes by less than 0.0001 K.
                        // Otherwise the tenth estimate is kept.
                        if (Math.Abs(previous_T_1 - point[youngest_air_temp].fluid.T) < percent_difference_calculation_points)
                        { break; }
                    }
                }
                else
                {
                    // This guess uses the air capacity alone, not the minimum capacity, because
                    // the fluid mass flow is still unknown.
                    Q_Theoretical_Max = 0.5 * air.mf * air.i.Cp * (fluid.i.T - air.i.T);

                    // In this mode fluid.o.T is an input, so the outlet Cp is read directly at
                    // that temperature.
                    currentPoint = Mixture.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, fluid.o.T_K);

                    fluid.o.Cp = currentPoint.Cp;

                    hi = (fluid.i.Cp + fluid.o.Cp) / 2;

                    // The fluid mass flow is chosen so that the fluid carries the guessed duty
                    // across the given inlet–outlet temperature difference at mean Cp.
                    fluid.mf = Q_Theoretical_Max / ((fluid.i.T - fluid.o.T) * hi);
                }

                // Air outlet guess from the guessed duty; in the example, 10 + 70420 / 2012 = 45
                // °C.
                double air_out_temp_Theoretical_max = Q_Theoretical_Max / (air.mf * air.i.Cp) + air.i.T;

                point[0].air.T = air_out_temp_Theoretical_max;
                //------------------------------------------------------------------------------------------------------
                //------------------------------------------------------------------------------------------------------
            }
            else
            {
                point[0].air.T = (double)AirOutletTemperature_C;
                // Both ends use the inlet humidity ratio, so the enthalpy difference below
                // reflects heating at constant moisture content.
                point[0].air.H = AirCalculations.H(point[0].air.T + 273.15, air.i.w);

                point[youngest_air_temp].air.T = air.i.T;
                point[youngest_air_temp].air.H = AirCalculations.H(point[youngest_air_temp].air.T_K, air.i.w);

                // The duty follows from the given air temperatures. The fluid outlet temperature
                // or mass flow is then derived from it the same way as in the branch above.
                double heat_delta = air.mf * (point[0].air.H - point[youngest_air_temp].air.H);

                if (mass_flow_calculation_mode)
                {
                    fluid.o.T = fluid.i.T - heat_delta / (fluid.mf * fluid.i.Cp);
                    point[youngest_air_temp].fluid.T = fluid.o.T;

                    double percent_difference_calculation_points = 0.0001; int maksimum_calculation_step = 10;

                    for (int i = 0; i < maksimum_calculation_step; i++)
                    {
                        double previous_T = point[youngest_air_temp].fluid.T;

                        currentPoint = Mixture.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, point[youngest_air_temp].fluid.T_K);

                        fluid.o.Cp = currentPoint.Cp;

                        hi = (fluid.i.Cp + fluid.o.Cp) / 2;

                        fluid.o.T = fluid.i.T - heat_delta / (fluid.mf * hi);
                        point[youngest_air_temp].fluid.T = fluid.o.T;

                        if (Math.Abs(previous_T - point[youngest_air_temp].fluid.T) < percent_difference_calculation_points)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    currentPoint = Mixture.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, fluid.o.T_K);

                    fluid.o.Cp = currentPoint.Cp;

                    hi = (fluid.i.Cp + fluid.o.Cp) / 2;

                    fluid.mf = heat_delta / ((fluid.i.T - fluid.o.T) * hi);
                }
            }

            //------------------------------------------------------------------------------------------------------
            //------------------------------------------------------------------------------------------------------

            point[youngest_air_temp].air.T = air.i.T;

            // Inlet air properties are taken at the inlet temperature and atmospheric pressure and
            // stored on the last point, which stays fixed through the whole search.
            RefpropInterpolation.Result refpropVariable = RefpropObject.TemperaturePressure(1, point[youngest_air_temp].air.T_K, air.Patmosphere);
            double pws1 = AirCalculations.Pws(point[youngest_air_temp].air.T_K);

            point[youngest_air_temp].air.phi = air.i.phi;
            // The humidity ratio comes from the inlet relative humidity.
            // StepByStepHeaterPointTemperature later copies it to every other point.
            point[youngest_air_temp].air.w = AirCalculations.w(point[youngest_air_temp].air.T_K, point[youngest_air_temp].air.phi, air.Patmosphere);

            point[youngest_air_temp].air.rho = refpropVariable.rho;
            point[youngest_air_temp].air.k = refpropVariable.k;
            point[youngest_air_temp].air.mu = refpropVariable.mu;
            point[youngest_air_temp].air.Cp = refpropVariable.Cp;
            // Prandtl number from its definition mu · Cp / k.
            point[youngest_air_temp].air.Pr = point[youngest_air_temp].air.mu * point[youngest_air_temp].air.Cp / point[youngest_air_temp].air.k;
            point[youngest_air_temp].air.H = AirCalculations.H(point[youngest_air_temp].air.T_K, air.i.w);

            point[youngest_air_temp].fluid.T = fluid.o.T;

            // Fluid outlet properties are looked up at the current fluid.o.T.
            currentPoint = Mixture.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, point[youngest_air_temp].fluid.T_K);

            point[youngest_air_temp].fluid.rho = currentPoint.rho;
            point[youngest_air_temp].fluid.mu = currentPoint.Viscosity;
            point[youngest_air_temp].fluid.k = currentPoint.K;
            point[youngest_air_temp].fluid.Cp = currentPoint.Cp;
            point[youngest_air_temp].fluid.Pr = currentPoint.Pr;

            //------------------------------------------------------------------------------------------------------
            //------------------------------------------------------------------------------------------------------

            point[0].fluid.T = fluid.i.T;
            // The fluid inlet point takes the inlet state as supplied, with no lookup.
            point[0].fluid.rho = fluid.i.rho;
            point[0].fluid.mu = fluid.i.mu;
            point[0].fluid.k = fluid.i.k;
            point[0].fluid.Cp = fluid.i.Cp;
            point[0].fluid.Pr = fluid.i.Pr;

            //------------------------------------------------------------------------------------------------------
            //------------------------------------------------------------------------------------------------------

            EstimationInformation internalEstimation = new EstimationInformation();

            // The estimator starts from the first air outlet guess, bounded below by the air inlet
            // temperature. The upper bound is the fluid inlet temperature, or the theoretical
            // maximum air outlet temperature in mass flow mode.
            internalEstimation.T = point[0].air.T;
            internalEstimation.Tmin = air.i.T;
            internalEstimation.Tmax = fluid.i.T;

            if (mass_flow_calculation_mode) { internalEstimation.Tmax = Q_for_FluidTheoMax_calculation; }
            // A reserve of 100 marks that no pass has been evaluated yet.
            internalEstimation.surfaceReserve = 100;

            TemperatureControl internalTemperatureControl = new TemperatureControl();

            // The temperature control uses the same bounds as the estimation. Its flags all start
            // cleared, except CheckForTheoMaxMin, which enables the limit checks in the loop.
            if (mass_flow_calculation_mode) internalTemperatureControl.MaxT_Theoretical = Q_for_FluidTheoMax_calculation; else internalTemperatureControl.MaxT_Theoretical = fluid.i.T;
            internalTemperatureControl.MinT_Theoretical = air.i.T;
            internalTemperatureControl.AirOutTempNearTheoMax = false;
            internalTemperatureControl.AirOutTempNearTheoMin = false;
            internalTemperatureControl.CheckForTheoMaxMin = true;
            internalTemperatureControl.EpsilonNearTheoMax = false;
            internalTemperatureControl.FldOutletTempOutsideLimits = false;

            if (air_out_temp_specified && mass_flow_calculation_mode)
            {
                // With a fixed air outlet in mass flow mode, the derived fluid outlet must lie
                // between the air inlet and fluid inlet temperatures. Otherwise the pass is
                // reported as an error before any results are produced.
                if (fluid.o.T < internalTemperatureControl.MinT_Theoretical || fluid.o.T > fluid.i.T) internalTemperatureControl.FldOutletTempOutsideLimits = true;
            }

            //------------------------------------------------------------------------------------------------------
            //------------------------------------------------------------------------------------------------------            

            PreviousDataHeaterCooler ilyaSelected = new PreviousDataHeaterCooler();

            // Snapshot of the pass with the smallest absolute surface reserve. Starting
            // minSurfaceReserve at 100 lets the first valid pass replace it.
            ilyaSelected.totalInfo = new TotalInformation();

            ilyaSelected.point = new PointInformation[NrOfIntervals + 1];
            ilyaSelected.interval = new IntervalInformation[NrOfIntervals];
            ilyaSelected.minSurfaceReserve = 100;

            for (int i = 0; i < NrOfIntervals + 1; i = i + 1)
            {
                ilyaSelected.point[i] = new PointInformation(); if (i < NrOfIntervals) ilyaSelected.interval[i] = new IntervalInformation();
            }

            int calculationCounter = 0;

            // At most 500 passes; the last one always goes to the finishing branch.
            int calculationLoopLimit = 500; coil.variableArray = new double[calculationLoopLimit]; coil.variableMatrix = new double[calculationLoopLimit, coil.stepCount];

            for (int calculationSteps = 0; calculationSteps < calculationLoopLimit; calculationSteps++)
            {
                bool isLastCalculation = false;

                // The interval chain runs only while the fluid outlet lies strictly between the
                // air inlet and fluid inlet temperatures. Outside that range the temperature
                // differences at the ends could vanish or change sign, so the pass is marked last
                // instead.
                if (fluid.o.T > internalTemperatureControl.MinT_Theoretical && fluid.o.T < fluid.i.T)
                {
                    // The order matters: each routine reads values the previous one stored in
                    // point, interval or totals. Temperatures come first, then properties,
                    // interval heat, air and fluid coefficients, U, and finally the required area.
                    StepByStepHeaterPointTemperature(air, point, interval, NrOfIntervals);

                    StepByStepAirAndFluidProperties(air, fluid, point, interval, NrOfIntervals, coil);
                    StepByStepHeaterIntervalCapacityAndLMTD(air, fluid, point, interval, NrOfIntervals);
                    StepByStepAirSideHeatTransfer(NrOfIntervals, point, interval, air, coil);
                    StepByStepFluidSideHeatTransfer(NrOfIntervals, point, interval, air, fluid, coil, totals);
                    StepByStepOverallHeatTransferCoefficient(NrOfIntervals, point, interval, coil);
                    StepByStepHeaterTotalValues(NrOfIntervals, point, interval, air, fluid, coil, totals);
                    calculationCounter++;
                    // Surface reserve is the available over required area minus one. Example: 50
                    // m² available against 40 m² required gives 0.25, reported later as 25
                    // percent.
                    coil.surfaceReserve = coil.externalAreaTotal / totals.requiredSurface - 1;
                    coil.Test3 = totals.requiredSurface;

                    // Keeps the pass closest to zero reserve. If the loop runs out, that snapshot
                    // is restored instead of the last pass.
                    if (Math.Abs(coil.surfaceReserve) < Math.Abs(ilyaSelected.minSurfaceReserve))
                    {
                        ilyaSelected.air = air.Copy();
                        ilyaSelected.coil = coil.Copy();
                        ilyaSelected.fluid = fluid.Copy();
                        ilyaSelected.totalInfo = totals.Copy();
                        // Each point and interval entry is stored through Copy, as air, coil,
                        // fluid and totals are, rather than by keeping the live arrays.
                        for (int g = 0; g <= NrOfIntervals; g++)
                        {
                            ilyaSelected.point[g] = new PointInformation();
                            ilyaSelected.point[g] = point[g].Copy();
                            if (g < NrOfIntervals) ilyaSelected.interval[g] = interval[g].Copy();
                        }
                        ilyaSelected.minSurfaceReserve = coil.surfaceReserve;
                    }
                }
                else isLastCalculation = true;

                if (fluid.o.T < fluid.i.T && fluid.o.T > internalTemperatureControl.MinT_Theoretical)
                {
                    // If the estimator has flagged the guess as near the theoretical maximum and
                    // area is to spare, the search ends.
                    if (internalTemperatureControl.EpsilonNearTheoMax && coil.surfaceReserve > 0) { isLastCalculation = true; }

                    if (internalTemperatureControl.CheckForTheoMaxMin)
                    {
                        // Ends the search when the guess sits at a theoretical limit and the
                        // reserve keeps the sign the estimator recorded there.
                        if ((internalTemperatureControl.AirOutTempNearTheoMax && internalTemperatureControl.PositiveSR && coil.surfaceReserve > 0) || (internalTemperatureControl.AirOutTempNearTheoMin && internalTemperatureControl.NegativeSR && coil.surfaceReserve < 0))
                        {
                            isLastCalculation = true;
                        }
                        else if ((internalTemperatureControl.AirOutTempNearTheoMax && internalTemperatureControl.PositiveSR) || (internalTemperatureControl.AirOutTempNearTheoMin && internalTemperatureControl.NegativeSR))
                        {
                            // Once the reserve has the opposite sign at a limit,
                            // CheckForTheoMaxMin is switched off. The limit test is then skipped
                            // for the rest of the search.
                            if ((internalTemperatureControl.AirOutTempNearTheoMax && internalTemperatureControl.PositiveSR && coil.surfaceReserve < 0) || (internalTemperatureControl.AirOutTempNearTheoMin && internalTemperatureControl.NegativeSR && coil.surfaceReserve > 0)) internalTemperatureControl.CheckForTheoMaxMin = false;
                        }
                    }
                }

                // Finishes on a fixed air outlet (single pass), on a reserve within ±0.001, on a
                // pass marked last, or on the final allowed pass.
                if (air_out_temp_specified || (Math.Abs(coil.surfaceReserve) < 0.001) || isLastCalculation == true || calculationSteps >= calculationLoopLimit - 1)
                {
                    // This early return leaves returnArray empty. Error type 1 marks a fluid
                    // outlet below the air inlet temperature; 2 marks one above the fluid inlet
                    // temperature.
                    if (air_out_temp_specified && internalTemperatureControl.FldOutletTempOutsideLimits)
                    {
                        if (fluid.o.T < internalTemperatureControl.MinT_Theoretical) coil.SurfaceReserveErrorType = 1; else coil.SurfaceReserveErrorType = 2;
                        return returnArray;
                    }

                    // Only on the final allowed pass is the best snapshot restored over the
                    // current state.
                    if (calculationSteps >= calculationLoopLimit - 1)
                    {
                        air = ilyaSelected.air.Copy();
                        coil = ilyaSelected.coil.Copy();
                        fluid = ilyaSelected.fluid.Copy();
                        totals = ilyaSelected.totalInfo;
                        for (int l = 0; l <= NrOfIntervals; l++)
                        {
                            point[l] = ilyaSelected.point[l].Copy();
                            if (l < NrOfIntervals) interval[l] = ilyaSelected.interval[l].Copy();
                        }
                    }

                    coil.Q = totals.q;

                    coil.Qs = coil.Q;

                    // The reserve is turned into a percentage here. The later thresholds, such as
                    // 5, compare against this percent value.
                    coil.surfaceReserve = coil.surfaceReserve * 100;

                    // hi is reused as the mean fluid temperature in kelvin, averaging both ends.
                    hi = (point[0].fluid.T_K + point[NrOfIntervals].fluid.T_K) / 2;

                    double r1 = Mixture.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, hi, FluidMixtures.Variable.rho);
                    double dynamicViscosity = Mixture.GetMixtureDataSingleVariable(fluid.ID, fluid.mixtureRatio, hi, FluidMixtures.Variable.Vs);

                    // The volume flow uses the fluid inlet density. The tube velocity divides it
                    // over all circuits' internal cross-sections.
                    fluid.vf = fluid.mf / point[0].fluid.rho;
                    coil.tubeFluidVelocityLiquid = fluid.vf / (coil.circuitCount * pi * Power(coil.tubeDiameterInternal, 2) / 4d);
                    // Reynolds number per circuit: 4 · mf / (circuits · π · D · μ), with viscosity
                    // at the mean fluid temperature.
                    fluid.Re = 4 * fluid.mf / coil.circuitCount / (pi * coil.tubeDiameterInternal * dynamicViscosity);

                    GetManifoldProperties(fluid, coil, coil);

                    int[] TubesArrayManifold = new int[coil.manifoldSetCount];
                    int[] circuits = new int[coil.manifoldSetCount];

                    // Remainders of tubes and circuits over the manifold sets decide which sets
                    // get one extra.
                    double divisionRemainderTubes = coil.tubeCount % coil.manifoldSetCount;
                    double divisionRemainderCircuit = coil.circuitCount % coil.manifoldSetCount;

                    bool divisionRemainderIsNotZero = divisionRemainderTubes == 0 && divisionRemainderCircuit == 0;

                    double[] TubesArrayManifoldMax = new double[coil.manifoldSetCount];

                    for (int g = 0; g < coil.manifoldSetCount; g++)
                    {
                        double tubesPerManifoldSet = Math.Floor(coil.tubeCount / coil.manifoldSetCount);
                        TubesArrayManifold[g] = (int)tubesPerManifoldSet;
                        // The last "remainder" sets get one extra. Example: 10 tubes over 3 sets
                        // gives 3 each with remainder 1, so set index 2 gets 4 and the sets hold
                        // 3, 3 and 4.
                        if (g + 1 > coil.manifoldSetCount - divisionRemainderTubes) TubesArrayManifold[g] = TubesArrayManifold[g] + 1;
                        double circuitsPerManifoldSet = Math.Floor(coil.circuitCount / coil.manifoldSetCount);
                        circuits[g] = (int)circuitsPerManifoldSet;
                        if (g + 1 > coil.manifoldSetCount - divisionRemainderCircuit) circuits[g] = circuits[g] + 1;
                    }

                    defs.Fluid fluidSelectedManifold = fluid.Copy();
                    defs.Coil coilSelectedManifold = coil.Copy();

                    double dpTubeAverage = 0;
                    double dpManifoldTube = 0;
                    double dpActual = 0;
                    double dpManifoldPressureDropChange = 0;

                    double percentOfTubes_number;
                    double percentOfCircuits_number;

                    coil.manifoldInletFluidSpeed = 0;
                    coil.manifoldOutletFluidSpeed = 0;

                    for (int g = 0; g < coil.manifoldSetCount; g++)
                    {
                        // Each set's share of all tubes weights its mass flow, pressure drop and
                        // manifold speeds below.
                        percentOfTubes_number = TubesArrayManifold[g] / coil.tubeCount;
                        percentOfCircuits_number = circuits[g] / coil.circuitCount;

                        fluidSelectedManifold.mf = fluid.mf * percentOfTubes_number;

                        coilSelectedManifold.tubeCount = TubesArrayManifold[g];
                        coilSelectedManifold.circuitCount = circuits[g];
                        // Each set is evaluated on a copy of fluid and coil carrying that set's
                        // mass flow, tube count and circuit count.
                        dpActual = StepByStepHeaterFluidSidedPManifold(NrOfIntervals, point, interval, fluidSelectedManifold, coilSelectedManifold, totals);
                        dpManifoldTube = dpManifoldTube + dpTubeAverage * percentOfCircuits_number;
                        // The manifold pressure drop is the tube-share-weighted sum over the sets.
                        dpManifoldPressureDropChange = dpManifoldPressureDropChange + dpActual * percentOfTubes_number;

                        coil.manifoldInletFluidSpeed = coil.manifoldInletFluidSpeed + coilSelectedManifold.manifoldInletFluidSpeed * percentOfTubes_number;
                        coil.manifoldOutletFluidSpeed = coil.manifoldOutletFluidSpeed + coilSelectedManifold.manifoldOutletFluidSpeed * percentOfTubes_number;
                    }
                    coil.manifoldPressureDrop = dpManifoldPressureDropChange;

                    // The tube-side pressure drop for the whole coil replaces the value
                    // accumulated in the loop above.
                    dpManifoldTube = StepByStepFluidSidedPTube(NrOfIntervals, point, interval, fluid, coil, totals);

                    fluid.o.T = point[youngest_air_temp].fluid.T;
                    // Outlet enthalpy comes from an energy balance, except in the two
                    // *_OutTemperature modes.
                    if (fluid.CalculationMode != defs.CalculationMode.MassFlow_OutTemperature && fluid.CalculationMode != defs.CalculationMode.VolumetricFlow_OutTemperature) fluid.o.H = fluid.i.H - coil.Q / fluid.mf;

                    // Fluid pressure drop is the tube part plus the manifold part.
                    fluid.dP = dpManifoldTube + dpManifoldPressureDropChange;

                    air.o.T = point[0].air.T;
                    air.o.w = point[0].air.w;
                    air.o.H = point[0].air.H;
                    // Outlet relative humidity and wet-bulb temperature are derived from the
                    // outlet temperature, the humidity ratio carried from the inlet, and
                    // atmospheric pressure.
                    air.o.phi = AirCalculations.phi1(air.o.T_K, air.o.w, air.Patmosphere);
                    air.o.Twb_K = AirCalculations.Twb(air.o.T_K, air.o.phi, air.Patmosphere);

                    air.dP = StepByStepHeaterAirSidePressureDrop(NrOfIntervals, point, interval, air, coil, totals);

                    coil.globalExchangeCoefficient = totals.U;
                    // The mean temperature difference is back-calculated from duty, area-weighted
                    // U and coil.surfaceExchange, not from the end temperatures.
                    air.LMTD = coil.Q / coil.globalExchangeCoefficient / coil.surfaceExchange;

                    returnArray.point = point;
                    returnArray.interval = interval;
                    returnArray.totalInfo = totals;

                    // The same point, interval and totals arrays are also exposed through
                    // coil.stepByStepHeaterDetails.
                    coil.stepByStepHeaterDetails = returnArray;

                    // Near the theoretical maximum, a positive reserve or a fluid outlet out of
                    // limits is reported as type 1. The next line does the same for the minimum
                    // with a negative reserve as type 2.
                    if (internalTemperatureControl.AirOutTempNearTheoMax && internalTemperatureControl.PositiveSR && (coil.surfaceReserve > 0 || internalTemperatureControl.FldOutletTempOutsideLimits)) { coil.SurfaceReserveErrorType = 1; return returnArray; }
                    if (internalTemperatureControl.AirOutTempNearTheoMin && internalTemperatureControl.NegativeSR && (coil.surfaceReserve < 0 || internalTemperatureControl.FldOutletTempOutsideLimits)) { coil.SurfaceReserveErrorType = 2; return returnArray; }
                    if (internalTemperatureControl.EpsilonNearTheoMax) { coil.SurfaceReserveErrorType = 1; return returnArray; }

                    // A free search that ends with more than 5 percent reserve either way is
                    // reported as type 3.
                    if (Math.Abs(coil.surfaceReserve) > 5 && !air_out_temp_specified && !internalTemperatureControl.EpsilonNearTheoMax)
                    {
                        coil.SurfaceReserveErrorType = 3; //Increase maximum Guess Air Outlet Temperature.
                        return returnArray;
                    }
                    coil.SurfaceReserveErrorType = 0;
                    return returnArray;
                }
                else
                {
                    // Flags are cleared before the estimator runs, so the next pass's checks see
                    // only what this estimation sets.
                    internalTemperatureControl.AirOutTempNearTheoMax = false;
                    internalTemperatureControl.PositiveSR = false;
                    internalTemperatureControl.AirOutTempNearTheoMin = false;
                    internalTemperatureControl.NegativeSR = false;
                    internalTemperatureControl.EpsilonNearTheoMax = false;
                    internalTemperatureControl.FldOutletTempOutsideLimits = false;

                    // Receives the pass index and the current reserve together with the state, for
                    // the estimation the next pass starts from.
                    StepByStepHeaterEstimateAirOutletTemperature(calculationSteps, NrOfIntervals, coil.surfaceReserve, point, air, fluid, coil, totals, internalEstimation, internalTemperatureControl);
                }
            }
            // The final pass always takes the finishing branch, which returns on every path. This
            // line only satisfies the requirement that the method return a value.
            return null;
        }

        /// <summary>
        /// Lays out air and fluid temperatures for the interior points from the fixed end values,
        /// so that each interval's share of temperature change follows the counterflow shape.
        /// </summary>
        private void StepByStepHeaterPointTemperature(defs.Air air, PointInformation[] point, IntervalInformation[] interval, int NrOfIntervals)
        {
            int uj = NrOfIntervals;
            // dtmxp is the fluid–air difference at the air inlet end, dtmxp1 the total air rise,
            // dtlmt the total fluid drop, and dtlml the difference at the air outlet end.
            double dtmxp = point[uj].fluid.T - point[uj].air.T;
            double dtmxp1 = point[0].air.T - point[uj].air.T;
            double dtlmt = point[0].fluid.T - point[uj].fluid.T;
            double dtlml = point[0].fluid.T - point[0].air.T;
            double deltatotal;

            // deltatotal is the log mean of the two end differences. Below a 0.1 K gap between
            // them it falls back to dtlml, which avoids 0/0 in the logarithm.
            if (Math.Abs(dtlml - dtmxp) > 0.1) deltatotal = (dtlml - dtmxp) / Math.Log(dtlml / dtmxp); else deltatotal = dtlml;

            double hj;

            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                double pom1 = ((double)i * 1) / NrOfIntervals;
                double dtmx1, dtlm1;
                if (Math.Abs(dtlml - dtmxp) > 0.1)
                {
                    // dtlmt − dtmxp1 equals dtlml − dtmxp, so the guard above keeps this
                    // denominator away from zero.
                    hj = deltatotal / (dtlmt - dtmxp1);
                    // The factors scale the exponential profile so that at pom1 = 1 it gives
                    // exactly the total air rise and fluid drop. The last point then matches the
                    // fixed end state.
                    double m = dtmxp1 / (1 - Math.Exp(-1 / hj));
                    double dtlm = dtlmt / (1 - Math.Exp(-1 / hj));
                    dtmx1 = m * (1 - Math.Exp(-pom1 / hj));
                    dtlm1 = dtlm * (1 - Math.Exp(-pom1 / hj));
                }
                else
                {
                    // With nearly equal end differences, the temperatures change linearly along
                    // the coil.
                    dtmx1 = pom1 * dtmxp1;
                    dtlm1 = pom1 * dtlmt;
                }

                point[i].air.T = point[0].air.T - dtmx1;
                point[i].fluid.T = point[0].fluid.T - dtlm1;

                // Each point from 0 to N−1 takes the humidity ratio of the inlet point, because
                // heating here keeps moisture content constant.
                point[i - 1].air.w = point[uj].air.w;
            }
        }

        /// <summary>
        /// For every point, fills in air properties at atmospheric pressure and fluid mixture
        /// properties at the point temperature.
        /// </summary>
        private void StepByStepHeaterPointAirAndFluidProperties(defs.Air air, defs.Fluid fluid, PointInformation[] point, IntervalInformation[] interval, int NrOfIntervals, defs.Coil coil)
        {
            for (int i = 0; i < NrOfIntervals + 1; i++)
            {
                //------------------------------------------------------------------------------------------------------

                RefpropInterpolation.Result refpropVariable = RefpropObject.TemperaturePressure(1, point[i].air.T_K, air.Patmosphere);

                FluidMixtures Mixture = new FluidMixtures();
                FluidMixtures.MixtureDataPoint currentPoint = Mixture.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, point[i].fluid.T_K);

                //------------------------------------------------------------------------------------------------------

                double pws1 = AirCalculations.Pws(point[i].air.T_K);

                // Moist-air density is taken as dry density times (1 + w).
                point[i].air.rho = refpropVariable.rho * (1 + air.i.w);
                point[i].air.k = refpropVariable.k;
                point[i].air.mu = refpropVariable.mu;
                point[i].air.Cp = refpropVariable.Cp;
                point[i].air.Pr = point[i].air.mu * point[i].air.Cp / point[i].air.k;

                point[i].air.H = AirCalculations.H(point[i].air.T_K, air.i.w);

                // Face velocity uses the dry density and the total face area; vf multiplies it
                // back to a volume flow.
                point[i].air.v = air.mf / refpropVariable.rho / coil.faceAreaTotal;
                point[i].air.vf = point[i].air.v * coil.faceAreaTotal;

                //------------------------------------------------------------------------------------------------------

                currentPoint = Mixture.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, point[i].fluid.T_K);

                point[i].fluid.rho = currentPoint.rho;
                point[i].fluid.mu = currentPoint.Viscosity;
                point[i].fluid.k = currentPoint.K;
                point[i].fluid.Cp = currentPoint.Cp;
                point[i].fluid.Pr = currentPoint.Pr;
            }
        }

        /// <summary>
        /// Heat per interval is the air mass flow times the enthalpy drop between its two points.
        /// Values are positive when point i−1 is the warmer one, nearer the air outlet. The
        /// interval mean temperature differences are formed in StepByStepHeaterTotalValues.
        /// </summary>
        private void StepByStepHeaterIntervalCapacityAndLMTD(defs.Air air, defs.Fluid fluid, PointInformation[] point, IntervalInformation[] interval, int NrOfIntervals)
        {
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                // The sum of these values is the coil duty used in StepByStepHeaterTotalValues and
                // for the fluid mass flow in StepByStepHeaterFluidSideHeatTransfer.
                interval[i - 1].qtotal = air.mf * (point[i - 1].air.H - point[i].air.H);
            }
        }

        /// <summary>
        /// Evaluates two air-side correlations per interval, corrects each for fin efficiency and
        /// stores their mean in hAir. Of the corrugation factors, only a2 is applied, as a
        /// multiplier on both.
        /// </summary>
        private void StepByStepHeaterAirSideHeatTransfer(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Air air, defs.Coil coil)
        {
            CorrugationFactors(coil, out double a1, out double a2, out double a3);

            double fi, fi1, l;
            double ln, ll;
            double Ren, Nu3, freeFlowAreaRatio, Nf, alf, CGamma, ov, bareTubeArea;

            ln = coil.XT / coil.tubeDiameterExternal; ll = coil.XL / coil.tubeDiameterExternal;
            freeFlowAreaRatio = 0; fi = 0; fi1 = 0;

            // For longitudinal pitch of at least one diameter, the free-flow ratio is the
            // transverse void fraction reduced by the fin blockage (fin gap over fin pitch).
            // Otherwise a combined pitch formula is used without fins.
            if (ll >= 1d) { freeFlowAreaRatio = (1 - pi / (4 * ln)) * ((coil.finDistance - coil.finThickness) / coil.finDistance); } else { freeFlowAreaRatio = 1 - pi / (4 * ln * ll); }
            l = 0.7 * (ll / ln - 0.3);
            fi1 = Power(freeFlowAreaRatio, 1.5) * Power(ll / ln + 0.7, 2);

            // The arrangement factor fi differs for inline and staggered tubes.
            if (coil.tubePattern == defs.TubePattern.inline) { fi = 1 + l / fi1; }
            else { fi = 1 + (2 / (3 * ll)); }

            // CGamma averages fi over the rows, with the first row counted as 1. Example: 4 rows
            // with fi = 1.5 gives (1 + 4.5) / 4 = 1.375.
            CGamma = (1 + fi * (coil.rowCount - 1)) / coil.rowCount;
            // The characteristic length is half the tube circumference, π/2 · D.
            alf = pi / 2 * coil.tubeDiameterExternal;

            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                double T_K_1_2 = (point[i].air.T_K + point[i - 1].air.T_K) / 2;
                double T_K_avg_for_Calc = T_K_1_2;

                RefpropInterpolation.Result refprop = RefpropObject.TemperaturePressure(1, T_K_1_2, air.Patmosphere);

                double miu = refprop.mu;
                // The air Cp is taken as the slope of enthalpy over temperature across the
                // interval. This requires different end temperatures, otherwise it divides by
                // zero.
                double a = (point[i - 1].air.H - point[i].air.H) / (point[i - 1].air.T - point[i].air.T);
                double temp = air.i.w;
                double rho = refprop.rho * (1 + temp);
                double k = refprop.k;
                double Prvazdu = a * miu / k;
                double velocity = air.mf * (1 + temp) / rho;
                double area = velocity * (1d / coil.faceAreaTotal);
                // ReMaxOld scales the face velocity by the free-flow ratio and uses alf as the
                // length.
                double ReMaxOld = area * (alf) * rho / (freeFlowAreaRatio * miu);
                // ReOld holds the laminar term 0.664 · Re^0.5 · Pr^(1/3), NuOld the turbulent
                // term. They are combined as 0.3 plus the root of their sum of squares.
                double ReOld = 0.664 * Power(ReMaxOld, 0.5) * Power(Prvazdu, 1d / 3d);
                double NuOld = 0.037 * Power(ReMaxOld, 0.8) * Prvazdu / (1 + 2.443 * Power(ReMaxOld, -0.1) * (Power(Prvazdu, 2d / 3) - 1));
                double NuEx = 0.3 + Power(Power(ReOld, 2) + Power(NuOld, 2), 0.5);
                Nf = CGamma * NuEx;
                // Before fin correction, hAir1 = a2 · CGamma · NuEx · k / alf.
                interval[i - 1].hAir1 = a2 * Nf * k / (alf);

                // Correction of the coefficient for fin efficiency
                double eta = 0.98; //beta surface efficiency
                // m and l1 convert the rectangular fin around each tube into an equivalent fin
                // height from XT, XL and the tube radius.
                double m = 1.28 * (coil.XL / coil.tubeDiameterExternal) * Power((coil.XT / coil.XL) - 0.2, 0.5);
                double l1 = (coil.tubeDiameterExternal / 2) * ((m) - 1) * (1 + (0.35 * Math.Log(m)));
                double deblinaA = (coil.finThickness + 2 * (coil.finCoatingThickness));
                // deblinaA is the fin thickness with coating on both faces. deblinaB is an
                // effective conductivity across that layered section.
                double deblinaB = deblinaA / (coil.finThickness / coil.finK + 2 * (coil.finCoatingThickness) / Power(coil.finCoatingK * coil.finK * coil.finK, 1d / 3));
                double BesadaX = l1 * Power(2 * interval[i - 1].hAir1 / (deblinaB * deblinaA), 0.5);
                // eta1 is the fin efficiency tanh(X)/X scaled by the fixed factor 0.98 held in
                // eta.
                double eta1 = ((Math.Tanh(BesadaX) / BesadaX) * eta);
                double deltaEta = 2 * (coil.XT * (coil.XL) - Power(coil.tubeDiameterExternal, 2) * pi / 4);
                double deltaEta2 = 2 * (coil.XT * (coil.XL) - Power(coil.tubeDiameterExternal, 2) * pi / 4) + (coil.tubeDiameterExternal) * pi * (coil.finDistance - coil.finThickness);
                // eta2 is the surface efficiency, 1 − (fin area / total area) · (1 − fin
                // efficiency). deltaEta is the fin area per fin pitch; deltaEta2 adds the exposed
                // tube area between fins.
                double eta2 = (1 - (deltaEta / deltaEta2) * (1 - eta1));

                interval[i - 1].hAir1 = interval[i - 1].hAir1 * eta2;

                // Same method as above, but using different equation (L-S equation)
                velocity = air.mf / (rho * coil.faceAreaMinimal);
                // This second correlation uses the velocity in the minimum free-flow area and the
                // outside tube diameter as length.
                Ren = velocity * coil.tubeDiameterExternal * rho / miu;
                ov = 1;
                // The leading coefficient ov depends on the tube pattern and row count: inline 0.1
                // up to 3 rows, else 0.12; staggered 0.33 up to 2 rows, 0.36 for 3, 0.38 beyond.
                if (coil.tubePattern == defs.TubePattern.inline)
                {
                    if (coil.rowCount <= 3)
                        ov = 0.1;
                    else
                        ov = 0.12;
                }
                else
                {
                    if (coil.rowCount <= 2)
                        ov = 0.33;
                    else
                        if (coil.rowCount == 3)
                        ov = 0.36;
                    else
                        ov = 0.38;
                }
                bareTubeArea = pi * coil.tubeDiameterExternal * coil.tubeLengthTotal;
                // The area term (total external / bare tube area)^−0.15 lowers the coefficient as
                // finning increases.
                Nu3 = ov * Power(Ren, 0.6) * Power(coil.externalAreaTotal / bareTubeArea, -0.15) * Power(Prvazdu, 1d / 3);
                interval[i - 1].hAir2 = a2 * Nu3 * k / (coil.tubeDiameterExternal);

                // Correction of the coefficient for fin efficiency

                BesadaX = l1 * Power(2 * interval[i - 1].hAir2 / (deblinaB * deblinaA), 0.5);
                eta1 = ((Math.Tanh(BesadaX) / BesadaX) * eta);
                deltaEta = 2 * (coil.XT * (coil.XL) - Power(coil.tubeDiameterExternal, 2) * pi / 4);
                deltaEta2 = 2 * (coil.XT * (coil.XL) - Power(coil.tubeDiameterExternal, 2) * pi / 4) + (coil.tubeDiameterExternal) * pi * (coil.finDistance - coil.finThickness);
                double eta3 = (1 - (deltaEta / deltaEta2) * (1 - eta1));

                interval[i - 1].hAir2 = eta3 * interval[i - 1].hAir2;

                // Weighted average of both correlations for heat transfer

                double z1Final = 1;
                double z2Final = 1;

                // Both weights are 1, so hAir is the plain mean of the two fin-corrected
                // coefficients.
                interval[i - 1].hAir = (z1Final * interval[i - 1].hAir1 + z2Final * interval[i - 1].hAir2) / (z1Final + z2Final);
            }
        }

        /// <summary>
        /// Evaluates the tube-side coefficient per interval with properties at the interval mean
        /// temperature. Along the way it reassigns fluid.mf from the total air-side duty.
        /// </summary>
        private void StepByStepHeaterFluidSideHeatTransfer(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Air air, defs.Fluid fluid, defs.Coil coil, TotalInformation totals)
        {
            double tkMean, rowpkk, viskoznostkk, kkpr, kpk, kksk, inf, qrtk, gk;

            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                double T_K_1_2 = (point[i - 1].fluid.T_K + point[i].fluid.T_K) / 2;
                double T_K_avg_for_Calc = T_K_1_2;

                FluidMixtures Mixture = new FluidMixtures();
                FluidMixtures.MixtureDataPoint currentPoint = Mixture.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, T_K_avg_for_Calc);

                rowpkk = currentPoint.rho;
                viskoznostkk = currentPoint.Viscosity;
                kpk = currentPoint.Cp;
                kkpr = currentPoint.Pr;
                kksk = currentPoint.K;

                qrtk = 0;
                for (int g = 0; g < NrOfIntervals; g++)
                {
                    qrtk = qrtk + interval[g].qtotal;
                }

                // Mass flow from the energy balance: 2Q / ((Cp_out + Cp_in) · (T_in − T_out)). It
                // is the same for every interval, since qrtk sums all intervals each time.
                fluid.mf = 2 * qrtk / ((point[NrOfIntervals].fluid.Cp + point[0].fluid.Cp) * (point[0].fluid.T - point[NrOfIntervals].fluid.T));

                gk = fluid.mf / rowpkk;

                inf = pi * coil.tubeDiameterInternal * coil.tubeDiameterInternal / 4;
                // tkMean is the velocity per circuit: volume flow over circuits times the internal
                // cross-section.
                tkMean = gk / (coil.circuitCount * inf);
                double ReEC = tkMean * coil.tubeDiameterInternal * rowpkk / viskoznostkk;
                // MMFRec is the friction factor (1.82 · log10 Re − 1.64)^−2, used in the turbulent
                // Nusselt term.
                double MMFRec = Power(1.82 * Math.Log10(ReEC) - 1.64, -2);
                // Nu1 is a turbulent correlation in (Re − 1000). It turns negative below Re 1000,
                // where the maximum then comes from the laminar terms.
                double Nu1 = MMFRec / 8 * (ReEC - 1000) * kkpr / (1 + 12.7 * (Power(kkpr, 2d / 3) - 1) * Power(MMFRec / 8, 0.5));
                // Nu2 and Nu3 are laminar terms that grow with Re · Pr · D / length. Taking the
                // largest of the three selects the dominant regime without an explicit Re
                // threshold.
                double Nu2 = Power(Power(3.66, 3) + Power(1.61, 3) * ReEC * kkpr * (coil.tubeDiameterInternal / coil.length), 1d / 3);
                double Nu3 = 0.664 * Power(kkpr, 1d / 3) * Power(ReEC * (coil.tubeDiameterInternal / coil.length), 0.5);
                double Nukk = (Math.Max(Math.Max(Nu1, Nu2), Nu3));
                point[i - 1].fluid.Nu = Nukk; interval[i - 1].hFluid = point[i - 1].fluid.Nu * kksk / coil.tubeDiameterInternal;
                // alfaFluid is the fluid-side resistance referred to the external area.
                interval[i - 1].alfaFluid = coil.areaRatio / interval[i - 1].hFluid;
            }
        }

        /// <summary>
        /// Forms U per interval as the reciprocal of series resistances, all referred to the
        /// external area.
        /// </summary>
        private void StepByStepHeaterOverallHeatTransferCoefficient(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Coil coil)
        {
            for (int i = 0; i < NrOfIntervals; i++)
            {
                double alpha_air = 1 / interval[i].hAir;
                double alpha_tube = coil.tubeResistanceZeller;
                double alpha_tube_fluid = (coil.areaRatio) / interval[i].hFluid;
                double Ri_fluid = coil.areaRatio * coil.foulingFactorInside;

                // Sum of the air film, wall and coating, fluid film, outside fouling, and inside
                // fouling scaled by the area ratio. Example: hAir 50 gives 0.02, areaRatio 20 with
                // hFluid 2000 gives 0.01, so U ≈ 33 W/m²K with no fouling.
                double alpha_unit = alpha_air + alpha_tube + alpha_tube_fluid + coil.foulingFactorOutside + Ri_fluid;
                interval[i].U = 1 / alpha_unit;
            }
        }

        /// <summary>
        /// Sums the duty, sizes each interval's area from its heat, U and log mean temperature
        /// difference, and forms the area-weighted mean U.
        /// </summary>
        private void StepByStepHeaterTotalValues(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Air air, defs.Fluid fluid, defs.Coil coil, TotalInformation totals)
        {
            totals.requiredSurface = 0; totals.UArea = 0; totals.q = 0;

            for (int p = 0; p < NrOfIntervals; p++)
            {
                totals.q = totals.q + interval[p].qtotal;
            }

            for (int p = 1; p < NrOfIntervals + 1; p++)
            {
                double a = point[p - 1].fluid.T - point[p - 1].air.T;
                double b = point[p].fluid.T - point[p].air.T;

                // Log mean temperature difference of the interval's two end differences. Below a
                // 1e-6 K gap it falls back to the first difference.
                if (Math.Abs(a - b) > 0.000001) { interval[p - 1].dtmx = (a - b) / Math.Log(a / b); } else { interval[p - 1].dtmx = a; }
                // Required interval area = q / (U · ΔT). Example: 2000 W at U 30 and ΔT 40 K needs
                // about 1.67 m².
                interval[p - 1].area = interval[p - 1].qtotal / (interval[p - 1].U * interval[p - 1].dtmx);
            }

            for (int p = 0; p < NrOfIntervals; p++)
            {
                totals.UArea = totals.UArea + interval[p].area * interval[p].U;
                totals.requiredSurface = totals.requiredSurface + interval[p].area; //required surface for calculation
            }

            // An area-weighted mean U, so that U times the required area gives back the sum of U ·
            // area over all intervals.
            totals.U = totals.UArea / totals.requiredSurface;
        }
    }
}
