/*
 * Prepares the working fluid for a coil calculation and estimates its flow losses and tube-side
 * heat transfer. DetermineFluidProperties runs first: it sorts the fluid ID into refrigerant,
 * mixture or neither, and fills either the refrigerant block or the inlet/outlet properties and
 * flows, plus molar mass and critical data. dPFluidNonRefrigerants then reads those inlet/outlet
 * values and the coil geometry to sum tube, bend and manifold pressure drops, calling
 * dPManifoldCircuitConnection for the header part. WaterResistance and
 * CalculateFluidReynoldsNumber use the same per-circuit mass flux to give a thermal resistance and
 * a Reynolds number.
 */
using System;
using System.Collections.Generic;
using static Calterex.LordeRio.Coil.defs;
using CoilDefinition = Calterex.LordeRio.Coil.defs.Coil;

namespace Calterex.LordeRio {
    public partial class Coil : Coil_Interface {
        /// <summary>
        /// Linear interpolation of a freeze temperature from a known percentage; e.g. Perc 20..30,
        /// Tfreeze -9..-15, Perc_Known 25 gives fraction 0.5 and -9 + 0.5·(-6) = -12. Equal
        /// Perc_min and Perc_max divide by zero, which in double arithmetic yields an infinity or
        /// NaN rather than an exception.
        /// </summary>
        private static double Interpolate(double Perc_min, double Perc_max, double Tfreeze_min, double Tfreeze_max, double Perc_Known) {
            double TfreezeKnown = 0.0, PercentageTotal = 0.0, TempeatureTotal = 0.0;
            PercentageTotal = (Perc_Known - Perc_min) / (Perc_max - Perc_min);
            TempeatureTotal = Tfreeze_max - Tfreeze_min;
            return TfreezeKnown = Tfreeze_min + PercentageTotal * TempeatureTotal;
        }
        private void DetermineFluidProperties(CoilInput p, Fluid fluid, CoilDefinition coil) {
            double h;
            fluid.ID = p.FldID;
            //check on refrigerant ID
            fluid.IsRefrigirant = fluid.ID >= 6 && fluid.ID <= 58 || fluid.ID == 60 || fluid.ID == 64 || fluid.ID == 65 || fluid.ID == 66;
            // Any ID that is not 0, 62, 63 or a refrigerant is treated as a mixture, and
            // dPFluidNonRefrigerants uses this flag to pick mean-temperature mixture properties.
            fluid.IsMixture = fluid.ID != 0 && fluid.ID != 62 && fluid.ID != 63 && !fluid.IsRefrigirant;
            // Steam coils take the refrigerant branch whatever their ID, so they get a
            // FluidRefrigerant and critical data; only evaporators and condensers then run a
            // Refprop routine.
            if (fluid.IsRefrigirant||coil.type==CoilType.SteamCoil) {
                if (fluid.r == null) {
                    fluid.r = new FluidRefrigerant();
                }
                // Throws CalterexException for any ID without a case in GetFluidName, before the
                // temperatures below are copied.
                fluid.r.RefigirantName = GetFluidName(fluid.ID);
                fluid.r.Tevaporation = p.FldTemperatureEvaporation;
                fluid.r.Tcondensation = p.FldTemperatureCondensation;
                fluid.r.Tsuperheating = p.FldTemperatureSuperHeating;
                fluid.r.Tsubcooling = p.FldTemperatureSubCooling;
                if (coil.type == CoilType.Evaporator)
                    EvaporatorRefprop(fluid);
                else
                    if (coil.type == CoilType.Condenser)
                    CondenserRefprop(fluid);
            }
            else {
                // The inlet and outlet state objects fluid.i and fluid.o are written into directly
                // here, so they must already exist on the Fluid.
                fluid.i.T = p.FldTemperatureInlet;
                fluid.mixtureRatio = p.FldMixtureRatio;
                // Values outside 0–4 match no branch and leave the fluid's existing
                // CalculationMode unchanged.
                if (p.ModeFluidFlow == 0) fluid.CalculationMode = CalculationMode.MassFlow; else if (p.ModeFluidFlow == 1) fluid.CalculationMode = CalculationMode.VolumetricFlow; else if (p.ModeFluidFlow == 2) fluid.CalculationMode = CalculationMode.In_OutTemperature; else if (p.ModeFluidFlow == 3) fluid.CalculationMode = CalculationMode.MassFlow_OutTemperature; else if (p.ModeFluidFlow == 4) fluid.CalculationMode = CalculationMode.VolumetricFlow_OutTemperature;
                FluidMixtures m = new FluidMixtures();
                FluidMixtures.MixtureDataPoint inP = new FluidMixtures.MixtureDataPoint();
                FluidMixtures.MixtureDataPoint outP = new FluidMixtures.MixtureDataPoint();
                // Outlet properties are looked up only for the three modes that take an outlet
                // temperature as input.
                if (fluid.CalculationMode == CalculationMode.In_OutTemperature || fluid.CalculationMode == CalculationMode.MassFlow_OutTemperature || fluid.CalculationMode == CalculationMode.VolumetricFlow_OutTemperature) {
                    fluid.o.T = p.FldTemperatureOutlet;
                    fluid.o.T_K = fluid.o.T_K;
                    // The property lookup is keyed on the T_K member, while the enthalpy below
                    // uses T itself.
                    outP = m.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, fluid.o.T_K);
                    // Enthalpy is taken as Cp times temperature, a simple sensible-heat value with
                    // no reference offset.
                    h = outP.Cp * fluid.o.T;
                    fluid.o.rho = outP.rho;
                    fluid.o.mu = outP.Viscosity;
                    fluid.o.Cp = outP.Cp;
                    fluid.o.k = outP.K;
                    fluid.o.Pr= outP.Pr;
                    fluid.o.H = h;
                }
                // Inlet properties are looked up only for modes that start from the inlet state;
                // the two *_OutTemperature flow modes skip them.
                if (fluid.CalculationMode == CalculationMode.In_OutTemperature || fluid.CalculationMode == CalculationMode.MassFlow || fluid.CalculationMode == CalculationMode.VolumetricFlow) {
                    inP = m.GetMixtureDataAllVariables(fluid.ID, fluid.mixtureRatio, fluid.i.T_K);
                    h = inP.Cp * fluid.i.T;
                    fluid.i.rho = inP.rho;
                    fluid.i.mu = inP.Viscosity;
                    fluid.i.Cp = inP.Cp;
                    fluid.i.k = inP.K;
                    fluid.i.Pr = inP.Pr;
                    fluid.i.H = h;
                }
                // Dividing by 3600 turns an hourly rate into a per-second one, e.g. 7200 becomes
                // 2; the other flow is derived through the density of whichever side was just
                // looked up. In_OutTemperature sets neither flow here.
                if (fluid.CalculationMode == CalculationMode.MassFlow) {
                    fluid.mf = p.FldMassFlow / 3600;
                    fluid.vf = fluid.mf / fluid.i.rho;
                } else if (fluid.CalculationMode == CalculationMode.VolumetricFlow) {
                    fluid.vf = p.FldVolumetricFlowInlet / 3600;
                    fluid.mf = fluid.vf * fluid.i.rho;
                } else if (fluid.CalculationMode == CalculationMode.MassFlow_OutTemperature) {
                    fluid.mf = p.FldMassFlow / 3600;
                    fluid.vf = fluid.mf / fluid.o.rho;
                } else if (fluid.CalculationMode == CalculationMode.VolumetricFlow_OutTemperature) {
                    fluid.vf = p.FldVolumetricFlowInlet / 3600;
                    fluid.mf = fluid.vf * fluid.o.rho;
                }         
            }
            //set the molar mass and critical point depending on the fluid
            RefpropInterpolation.MolarMassAndCriticalPoint fluidMolarMassAndCriticalPoint = null;
            // Whenever fluid.r exists, critical point data come from the refrigerant's entry;
            // otherwise water's entry supplies only the molar mass.
            if (fluid.r != null) {
                fluidMolarMassAndCriticalPoint = RefpropInterpolation.GetFluidInfo(fluid.r.RefigirantName);
                fluid.r.Tcritical= fluidMolarMassAndCriticalPoint.CriticalPointTemperature;
                fluid.r.Pcritical = fluidMolarMassAndCriticalPoint.CriticalPointPressure;
                fluid.r.rhoCritical = fluidMolarMassAndCriticalPoint.CriticalPointDensity;
            }
            else
                fluidMolarMassAndCriticalPoint = RefpropInterpolation.GetFluidInfo(RefpropInterpolation.Fluid.Water);
            fluid.MassMolar = fluidMolarMassAndCriticalPoint.MolarMass;
        }
        /// <summary>
        /// Returns the total fluid-side pressure drop: straight tube friction, U-bend losses and,
        /// when more circuits than manifold connections exist, manifold and header losses. Also
        /// writes velocities and the split of drops into coilOutput when it is given.
        /// </summary>
        private double dPFluidNonRefrigerants(double massFlow, Fluid fluid, CoilDefinition coil, CoilDefinition coilOutput) {
            double MixtureDensity;//density of the mixture
            double MixtureViscosity;//viscosity
            double MixtureCp, MixtureK, MixturePr;
            //Mixture properties
            if (fluid.IsMixture) {
                // Mixture properties are evaluated at the mean of inlet and outlet temperatures,
                // so fluid.o.T must be set before this call.
                FluidMixture(fluid.ID, (fluid.i.T + fluid.o.T)/2 , fluid.mixtureRatio, out MixtureDensity, out MixtureViscosity,out MixtureCp,out MixtureK,out MixturePr);
            } else {
                //non mixture properties
                MixtureViscosity = fluid.i.mu;
                MixtureDensity = fluid.i.rho;
            }


            // Mass flux per unit flow area: total mass flow over the combined internal
            // cross-section of all circuits, πd²/4 each; dividing it by density below gives the
            // actual velocity.
            double velocityInTube = massFlow / (coil.circuitCount * pi * Power(coil.tubeDiameterInternal, 2.0) / 4.0);
            double velocityInTubeVolumetric = velocityInTube / MixtureDensity;//velocity based on density and actual flow
            double VolumetricFluidVelocityManifolInlet = massFlow / (pi * (Power(coil.manifoldInletInnerDiameter, 2) / 4) * MixtureDensity);
            double VolumetricFluidVelocityManifolOutlet = massFlow / (pi * (Power(coil.manifoldOutletInnerDiameter, 2) / 4) * MixtureDensity);
            
            // Mass flux times diameter over dynamic viscosity equals ρvd/μ, so this is the tube
            // Reynolds number.
            double Re = velocityInTube * coil.tubeDiameterInternal / MixtureViscosity;
            double roughness = 0.000003;
            // A and B are the turbulent terms, with a fixed 3e-6 roughness relative to the inner
            // diameter; 8/Re is the laminar term, and raising to the 12th power and taking the
            // 1/12 root (0.0833…) blends the regimes smoothly.
            double A = Power(37530.0 / Re, 16.0);
            double B = Power(2.457 * ln(1.0 / (Power(7.0 / Re, 0.9) + 0.27 * (roughness / coil.tubeDiameterInternal))), 16.0);
            double FrictionFactor1 = 2.0 * Power(Power(8.0 / Re, 12.0) + 1.0 / Power(B + A, 1.5), 0.083333333333333329);
            // Friction loss 4·f·(L/d)·ρv²/2 scaled by passCount, so each pass counts as one full
            // coil length.
            double PressureDropTube = 4.0 * FrictionFactor1 * coil.passCount * (coil.length / coil.tubeDiameterInternal) * Power(velocityInTubeVolumetric, 2.0) * MixtureDensity / 2.0;
            // Tube pitch over twice the inner diameter, the bend radius to diameter ratio feeding
            // the polynomial loss coefficient x.
            double NDTubeRatio = coil.XT / (2.0 * coil.tubeDiameterInternal);
            double x = 1.944E-05 * Power(NDTubeRatio, 6.0) - 0.00071282 * Power(NDTubeRatio, 5.0) + 0.01048611 * Power(NDTubeRatio, 4.0) - 0.07954079 * Power(NDTubeRatio, 3.0) + 0.33395249 * Power(NDTubeRatio, 2.0) - 0.77037925 * NDTubeRatio + 1.006;
            //U-bend pressure drop, including the pass count factor
            double PressureDropBends = coil.passCount * (4.0 * FrictionFactor1 * 0.5 * MixtureDensity * Power(velocityInTubeVolumetric, 2.0) * (pi * NDTubeRatio * 2.0) + 0.5 * x * MixtureDensity * Power(velocityInTubeVolumetric, 2.0));
            double DeltaPressureHeattransferCoil = PressureDropBends + PressureDropTube;

            // Reynolds number 4ṁ/(πDμ) of each manifold connection pipe, where ṁ is the
            // per-circuit flux times circuit area times circuits per connection; the coefficients
            // 5.3·Re^-0.118 follow from it.
            double ReynoldsCircuitConnection = 4.0 * (velocityInTube * coil.circuitCount / coil.ManifoldConnectionPipeCount * (pi * Power(coil.tubeDiameterInternal, 2.0) / 4.0)) / (pi * coil.manifoldInletInnerDiameter * MixtureViscosity);
            double ReynoldsCircuitConnection2 = 4.0 * (velocityInTube * coil.circuitCount / coil.ManifoldConnectionPipeCount * (pi * Power(coil.tubeDiameterInternal, 2.0) / 4.0)) / (pi * coil.manifoldOutletInnerDiameter * MixtureViscosity);
            double aManifoldConnectionPipe = 5.3 * Power(ReynoldsCircuitConnection, -0.118);
            double aManifoldConnectionPipe2 = 5.3 * Power(ReynoldsCircuitConnection2, -0.118);
            // Built from fluid.vf, so this and the two velocities below are volumetric flow per
            // connection divided by pipe area, not mass-based.
            double massFlowPerConnection = fluid.vf / coil.ManifoldConnectionPipeCount;
            VolumetricFluidVelocityManifolInlet = 4.0 * massFlowPerConnection / (pi * coil.manifoldInletInnerDiameter * coil.manifoldInletInnerDiameter);
            VolumetricFluidVelocityManifolOutlet = 4.0 * massFlowPerConnection / (pi * coil.manifoldOutletInnerDiameter * coil.manifoldOutletInnerDiameter);
            double PressureDropCoilManifold = aManifoldConnectionPipe * MixtureDensity * Power(VolumetricFluidVelocityManifolInlet, 2.0) / 2.0 + aManifoldConnectionPipe2 * MixtureDensity * Power(VolumetricFluidVelocityManifolOutlet, 2.0) / 2.0;

            double ExtraPressureDrop1;
            double ExtraPressureDrop2;
            // The same mean density is passed as both inlet and outlet density.
            dPManifoldCircuitConnection(massFlow, MixtureDensity, MixtureDensity, out ExtraPressureDrop1, out ExtraPressureDrop2, fluid, coil);
            double ExtraPressureDrop = ExtraPressureDrop1 + ExtraPressureDrop2 + PressureDropCoilManifold;
            // When circuits per connection round to 1.0 or less (e.g. 4 circuits on 4
            // connections), each circuit has its own pipe and all manifold and header losses are
            // dropped.
            if (System.Math.Round(System.Convert.ToDouble(coil.circuitCount) / coil.ManifoldConnectionPipeCount, 2) <= 1.0)
                ExtraPressureDrop = 0.0;

            if (coilOutput != null) {
                coilOutput.tubePressureDrop = PressureDropBends + PressureDropTube;
                coilOutput.tubeFluidVelocityLiquid = velocityInTubeVolumetric;
                // -1 marks that no vapor velocity applies to a non-refrigerant fluid.
                coilOutput.tubeFluidVelocityVapor = -1;
                coilOutput.manifoldPressureDrop = ExtraPressureDrop;
                // Mass flow per connection over ρ·πD²/4, the mean speed in one inlet manifold
                // pipe.
                coilOutput.manifoldInletFluidSpeed = (massFlow / coil.ManifoldConnectionPipeCount) / (pi * 0.25 * MixtureDensity * Power(coil.manifoldInletInnerDiameter, 2.0));
                coilOutput.manifoldOutletFluidSpeed = (massFlow / coil.ManifoldConnectionPipeCount) / (pi * 0.25 * MixtureDensity * Power(coil.manifoldOutletInnerDiameter, 2.0));
            }

            return PressureDropBends + PressureDropTube + ExtraPressureDrop;

        }
        /// <summary>
        /// Walks one header's connections and sets the loss along circuit branches and along the
        /// outlet header main route. Example with 10 circuits on 4 connections: TempFLoat 2.5,
        /// three loop passes, two circuits in the partial path.
        /// </summary>
        private void dPManifoldCircuitConnection(double FluidMassFlow, double rhoInlet, double rhoOutlet, out double dPCircuits, out double dPMainRoute, Fluid fluid, CoilDefinition coil) {
            int circuits = System.Convert.ToInt32(coil.circuitCount);
            double MassFlowPerCircuit = (FluidMassFlow / coil.circuitCount);
            // Circuits per connection, rounded to two decimals; its ceiling is the loop count.
            double TempFLoat = System.Math.Round(System.Convert.ToDouble(circuits) / coil.ManifoldConnectionPipeCount, 2);
            double ConnectionsPerHeader = System.Math.Ceiling(TempFLoat);
            int ZaehlerNotFullPath = (circuits % coil.ManifoldConnectionPipeCount);
            double massFlowInletheader = FluidMassFlow / coil.ManifoldConnectionPipeCount;
            double massFlowOutletHeader = -1;
            if (ZaehlerNotFullPath != 0) {
                // With a remainder the outlet header starts with the remainder's share of circuit
                // flow per connection (10/4 case: F/10·2/4 = F/20); otherwise it starts with one
                // circuit's flow.
                massFlowOutletHeader = (MassFlowPerCircuit * ZaehlerNotFullPath) / coil.ManifoldConnectionPipeCount;
            } else {
                massFlowOutletHeader = MassFlowPerCircuit;
            }
            dPCircuits = 0.0;
            dPMainRoute = 0.0;
            for (int i = 0; i <= ConnectionsPerHeader - 1; i++) {
                // 1/(TempFLoat-1) is infinite at exactly one circuit per connection, so that case
                // is replaced by 1 before the polynomial is evaluated.
                double diffofconnectorcoil = 1 / (TempFLoat - 1);
                if (System.Math.Abs(TempFLoat - 1) < 0.00001) diffofconnectorcoil = 1;
                double factorXi = (1.0417 * Power(diffofconnectorcoil, 4) - 2.6157 * Power(diffofconnectorcoil, 3) + 3.1944 * Power(diffofconnectorcoil, 2.0) - 1.2688 * Power(diffofconnectorcoil, 1) + 0.9992);
                double Vi = 4.0 * massFlowInletheader / (pi * Power(coil.manifoldInletInnerDiameter, 2.0) * rhoInlet);
                double velocityInTube = FluidMassFlow / (coil.circuitCount * pi * Power(coil.tubeDiameterInternal, 2.0) / 4.0);
                // Branch velocity uses the fluid's inlet density, not the rhoInlet argument.
                double velocityVolumetric = velocityInTube / fluid.i.rho;
                double dPCircuit = factorXi * 0.5 * rhoInlet * Power(velocityVolumetric, 2.0);
                // On the last pass of a partial path only the remainder's share leaves the inlet
                // header; otherwise one full circuit's flow is taken off.
                if (i == ConnectionsPerHeader - 1 && ZaehlerNotFullPath != 0) {
                    massFlowInletheader = massFlowInletheader - (MassFlowPerCircuit * ZaehlerNotFullPath) / coil.ManifoldConnectionPipeCount;
                } else {
                    massFlowInletheader = massFlowInletheader - MassFlowPerCircuit;
                }
                // Outlet Header Calculation
                double massFlowRatio = (MassFlowPerCircuit / massFlowOutletHeader);
                // Every term is a power of 1, so this coefficient is the constant sum of the
                // polynomial's coefficients, about 0.8713.
                double PressureLossCoefficient = (0.3906 * Power(1, 4.0) - 0.3993 * Power(1, 3.0) - 1.4635 * Power(1, 2.0) + 3.3448 * Power(1, 1) - 1.0013);
                double PressureRecoveryCoefficient = (-0.2604 * Power(massFlowRatio, 4.0) + 0.4282 * Power(massFlowRatio, 3.0) - 0.2882 * Power(massFlowRatio, 2.0) + 0.6902 * Power(massFlowRatio, 1) + 0.0501);

                double VolumetricFluidVelocityManifolInlet = 4.0 * massFlowOutletHeader / (pi * Power(coil.manifoldOutletInnerDiameter, 2.0) * rhoOutlet);
                // Main-route loss accumulates over all passes, using the header velocity at the
                // current flow.
                dPMainRoute = dPMainRoute + 2.0 * PressureRecoveryCoefficient * 0.5 * rhoOutlet * Power(VolumetricFluidVelocityManifolInlet, 2.0);
                double dPOutlet = PressureLossCoefficient * 0.5 * rhoOutlet * Power(velocityVolumetric, 2.0);
                // Assigned rather than summed, so after the loop this holds the branch loss of the
                // final pass only.
                dPCircuits = dPCircuit + dPOutlet;
                massFlowOutletHeader = massFlowOutletHeader + MassFlowPerCircuit;
            }
        }
        /// <summary>
        /// Returns the tube-side thermal resistance 1/(h·π·d·L_total) from a Nusselt number that
        /// takes the largest of a turbulent, a developing laminar and a boundary-layer value.
        /// </summary>
        private double WaterResistance(double MassFlow, double Re, Fluid fluid, CoilDefinition coil, ref bool ForceLuminair) {
            double TubeWaterVelocity = MassFlow / fluid.i.rho / coil.circuitCount / (pi * Power(coil.tubeDiameterInternal, 2.0) / 4.0);
            double nusselt;
            double TubeLiquidCoefficient = fluid.i.Pr;
            // Smooth-tube friction factor (1.82·log10 Re − 1.64)^-2; Re must exceed 1 for the
            // logarithm to be positive and meaningful.
            double TubeFrictionFactor = Power(Math.Log10(Re) * 1.82 - 1.64, -2);
            // Below Re 1000 this numerator turns negative, so the Math.Max steps below fall back
            // to the laminar forms.
            double gnielinskiNumerator = (TubeFrictionFactor / 8.0) * (Re - 1000.0) * TubeLiquidCoefficient;
            double gnielinskiDenominator = 1.0 + 12.7 * (Power(TubeLiquidCoefficient, 0.6666666666666666) - 1.0) * Power(TubeFrictionFactor / 8.0, 0.5);
            // Cube-root blend of the fully developed laminar value 3.66 with an entry term growing
            // with Re·Pr·d/L.
            double laminarDevelopingNusselt = Power(Power(3.66, 3.0) + Power(1.61, 3.0) * Re * TubeLiquidCoefficient * (coil.tubeDiameterInternal / coil.length), 0.3333333333333333);
            double boundaryLayerNusselt = 0.664 * Power(TubeLiquidCoefficient, 0.3333333333333333) * Power(Re * (coil.tubeDiameterInternal / coil.length), 0.5);
            double gnielinskiOrDevelopingNusselt = Math.Max(gnielinskiNumerator / gnielinskiDenominator, laminarDevelopingNusselt);
            nusselt = Math.Max(gnielinskiOrDevelopingNusselt, boundaryLayerNusselt);

            double stantonNumber = nusselt / (Re * fluid.i.Pr);
            double colburnFactor = stantonNumber * Power(fluid.i.Pr, 0.6666666666666666);
            // h = Nu·k/d scaled by the coil's geometryBIYFactor, all with inlet properties.
            double heatTransferCoefficient = nusselt * fluid.i.k / coil.tubeDiameterInternal * coil.geometryBIYFactor;
            return 1.0 / (heatTransferCoefficient * pi * coil.tubeDiameterInternal * coil.tubeLengthTotal);
        }
        private double CalculateFluidReynoldsNumber(double massFlow, double viscosity, CoilDefinition coil) {
            // Same mass flux as in dPFluidNonRefrigerants times d over viscosity; viscosity must
            // be dynamic for this to equal ρvd/μ.
            return massFlow / (coil.circuitCount * pi * Power(coil.tubeDiameterInternal, 2.0) / 4.0) * coil.tubeDiameterInternal / viscosity;
        }
        /// <summary>
        /// Maps a numeric fluid ID to the property enum; ID 0 gives Water, and any ID without a
        /// case throws CalterexException with the ID as its sole message argument.
        /// </summary>
        private RefpropInterpolation.Fluid GetFluidName(int FluidID) {
            RefpropInterpolation.Fluid fluid = RefpropInterpolation.Fluid.Water;
            switch (FluidID) {
                case 0:
                    fluid=RefpropInterpolation.Fluid.Water;
                    break;
                case 6:
                    fluid=RefpropInterpolation.Fluid.CO2;
                    break;
                case 7:
                    fluid=RefpropInterpolation.Fluid.Ammonia;
                    break;
                case 8:
                    fluid=RefpropInterpolation.Fluid.Propane;
                    break;
                case 9:
                    fluid=RefpropInterpolation.Fluid.Propylene;
                    break;
                case 16:
                    fluid=RefpropInterpolation.Fluid.R124;
                    break;
                case 17:
                    fluid=RefpropInterpolation.Fluid.R125;
                    break;
                case 19:
                    fluid=RefpropInterpolation.Fluid.R134A;
                    break;
                case 20:
                    fluid=RefpropInterpolation.Fluid.R22;
                    break;
                case 21:
                    fluid=RefpropInterpolation.Fluid.R227EA;
                    break;
                case 22:
                    fluid=RefpropInterpolation.Fluid.R23;
                    break;
                case 23:
                    fluid=RefpropInterpolation.Fluid.R401A;
                    break;
                case 25:
                    fluid=RefpropInterpolation.Fluid.R402A;
                    break;
                case 28:
                    fluid=RefpropInterpolation.Fluid.R404A;
                    break;
                case 29:
                    fluid=RefpropInterpolation.Fluid.R407A;
                    break;
                case 30:
                    fluid=RefpropInterpolation.Fluid.R407C;
                    break;
                case 31:
                    fluid=RefpropInterpolation.Fluid.R408A;
                    break;
                case 32:
                    fluid=RefpropInterpolation.Fluid.R409A;
                    break;
                case 34:
                    fluid=RefpropInterpolation.Fluid.R410A;
                    break;
                case 41:
                    fluid=RefpropInterpolation.Fluid.R417A;
                    break;
                case 44:
                    fluid=RefpropInterpolation.Fluid.R422A;
                    break;
                case 47:
                    fluid=RefpropInterpolation.Fluid.R422D;
                    break;
                case 53:
                    fluid=RefpropInterpolation.Fluid.R502;
                    break;
                case 56:
                    fluid=RefpropInterpolation.Fluid.R507A;
                    break;
                case 58:
                    fluid=RefpropInterpolation.Fluid.R508B;
                    break;
                case 60:
                    fluid=RefpropInterpolation.Fluid.R245fa;
                    break;
                case 64:
                    fluid=RefpropInterpolation.Fluid.Butane;
                    break;
                case 65:
                    fluid=RefpropInterpolation.Fluid.R407F;
                    break;
                case 66:
                    fluid=RefpropInterpolation.Fluid.R32;
                    break;
            default:
                    {
                        Language.Message message = Language.Message.error1;
                        List<string> list = new List<string>();
                        list.Add(FluidID.ToString());
                        // The thrown exception carries error1, the offending ID as text and the
                        // number 31.
                        throw new CalterexException(message, list, 31);
                    }
            }
            return fluid;
        }
    }
}
