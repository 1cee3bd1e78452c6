/*
 * Works out, one interval at a time, how an evaporator coil behaves between the air and
 * refrigerant node states held in point and the per-interval results held in interval. It computes
 * the refrigerant-side film coefficient for smooth and grooved tubes, the mean temperature
 * difference and required area for each interval, and the coil totals. Two repeating routines run
 * the other per-interval methods in a fixed order, ending with EvapTotalValuesAndLMTD, and stop
 * when kgeTotal settles. Two further methods make a first guess of the unknown flows and
 * temperatures and move the air outlet guess from the surface reserve. The air-side pressure drop
 * is weighted by the interval areas that EvapTotalValuesAndLMTD writes.
 */
using static Calterex.LordeRio.Coil.defs;
using System;
namespace Calterex.LordeRio
{
    public partial class Coil : Coil_Interface
    {
        /// <summary>
        /// Fills interval[i-1].hFluid and alfaFluid for each of the NrOfIntervals intervals.
        /// Properties looked up with phase 1 at fluid.d.P serve as one phase and fluid.d as the
        /// other, as in the density difference rho - fluid.d.rho. Smooth tubes take the larger of a
        /// nucleate and a convective term. Grooved tubes combine the two by a cube root, and groove
        /// fin efficiency then lowers the result. Apart from storedTubeDiameterBase on the first
        /// pass, no input depends on i, so every later interval gets the same value.
        /// </summary>
        private void TwoPhaseFluidSideHeatTransfer(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Air air, defs.Fluid fluid, defs.Coil coil, TotalInformationEvaporator totals)
        {
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                // The six lookups repeat the same call with the same arguments and read one
                // property from each result, so the values are the same on every pass.
                double mu = this.RefpropObject.PressurePhase(fluid.ID, fluid.d.P, 1).mu;
                double rho = this.RefpropObject.PressurePhase(fluid.ID, fluid.d.P, 1).rho;
                double k = this.RefpropObject.PressurePhase(fluid.ID, fluid.d.P, 1).k;
                double surfaceTension = this.RefpropObject.PressurePhase(fluid.ID, fluid.d.P, 1).SurfaceTension;
                double cp = this.RefpropObject.PressurePhase(fluid.ID, fluid.d.P, 1).Cp;
                double h = this.RefpropObject.PressurePhase(fluid.ID, fluid.d.P, 1).H;
                // The liquid Prandtl number mu·cp/k is used only by the grooved-tube Nusselt
                // number.
                double liquidPrandtl = mu * cp / k;
                // A coil with no groove data gets a new GroovedTubes object, so the groove fields
                // below can be read even for smooth tubes.
                if (coil.tubeGrooved == null)
                {
                    coil.tubeGrooved = new defs.GroovedTubes();
                }
                double helix = coil.tubeGrooved.helix;
                // The apex angle is stored as a cosine. It is turned into degrees here, and each
                // use below halves it and converts it back to radians.
                double apexAngle = Math.Acos(coil.tubeGrooved.apexCos) * 180.0 / this.pi;
                // storedTubeDiameterBase is taken from the stored inner diameter before the next
                // line recomputes it from the outer diameter and wall thickness, while
                // tubeDiameterBase and everything after use the recomputed value. Moving these two
                // lines changes storedTubeDiameterBase.
                double storedTubeDiameterBase = coil.tubeDiameterInternal - 2.0 * coil.tubeGrooved.grooveHeight;
                coil.tubeDiameterInternal = coil.tubeDiameterExternal - 2.0 * coil.tubeThickness;
                double tubeDiameterBase = coil.tubeDiameterInternal - 2.0 * coil.tubeGrooved.grooveHeight;
                double tubeSectionFreeBase = 0.0;
                // With zero groove height the root diameter equals the inner diameter, so the half
                // groove pitch tubeSectionFreeBase is held at zero instead of being computed from
                // the groove count.
                if (tubeDiameterBase == coil.tubeDiameterInternal)
                {
                    tubeSectionFreeBase = 0.0;
                }
                else
                {
                    // The result is in mm: the mean of the inner and root diameters times
                    // pi/grooveCount, halved. For example, 9.0 mm and 8.6 mm with 60 grooves give
                    // 17.6·(π/60)/4 = 0.230 mm.
                    tubeSectionFreeBase = (coil.tubeDiameterInternal + tubeDiameterBase) * 1000.0 * (this.pi / coil.tubeGrooved.grooveCount) / 4.0;
                }
                // Half pitch minus groove height·tan(half apex) in mm. With a 0.2 mm groove and a
                // 40° apex, 0.230 − 0.073 = 0.158 mm. The next line adds the same term to give
                // 0.303 mm. These two widths set effectiveFinThickness further down.
                double fieldFreeBase = tubeSectionFreeBase - coil.tubeGrooved.grooveHeight * 1000.0 * Math.Tan(apexAngle * this.pi / 180.0 / 2.0);
                double fieldApex = tubeSectionFreeBase + coil.tubeGrooved.grooveHeight * 1000.0 * Math.Tan(apexAngle * this.pi / 180.0 / 2.0);
                // The flow area in mm² is π·D²/4, where D is the mean of the inner and root
                // diameters. This gives π·(Di+Db)²/16; for 17.6 mm it is π·309.76/16 = 60.8 mm².
                double fieldRing = this.Power(1000.0, 2) * this.Power(coil.tubeDiameterInternal + tubeDiameterBase, 2) * this.pi / 16.0;
                // The groove perimeter in mm comes from one groove's two flanks of height/cos(half
                // apex), plus the half pitch, minus height·tan(half apex). That sum is multiplied
                // by the groove count. The result also sets the grooved share of the perimeter
                // that fin efficiency derates.
                double grooveLength = ((2.0 * coil.tubeGrooved.grooveHeight * 1000.0 / Math.Cos(apexAngle * this.pi / 180.0 / 2.0) + tubeSectionFreeBase) - coil.tubeGrooved.grooveHeight * 1000.0 * Math.Tan(apexAngle * this.pi / 180.0 / 2.0)) * coil.tubeGrooved.grooveCount;
                double wettedPerimeter = 0.0;
                // This smooth branch is reached only when the groove height is zero, and in that
                // case hydraulicDiameter is replaced by the inner diameter below.
                if (coil.tubeDiameterInternal == tubeDiameterBase)
                {
                    wettedPerimeter = this.pi * coil.tubeDiameterInternal;
                }
                else
                {
                    wettedPerimeter = grooveLength + coil.tubeGrooved.grooveCount * (tubeSectionFreeBase - coil.tubeGrooved.grooveHeight * 1000.0 * Math.Tan(apexAngle * this.pi / 180.0 / 2.0));
                }
                // The hydraulic diameter 4A/P is worked out with A and P in mm and then divided by
                // 1000 to give metres.
                double hydraulicDiameter = 4.0 * fieldRing / wettedPerimeter / 1000.0;
                if (coil.tubeGrooved.grooveHeight == 0.0)
                {
                    hydraulicDiameter = coil.tubeDiameterInternal;
                }
                // Converts mm² to m² and multiplies by the circuit count, so massFlux is the mass
                // flux in kg/(m²·s) over all parallel circuits.
                double totalFlowArea = fieldRing * coil.circuitCount / this.Power(10.0, 6);
                // The total refrigerant mass flow is spread over all circuits. For example, 0.05
                // kg/s over 10 circuits of 60.8 mm² gives 0.05/6.08e-4 ≈ 82 kg/(m²·s).
                double massFlux = fluid.mf / totalFlowArea;
                double enthalpyDifference = fluid.o.H - fluid.i.H;
                // The capillary length is sqrt(2σ/(g·Δρ)). The bubble departure diameter is 0.511
                // times it, and the frequency 0.56·sqrt(9.81/d) uses a literal 9.81 instead of
                // GravityConstant. Both feed only the smooth-tube boiling term.
                double capillaryLength = 2.0 * surfaceTension / (this.GravityConstant * (rho - fluid.d.rho));
                capillaryLength = this.Power(capillaryLength, 0.5);
                double bubbleDepartureDiameter = 0.511 * capillaryLength;
                double bubbleFrequency = 0.56 * this.Power(9.81 / bubbleDepartureDiameter, 0.5);
                double internalAreaTotal = coil.externalAreaTotal / coil.areaRatio;
                double qflux = coil.Qflux;
                // The vapour quality is always read from the last point, the refrigerant inlet,
                // whatever the interval.
                double vaporQuality = point[NrOfIntervals].vaporQuality;
                // A zero heat flux is replaced by 1000, so the qflux^0.7 and qflux^0.67 nucleate
                // terms do not vanish on a pass with no flux yet.
                if (qflux == 0.0)
                {
                    qflux = 1000.0;
                }
                // Wall roughness is in metres and depends on the material ID: 1.5e-6 for ID 2,
                // 4e-5 for ID 1, 8e-5 for ID 6, and 0 for any other ID.
                double wallRoughness = 0.0;
                if (coil.tubeMaterialID == 2)
                {
                    wallRoughness = 0.002 * this.Power(10.0, -3);
                    wallRoughness = 1.5000000000000005E-06;
                }
                if (coil.tubeMaterialID == 1)
                {
                    wallRoughness = 0.04 * this.Power(10.0, -3);
                }
                if (coil.tubeMaterialID == 6)
                {
                    wallRoughness = 0.08 * this.Power(10.0, -3);
                }
                // This smooth-tube branch still adds a roughness term built from grooveHeight and
                // acos(helixCos)^4. If the total roughness is zero, roughness^0.133 makes the
                // boiling term zero and Max returns the convective term.
                if (!coil.tubeIsGrooved)
                {
                    double helixAngleRadians = Math.Acos(coil.tubeGrooved.helixCos);
                    wallRoughness += coil.tubeGrooved.grooveHeight * 1000.0 * this.Power(Math.Acos(coil.tubeGrooved.helixCos), 4);
                    double boilingNumerator = 2.059 * this.Power(k, 0.6) * this.Power(enthalpyDifference, 0.133) * this.Power(wallRoughness, 0.133) * this.Power(fluid.d.rho, 0.133);
                    double boilingDenominator = this.Power(this.GravityConstant, 0.2) * this.Power(fluid.r.Tevaporation_K, 0.4) * this.Power(surfaceTension, 0.3) * this.Power(bubbleFrequency, 0.266) * this.Power(bubbleDepartureDiameter, 0.399) * this.Power(rho, 0.233);
                    double boilingCoefficient = boilingNumerator / boilingDenominator;
                    // The nucleate term scales as (1−x)^0.1·G^0.1·q^0.7/Dh^0.5. At quality x = 1
                    // it is zero, as is the convective term below, so hFluid becomes 0.
                    double hBoilingSmooth = 0.9 * this.Power(1.0 - vaporQuality, 0.1) * boilingCoefficient * this.Power(massFlux, 0.1) * this.Power(qflux, 0.7) / this.Power(hydraulicDiameter, 0.5);
                    double convectiveNumerator = 0.0115 * k * this.Power(rho, 0.06);
                    double convectiveDenominator = this.Power(this.GravityConstant, 0.3) * this.Power(fluid.d.rho, 0.66) * this.Power(mu, 0.575) * this.Power(fluid.d.mu, 0.225);
                    double convectiveCoefficient = convectiveNumerator / convectiveDenominator;
                    // The convective term grows as G^1.4, so doubling the mass flux multiplies it
                    // by about 2.64, against 1.07 for the nucleate term.
                    double hConvectiveSmooth = 0.9 * this.Power(1.0 - vaporQuality, 0.1) * convectiveCoefficient * this.Power(massFlux, 1.4) / this.Power(hydraulicDiameter, 0.5);
                    interval[i - 1].hFluid = Math.Max(hConvectiveSmooth, hBoilingSmooth);
                }
                if (coil.tubeIsGrooved)
                {
                    // Dimensionless groups for the grooved tube, all based on the pre-recompute
                    // diameter storedTubeDiameterBase.
                    double bondNumber = this.GravityConstant * rho * coil.tubeGrooved.grooveHeight * this.pi * storedTubeDiameterBase / (8.0 * surfaceTension * coil.tubeGrooved.grooveCount);
                    // The Froude number G²/(ρv²·g·D) is taken with the same pre-recompute diameter
                    // as the Bond number.
                    double froudeNumber = this.Power(massFlux, 2) / (this.Power(fluid.d.rho, 2) * this.GravityConstant * storedTubeDiameterBase);
                    // The area enhancement is (1 + flank area gain)/cos(helix). It is raised to
                    // areaExponent in the convective term, so a 1.2 enhancement multiplies that
                    // term by 1.2^2.14 ≈ 1.48.
                    double areaEnhancement = (2.0 * coil.tubeGrooved.grooveHeight * coil.tubeGrooved.grooveCount * (1.0 - Math.Sin(apexAngle / 2.0 * this.pi / 180.0)) / (this.pi * storedTubeDiameterBase * Math.Cos(apexAngle / 2.0 * this.pi / 180.0)) + 1.0) / Math.Cos(helix * this.pi / 180.0);
                    double xttCoefficient = 1.36;
                    double xttExponent = 0.36;
                    double nucleateDiameterExponent = 0.38;
                    double areaExponent = 2.14;
                    double bondFroudeExponent = -0.15;
                    double convectiveDiameterExponent = 0.59;
                    double massFluxExponent = 0.36;
                    // The correction factors equal 1 at a 0.01 m diameter and at 100 kg/(m²·s). At
                    // G = 200, massFluxFactor is 0.5^0.36 ≈ 0.78.
                    double nucleateDiameterFactor = this.Power(0.01 / storedTubeDiameterBase, nucleateDiameterExponent);
                    double convectiveDiameterFactor = this.Power(0.01 / storedTubeDiameterBase, convectiveDiameterExponent);
                    double massFluxFactor = this.Power(100.0 / massFlux, massFluxExponent);
                    // A Dittus–Boelter form 0.023·Re^0.8·Pr^0.4 based on liquid properties,
                    // multiplied by the two-phase term (1 − x + 2.63·x·sqrt(ρl/ρv))^0.8.
                    double baseNusselt = 0.023 * this.Power(massFlux * storedTubeDiameterBase / mu, 0.8) * this.Power(liquidPrandtl, 0.4) * this.Power(1.0 - vaporQuality + 2.63 * vaporQuality * this.Power(rho / fluid.d.rho, 0.5), 0.8);
                    double hConvectiveGrooved = k / storedTubeDiameterBase * baseNusselt * this.Power(areaEnhancement, areaExponent) * this.Power(bondNumber * froudeNumber, bondFroudeExponent) * convectiveDiameterFactor * massFluxFactor;
                    // The Martinelli parameter needs 0 < x. At x = 1 it is 0, so nucleateFactor is
                    // 0 and only the convective term remains in the cube-root sum.
                    double martinelliParameter = this.Power((1.0 - vaporQuality) / vaporQuality, 0.9) * this.Power(fluid.d.rho / rho, 0.5) * this.Power(mu / fluid.d.mu, 0.1);
                    double nucleateFactor = xttCoefficient * this.Power(martinelliParameter, xttExponent);
                    double molarMass = fluid.MassMolar;
                    double reducedPressure = fluid.d.P / fluid.r.Pcritical;
                    // A Cooper-type pool boiling term: 55·pr^0.12·(−log10 pr)^−0.55·M^−0.5·q^0.67.
                    // The reduced pressure must lie strictly between 0 and 1 for the log and its
                    // power to be finite.
                    double hNucleateGrooved = 55.0 * this.Power(reducedPressure, 0.12) * this.Power(-Math.Log10(reducedPressure), -0.55) * this.Power(molarMass, -0.5) * this.Power(qflux, 0.67) * nucleateFactor * nucleateDiameterFactor;
                    // Cube-root superposition of the nucleate term hNucleateGrooved and the
                    // convective term hConvectiveGrooved: (a³ + b³)^(1/3).
                    interval[i - 1].hFluid = this.Power(this.Power(hNucleateGrooved, 3) + this.Power(hConvectiveGrooved, 3), 0.3333333333333333);
                }
                // Effective groove fin thickness in metres, weighted three quarters toward the
                // wider end fieldApex.
                double effectiveFinThickness = (fieldApex * 3.0 / 4.0 + fieldFreeBase / 4.0) / 1000.0;
                // The fin parameter equals sqrt(2·h·t/k), with t = effectiveFinThickness. For h =
                // 3000, t = 0.27 mm and k = 390, it is ≈ 0.064, which gives an efficiency of ≈
                // 0.9986.
                double finParameter = effectiveFinThickness * this.Power(2.0 * interval[i - 1].hFluid / (coil.tubeK * effectiveFinThickness), 0.5);
                double finEfficiency = 1.0;
                if (coil.tubeGrooved.grooveHeight != 0.0)
                {
                    // Fin efficiency tanh(mL) / mL. Only the grooved share grooveLength /
                    // wettedPerimeter of the perimeter is derated by it.
                    finEfficiency = Math.Tanh(finParameter) / finParameter;
                    interval[i - 1].hFluid = interval[i - 1].hFluid * (1.0 - (1.0 - finEfficiency) * grooveLength / wettedPerimeter);
                }
                else
                {
                    // In this branch finEfficiency stays 1, so the coefficient passes through
                    // unchanged.
                    interval[i - 1].hFluid = interval[i - 1].hFluid * (1.0 - (1.0 - finEfficiency) * grooveLength / wettedPerimeter);
                }
                // areaRatio is the outer area over the inner area, since the inner area is
                // external/areaRatio. So alfaFluid is the refrigerant film resistance per unit of
                // outer area.
                interval[i - 1].alfaFluid = coil.areaRatio / interval[i - 1].hFluid;
            }
        }
        private void EvapTotalValuesAndLMTD(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Air air, defs.Fluid fluid, defs.Coil coil, TotalInformation total)
        {
            // All totals are cleared here before the interval sums.
            total.requiredSurface = 0.0;
            // The interval sums below are added onto these zeroed fields, so a repeated call gives
            // the same totals.
            total.kgeTotal = 0.0;
            total.UArea = 0.0;
            total.q = 0.0;
            total.qFrost = 0.0;
            total.mFrost = 0.0;
            total.qlatent = 0.0;
            total.qsensible = 0.0;
            total.condensingFlow = 0.0;
            total.hAir = 0.0;
            total.hFluid = 0.0;
            for (int i = 0; i < NrOfIntervals; i++)
            {
                total.q += interval[i].qtotal;
                total.qlatent += interval[i].qlatent;
                total.qsensible += interval[i].qsensible;
                total.qFrost += interval[i].qFrost;
                total.mFrost += interval[i].mFrost;
                total.condensingFlow += interval[i].mcondensation;
                total.hAir += interval[i].hAir;
                total.hFluid += interval[i].hFluid;
            }
            // Only the first node receives TfluidCorrected here; the other nodes are not touched.
            point[0].TfluidCorrected = point[0].fluid.T;
            for (int i = 1; i < NrOfIntervals + 1; i++)
            {
                // These are the air-minus-fluid differences at both ends of the interval. Equal
                // ends skip the log mean, which would be 0/0. For 10 and 5, the log mean is 5/ln 2
                // = 7.21.
                double startDifference = point[i - 1].air.T - point[i - 1].fluid.T;
                double endDifference = point[i].air.T - point[i].fluid.T;
                double meanDifference = 0.0;
                if (startDifference == endDifference)
                {
                    meanDifference = startDifference;
                }
                else
                {
                    meanDifference = (startDifference - endDifference) / Math.Log(startDifference / endDifference);
                }
                // airChangeRatio is the air temperature change and fluidRiseRatio the fluid
                // temperature rise, each scaled by the air inlet minus fluid outlet difference.
                double airChangeRatio = (point[i - 1].air.T - point[i].air.T) / (point[i - 1].air.T - point[i].fluid.T);
                double fluidRiseRatio = (point[i].fluid.T - point[i - 1].fluid.T) / (point[i - 1].air.T - point[i].fluid.T);
                double logArgument = 0.0;
                // When the air temperature does not change, airChangeRatio is zero. logArgument
                // and the correction are then both set to 1 instead of being divided by it.
                if (point[i - 1].air.T == point[i].air.T)
                {
                    logArgument = 1.0;
                }
                else
                {
                    // Clamped at 1e-300 so that Log(1 / logArgument) below stays finite when
                    // the correction drives the argument to zero or below.
                    logArgument = Math.Max(1.0 - fluidRiseRatio / airChangeRatio * Math.Log(1.0 / (1.0 - airChangeRatio)), Math.Pow(10.0, -300));
                }
                double correctionFactor = 0.0;
                if (point[i - 1].air.T == point[i].air.T)
                {
                    correctionFactor = 1.0;
                }
                else
                {
                    correctionFactor = fluidRiseRatio / Math.Log(1.0 / logArgument);
                }
                // The correction applies only when the fluid temperature changes across the
                // interval. For air 20→15 and fluid 0→2, the ratios are 5/18 and 2/18, logArgument
                // is 0.870, the factor is 0.797, and the result is 14.3 K against a log mean of
                // 16.25 K.
                if (point[i - 1].fluid.T != point[i].fluid.T)
                {
                    meanDifference = correctionFactor * (point[i - 1].air.T - point[i].fluid.T);
                }
                // total.dtm is overwritten on each pass and ends holding the last interval's
                // value.
                total.dtm = meanDifference;
                interval[i - 1].dtmx = meanDifference;
                // The required area is q/(U·ΔT). A zero U or a zero mean difference divides by
                // zero.
                interval[i - 1].area = interval[i - 1].qtotal / (interval[i - 1].U * interval[i - 1].dtmx);
            }
            for (int i = 0; i < NrOfIntervals; i++)
            {
                total.UArea += interval[i].area * interval[i].U;
                total.requiredSurface += interval[i].area;
                total.kgeTotal += interval[i].kge;
            }
            // The total U is ΣU·A/ΣA, weighted by area. Because A = q/(U·ΔT), each U·A term is
            // simply q/ΔT.
            total.U = total.UArea / total.requiredSurface;
            total.hAir /= (double)NrOfIntervals;
            total.hFluid /= (double)NrOfIntervals;
            // kgeTotal becomes the sum of the interval kge values divided by the total required
            // area. The iteration methods compare this value between passes.
            total.kgeTotal /= total.requiredSurface;
        }
        /// <summary>
        /// Runs up to 10 passes in part-load mode and 2 otherwise. Each pass resets the inlet air
        /// node from air.i and the fluid end states, runs the superheated-section methods in order,
        /// and ends with EvapTotalValuesAndLMTD into total.SH. It stops early once kgeTotal changes
        /// by less than the tolerance between passes.
        /// </summary>
        private void SuperHeatingIteration(int IterationCounter, EstimationInformation previousEstimationData, int NrOfIntervals, defs.Coil coil, PointInformation[] point, IntervalInformation[] interval, defs.Air air, defs.Fluid fluid, TotalInformationEvaporator total, bool partLoadCalculation)
        {
            int maxPasses = partLoadCalculation ? 10 : 2;
            for (int i = 0; i < maxPasses; i++)
            {
                RefpropInterpolation.Result airProperties = this.RefpropObject.TemperaturePressure(1, point[0].air.T_K, air.Patmosphere);
                point[0].air.T = air.i.T;
                double vapourSaturationPressure = AirCalculations.Pws(point[0].air.T_K);
                point[0].air.phi = air.i.phi;
                point[0].air.w = air.i.w;
                point[0].air.rho = air.i.rhoMixture;
                point[0].air.k = air.i.k;
                point[0].air.mu = air.i.mu;
                point[0].air.Cp = air.i.Cp;
                // The vapour heat capacity is a fixed 1.86, not a looked-up value.
                point[0].air.CpVapor = 1.86;
                // The inlet air Prandtl number is worked out from the air.i values just copied,
                // not taken from a lookup.
                point[0].air.Pr = point[0].air.mu * point[0].air.Cp / point[0].air.k;
                point[0].air.H = air.i.H;
                point[0].air.vf = air.i.vf;
                // The fluid properties at the first node are looked up at that node's temperature
                // and at the fluid.d pressure.
                RefpropInterpolation.Result fluidInletProperties = this.RefpropObject.TemperaturePressure(fluid.ID, point[0].fluid.T_K, fluid.d.P);
                point[0].fluid.rho = fluidInletProperties.rho;
                point[0].fluid.Pr = fluidInletProperties.Pr;
                point[0].fluid.mu = fluidInletProperties.mu;
                point[0].fluid.k = fluidInletProperties.k;
                point[0].fluid.Cp = fluidInletProperties.Cp;
                point[0].fluid.H = fluidInletProperties.H;
                // The node at the far end takes the fluid.d properties as they are, with no
                // lookup.
                point[NrOfIntervals].fluid.rho = fluid.d.rho;
                point[NrOfIntervals].fluid.mu = fluid.d.mu;
                point[NrOfIntervals].fluid.k = fluid.d.k;
                point[NrOfIntervals].fluid.H = fluid.d.H;
                point[NrOfIntervals].fluid.Cp = fluid.d.Cp;
                point[NrOfIntervals].fluid.Pr = fluid.d.Pr;
                // Saving kgeTotal before the pass makes the check at the end measure one pass's
                // change. On the first pass it compares with whatever the previous run left
                // behind.
                previousEstimationData.kge = total.SH.kgeTotal;
                this.StepByStepEvapTemperature(air, point, interval, NrOfIntervals);
                this.StepByStepMoistureContents(air, point, interval, NrOfIntervals);
                this.SuperHeatingPointAirAndFluidProperties(air, fluid, point, interval, NrOfIntervals, coil);
                this.StepByStepCoolerAndEvapCapacity(air, fluid, point, interval, NrOfIntervals);
                this.StepByStepAirSideHeatTransfer(NrOfIntervals, point, interval, air, coil);
                this.SuperHeatingFluidSideHeatTransfer(NrOfIntervals, point, interval, air, fluid, coil, total);
                this.StepByStepOverallHeatTransferCoefficient(NrOfIntervals, point, interval, coil);
                this.StepByStepCoolingGradientCalculation(NrOfIntervals, point, interval, coil);
                this.EvapTotalValuesAndLMTD(NrOfIntervals, point, interval, air, fluid, coil, total.SH);
                IterationCounter++;
                // The tolerance is tighter in part-load mode: 1e-5 against 1e-3.
                double tolerance = partLoadCalculation ? 1E-05 : 0.001;
                if (Math.Abs(previousEstimationData.kge - total.SH.kgeTotal) < tolerance)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Follows the same loop and stop rule as SuperHeatingIteration but writes total.TP. It
        /// uses the two-phase property methods and TwoPhaseFluidSideHeatTransfer, and it does not
        /// reload the inlet node from air.i.
        /// </summary>
        private void TwoPhaseIteration(int iterationCount, int IterationCounter, EstimationInformation previousEstimationData, int NrOfIntervals, defs.Coil coil, PointInformation[] point, IntervalInformation[] interval, defs.Air air, defs.Fluid fluid, TotalInformationEvaporator total, bool partLoadCalculation)
        {
            int maxPasses = partLoadCalculation ? 10 : 2;
            for (int i = 0; i < maxPasses; i++)
            {
                previousEstimationData.kge = total.TP.kgeTotal;
                // Only point[0] is set to quality 1. TwoPhaseFluidSideHeatTransfer reads its
                // quality from point[NrOfIntervals].
                point[0].vaporQuality = 1.0;
                this.StepByStepEvapTemperature(air, point, interval, NrOfIntervals);
                this.StepByStepMoistureContents(air, point, interval, NrOfIntervals);
                this.TwoPhaseAirProperties(air, fluid, point, interval, NrOfIntervals, coil);
                this.StepByStepCoolerAndEvapCapacity(air, fluid, point, interval, NrOfIntervals);
                this.TwoPhaseFluidProperties(air, fluid, point, interval, NrOfIntervals, coil);
                this.StepByStepAirSideHeatTransfer(NrOfIntervals, point, interval, air, coil);
                this.TwoPhaseFluidSideHeatTransfer(NrOfIntervals, point, interval, air, fluid, coil, total);
                this.StepByStepOverallHeatTransferCoefficient(NrOfIntervals, point, interval, coil);
                this.StepByStepCoolingGradientCalculation(NrOfIntervals, point, interval, coil);
                this.EvapTotalValuesAndLMTD(NrOfIntervals, point, interval, air, fluid, coil, total.TP);
                double tolerance = partLoadCalculation ? 1E-05 : 0.001;
                if (Math.Abs(previousEstimationData.kge - total.TP.kgeTotal) < tolerance)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// The starting guess assumes half of the largest air-side sensible duty, mf·cp·(Tair,in −
        /// Tfluid,in). With 2 kg/s, cp 1.006, 20 °C air and −5 °C fluid, the duty is 25.15 and the
        /// air outlet is 7.5 °C, which is always midway between the two inlets. A superheat share
        /// of 0.1 then gives 18.75 °C for the superheat outlet.
        /// </summary>
        private void StepByStepPredictUnknownConditions(defs.Air air, defs.Fluid fluid, defs.Coil coil, out double airOutletTemperature, out double airShOutletTemperature, out double fluidOutletTemperature, out double fluidMassFlow)
        {
            double estimatedCapacity = 0.5 * air.mf * air.i.Cp * (air.i.T - fluid.i.T);
            // A zero enthalpy rise between fluid.i and fluid.o divides by zero, both here and in
            // superheatShare.
            fluidMassFlow = estimatedCapacity / (fluid.o.H - fluid.i.H);
            airOutletTemperature = -estimatedCapacity / (air.mf * air.i.Cp) + air.i.T;
            double superheatEnthalpyRise = fluid.o.H - fluid.d.H;
            double totalEnthalpyRise = fluid.o.H - fluid.i.H;
            double superheatShare = superheatEnthalpyRise / totalEnthalpyRise;
            airShOutletTemperature = air.i.T - (air.i.T - airOutletTemperature) * superheatShare;
            // The fluid outlet temperature is set to −1 here, not estimated.
            fluidOutletTemperature = -1.0;
        }
        /// <summary>
        /// Moves the air outlet guess point[NrOfIntervals].air.T toward the value where the surface
        /// reserve is zero. It keeps a bracket in previous.Tmin/Tmax and uses secant steps when it
        /// can. It falls back to one-third steps, bisection or fixed offsets, and pins the guess
        /// near the theoretical limits when the reserve keeps its sign there.
        /// </summary>
        private void EvapEstimateAirOutletTemperature(int iterationCount, int NrOfIntervals, double surfaceReserve, PointInformation[] point, defs.Air air, defs.Fluid fluid, defs.Coil coil, TotalInformationEvaporator totals, EstimationInformation previous, TemperatureControl control, double TemperatureLoss)
        {
            bool outletAtOrBelowFluid = false;
            // Air leaving at or below the fluid temperature cannot happen. The guess becomes the
            // new lower bound, moves up toward Tmax, and the fluid outlet temperature is reset to
            // the evaporating temperature. The remaining steps, including saving the reserve, are
            // skipped.
            if (point[NrOfIntervals].air.T <= point[NrOfIntervals].fluid.T)
            {
                outletAtOrBelowFluid = true;
                previous.Tmin = point[NrOfIntervals].air.T;
                if (point[NrOfIntervals].fluid.T < previous.Tmax)
                {
                    point[NrOfIntervals].air.T = (point[NrOfIntervals].fluid.T + previous.Tmax) / 2.0;
                }
                else
                {
                    point[NrOfIntervals].air.T = (previous.Tmin + previous.Tmax) / 2.0;
                }
                point[NrOfIntervals].fluid.T = fluid.r.Tevaporation;
            }
            if (!outletAtOrBelowFluid)
            {
                // A reserve above 0.05 makes the current guess the upper bound, so later guesses
                // move colder. A reserve below −0.05 makes it the lower bound. Either applies only
                // while the guess lies inside the bracket.
                if (surfaceReserve > 0.05 && point[NrOfIntervals].air.T < previous.Tmax && point[NrOfIntervals].air.T > previous.Tmin)
                {
                    previous.Tmax = point[NrOfIntervals].air.T;
                }
                else
                {
                    if (surfaceReserve < -0.05 && point[NrOfIntervals].air.T > previous.Tmin && point[NrOfIntervals].air.T < previous.Tmax)
                    {
                        previous.Tmin = point[NrOfIntervals].air.T;
                    }
                }
                bool pinnedNearTheoreticalLimit = false;
                if (control.CheckForTheoMaxMin)
                {
                    // "Near" means within 5% of the theoretical span of either limit. For a span
                    // of 10 K, that is a 0.5 K band.
                    double theoreticalSpan = control.MaxT_Theoretical - control.MinT_Theoretical;
                    control.AirOutTempNearTheoMax = (point[NrOfIntervals].air.T > control.MaxT_Theoretical - theoreticalSpan * 0.05);
                    control.AirOutTempNearTheoMin = (point[NrOfIntervals].air.T < control.MinT_Theoretical + theoreticalSpan * 0.05);
                    control.PositiveSR = (previous.surfaceReserve > 0.0 && surfaceReserve > 0.0);
                    control.NegativeSR = (previous.surfaceReserve < 0.0 && surfaceReserve < 0.0);
                    // With a positive reserve on two consecutive passes near the minimum, the
                    // guess jumps just above the theoretical minimum. pinnedNearTheoreticalLimit
                    // then skips all later adjustments.
                    if (control.AirOutTempNearTheoMin && control.PositiveSR && control.CheckForTheoMaxMin)
                    {
                        previous.T = point[NrOfIntervals].air.T;
                        // The pinned guess sits 0.01 K above the theoretical minimum when that
                        // minimum exceeds the fluid inlet temperature, and 0.1 K above it
                        // otherwise.
                        if (control.MinT_Theoretical > fluid.i.T)
                        {
                            point[NrOfIntervals].air.T = control.MinT_Theoretical + 0.01;
                        }
                        else
                        {
                            point[NrOfIntervals].air.T = control.MinT_Theoretical + 0.1;
                        }
                        pinnedNearTheoreticalLimit = true;
                    }
                    else
                    {
                        if (control.AirOutTempNearTheoMax && control.NegativeSR && control.CheckForTheoMaxMin)
                        {
                            previous.T = point[NrOfIntervals].air.T;
                            point[NrOfIntervals].air.T = control.MaxT_Theoretical - 0.1;
                            pinnedNearTheoreticalLimit = true;
                        }
                    }
                }
                if (previous.T != point[NrOfIntervals].air.T && !pinnedNearTheoreticalLimit)
                {
                    // This applies when the reserve is within ±0.1 and a drop in the guess came
                    // with a rise in reserve, or a rise with a drop. The guess then moves one
                    // third of the way toward Tmax: with Tmax 12 and guess 9, it becomes 10. The
                    // old guess tightens the bound that matches the reserve's sign.
                    if ((surfaceReserve <= 0.1 && surfaceReserve >= -0.1) && ((previous.T > point[NrOfIntervals].air.T && previous.surfaceReserve < surfaceReserve) || (previous.T < point[NrOfIntervals].air.T && previous.surfaceReserve > surfaceReserve)))
                    {
                        double currentGuess = point[NrOfIntervals].air.T;
                        point[NrOfIntervals].air.T = 0.3333333333333333 * previous.Tmax + 0.6666666666666666 * point[NrOfIntervals].air.T;
                        previous.T = currentGuess;
                        if (surfaceReserve < 0.0 && currentGuess > previous.Tmin)
                        {
                            previous.Tmin = currentGuess;
                        }
                        else
                        {
                            if (surfaceReserve > 0.0 && currentGuess < previous.Tmax)
                            {
                                previous.Tmax = currentGuess;
                            }
                        }
                    }
                    else
                    {
                        double surfaceReserveChange = previous.surfaceReserve - surfaceReserve;
                        double currentGuess = point[NrOfIntervals].air.T;
                        double temperatureChange = previous.T - currentGuess;
                        // This is the secant root through (previous.T, previous reserve) and (the
                        // current guess, reserve). For 10 °C at 0.2 and 8 °C at −0.1, the new
                        // guess is 10 − 0.2·2/0.3 = 8.67 °C. Equal reserves divide by zero.
                        point[NrOfIntervals].air.T = previous.T - previous.surfaceReserve * temperatureChange / surfaceReserveChange;
                        previous.T = currentGuess;
                    }
                }
                else
                {
                    // An unchanged guess gives no secant slope, so it is moved up 0.5 K to create
                    // a second point.
                    if (!pinnedNearTheoreticalLimit)
                    {
                        previous.T = point[NrOfIntervals].air.T;
                        point[NrOfIntervals].air.T += 0.5;
                    }
                }
                // A guess that left the bracket is replaced by the bracket midpoint.
                if ((point[NrOfIntervals].air.T > previous.Tmax || point[NrOfIntervals].air.T < previous.Tmin) && !pinnedNearTheoreticalLimit)
                {
                    point[NrOfIntervals].air.T = (previous.Tmin + previous.Tmax) / 2.0;
                }
                if (point[NrOfIntervals].air.T < point[NrOfIntervals].fluid.T && !pinnedNearTheoreticalLimit)
                {
                    point[NrOfIntervals].air.T = (point[NrOfIntervals].fluid.T + previous.Tmax) / 2.0;
                }
                // This is the last clamp: a guess below the fluid outlet or above the air inlet
                // becomes their midpoint.
                if ((point[NrOfIntervals].air.T < point[NrOfIntervals].fluid.T || point[NrOfIntervals].air.T > point[0].air.T) && !pinnedNearTheoreticalLimit)
                {
                    point[NrOfIntervals].air.T = (point[0].air.T + point[NrOfIntervals].fluid.T) / 2.0;
                }
                // The reserve is stored for the next call's secant step. It is not stored when the
                // first branch fired.
                previous.surfaceReserve = surfaceReserve;
            }
            outletAtOrBelowFluid = false;
        }

        /// <summary>
        /// Works out the tube-bank and fin-channel air pressure drops for each interval, scales up
        /// wet intervals, and area-weights the results into totals. It returns the dry or wet mean
        /// per unit area. The area sums are added onto totals without being cleared, so values from
        /// earlier calls feed into the result.
        /// </summary>
        private double StepByStepEvapAirSidePressureDrop(int NrOfIntervals, PointInformation[] point, IntervalInformation[] interval, defs.Air air, defs.Coil coil, TotalInformationEvaporator totals, bool DryConditions)
        {
            double areaCorrection;
            double factorHeatTransfer;
            double factorPressureDrop;
            this.CorrugationFactors(coil, out areaCorrection, out factorHeatTransfer, out factorPressureDrop);
            // The free-flow ratio is the open fraction between tubes times the open fraction
            // between fins. For XT 25, Do 9.52, fin pitch 2.5 and fin thickness 0.12 mm, it is
            // 0.619·0.952 = 0.590.
            double freeFlowRatio = (coil.XT - coil.tubeDiameterExternal) / coil.XT * ((coil.finDistance - coil.finThickness) / coil.finDistance);

            // air.mf is treated as dry air mass flow: adding the moisture w and dividing by
            // mixture density gives the inlet volume flow.
            point[0].air.vf = air.mf * (1.0 + point[0].air.w) / point[0].air.rho;
            point[0].air.v = point[0].air.vf / coil.faceAreaTotal;
            double transversePitchRatio = coil.XT / coil.tubeDiameterExternal;
            double longitudinalPitchRatio = coil.XL / coil.tubeDiameterExternal;

            // Initialize variables
            double laminarCoefficient = 0.0;
            double laminarTerm = 0.0;
            double tubeBankResistance = 0.0;
            double turbulentCoefficient = 0.0;
            double turbulentTerm = 0.0;
            double tubeReynolds = 0.0;

            int v = 1;

            while (v < NrOfIntervals + 1)
            {
                double meanAirTemperatureK = (point[v].air.T_K + point[v - 1].air.T_K) / 2.0;
                double meanVolumeFlow = (point[v - 1].air.vf + point[v].air.vf) / 2.0;
                double prandtl = (point[v - 1].PrMix + point[v].PrMix) / 2.0;
                double meanHumidityRatio = (point[v - 1].air.w + point[v].air.w) / 2.0;
                // Mean temperatures below 273.18 K are looked up at 273.5 K, so the water
                // properties stay on the liquid side of freezing.
                double waterLookupTemperatureK = meanAirTemperatureK;
                if (meanAirTemperatureK < 273.18)
                {
                    waterLookupTemperatureK = 273.5;
                }

                RefpropInterpolation.Result waterProperties = this.RefpropObject.TemperaturePhase(0, waterLookupTemperatureK, 1);
                double waterCp = waterProperties.Cp;
                double waterConductivity = waterProperties.k;
                double waterViscosity = waterProperties.mu;
                double waterDensity = waterProperties.rho;

                // Effective cp (airCp) is taken as the enthalpy slope over the interval. Equal
                // end temperatures would divide by zero.
                double airCp = (point[v - 1].air.H - point[v].air.H) / (point[v - 1].air.T - point[v].air.T);
                RefpropInterpolation.Result airProperties = this.RefpropObject.TemperaturePressure(1, point[v].air.T_K, air.Patmosphere);
                double airViscosity = airProperties.mu;
                double airDensity = airProperties.rho;
                double airConductivity = airProperties.k;

                // For condensing intervals, cp, viscosity and density are blended toward water by
                // the moisture removed per unit of dry air. The conductivity blend saturates at
                // 4%: 0.004 removed gives 0.04·(1 − e^−1) = 2.5%.
                if (interval[v - 1].condensation)
                {
                    double moistureRemoved = point[v - 1].air.w - point[v].air.w;
                    airCp = airCp * (1.0 - moistureRemoved) + waterCp * moistureRemoved;
                    airViscosity = airViscosity * (1.0 - moistureRemoved) + waterViscosity * moistureRemoved;
                    double condensateVolumeFraction = moistureRemoved / waterDensity / ((1.0 - moistureRemoved) / airDensity + moistureRemoved / waterDensity);
                    // The blended density starts from the node's stored rho, not from the lookup
                    // result above.
                    airDensity = (1.0 - condensateVolumeFraction) * point[v].air.rho + condensateVolumeFraction * waterDensity;
                    double conductivityBlendScale = 1.0;
                    double conductivityBlendFraction = conductivityBlendScale * 0.04 * (1.0 - Math.Exp(-moistureRemoved / 0.004));
                    airConductivity = airConductivity * (1.0 - conductivityBlendFraction) + waterConductivity * conductivityBlendFraction;
                }

                prandtl = airViscosity * airCp / airConductivity;
                point[v - 1].air.v = point[v - 1].air.vf / coil.faceAreaTotal;
                // The face velocity uses the mean of the two node volume flows. Dividing it by
                // freeFlowRatio in the next line gives the velocity in the narrowest section.
                double faceVelocity = meanVolumeFlow / coil.faceAreaTotal;
                tubeReynolds = faceVelocity * airDensity * coil.tubeDiameterExternal / (freeFlowRatio * airViscosity);
                // The inline and staggered layouts each add a laminar term ~1/Re to a turbulent
                // term. The turbulent term is faded in by 1 − exp(−(Re + 1000)/2000) for inline
                // and 1 − exp(−(Re + 200)/1000) for staggered. Both include a row-count term
                // 1/a²·(1/rows − 0.1).
                if (coil.tubePattern == TubePattern.inline)
                {
                    double inlineLongitudinalFactor = this.Power(1.0 - 0.94 / longitudinalPitchRatio, 0.6);
                    double inlineTransverseFactor = this.Power(transversePitchRatio - 0.85, 1.3);
                    double inlinePitchRatioFactor = this.Power(10.0, 0.47 * (longitudinalPitchRatio / transversePitchRatio - 1.5));
                    laminarCoefficient = 280.0 * this.pi * (0.75 + this.Power(this.Power(longitudinalPitchRatio, 0.5) - 0.6, 2)) / (this.Power(transversePitchRatio, 1.6) * (4.0 * transversePitchRatio * longitudinalPitchRatio - this.pi));
                    turbulentCoefficient = 0.03 * (transversePitchRatio - 1.0) * (longitudinalPitchRatio - 1.0) + (0.22 + 1.2 * (inlineLongitudinalFactor / inlineTransverseFactor)) * inlinePitchRatioFactor;
                    laminarTerm = laminarCoefficient / tubeReynolds;
                    turbulentTerm = turbulentCoefficient / this.Power(tubeReynolds, 0.1 * longitudinalPitchRatio / transversePitchRatio) + 1.0 / (transversePitchRatio * transversePitchRatio) * (1.0 / coil.rowCount - 0.1);
                    tubeBankResistance = laminarTerm + turbulentTerm * (1.0 - Math.Exp(-((tubeReynolds + 1000.0) / 2000.0)));
                }
                else
                {
                    laminarCoefficient = 280.0 * this.pi * (0.75 + this.Power(this.Power(longitudinalPitchRatio, 0.5) - 0.6, 2)) / (this.Power(transversePitchRatio, 1.6) * (4.0 * transversePitchRatio * longitudinalPitchRatio - this.pi));
                    double staggeredTransverseTerm = 1.2 / this.Power(transversePitchRatio - 0.85, 1.08);
                    double staggeredLongitudinalTerm = 0.4 * this.Power(longitudinalPitchRatio / transversePitchRatio - 1.0, 3);
                    double staggeredTransverseCorrection = 0.01 * this.Power(transversePitchRatio / longitudinalPitchRatio - 1.0, 3);
                    turbulentCoefficient = 2.5 + staggeredTransverseTerm + staggeredLongitudinalTerm - staggeredTransverseCorrection;
                    turbulentTerm = turbulentCoefficient / this.Power(tubeReynolds, 0.25) + 1.0 / (transversePitchRatio * transversePitchRatio) * (1.0 / coil.rowCount - 0.1);
                    laminarTerm = laminarCoefficient / tubeReynolds;
                    tubeBankResistance = laminarTerm + turbulentTerm * (1.0 - Math.Exp(-(tubeReynolds + 200.0) / 1000.0));
                }
                // The tube-bank pressure drop is ξ·rows·ρ·(u/σ)²/2, so it grows with the square of
                // the face velocity over the free-flow ratio.
                interval[v - 1].dPAirTube = tubeBankResistance * coil.rowCount * airDensity * this.Power(faceVelocity, 2) / (freeFlowRatio * freeFlowRatio * 2.0);
                // The fin channel's equivalent diameter is taken as 1.8 fin gaps plus a tenth of
                // the tube diameter.
                double finChannelDiameter = 1.8 * (coil.finDistance - coil.finThickness) + 0.1 * coil.tubeDiameterExternal;
                double finToTubeGapRatio = (coil.finDistance - coil.finThickness) / (coil.XT - coil.tubeDiameterExternal);
                // The laminar shape factor runs from 1.5 at a zero gap ratio down toward 0.84 as
                // the fin gap grows relative to the tube gap.
                double laminarShapeFactor = 0.84 + 0.66 * Math.Exp(-finToTubeGapRatio / 0.33);
                double finChannelReynolds = faceVelocity * finChannelDiameter * airDensity / (airViscosity * freeFlowRatio);
                double surfaceRoughness = this.Power(10.0, -3) * 0.078;
                double laminarFriction = laminarShapeFactor * 64.0 / finChannelReynolds;
                // This fully rough friction (2·log10(D/ε) + 1.14)^−2 acts as a floor under the
                // other two friction values.
                double roughWallFriction = this.Power(2.0 * Math.Log10(finChannelDiameter / surfaceRoughness) + 1.14, -2.0);
                double colebrookFriction = 0.03;
                double previousColebrookFriction = 0.03;
                // Colebrook is solved by substitution from 0.03, for at most 100 passes. It stops
                // once successive values differ by less than 0.001.
                for (int i = 0; i < 100; i++)
                {
                    double colebrookArgument = 2.51 / (finChannelReynolds * this.Power(colebrookFriction, 0.5)) + surfaceRoughness / (3.71 * finChannelDiameter);
                    colebrookFriction = this.Power(-2.0 * Math.Log10(colebrookArgument), -2);
                    if (Math.Abs(previousColebrookFriction - colebrookFriction) < 0.001)
                    {
                        break;
                    }
                    previousColebrookFriction = colebrookFriction;
                }
                // The largest of the laminar, Colebrook and fully rough values is used. This keeps
                // the friction from dropping below any of the three regimes.
                double laminarOrColebrookFriction = Math.Max(colebrookFriction, laminarFriction);
                double finChannelFriction = Math.Max(laminarOrColebrookFriction, roughWallFriction);
                double finChannelResistance = 0.0;
                if (coil.tubePattern == TubePattern.inline)
                {
                    // The 0.25 entry loss is added to f·XL/D. The staggered branch lengthens the
                    // path by 2/√3.
                    finChannelResistance = 0.25 + finChannelFriction * coil.XL / finChannelDiameter;
                }
                else
                {
                    finChannelResistance = 0.25 + 2.0 / this.Power(3.0, 0.5) * (coil.XL * finChannelFriction) / finChannelDiameter;
                }
                // The corrugation factor scales only the fin-channel part, not the tube-bank part.
                interval[v - 1].dPAirFin = factorPressureDrop * finChannelResistance * coil.rowCount * airDensity * (this.Power(faceVelocity, 2.0) / (freeFlowRatio * freeFlowRatio * 2.0));
                interval[v - 1].dPair = interval[v - 1].dPAirFin + interval[v - 1].dPAirTube;
                // The dry value is stored before the wet correction, so DryConditions can return
                // the drop without condensate.
                interval[v - 1].dPAirDry = interval[v - 1].dPair;
                // A wet interval's drop is multiplied by (total/sensible enthalpy drop)^0.33. A
                // ratio of 1.5 gives a factor of about 1.14. The sensible drop is taken at
                // constant outlet moisture and must not be zero.
                if (interval[v - 1].condensation)
                {
                    double hairInlet = AirCalculations.H(point[v - 1].air.T_K, point[v - 1].air.w);
                    double hairInletAtOutletMoisture = AirCalculations.H(point[v - 1].air.T_K, point[v].air.w);
                    double hairOutlet = AirCalculations.H(point[v].air.T_K, point[v].air.w);
                    double sensibleEnthalpyDrop = hairInletAtOutletMoisture - hairOutlet;
                    double totalEnthalpyDrop = hairInlet - hairOutlet;
                    interval[v - 1].dPair = interval[v - 1].dPair * this.Power(totalEnthalpyDrop / sensibleEnthalpyDrop, 0.33);
                }
                v++;
            }
            v = 0;
            while (v < NrOfIntervals)
            {
                // Each interval's drop is weighted by that interval's required area, so larger
                // intervals count more in the means.
                totals.dPAirTubeArea += interval[v].dPAirTube * interval[v].area;
                totals.dPAirFinArea += interval[v].dPAirFin * interval[v].area;
                totals.dPAirArea += interval[v].dPair * interval[v].area;
                totals.dPAirDryArea += interval[v].dPAirDry * interval[v].area;
                v++;
            }
            double meanTubePressureDrop = totals.dPAirTubeArea / totals.requiredSurface;
            double meanFinPressureDrop = totals.dPAirFinArea / totals.requiredSurface;
            double meanDryPressureDrop = totals.dPAirDryArea / totals.requiredSurface;
            double meanPressureDrop = totals.dPAirArea / totals.requiredSurface;
            double result;
            // Both results divide by totals.requiredSurface. The flag only chooses between the dry
            // sum and the wet sum.
            if (DryConditions)
            {
                result = totals.dPAirDryArea / totals.requiredSurface;
            }
            else
            {
                result = totals.dPAirArea / totals.requiredSurface;
            }
            return result;
        }
    }
}
