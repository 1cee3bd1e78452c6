/*
 * Copies a finished single-coil calculation into the output record, loads fan curve data from the
 * input, finds the air flow at which the fan pressure meets the coil's air pressure drop, and
 * holds step-by-step helpers for areas, efficiencies, heat duties, fluid-side heat transfer and
 * moisture. Fan runs the coil routine for the coil type again and again: each trial flow goes into
 * air.i.vf and air.mf, that routine updates air, fluid and coil in place, and the air.dP it leaves
 * is compared with dPFan. DetermineFanProperties fills the fan coefficients, limits and count that
 * Fan and dPFan read. The step-by-step helpers share PointInformation and IntervalInformation
 * arrays, where interval k lies between point k and point k+1, so point arrays need NrOfIntervals
 * + 1 entries. StepByStepHXEfficiency reads coil.areaRatio, not the ratio
 * StepByStepTotalExternalArea returns, so that field must already hold a value.
 */
using System;
using System.Data.SqlClient;

namespace Calterex.LordeRio
{
	public partial class Coil : Coil_Interface
	{
		#region Coil
        #region Output
        /// <summary>
        /// Copies each result from the calculation data into the output record. Flows are
        /// multiplied by 3600 and lengths by 1000 on the way out. Manifold values use -1 as a
        /// sentinel. Output fields that get no value here keep whatever the output object held
        /// before, such as the distributor fields when there is no distributor.
        /// </summary>
        private void SetOutputVariables(CoilOutput output, SingleCoilData d)
        {
            // Air
            output.AirAltitude = d.air.altitude;
            output.AirAtmosphericPressure = d.air.Patmosphere;
            output.AirDensityInlet = d.air.i.rhoMixture;
            output.AirDensityOutlet = d.air.o.rhoMixture;
            output.AirEnthalpyInlet = d.air.i.H;
            output.AirEnthalpyOutlet = d.air.o.H;
            output.AirHumidityInlet = d.air.i.phi;
            output.AirHumidityOutlet = d.air.o.phi;
            output.LogMeanTemperatureDifference = d.air.LMTD;
            // The factor 3600 is the reverse of the /3600 that DetermineFanProperties applies to
            // the fan flow limits, so model flows leave as per-hour values.
            output.AirMassFlowInlet = d.air.mf * 3600;
            output.AirMoistureContentInlet = d.air.i.w;
            output.AirMoistureContentOutlet = d.air.o.w;
            output.AirPrandtlNumberInlet = d.air.i.Pr;
            output.AirPressureDrop = d.air.dP;
            output.AirReynoldNumberInlet = d.air.i.Re;
            output.AirSpecificHeatInlet = d.air.i.Cp;
            output.AirTemperatureOutlet = d.air.o.T;
            output.AirTemperatureWetbulbInlet = d.air.i.Twb;
            output.AirTemperatureWetbulbOutlet = d.air.o.Twb;
            output.AirThermalConductivityInlet = d.air.i.k;
            output.AirVelocity = d.air.i.v;
            output.AirVelocityOutlet = d.air.o.v;
            output.AirViscosityInlet = d.air.i.mu;
            output.AirVolumetricFlowInlet = d.air.i.vf * 3600;
            output.AirVolumetricFlowOutlet = d.air.o.vf * 3600;

            //Fluid
            output.FldEnthalpyInlet = d.fluid.i.H;
            output.FldEnthalpyOutlet = d.fluid.o.H;
            output.FldFreezingTemperature = d.fluid.Tfreezing;
            output.FldMassFlow = d.fluid.mf * 3600;
            output.FldPressureDrop = d.fluid.dP;
            output.FldPressureDropKelvin = d.fluid.dP_K;
            output.FldPressureDropManifold = d.coil.manifoldPressureDrop;
            output.FldTemperatureInlet = d.fluid.i.T;
            output.FldTemperatureOutlet = d.fluid.o.T;
            output.FldVelocityTubeLiquid = d.coil.tubeFluidVelocityLiquid;
            output.FldVelocityTubeVapor = d.coil.tubeFluidVelocityVapor;
            output.FldVelocityManifoldInlet = d.coil.manifoldInletFluidSpeed;
            output.FldVelocityManifoldOutlet = d.coil.manifoldOutletFluidSpeed;
            output.FldVolumetricFlowInlet = d.fluid.vf * 3600;
            output.FldReynoldNumberInlet = d.fluid.Re;

            // Fluid properties are taken from a different state per coil type: i for heaters and
            // coolers, b for evaporators, and d for condensers and any other type.
            defs.FluidInOutlet inlet;
            if ((d.coil.type == defs.CoilType.Heater) || (d.coil.type == defs.CoilType.Cooler))
            {
                inlet = d.fluid.i;
            }
            else if (d.coil.type == defs.CoilType.Evaporator)
            {
                inlet = d.fluid.b;
            }
            else
            {
                inlet = d.fluid.d;
            }
            output.FldDensityInlet = inlet.rho;
            output.FldSpecificHeatInlet = inlet.Cp;
            output.FldThermalConductivityInlet = inlet.k;
            output.FldViscosityInlet = inlet.mu;
            output.FldPrandtlNumberInlet = inlet.Pr;

            // With no distributor these five outputs are not assigned at all, so they keep their
            // previous values.
            if (d.coil.distributor != null)
            {
                output.DistributorPressureDrop = d.coil.distributor.dP;
                output.DistributorNozzlePressureDrop = d.coil.distributor.dPNozzle;
                output.DistributorInletDiameter = d.coil.distributor.InletDiameter;
                output.DistributorTubeDiameter = d.coil.distributor.TubeDiameter;
                output.DistributorNozzleNumber = d.coil.distributor.NozzleOrificeMumber;
            }

            // Coil
            output.CircuitCount = d.coil.circuitCount;
            output.Capacity = d.coil.Q;
            output.CapacityLatent = d.coil.Ql;
            // Sensible share of the total capacity; for example Qs 6 and Q 8 give 0.75.
            output.CapacityRatio = d.coil.Qs / d.coil.Q;
            output.CapacitySensible = d.coil.Qs;
            output.CondensatedFlow = d.coil.mCondensate;
            output.FrostCapacity = d.coil.Qfrost;
            output.FrostMass = d.coil.mFrost;
            output.Depth = d.coil.depth*1000;
            output.E = d.coil.E*1000;
            output.VallavioCertified = d.coil.VallavioCertified ? 1 : 0;
            output.ExchangeSurface = d.coil.surfaceExchange;
            output.ExchangeSurfaceRatio = d.coil.surfaceRatio;
            output.ExchangeSurfaceWithoutReserve = d.coil.surfaceAreaWithoutReserve;
            output.FinThermalConductivity = d.coil.finK;
            output.FinThickness = d.coil.finThickness * 1000;
            output.GeometryCode = d.coil.geometryCode;
            output.GeometryDiameter = d.coil.geometryDiameter;
            output.GeometryName = d.coil.geometryName;
            output.HeatTransferCoefficientOverall = d.coil.globalExchangeCoefficient;
            output.Height = d.coil.height * 1000;
            output.HR = d.coil.HR * 1000;
            output.LDmax = d.coil.LDMax * 1000;
            output.LH = d.coil.LH * 1000;
            output.LR = d.coil.LR * 1000;
            
            // A manifold inlet diameter of -1 means no manifold, and it suppresses the set count
            // too; the outlet diameter checks its own sentinel, so -1 is passed through instead of
            // being scaled to -1000.
            output.ManifoldSetCount = (d.coil.manifoldInletDiameter == -1) ? -1 : d.coil.manifoldSetCount;
            output.ManifoldDiameterInlet = (d.coil.manifoldInletDiameter == -1) ? -1 : d.coil.manifoldInletDiameter * 1000;
            output.ManifoldDiameterOutlet = (d.coil.manifoldOutletDiameter == -1) ? -1 : d.coil.manifoldOutletDiameter * 1000;
            output.PassCount = d.coil.passCount;
            output.SurfaceTemperatureInlet = d.coil.TSurfaceIn;
            output.SurfaceTemperatureOutlet = d.coil.TSurfaceOut;
            output.TH = d.coil.TH * 1000;
            output.TR = d.coil.TR * 1000;
            output.TubeThickness = d.coil.tubeThickness * 1000;
            output.TubeInnerDiameter = d.coil.tubeDiameterInternal * 1000;
            output.TubeInnerVolume = d.coil.volumeFluid;
            output.TubeOuterDiameter = d.coil.tubeDiameterExternal * 1000;
            output.TubeThermalConductivity = d.coil.tubeK;
            output.Weight = d.coil.weight;
            // Rounding after scaling drops binary noise, so a stored 0.0254 comes out as 25.4
            // rather than 25.400000000000002.
            output.XL = Math.Round(d.coil.XL * 1000,6);
            output.XT = Math.Round(d.coil.XT * 1000,6);
             
            // General
            output.ErrorDescription = "";
            // A result written through this method always carries error number 0; failures leave
            // Fan and the other routines as exceptions instead.
            output.ErrorNumber = 0;

            // Step by Step
            //Cooler
            output.StepByStepCoolerDetails = d.coil.stepByStepCoolerDetails;
            //Evaporator
            output.StepByStepEvapDetails = d.coil.stepByStepEvapDetails;
            //Heater
            output.StepByStepHeaterDetails = d.coil.stepByStepHeaterDetails;

            // Test values for diagnostics only
            output.Test1 = d.coil.Test1;
            output.Test2 = d.coil.Test2;
            output.Test3 = d.coil.Test3;
            output.Test4 = d.coil.Test4;
            output.Test5 = d.coil.Test5;
            output.Test6 = d.coil.Test6;
            output.Test7 = d.coil.Test7;
            output.Test8 = d.coil.Test8;
            output.Test9 = d.coil.Test9;
            output.Test10 = d.coil.Test10;
            output.Test11 = d.coil.Test11;
            output.Test12 = d.coil.Test12;
            output.Test13 = d.coil.Test13;
            output.Test14 = d.coil.Test14;

            // Variable rows from step by step
            output.variableArray = d.coil.variableArray;
            output.variableMatrix = d.coil.variableMatrix;


        }

        #endregion

        #region Fan
        /// <summary>
        /// Copies the fan curve coefficients and per-fan limits from the input. The flow limits are
        /// divided by 3600 so they use the same units as air.i.vf during the search; the output
        /// multiplies by 3600 again.
        /// </summary>
        private void DetermineFanProperties(CoilInput input, defs.Fan fan)
        {
            fan.a = input.FanA;
            fan.b = input.FanB;
            fan.c = input.FanC;
            fan.d = input.FanD;
            fan.Vmin = input.FanVolumetricFlowMin / 3600;
            fan.Vmax = input.FanVolumetricFlowMax / 3600;
            fan.Count = input.FanCount;
            fan.LossRatio = input.FanLossRatio;
        }
        /// <summary>
        /// Finds the total air volumetric flow at which the fan curve pressure equals the coil's
        /// air pressure drop. It tests Vmin first, then Vmax, then bisects between the two. Each
        /// pass reruns the full coil calculation for the coil type, so air, fluid and coil end up
        /// holding the state of the last tested flow. Surface-reserve errors reported by the coil
        /// routine either throw at once or steer the bisection.
        /// </summary>
        private void Fan(defs.Air air, defs.Fluid fluid, defs.Coil coil, defs.Fan fan, bool UseStepByStep, PreviousDataHeaterCooler previousData)
        {
            // Fan limits are per fan, so they are multiplied by the count; for example 0.5 per fan
            // with 3 fans gives a search range starting at 1.5. Vmin2 and Vmax2 are the bisection
            // bounds, which start at the full range.
            double Vmin = fan.Vmin * fan.Count;
            double Vmax = fan.Vmax * fan.Count;
            double Vmin2 = Vmin;
            double Vmax2 = Vmax;

            // V takes Vmin, then Vmax, then midpoints; the exact equality tests below tell the two
            // boundary passes apart, because V is assigned those exact values.
            double V = Vmin;
            const int MaxIter = 100;
            double dP = -1;
            double dPCoil = -1;
            for (int i = 0; i < MaxIter; i++)
            {
                double VEnd = V;
                // The trial flow has to be in air before the coil routine runs, because those
                // routines read air.mf and air.i.v.
                air.i.vf = V;
                // find air mass flow from air volume flow
                air.mf = air.i.vf * air.i.rhoMixture / (1 + air.i.w);
                air.i.v = air.i.vf * (1 / coil.faceAreaTotal);
                // This reset matters because for a ModeLoad other than 0 or Partload no
                // step-by-step routine runs, and dPCoil then picks up this 0.
                air.dP = 0;
                if (coil.type == defs.CoilType.Cooler)
                {
                    if (UseStepByStep)
                    {
                        if (fluid.CalculationMode == defs.CalculationMode.In_OutTemperature)
                        {
                            // ModeLoad 0 passes null as the target outlet temperature; Partload
                            // passes the current air.o.T, which the routine uses as its target.
                            if (air.ModeLoad == 0) CoolerFluidInletAndOutletTemperatureSBS(ref air, ref fluid, ref coil, null);
                            else if (air.ModeLoad == InputModeLoad.Partload) CoolerFluidInletAndOutletTemperatureSBS(ref air, ref fluid, ref coil, air.o.T);
                        }
                        else
                        {
                            if (air.ModeLoad == 0) CoolerFluidFlowInletTempSBS(ref air, ref fluid, ref coil, null, ref previousData);
                            else if (air.ModeLoad == InputModeLoad.Partload) CoolerFluidFlowInletTempSBS(ref air, ref fluid, ref coil, air.o.T, ref previousData);
                        }
                    }
                    else
                    {
                        if (fluid.CalculationMode == defs.CalculationMode.In_OutTemperature)
                        {
                            CoolerFluidOutletTemperature(air, fluid, coil);
                        }
                        else
                        {
                            CoolerFluidFlow(air, fluid, coil);
                        }
                    }
                    dPCoil = air.dP;
                }
                else if (coil.type == defs.CoilType.Evaporator)
                {
                    if (UseStepByStep)
                    {
                        if (air.ModeLoad == 0) EvapWithoutFlowStepByStep(ref air, ref fluid, ref coil, null);
                        else if (air.ModeLoad == InputModeLoad.Partload) EvapWithoutFlowStepByStep(ref air, ref fluid, ref coil, air.o.T);
                    }
                    else
                        EvaporatorNoFluidFlow(air, fluid, coil, true);
                    dPCoil = air.dP;
                }
                else if (coil.type == defs.CoilType.Heater)
                {
                    if (UseStepByStep)
                    {
                        if (air.ModeLoad == 0) HeaterStepByStep(ref air, ref fluid, ref coil, null);
                        else if (air.ModeLoad == InputModeLoad.Partload) HeaterStepByStep(ref air, ref fluid, ref coil, air.o.T);
                        dPCoil = air.dP;
                    }
                    else
                    {
                        // Without step-by-step, a heater is treated as leaving air humidity and
                        // temperature unchanged here, and only the air-side pressure drop is
                        // computed for the fan balance.
                        air.o.w = air.i.w;
                        air.o.T = air.i.T;
                        dPCoil = AirdP(air, coil);
                    }
                }
                else if (coil.type == defs.CoilType.Condenser)
                {
                    if (UseStepByStep)
                    {
                        if (air.ModeLoad == 0) CondenserFluidOutletTemperatureStepByStep(ref air, ref fluid, ref coil, null);
                        else if (air.ModeLoad == InputModeLoad.Partload) CondenserFluidOutletTemperatureStepByStep(ref air, ref fluid, ref coil, air.o.T);
                    }
                    else
                        CondenserWithoutFlow(air, fluid, coil);
                    dPCoil = air.dP;
                }
                // Fan pressure at the same total flow; dPFan divides by the count, so each fan
                // works at V / Count.
                dP = dPFan(fan, V);

                // Below TooSmallSurface and the tube pressure-drop error throw at once. Any other
                // error type skips the break test and moves on to Vmax.
                if (V == Vmin) // lower boundary of volumetric flow 
                {
                    if (coil.SurfaceReserveErrorType != defs.SurfaceReserveError.None)
                    {
                        if (coil.SurfaceReserveErrorType == defs.SurfaceReserveError.TooSmallSurface)
                            throw new CalterexException(Language.Message.CoilSurfaceAreaTooSmall, 1000);
                        if (coil.SurfaceReserveErrorType == defs.SurfaceReserveError.PresddurDropTooBigInTube)
                            throw new CalterexException(Language.Message.FluidPressureDropTooMuch, 1000);
                    }
                    else
                    {
                        // Even at minimum flow the fan cannot overcome the coil drop, so the
                        // search stops with V at Vmin.
                        if (dP < dPCoil)
                        {
                            break;
                        }
                    }
                    V = Vmax;
                }
                else if (V == Vmax) // higher boundary of volumetric flow 
                {
                    // At Vmax only TooBigSurface throws here; other error types go on to the
                    // bisection.
                    if (coil.SurfaceReserveErrorType != defs.SurfaceReserveError.None)
                    {
                        if (coil.SurfaceReserveErrorType == defs.SurfaceReserveError.TooBigSurface)
                            throw new CalterexException(Language.Message.CoilSurfaceAreaTooLarge, 1000);
                    }
                    else
                    {
                        // The fan still delivers more pressure than the coil needs at maximum
                        // flow, so the result stays at Vmax.
                        if (dP > dPCoil)
                        {
                            break;
                        }
                    }
                    // The first midpoint uses the untouched bounds, so it is the centre of the
                    // full range.
                    V = (Vmin2 + Vmax2) / 2;
                }
                else
                {
                    // The match tolerance is an absolute difference of 1 in the pressure units
                    // that dPFan and the coil routines share.
                    if (Math.Abs(dP - dPCoil) < 1)
                    {

                        break;

                    }
                    // If the fan pressure is below the coil drop the flow is too high, so the
                    // upper bound comes down; otherwise the lower bound goes up.
                    if (coil.SurfaceReserveErrorType == defs.SurfaceReserveError.None)
                    {
                        if (dP < dPCoil) Vmax2 = V;
                        else Vmin2 = V;
                    }
                    else
                    {
                        // With a surface error the pressure comparison is ignored: TooBigSurface
                        // pushes the flow up and every other error type pulls it down.
                        if (coil.SurfaceReserveErrorType == defs.SurfaceReserveError.TooBigSurface)
                            Vmin2 = V;
                        else
                            Vmax2 = V;
                    }
                    V = (Vmax2 + Vmin2) / 2;

                    // The pass stops with an exception when the last iteration is reached or the
                    // new midpoint moves less than 1e-8 from the flow just tested. The error type,
                    // if any, picks the message; with no error type it reports FanOutOfRange with
                    // code 1013.
                    if (i >= MaxIter - 1 || Math.Abs(VEnd - V) < 0.00000001)
                    {
                        if (coil.SurfaceReserveErrorType == defs.SurfaceReserveError.TooBigSurface)
                            throw new CalterexException(Language.Message.CoilSurfaceAreaTooLarge, 1000);
                        if (coil.SurfaceReserveErrorType == defs.SurfaceReserveError.TooSmallSurface)
                            throw new CalterexException(Language.Message.CoilSurfaceAreaTooSmall, 1000);
                        if (coil.SurfaceReserveErrorType == defs.SurfaceReserveError.NotConverged)
                            throw new CalterexException(Language.Message.CalculationNotConverged, 1000);
                        if (coil.SurfaceReserveErrorType == defs.SurfaceReserveError.PresddurDropTooBigInTube)
                            throw new CalterexException(Language.Message.FluidPressureDropTooMuch, 1000);
                        throw new CalterexException(Language.Message.FanOutOfRange, 1013);
                    }
                }
            }
            // This correction is only for evaporators and condensers. Mass flow and face velocity
            // are recomputed from the corrected flow so the three stay consistent. The coil and
            // fan pressure drops are left as the loop found them.
            if (coil.type == defs.CoilType.Evaporator || coil.type == defs.CoilType.Condenser)
            {
                // convert to air volumetric flow before fan
                air.i.vf = air.i.vf / fan.LossRatio;

                // find air mass flow from air volume flow
                air.mf = air.i.vf * air.i.rhoMixture / (1 + air.i.w);
                air.i.v = air.i.vf * (1 / coil.faceAreaTotal);
            }

            // The fan object keeps the results of the last tested flow: mass flow, volume flow,
            // coil drop and fan pressure.
            fan.mf = air.mf;
            fan.vf = air.i.vf;
            fan.dPcoil = dPCoil;
            fan.dP = dP;
        }
        /// <summary>
        /// Cubic fan curve in the per-fan flow; for example Count 2 and total flow 1 give x = 0.5
        /// and a + 0.5b + 0.25c + 0.125d.
        /// </summary>
        private double dPFan(defs.Fan fan, double volumetricFlow)
        {
            return fan.a + fan.b * (volumetricFlow / fan.Count) + fan.c * Power((volumetricFlow / fan.Count), 2) + fan.d * Power((volumetricFlow / fan.Count), 3);
        }
        #endregion

        #region StepByStepHelpers

        /// <summary>
        /// Returns three multipliers that are all 1 for flat fins. The factors change for
        /// corrugated fins and for geometryID 61 or 42. The wave angle comes from wave height and
        /// crease count over the fin depth XL.
        /// </summary>
        private void CorrugationFactors(defs.Coil coil, out double areaCorrection, out double factorHeatTransfer, out double factorPressureDrop)
        {
            areaCorrection = 1;
            factorHeatTransfer = 1;
            factorPressureDrop = 1;

            if (coil.finPattern == defs.FinPattern.corrugated || coil.geometryID == 61 || coil.geometryID == 42)
            {
                // With a single crease tanBeta is 0, so the fin counts as flat. Wave height 0.001,
                // three creases and XL 0.02 give 0.1, about 5.7 degrees.
                double tanBeta = coil.finWaveHeight * (coil.finCreaseCount - 1) / coil.XL; //Actually tan beta, not arc-tan
                double beta = Math.Atan(tanBeta);
                double c = Math.Sin(beta);

                double Fst = 1 + 0.3 * c + 0.2 * c * c;
                double At = Power((double)(coil.finCreaseCount + 1), 0.05);
                double ht = Fst * At;

                double n = coil.finWaveHeight / (coil.finDistance - coil.finThickness);
                // The XL terms cancel, leaving 1 / cos(beta); a 30 degree angle gives about 1.155
                // times the flat area.
                areaCorrection = (coil.XL - coil.XL + coil.XL / Math.Cos(beta)) / coil.XL;
                factorHeatTransfer = Power(ht, n);
                // The pressure-drop factor is the heat-transfer factor raised once per crease, so
                // it grows faster than heat transfer as creases are added.
                factorPressureDrop = Power(factorHeatTransfer, coil.finCreaseCount);
            }
        }

        /// <summary>
        /// Works out, for each interval from point i-1 to point i, the sensible, latent and frost
        /// duties, the condensate and frost mass rates, and the total. The per-interval results are
        /// stored in place in interval.
        /// </summary>
        private void StepByStepCoolerAndEvapCapacity(defs.Air air, defs.Fluid fluid, PointInformation[] point, IntervalInformation[] interval, int NrOfIntervals)
        {
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                #region Frost freezing enthalpy h

                // Fluid temperature is floored just above 273.15 K before the property lookup, so
                // sub-zero fluid points still use the enthalpies at that floor.
                double TFluid = point[i - 1].trx + 273.15; //Kelvin
                if (TFluid < 273.17) TFluid = 273.17;

                RefpropInterpolation.Result r1 = RefpropObject.TemperaturePhase(0, TFluid, 1);
                RefpropInterpolation.Result r2 = RefpropObject.TemperaturePhase(0, TFluid, 2);
                double h2 = r2.H;
                double h1 = r1.H;

                // hfg is the difference between the enthalpies returned for phase arguments 2 and
                // 1 at that temperature. The condensate rate below divides by it.
                point[i - 1].hfg = h2 - h1;

                point[i - 1].enthalpyOfFreezing = 333100;

                #endregion


                #region b_1 & b_2: intervals[,2]*m_st & intervals[,7,2] = frosting calculation

                // Frost is counted when either end of the interval is below 0. If only the end
                // point is below 0, the duty is scaled linearly: start 2 and end -2 give weight -2
                // / (-4) = 0.5.
                if ((point[i - 1].trx < 0) || (point[i].trx < 0))
                {
                    double weight = 1;
                    if (point[i - 1].trx >= 0)
                        weight = point[i].trx / (point[i].trx - point[i - 1].trx);

                    // q
                    interval[i - 1].qFrost = weight * (air.mf * (point[i - 1].air.w - point[i].air.w) *
                        (point[i - 1].enthalpyOfFreezing - point[i - 1].fluid.T * 2060));

                    // m (per hour)
                    interval[i - 1].mFrost = 3600 * interval[i - 1].qFrost / point[i - 1].enthalpyOfFreezing;
                }
                else
                {
                    interval[i - 1].mFrost = 0;
                    interval[i - 1].qFrost = 0;
                }

                #endregion

                //sensible heat capacity
                double W1 = AirCalculations.H(point[i - 1].air.T_K, point[i].air.w);
                double W2 = AirCalculations.H(point[i].air.T_K, point[i].air.w);
                // Both enthalpies use the end-point humidity, so this difference holds only the
                // temperature change.
                double _w = W1 - W2;
                interval[i - 1].qsensible = air.mf * _w;

                //latent heat capacity
                double x1 = AirCalculations.H(point[i - 1].air.T_K, point[i - 1].air.w);
                double x2 = AirCalculations.H(point[i - 1].air.T_K, point[i].air.w);
                // Both enthalpies use the start temperature, so this holds only the humidity
                // change. Sensible plus latent equals the full drop from H(T0, w0) to H(T1, w1).
                double _x = x1 - x2;
                interval[i - 1].qlatent = air.mf * _x;

                // condensate
                interval[i - 1].mcondensation = 3600 * interval[i - 1].qlatent / point[i - 1].hfg;

                // Frost duty is added on top of the latent duty from the same humidity drop.
                interval[i - 1].qtotal = interval[i - 1].qsensible + interval[i - 1].qFrost + interval[i - 1].qlatent;

            }

        }
        /// <summary>
        /// Returns the finned air-side area over the whole coil and the air-to-fluid area ratio per
        /// fin pitch. Area correction comes from CorrugationFactors. For grooved tubes this also
        /// overwrites coil.tubeDiameterInternal and stores a hydraulic diameter on
        /// coil.tubeGrooved.
        /// </summary>
        private void StepByStepTotalExternalArea(defs.Coil coil, out double externalAreaTotal, out double areaRatio)
        {
            double areaCorrection, factorHeatTransfer, factorPressureDrop;
            CorrugationFactors(coil, out areaCorrection, out factorHeatTransfer, out factorPressureDrop);
            // Per tube and per fin pitch: two fin faces of XT by XL less the tube hole, times the
            // corrugation correction, plus the bare tube wall between neighbouring fins.
            double externalArea = areaCorrection * 2 * (coil.XT * coil.XL - (Power(coil.tubeDiameterExternal, 2)) * pi / 4) + pi * coil.tubeDiameterExternal * (coil.finDistance - coil.finThickness);
            // internalArea is computed before the grooved branch rewrites tubeDiameterInternal, so
            // it uses the diameter the coil held on entry.
            double internalArea = coil.tubeDiameterInternal * pi * coil.finDistance; //search for grooving
            if (coil.tubeGrooved != null)
            {
                if (coil.tubeGrooved.grooveCount != 0)
                {
                    //tubeDiameterInternal
                    coil.tubeDiameterInternal = coil.tubeDiameterExternal - 2 * coil.tubeThickness;
                    //tubeDiameterBase
                    double tubeDiameterBase = coil.tubeDiameterInternal - 2 * coil.tubeGrooved.grooveHeight;
                    //tubeSectionFreeBase
                    double tubeSectionFreeBase = 0;
                    // Equal diameters mean zero groove height, so the free base width is 0.
                    if (tubeDiameterBase == coil.tubeDiameterInternal)
                    {
                        tubeSectionFreeBase = 0;
                    }
                    else
                    {
                        tubeSectionFreeBase = ((coil.tubeDiameterInternal + tubeDiameterBase) * 1000) * ((pi / coil.tubeGrooved.grooveCount) / 4);
                    }
                    //ApexAngle
                    double ApexAngle = Math.Acos(coil.tubeGrooved.apexCos) * 180 / pi;
                    //fieldFreeBase
                    double fieldFreeBase = tubeSectionFreeBase - coil.tubeGrooved.grooveHeight * 1000 * Math.Tan(ApexAngle * pi / 360);
                    //fieldApex
                    double fieldApex = tubeSectionFreeBase + coil.tubeGrooved.grooveHeight * 1000 * Math.Tan(ApexAngle * pi / 360);
                    //fieldRing
                    double fieldRing = (Power(1000.0, 2) * Power(coil.tubeDiameterInternal + tubeDiameterBase, 2.0) * pi / 16);
                    //grooveLength
                    double grooveLength = (2 * coil.tubeGrooved.grooveHeight * 1000 / Math.Cos(ApexAngle * pi / 360) + tubeSectionFreeBase - coil.tubeGrooved.grooveHeight * 1000 * Math.Tan(ApexAngle * pi / 360)) * coil.tubeGrooved.grooveCount;
                    //supperficialArea (internal exchange surface)
                    double internalAreaTemp = 0;
                    // ApexAngle is in degrees and each use multiplies it by pi/360, giving the
                    // half angle in radians; apexCos 0.5 gives 60 degrees and tan 30 degrees ≈
                    // 0.577.
                    if (coil.tubeDiameterInternal == tubeDiameterBase)
                    {
                        internalAreaTemp = pi * coil.tubeDiameterInternal;
                    }
                    else
                    {
                        internalAreaTemp = grooveLength + coil.tubeGrooved.grooveCount * (tubeSectionFreeBase - coil.tubeGrooved.grooveHeight * 1000 * Math.Tan(ApexAngle * pi / 360));
                    }
                    if (coil.type == defs.CoilType.Condenser)
                    {
                        // Only condensers replace the smooth-bore internal area with the grooved
                        // perimeter; other coil types keep the value from above.
                        internalArea = internalAreaTemp * coil.finDistance / 1000;
                    }

                    // Four times the flow area over the wetted perimeter. fieldRing is the circle
                    // on the mean of the inner and base diameters, pi·((di+db)/2)²/4; the final
                    // /1000 undoes the x1000 scaling of lengths.
                    double tubeDiameterHydraulicEvap = 4 * fieldRing / internalAreaTemp / 1000;
                    coil.tubeGrooved.tubeDiameterHydraulicFluidSide = tubeDiameterHydraulicEvap;
                }
            }
            // Both areas are per tube and per fin pitch, so the ratio holds for the whole coil.
            areaRatio = externalArea / internalArea;
            // length / finDistance is the number of fin pitches along one tube.
            externalAreaTotal = externalArea * coil.tubeCount * coil.rowCount * (coil.length / coil.finDistance);
            // The reserve percentage is taken off the available area: a reserve of 10 divides by
            // 1.1, so 110 becomes 100. A reserve of 0 leaves it unchanged.
            if (coil.InputSurfaceReserve != 0)
                externalAreaTotal = externalAreaTotal / ((coil.InputSurfaceReserve / 100) + 1);
        }

        // Overall Heat Transfer efficiency
        private void StepByStepHXEfficiency(defs.Coil coil, out double etaSM, out double etaRH, out double etaKGE, out double etaBP)
        {
            // The SI-length values in the first two lines are replaced below by values from
            // lengths multiplied by 1000; only those reach etaBP.
            double AfinB = (coil.finDistance - coil.finThickness) * (coil.tubeDiameterExternal) * pi + 2 * coil.finThickness * coil.XT * coil.XL;
            double AB = coil.finDistance * coil.XL * coil.XT;
            double s = coil.finDistance * 1000;
            double t = coil.finThickness * 1000;
            double d = coil.tubeDiameterExternal * 1000;
            double a = coil.XT * 1000;
            double b = coil.XL * 1000;
            AfinB = (s - t) * (d) * pi + 2 * t * a * b;
            AB = s * b * a;
            // 1: back of flap efficiency etaBP
            etaBP = Power(1 - Math.Exp(-4 * coil.rowCount * (AfinB / AB)), 0.25);

            // 2: fin efficiency etaSM
            double psi = -(coil.finThickness * 1000) * coil.finK / coil.areaRatio;
            // psi uses coil.areaRatio, so the coil field has to be set before this call. The
            // efficiencies multiply: etaSM 0.9 and etaBP 0.95 with etaRH 0.98 give etaKGE ≈ 0.838.
            etaSM = Power(1 - Math.Exp(psi), 0.25);

            // 3: contact resistance efficiency etaRH
            etaRH = 0.98;

            // 4: surface heat transfer efficiency etaKGE
            etaKGE = etaSM * etaBP * etaRH;
        }

        // Fluid side heat transfer
        private void StepByStepFluidSideHeatTransfer(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Air air, defs.Fluid fluid, defs.Coil coil, TotalInformation totals)
        {
            // For each interval, this corrects the fluid temperature profile and gets fluid
            // properties at the interval's mean temperature. It then sets fluid.mf, the tube
            // Reynolds number and the Nusselt number, and stores hFluid and alfaFluid.
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                // The total duty over all intervals is rebuilt each pass; the profile and mass
                // flow below need the whole-coil sum.
                double SumOfQForAirEtas = 0;
                for (int j = 0; j < NrOfIntervals; j++)
                {
                    SumOfQForAirEtas += interval[j].qtotal;
                }

                point[0].TfluidCorrected = point[0].fluid.T;
                // Spreads the overall fluid temperature change over the intervals by each
                // interval's share of the duty. For example, inlet 7 and outlet 12 with a 20
                // percent share raise the corrected temperature by 1 over that interval.
                point[i].TfluidCorrected = point[i - 1].TfluidCorrected - ((point[0].fluid.T - point[NrOfIntervals].fluid.T) * interval[i - 1].qtotal / SumOfQForAirEtas);
                // Mixture properties are looked up at the Kelvin mean of the two point
                // temperatures.
                double TFluid = (point[i - 1].fluid.T_K + point[i].fluid.T_K) / 2;

                FluidMixtures mix = new FluidMixtures();
                FluidMixtures.MixtureDataPoint mixPoint = new FluidMixtures.MixtureDataPoint();

                mixPoint = mix.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, TFluid);
                double rho = mixPoint.rho;
                double nue = mixPoint.Viscosity;
                double Pr = mixPoint.Pr;
                double Cp = mixPoint.Cp;
                double lamda = mixPoint.K;

                //mass flow
                if ((coil.type == defs.CoilType.Heater) || (coil.type == defs.CoilType.Cooler))
                {
                    // Heaters and coolers with a given mass or volume flow keep fluid.mf.
                    // Otherwise it comes from duty over mean Cp times the temperature change: duty
                    // 20000, Cp 4000 at both ends and a 5 K change give 1.
                    if (fluid.CalculationMode == defs.CalculationMode.MassFlow || fluid.CalculationMode == defs.CalculationMode.VolumetricFlow)
                        fluid.mf = fluid.mf;
                    else
                        fluid.mf = 2 * SumOfQForAirEtas / ((point[NrOfIntervals].fluid.Cp + point[0].fluid.Cp) * (point[0].fluid.T - point[NrOfIntervals].fluid.T));
                }
                else
                    fluid.mf = 2 * SumOfQForAirEtas / ((point[NrOfIntervals].fluid.Cp + point[0].fluid.Cp) * (point[0].fluid.T - point[NrOfIntervals].fluid.T));

                double fluidVolumetricFlow = fluid.mf / rho;
                double fluidCrossSectionTube = pi * (coil.tubeDiameterInternal * coil.tubeDiameterInternal) / 4;
                // Velocity in one tube: total volume flow over circuit count times one tube's bore
                // area.
                double VF = fluidVolumetricFlow / (coil.circuitCount * fluidCrossSectionTube);
                double Re = VF * coil.tubeDiameterInternal * rho / nue;
                double Nu_l = 0;
                double Nu_t = 0;
                double Nu_k1 = 3.66;
                double Nu_k2 = 1.615 * Power(Re * Pr * coil.tubeDiameterInternal / coil.length, 1.0 / 3);
                double Nu_k3 = Power(2 / (1 + 22 * Pr), 1.0 / 6) * Power(Re * Pr * coil.tubeDiameterInternal / coil.length, 0.5);
                // Laminar Nusselt number, blending the fully developed value 3.66 with
                // developing-flow terms that grow with Re·Pr·d/L.
                Nu_l = Power(Power(Nu_k1, 3) + Power(0.7, 3) + Power(Nu_k2 - 0.7, 3) + Power(Nu_k3, 3), 1.0 / 3);
                double lambda = Power(1.8 * Math.Log10(Re) - 1.5, -2);
                // Turbulent Nusselt number with a friction factor from log10(Re). Below Re 1000
                // the (Re - 1000) term turns negative, so the laminar value always wins there.
                Nu_t = (1 + Power(coil.tubeDiameterInternal / coil.length, 2.0 / 3)) * (lambda / 8) * (Re - 1000) * Pr / (1 + 12.7 * Power(lambda / 8, 0.5) * (Power(Pr, 0.66666666666666663) - 1));
                // Taking the larger value switches between the laminar and turbulent forms without
                // an explicit Reynolds limit.
                point[i - 1].fluid.Nu = Math.Max(Nu_l, Nu_t);
                interval[i - 1].hFluid = point[i - 1].fluid.Nu * lamda / coil.tubeDiameterInternal;
                // alfaFluid holds areaRatio divided by the heat-transfer coefficient, the
                // fluid-side term scaled to the external area.
                interval[i - 1].alfaFluid = coil.areaRatio / interval[i - 1].hFluid;
            }
        }

        // Moisture content
        private void StepByStepMoistureContents(defs.Air air, PointInformation[] point, IntervalInformation[] interval, int NrOfIntervals)
        {
            // Sets the humidity at each end point from the one before it and flags condensation
            // and frost for each interval. Point 0 humidity must already be set.
            for (int j = 1; j < NrOfIntervals + 1; j++)
            {
                double Pws = AirCalculations.Pws(point[j].air.T_K);
                double wsMax = AirCalculations.w(Pws, air.Patmosphere);
                // Determination of the humidity of air 
                double dw_12 = point[j - 1].air.w - point[j - 1].trx_humidityS;
                // The share of the approach to the surface temperature drives the drop toward
                // surface saturation: w 0.010, surface 0.006, air 20 to 16 and trx 10 give ratio
                // 0.4 and 0.0084.
                double tempRatio = (point[j - 1].air.T - point[j].air.T) / (point[j - 1].air.T - point[j - 1].trx);
                double Delta_w = point[j - 1].air.w - dw_12 * tempRatio;
                double w3 = point[j - 1].air.w;

                double w5 = Math.Min(wsMax, Delta_w);
                // The result is capped at saturation for the end temperature and never rises above
                // the start humidity.
                point[j].air.w = Math.Min(w5, w3);
                bool condensation = point[j - 1].air.w > point[j].air.w;
                bool bTXAboveZero = point[j].trx > 0.001;

                interval[j - 1].condensation = condensation;
                // Frost needs condensation with an end-point trx at or below 0.001; above it, a
                // humidity drop counts only as condensation.
                interval[j - 1].frost = condensation && !bTXAboveZero;
            }
        }
        #endregion

        #endregion
    }
}
