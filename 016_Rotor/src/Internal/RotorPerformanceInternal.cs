/*
 * Models heat and moisture exchange between an outdoor and an extract air stream through a rotor,
 * and reports outlet states, recovered power, pressure drops and warnings. CalculateRotor runs the
 * whole chain. It derives densities, mass flows and a mixed centre state, then gets recovery
 * ratios from the rotor geometry and product constants. It lowers a speed parameter until those
 * ratios fit the input targets, then applies condensation limits and optional efficiency
 * reductions. CalculateRotorEnergyPerformance runs CalculateRotor at fixed conditions and turns
 * sensible recovery and fan power into a percentage and an H1–H5 class, while GetIniDataInternal
 * and GetEfficiencyReduction build the constant sets from product data.
 */
using Rotor.Basics;
using Rotor.Definitions;
using Rotor.ProductData;
using Rotor.ProductData.Ini;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Rotor.Internal
{
    /// <summary>
    /// Holds no fields beyond three constants, so calls into this class share no state of their
    /// own.
    /// </summary>
    public static class RotorPerformanceInternal
    {
        /// <summary>
        /// Multiplier in the recovery-ratio formulas and in the sensible power c53; changing it
        /// shifts sensible recovery and with it the energy class.
        /// </summary>
        private const double NormWk = 1.01;

        /// <summary>
        /// Passed as the last argument to every RotorPressureDrop.CalculatePressureDrop call in
        /// this class.
        /// </summary>
        private const double NormVi = 15.7;

        /// <summary>
        /// Face velocity, in the units of d17 and d19, below which GetEfficiency reduces
        /// efficiencies; it is also the upper edge of GetEfficiency's last band.
        /// </summary>
        private const double maxFaceAirVelocityWithEfficiencyReduction = 1.15;

        /// <summary>
        /// VM1a_(h) Bemessung_(Achsrichtung)
        /// </summary>
        /// <param name="rotorInput"></param>
        /// <param name="iniData"></param>
        /// <param name="pMotor"></param>
        /// <param name="efficiencyReduction"></param>
        /// <param name="airVolumeFlow"></param>
        /// <returns></returns>
        public static RotorEnergyPerformanceResult CalculateRotorEnergyPerformance(RotorInputInternal rotorInput,
            IniDataInternal iniData, double pMotor, EfficiencyReduction efficiencyReduction, double airVolumeFlow)
        {
            // Fixed rating conditions: a 25 °C / 27 % state and a 5 °C / 80 % state, both at the
            // given flow, so the result depends only on rotor data, motor power and flow.
            var outdoorAirTemperature = 25;
            var outdoorAirRelativeHumidity = 27;
            var extractAirTemperature = 5;
            var extractAirRelativeHumidity = 80;

            var extractAir = new AirVolumeFlowState(airVolumeFlow, extractAirTemperature, extractAirRelativeHumidity);
            var outdoorAir = new AirVolumeFlowState(airVolumeFlow, outdoorAirTemperature, outdoorAirRelativeHumidity);

            // Arguments are positional: the 5 °C / 80 % state goes into CalculateRotor's
            // outdoorAir parameter and the 25 °C state into its extractAir parameter. When
            // CalculateRotor catches an exception its streams are null, and SupplyAir and
            // ExhaustAir are read here without a check.
            var p = CalculateRotor(rotorInput, iniData, efficiencyReduction, extractAir, outdoorAir);

            // Each stream's flow divided by 3600, times its pressure drop, divided by 0.6, plus
            // pMotor times 1000. Example: flow 3600 and a drop of 100 on both sides give 1 × 100 /
            // 0.6 ≈ 166.7 per side, 333.3 in total, plus 1000 × pMotor.
            var pFanMotor = (airVolumeFlow / 3600 * p.SupplyAir.PressureDrop / 0.6) + (airVolumeFlow / 3600 * p.ExhaustAir.PressureDrop / 0.6) + (pMotor * 1000);
            var pSensibleHeatRecovery = p.RecoverySensible * 1000;
            // TemperatureEfficiency is a fraction; it becomes a percentage capped at 87, so 0.91
            // turns into 87 while 0.80 stays 80.
            var energyEfficiency = p.SupplyAir.TemperatureEfficiency * 100 > 87 ? 87 : p.SupplyAir.TemperatureEfficiency * 100;
            // A zero fan power gives an infinite ratio, so the next line returns energyEfficiency
            // unchanged. A zero sensible recovery gives ratio 0 and an efficiency of minus
            // infinity, which classifies as H5.
            var rotorEnergyPerformance2EfficiencyRatio = pSensibleHeatRecovery / pFanMotor;
            // Example: energyEfficiency 80 and ratio 20 give 80 × (1 − 0.05) = 76, class H1.
            var rotorEnergyPerformance1EnergyEfficiency = energyEfficiency * (1 - 1 / rotorEnergyPerformance2EfficiencyRatio);
            var energyEfficiencyClass = GetRotorEnergyEfficiencyClass(rotorEnergyPerformance1EnergyEfficiency);

            return new RotorEnergyPerformanceResult(rotorEnergyPerformance2EfficiencyRatio, rotorEnergyPerformance1EnergyEfficiency, energyEfficiencyClass);
        }

        /// <summary>
        /// VM1b_(h) Bemessung_(Messdaten)
        /// </summary>
        /// <param name="rotorInput"></param>
        /// <param name="iniData"></param>
        /// <param name="efficiencyReduction"></param>
        /// <param name="outdoorAir"></param>
        /// <param name="extractAir"></param>
        /// <returns></returns>
        public static RotorCasePerformanceInternalResult CalculateRotor(RotorInputInternal rotorInput,
            IniDataInternal iniData, EfficiencyReduction efficiencyReduction, AirVolumeFlowState outdoorAir, AirVolumeFlowState extractAir)
        {
            // Created before the try so the catch block can add the exception warning to it; on
            // success GetWarnings replaces it.
            var warnings = new List<PerformanceOutputWarning>();

            try
            {
                var TM = rotorInput.TM;
                var XM = rotorInput.XM;
                // TM and XM are the targets the speed loop must reach. A non-positive TM becomes
                // 1, and XM is set to 1 only when TM was also non-positive, so a non-positive XM
                // next to a positive TM is kept as given.
                if (TM <= 0)
                {
                    TM = 1;
                    if (XM <= 0)
                    {
                        XM = 1;
                    }
                }

                var outdoorAirRelativeHumidity = outdoorAir.RelativeHumidity; // relative Humidity outdoor air
                var outdoorAirTemperature = outdoorAir.Temperature;            // Temperature outdoor air
                double c3 = extractAir.Temperature;
                // exhaustAirTemperature and c5 keep the unchanged outdoor inputs and are what the
                // outdoor InletAirStream reports. c3 and c4 take the +0.0005 nudge and are
                // reported for the extract side, while the calculations below read extractAir
                // directly.
                var exhaustAirTemperature = outdoorAir.Temperature;
                // to protect that X1H - X1M is not = 0
                if (exhaustAirTemperature == c3)
                {
                    // Only the outdoor copy moves for the calculations, because later code reads
                    // extractAir.Temperature and not c3. Equal inputs of 20 become 19.9995 against
                    // 20, which keeps the divisors of c50 and minimumTemperatureEfficiency
                    // nonzero.
                    outdoorAirTemperature = exhaustAirTemperature - 0.0005;
                    c3 += 0.0005;
                }

                double c4 = extractAir.RelativeHumidity;
                var c5 = outdoorAir.RelativeHumidity;
                if (c5 == c4)
                {
                    // Same nudge for relative humidity: outdoorAirRelativeHumidity feeds c9 and
                    // the outdoor sorption term, while c4 is only reported.
                    outdoorAirRelativeHumidity = c5 - 0.0005;
                    c4 += 0.0005;
                }

                var c9 = HXCalc.Fx(rotorInput.OutdoorAirPressure, outdoorAirTemperature, outdoorAirRelativeHumidity); // absolute humidity outdoor air

                //Dichte
                var fluidDensity = RotorPressureDrop.GetDensity(rotorInput.DefaultDensity, rotorInput.OutdoorAirPressure, outdoorAirTemperature, c9);

                //Enthalpie outdoor air
                var outdoorAirEnthalpy = HXCalc.Fh(rotorInput.OutdoorAirPressure, outdoorAirTemperature, c9);

                //Massenstrom
                var outdoorAirMassFlow = outdoorAir.VolumeFlow / 3600 * fluidDensity;
                var extractAirAbsoluteHumidity = HXCalc.Fx(rotorInput.OutdoorAirPressure, extractAir.Temperature, extractAir.RelativeHumidity); // absolute humidity extract air
                // Equal absolute humidities would zero the divisors of
                // maximumTemperatureEfficiency2 and minimumTemperatureEfficiency2, so the extract
                // value is raised by 0.001.
                if (extractAirAbsoluteHumidity == c9)
                {
                    extractAirAbsoluteHumidity += 0.001;
                }

                //Dichte
                var extractAirFluidDensity = RotorPressureDrop.GetDensity(rotorInput.DefaultDensity, rotorInput.OutdoorAirPressure, extractAir.Temperature, extractAirAbsoluteHumidity);

                //Enthalpie extract air
                var extractAirEnthalpy = HXCalc.Fh(rotorInput.OutdoorAirPressure, extractAir.Temperature, extractAirAbsoluteHumidity);

                // Mass flow is the per-hour volume flow divided by 3600, times density; it is
                // multiplied back by 3600 when the outlet streams are built.
                var extractAirMassFlow = extractAir.VolumeFlow / 3600 * extractAirFluidDensity;

                // Mass-weighted mix of both inlet states, so equal mass flows at 25 and 5 give 15.
                // The centre state supplies the density used in the nominal pressure drops and in
                // the centre sorption term. If both mass flows are zero the result is NaN, not an
                // exception.
                var centerAirTemperature = (outdoorAirMassFlow * outdoorAirTemperature + extractAirMassFlow * extractAir.Temperature)
                    / (outdoorAirMassFlow + extractAirMassFlow);

                var centerAirAbsoluteHumidity = (outdoorAirMassFlow * c9 + extractAirMassFlow * extractAirAbsoluteHumidity)
                    / (outdoorAirMassFlow + extractAirMassFlow);

                //Schnittpunkt vor feuchtekondensation
                var centerAirRelativeHumidity = HXCalc.Fr(rotorInput.OutdoorAirPressure, centerAirTemperature, centerAirAbsoluteHumidity);

                //density Centre Air
                var centerAirDensity = RotorPressureDrop.GetDensity(rotorInput.DefaultDensity, rotorInput.OutdoorAirPressure, centerAirTemperature, centerAirAbsoluteHumidity);

                //Enthalpy Centre Air
                HXCalc.Fh(rotorInput.OutdoorAirPressure, centerAirTemperature, centerAirAbsoluteHumidity);
                // Ratio of outdoor to extract mass flow; it scales the exhaust-side changes and
                // enters the effectiveness conversion. For example, 1.2 against 1.0 gives 1.2, and
                // a zero extract flow makes it infinite.
                var c40 = outdoorAirMassFlow / extractAirMassFlow;

                double d10, d11;

                {

                    // These terms stay 0 when iniData.ST is not positive. Then c42 and c43 fall to
                    // the 0.00001 guard, and d10 and d11 become |c41| divided by 0.00001, a very
                    // large value.
                    var outdoorAirDehumidificationSorption = 0.0;
                    var extractAirDehumidificationSorption = 0.0;
                    var centerAirDehumidificationSorption = 0.0;


                    if (iniData.ST > 0)
                    {
                        outdoorAirDehumidificationSorption = (iniData.ActivePlating / 100) * (SorpIso(outdoorAirRelativeHumidity, outdoorAirTemperature, iniData.ST) / 100) * c9;
                        extractAirDehumidificationSorption = (iniData.ActivePlating / 100) * (SorpIso(extractAir.RelativeHumidity, extractAir.Temperature, iniData.ST) / 100) * extractAirAbsoluteHumidity;
                        centerAirDehumidificationSorption = (iniData.ActivePlating / 100) * (SorpIso(centerAirRelativeHumidity, centerAirTemperature, iniData.ST) / 100) * centerAirAbsoluteHumidity;
                    }

                    var cTemp = (centerAirTemperature + extractAir.Temperature) / 2;
                    var cAbsoluteHumidity = HXCalc.Fr(rotorInput.OutdoorAirPressure, cTemp, c9);
                    var cDehumidificationSorption = (iniData.ActivePlating / 100) * SorpIso(cAbsoluteHumidity, cTemp, iniData.ST);


                    var dT = 0.0;
                    // The humidity difference is added only when it is under 0.5 in magnitude: 8.0
                    // against 7.8 gives 0.2, while 8.0 against 7.0 gives 0.
                    if (Math.Abs(c9 - extractAirAbsoluteHumidity) < 0.5)
                    {
                        dT = c9 - extractAirAbsoluteHumidity;
                    }

                    var c41 = c9 + dT + (centerAirAbsoluteHumidity + 0.5 * dT + extractAirAbsoluteHumidity) / 2;

                    // Zero differences are replaced by 0.00001 so that the divisions into d10 and
                    // d11 stay finite.
                    var c42 = outdoorAirDehumidificationSorption - (centerAirDehumidificationSorption + extractAirDehumidificationSorption) / 2;
                    if (c42 == 0)
                    {
                        c42 = 0.00001;
                    }

                    var c43 = cDehumidificationSorption - (centerAirDehumidificationSorption + extractAirDehumidificationSorption) / 2;
                    if (c43 == 0)
                    {
                        c43 = 0.00001;
                    }

                    d10 = Math.Abs(c41 / c42);
                    d11 = Math.Abs(c41 / c43);

                }

                // Average of the two quotients; it scales maximumTemperatureRecoveryRatio2.
                var c49 = (d10 + d11) / 2;
                var rotorDiameterInMm = iniData.RD;
                var rotorHeightInMm = iniData.RE;
                /// Ecken Korrektur 25.09.2019 ///
                var c51 = (rotorDiameterInMm * rotorHeightInMm) / 100;
                // c51 = RD × RE / 100 and d13 = 0.38 × (c51/1000)² − 0.005. d13 divides the volume
                // flows into d17 and d19 and also sizes the actual pressure drops. Example: RD
                // 1000 and RE 100 give c51 1000 and d13 0.375. d13 is positive only when c51
                // exceeds about 114.7.
                var d13 = 0.38 * Math.Pow((c51 / 1000), 2) - 0.005;
                // Product geometry and material values go in, and the six out values feed the
                // velocities, pressure drops and recovery ratios below. ActivePlating is passed as
                // a fraction.
                RotorType.GetRotorData(iniData.BladeWidth,
                    iniData.BladeHeight,
                    iniData.MaterialThickness,
                    iniData.RotorDepth,
                    iniData.MaterialDensity,
                    iniData.ActivePlating / 100,
                    out var d15,
                    out var bladeAreaPerCubicMeterInSquareMeterPer2,
                    out var bladeWidthPerHydraulicDiameter,
                    out var bladeMaterialSpecificHeatCapacity,
                    out var bladeMaterialConductivity,
                    out var fieldRatio);

                // d17 and d19 are per-second flows over d13, so 3600 over 0.375 gives about 2.67,
                // and d18 and d20 scale them by d15 for the pressure drops. d17 and d19 also drive
                // the face-velocity reduction and go into the outlet streams that GetWarnings
                // checks.
                var d17 = outdoorAir.VolumeFlow / 3600 / d13;
                var d18 = d17 * d15;
                var d19 = extractAir.VolumeFlow / 3600 / d13;
                var d20 = d19 * d15;

                //Pressure Drop
                var deltaPText = RotorPressureDrop.CalculatePressureDrop(iniData.PKOR, iniData.RotorDepth, centerAirDensity, fluidDensity, d18, bladeAreaPerCubicMeterInSquareMeterPer2, bladeWidthPerHydraulicDiameter, NormVi);
                // Both nominal drops use the centre density together with the matching inlet
                // density. Each is passed to its outlet stream ahead of the actual drop.
                var deltaPBot = RotorPressureDrop.CalculatePressureDrop(iniData.PKOR, iniData.RotorDepth, centerAirDensity, extractAirFluidDensity, d20, bladeAreaPerCubicMeterInSquareMeterPer2, bladeWidthPerHydraulicDiameter, NormVi);

                // d24 grows with d17 to the power 0.085 and falls with the blade-area term to the
                // power 1.32. d25 rescales it by 3600/1010 for the latent ratio.
                var d24 = 0.0159 * Math.Pow(d17, 0.085) * Math.Pow((bladeAreaPerCubicMeterInSquareMeterPer2 / 1000), -1.32) * Math.Pow((iniData.RotorDepth / 1000), 0.11);
                var d25 = d24 / 1010 * 3600;

                /* Sensible + Latente Rückwärmzahl */
                double FZAbw6 = 1.2;
                // Same pressure drop with both densities fixed at 1.2; it is returned unchanged as
                // c55.
                var d29 = RotorPressureDrop.CalculatePressureDrop(iniData.PKOR, iniData.RotorDepth, FZAbw6, FZAbw6, d18, bladeAreaPerCubicMeterInSquareMeterPer2, bladeWidthPerHydraulicDiameter, NormVi);

                // Same form as the sensible maximum below but with density fixed at 1.2; it is
                // returned as YSensible and used nowhere else here.
                double YSensible = 1 / (2 * FZAbw6 * NormWk * d18 / ((Convert.ToDouble(iniData.RotorDepth, CultureInfo.InvariantCulture) / 1000) * bladeMaterialSpecificHeatCapacity * d24 / 1000) + 1);

                //Grundrückwärmzahl

                double KonstantYAbk = 1;
                // Form 1/(2·ρ·NormWk·d18/(depth/1000·c·d24/1000) + 1), which lies between 0 and 1
                // for positive inputs; TKOR then scales it and may lift it above 1.
                var originalMaximumTemperatureRecoveryRatio = 1 / (2 * centerAirDensity * NormWk * d18 / ((iniData.RotorDepth / 1000) * bladeMaterialSpecificHeatCapacity * d24 / 1000) + 1);
                var maximumTemperatureRecoveryRatio = originalMaximumTemperatureRecoveryRatio * iniData.TKOR;
                // Serves as the reference that the speed parameter is compared with on the supply
                // side. At the end it is capped at 99.9 before being returned.
                var minimumTemperatureRecoveryRatio = KonstantYAbk * bladeMaterialSpecificHeatCapacity / 2 * d24 / 1000 / centerAirDensity / NormWk / bladeWidthPerHydraulicDiameter / iniData.MaterialDensity / iniData.MK * 30;

                /* Max latente Rückwärmzahl 1 */
                var maximumLatentTemperatureRecoveryRatio = 1 / (1 + d17 * centerAirDensity / ((iniData.RotorDepth / 1000) * d25 / 3600 * bladeMaterialConductivity / 2));
                // FKOR scales the latent maximum, which is then held at 1 and, when Xmax is 0,
                // also at the sensible maximum. Example: latent 0.85, sensible 0.80 and Xmax 0
                // give 0.80.
                maximumLatentTemperatureRecoveryRatio *= iniData.FKOR;
                if (maximumLatentTemperatureRecoveryRatio > 1)
                {
                    maximumLatentTemperatureRecoveryRatio = 1;
                }

                if (iniData.Xmax == 0 && maximumLatentTemperatureRecoveryRatio > maximumTemperatureRecoveryRatio)
                {
                    maximumLatentTemperatureRecoveryRatio = maximumTemperatureRecoveryRatio;
                }

                /* Max Rückwärmzahl 1 */
                var maximumTemperatureRecoveryRatio2 = 30 * d17 * 1.2 / 2 / fieldRatio * c49;

                // NKOR caps ratio2 only while sorption is active (ST > 0). In every case ratio2 is
                // then held at or above the minimum ratio, and it serves as the exhaust-side
                // reference in the loop.
                if (maximumTemperatureRecoveryRatio2 > iniData.NKOR && iniData.ST > 0)
                {
                    maximumTemperatureRecoveryRatio2 = iniData.NKOR;
                }

                if (maximumTemperatureRecoveryRatio2 < minimumTemperatureRecoveryRatio)
                {
                    maximumTemperatureRecoveryRatio2 = minimumTemperatureRecoveryRatio;
                }

                /** Aktuelle Rückwärmzahl **/
                double maximumTemperatureRecoveryRatioOfSupplyAir = maximumTemperatureRecoveryRatio;

                double maximumTemperatureRecoveryRatioOfExhaustAir = maximumLatentTemperatureRecoveryRatio;

                double outdoorAirRotorAxialSpeed = 0;

                double exhaustAirRotorAxialSpeed = 0;

                // Speed parameter starting at rotorInput.RN; the loop below lowers it in steps of
                // 0.5.
                var NormDrehAchsial = rotorInput.RN;

                // Once a reference m exceeds N, each pass reduces a maximum by the factor 1 − (m −
                // N)²/(m + N)²; m = 20 and N = 10 give 1 − 100/900 ≈ 0.889. For positive m the
                // factor reaches 0 at N = 0 and turns negative below it. That is how values above
                // the targets are driven down.
                while (true)
                {
                    outdoorAirRotorAxialSpeed = maximumTemperatureRecoveryRatioOfSupplyAir;
                    if (minimumTemperatureRecoveryRatio > NormDrehAchsial)
                    {
                        outdoorAirRotorAxialSpeed = (1 - Math.Pow(minimumTemperatureRecoveryRatio - NormDrehAchsial, 2) / Math.Pow(minimumTemperatureRecoveryRatio + NormDrehAchsial, 2)) * maximumTemperatureRecoveryRatio;
                    }
                    exhaustAirRotorAxialSpeed = maximumTemperatureRecoveryRatioOfExhaustAir;
                    if (maximumTemperatureRecoveryRatio2 > NormDrehAchsial)
                    {
                        exhaustAirRotorAxialSpeed = (1 - Math.Pow(maximumTemperatureRecoveryRatio2 - NormDrehAchsial, 2) / Math.Pow(maximumTemperatureRecoveryRatio2 + NormDrehAchsial, 2)) * maximumLatentTemperatureRecoveryRatio;
                    }
                    // Exits once the outdoor value is at most TM and the exhaust value at most XM.
                    // With both targets at their default of 1, the first pass exits whenever both
                    // maxima are at most 1.
                    if (!(XM < exhaustAirRotorAxialSpeed) && !(TM < outdoorAirRotorAxialSpeed))
                    {
                        break;
                    }

                    NormDrehAchsial -= 0.5;
                }

                // Has the form of the counter-flow effectiveness relation, with NTU = ratio/(1 −
                // ratio) and capacity ratio c40. At c40 = 1 numerator and denominator are both 0,
                // so that case keeps the ratios. Example: ratio 0.8 (NTU 4) and c40 0.5 give
                // 0.865/0.932 ≈ 0.928.
                if (c40 != 1)
                {
                    outdoorAirRotorAxialSpeed = (1 - Math.Exp(-outdoorAirRotorAxialSpeed / (1 - outdoorAirRotorAxialSpeed) * (1 - c40))) / (1 - c40 * Math.Exp(-outdoorAirRotorAxialSpeed / (1 - outdoorAirRotorAxialSpeed) * (1 - c40)));
                    exhaustAirRotorAxialSpeed = (1 - Math.Exp(-exhaustAirRotorAxialSpeed / (1 - exhaustAirRotorAxialSpeed) * (1 - c40))) / (1 - c40 * Math.Exp(-exhaustAirRotorAxialSpeed / (1 - exhaustAirRotorAxialSpeed) * (1 - c40)));
                }

                /** Aktueller Rückwärmzahl Trennung feucht > trocken **/
                if (iniData.ST > 0 && exhaustAirRotorAxialSpeed < iniData.Xeff * outdoorAirRotorAxialSpeed)
                {
                    // While sorption is active, the exhaust ratio is raised to at least Xeff times
                    // the outdoor ratio; both ratios are then held within 0 to 0.99.
                    exhaustAirRotorAxialSpeed = iniData.Xeff * outdoorAirRotorAxialSpeed;
                }

                if (outdoorAirRotorAxialSpeed > 0.99)
                {
                    outdoorAirRotorAxialSpeed = 0.99;
                }

                if (outdoorAirRotorAxialSpeed < 0)
                {
                    outdoorAirRotorAxialSpeed = 0;
                }

                if (exhaustAirRotorAxialSpeed > 0.99)
                {
                    exhaustAirRotorAxialSpeed = 0.99;
                }

                if (exhaustAirRotorAxialSpeed < 0)
                {
                    exhaustAirRotorAxialSpeed = 0;
                }

                /** Zulufttemperatur bei hoher Luftfeuchtigkeit (Zwischenstand) **/
                double ZuTempAt14B = 0;
                double ZwFeuchteAt3 = 0;
                double outdoorAirTemperatureNew = 0;
                double SchnitTempAt21er = 0;
                double SchnitTempAt21ne = 0;
                double centerAirTemperaturePreReforgennerationNew = 0;

                // Computes the outlet states. It repeats only when the exhaust-side RH exceeds 85
                // % while the humidity ratio is almost zero and below 10 % of the temperature
                // ratio. In that case it is raised to that 10 % and the pass runs again.
                while (true)
                {
                    // The ratios are scaled by c40 for the exhaust side. A product above 0.99 is
                    // capped and its base ratio reset to 0.99/c40, so 0.9 × 1.2 = 1.08 becomes
                    // 0.99 with a base of 0.825.
                    var maximumLatentTemperatureRecoveryRatioOfExhaustAir = exhaustAirRotorAxialSpeed * c40;
                    var feuchtLmaxt23 = outdoorAirRotorAxialSpeed * c40;

                    /** Nutzung latente und sensible **/
                    /** Wenn latente nicht beim nächsten Durchgang eingesetzt wird **/
                    if (maximumLatentTemperatureRecoveryRatioOfExhaustAir > 0.99)
                    {
                        maximumLatentTemperatureRecoveryRatioOfExhaustAir = 0.99;
                        exhaustAirRotorAxialSpeed = 0.99 / c40;
                    }
                    if (feuchtLmaxt23 > 0.99)
                    {
                        feuchtLmaxt23 = 0.99;
                        outdoorAirRotorAxialSpeed = 0.99 / c40;
                    }
                    // Linear step between the inlet states: outdoor −5, extract 20 and ratio 0.8
                    // give −5 + 0.8 × 25 = 15.
                    outdoorAirTemperatureNew = outdoorAirRotorAxialSpeed * (extractAir.Temperature - outdoorAirTemperature) + outdoorAirTemperature;
                    ZwFeuchteAt3 = exhaustAirRotorAxialSpeed * (extractAirAbsoluteHumidity - c9) + c9;
                    ZuTempAt14B = HXCalc.Fr(rotorInput.OutdoorAirPressure, outdoorAirTemperatureNew, ZuTempAt14B);

                    // The exhaust side moves from the extract state towards the outdoor state by
                    // the c40-scaled ratios, which mirrors the supply change for unequal mass
                    // flows.
                    centerAirTemperaturePreReforgennerationNew = feuchtLmaxt23 * (outdoorAirTemperature - extractAir.Temperature) + extractAir.Temperature;
                    SchnitTempAt21ne = maximumLatentTemperatureRecoveryRatioOfExhaustAir * (c9 - extractAirAbsoluteHumidity) + extractAirAbsoluteHumidity;
                    SchnitTempAt21er = HXCalc.Fr(rotorInput.OutdoorAirPressure, centerAirTemperaturePreReforgennerationNew, SchnitTempAt21ne);

                    // After the raise, exhaustAirRotorAxialSpeed equals 0.1 × outdoor, so the
                    // strict comparison fails and the loop exits on its second pass.
                    if (SchnitTempAt21er > 85 && exhaustAirRotorAxialSpeed < 0.001 && exhaustAirRotorAxialSpeed < 0.1 * outdoorAirRotorAxialSpeed)
                    {
                        exhaustAirRotorAxialSpeed = 0.1 * outdoorAirRotorAxialSpeed;
                    }
                    else
                    {
                        break;
                    }
                }

                /// Feuchtekondensation
                double c33 = 0.0;
                double RZZFeuchteAt12 = 0.0;

                // The exhaust humidity is cut to the HXCalc.Fx value with CKOR in the argument
                // place that takes a relative humidity elsewhere. The surplus c39 moves to the
                // supply side divided by c40. Whatever the supply side cannot hold up to its own
                // CKOR limit returns as RZZFeuchteAt12 and is added back to the exhaust side,
                // scaled by c40.
                if (SchnitTempAt21er > iniData.CKOR)
                {
                    var c38 = HXCalc.Fx(rotorInput.OutdoorAirPressure, centerAirTemperaturePreReforgennerationNew, iniData.CKOR);
                    var c39 = SchnitTempAt21ne - c38;
                    SchnitTempAt21ne = c38;
                    RZZFeuchteAt12 = c39 / c40;
                    var ZuTempIntAt = HXCalc.Fx(rotorInput.OutdoorAirPressure, outdoorAirTemperatureNew, iniData.CKOR);
                    ZwFeuchteAt3 += RZZFeuchteAt12;
                    RZZFeuchteAt12 = 0;
                    if (ZwFeuchteAt3 > ZuTempIntAt)
                    {
                        RZZFeuchteAt12 = ZwFeuchteAt3 - ZuTempIntAt;
                        ZwFeuchteAt3 = ZuTempIntAt;
                    }

                    // c37 is the supply-side enthalpy gain scaled by c40, and c33 is the extract
                    // enthalpy left after it. If that value differs by more than 1.0 from the
                    // enthalpy of the capped exhaust state, the exhaust temperature is solved
                    // again through HXCalc.Thr at CKOR and the humidity shift is stored in
                    // RZZFeuchteAt12.
                    var c37 = (HXCalc.Fh(rotorInput.OutdoorAirPressure, outdoorAirTemperatureNew, ZwFeuchteAt3) - outdoorAirEnthalpy) * c40;
                    c33 = extractAirEnthalpy - c37;
                    SchnitTempAt21ne += RZZFeuchteAt12 * c40;

                    if (Math.Abs(c33 - HXCalc.Fh(rotorInput.OutdoorAirPressure, centerAirTemperaturePreReforgennerationNew, SchnitTempAt21ne)) > 1.0)
                    {
                        var dfb = SchnitTempAt21ne;
                        centerAirTemperaturePreReforgennerationNew = HXCalc.Thr(rotorInput.OutdoorAirPressure, c33, iniData.CKOR);
                        SchnitTempAt21ne = HXCalc.Fx(rotorInput.OutdoorAirPressure, centerAirTemperaturePreReforgennerationNew, iniData.CKOR);
                        RZZFeuchteAt12 = (dfb - SchnitTempAt21ne) / c40;
                    }
                }

                // Final exhaust and supply values are recomputed from the settled states whether
                // or not the condensation branch ran.
                SchnitTempAt21er = HXCalc.Fr(rotorInput.OutdoorAirPressure, centerAirTemperaturePreReforgennerationNew, SchnitTempAt21ne);
                RotorPressureDrop.GetDensity(rotorInput.DefaultDensity, rotorInput.OutdoorAirPressure, centerAirTemperaturePreReforgennerationNew, SchnitTempAt21ne);
                c33 = HXCalc.Fh(rotorInput.OutdoorAirPressure, centerAirTemperaturePreReforgennerationNew, SchnitTempAt21ne);

                ZuTempAt14B = HXCalc.Fr(rotorInput.OutdoorAirPressure, outdoorAirTemperatureNew, ZwFeuchteAt3);
                RotorPressureDrop.GetDensity(rotorInput.DefaultDensity, rotorInput.OutdoorAirPressure, outdoorAirTemperatureNew, ZwFeuchteAt3);
                var ZuFeuchtigkeitAt13E = HXCalc.Fh(rotorInput.OutdoorAirPressure, outdoorAirTemperatureNew, ZwFeuchteAt3);

                /** Aufteilung WRZ + WR Leistung **/
                var RZLT = RZZFeuchteAt12 / 1000 * outdoorAirMassFlow * 3600;
                // RZLT scales RZZFeuchteAt12 by mass flow, divided by 1000 and times 3600, and is
                // set to 0 below 0.01 further down. RZLS is the enthalpy difference times mass
                // flow.
                var RZLS = (ZuFeuchtigkeitAt13E - outdoorAirEnthalpy) * outdoorAirMassFlow;

                // c53 uses only the temperature difference. When the moisture term is below 0.02
                // in magnitude, c53 takes RZLS, so sensible and total power agree and anzeigeRZLS
                // becomes 0.
                var c53 = (outdoorAirTemperatureNew - outdoorAirTemperature) * outdoorAirMassFlow * NormWk;
                var inletAirTemperatureDifference = (ZwFeuchteAt3 - c9) * outdoorAirMassFlow * 3.6;

                if (Math.Abs(inletAirTemperatureDifference) < 0.02)
                {
                    c53 = RZLS;
                }

                // Each efficiency is achieved change over available change, capped at 0.999; going
                // from −5 to 15 against 20 gives 20/25 = 0.8. The nudges near the top keep every
                // divisor here nonzero.
                var c50 = (outdoorAirTemperatureNew - outdoorAirTemperature) / (extractAir.Temperature - outdoorAirTemperature);
                if (c50 > 0.999)
                {
                    c50 = 0.999;
                }

                var maximumTemperatureEfficiency2 = (ZwFeuchteAt3 - c9) / (extractAirAbsoluteHumidity - c9);
                if (maximumTemperatureEfficiency2 > 0.999)
                {
                    maximumTemperatureEfficiency2 = 0.999;
                }

                var minimumTemperatureEfficiency = (centerAirTemperaturePreReforgennerationNew - extractAir.Temperature) / (outdoorAirTemperature - extractAir.Temperature);
                if (minimumTemperatureEfficiency > 0.999)
                {
                    minimumTemperatureEfficiency = 0.999;
                }

                double minimumTemperatureEfficiency2 = 0;
                minimumTemperatureEfficiency2 = (SchnitTempAt21ne - extractAirAbsoluteHumidity) / (c9 - extractAirAbsoluteHumidity);
                if (minimumTemperatureEfficiency2 > 0.999)
                {
                    minimumTemperatureEfficiency2 = 0.999;
                }

                if (RZLT < 0.01)
                {
                    RZLT = 0;
                }

                // These caps act on the returned values only; the loop and formulas above already
                // used the uncapped ones.
                if (minimumTemperatureRecoveryRatio > 99.9)
                {
                    minimumTemperatureRecoveryRatio = 99.9;
                }

                if (maximumTemperatureRecoveryRatio2 > 99.9)
                {
                    maximumTemperatureRecoveryRatio2 = 99.9;
                }

                // Values above 99.9 are reported as the text "99.9", and any other value is
                // rounded to four decimals through RotorUtils.RoundDoubleFormat.
                string FeuchtigkeitAbluft15Dr;
                if (SchnitTempAt21er > 99.9)
                {
                    FeuchtigkeitAbluft15Dr = "99.9";
                }
                else
                {
                    FeuchtigkeitAbluft15Dr = RotorUtils.RoundDoubleFormat(SchnitTempAt21er, "0.0000");
                }

                string ZuFeuchtigkeitAt13Er;
                if (ZuTempAt14B > 99.9)
                {
                    ZuFeuchtigkeitAt13Er = "99.9";
                }
                else
                {
                    ZuFeuchtigkeitAt13Er = RotorUtils.RoundDoubleFormat(ZuTempAt14B, "0.0000");
                }

                var supplyAirTemperature = outdoorAirTemperatureNew;
                var RZFeuchteAt22 = ZuFeuchtigkeitAt13Er;
                var supplyAirHumidity = ZwFeuchteAt3;
                var exhaustAirOutletTemperature = centerAirTemperaturePreReforgennerationNew;
                // The reported supply efficiencies, and any adjustment below, start from values
                // capped at 0.87, tighter than the 0.999 cap above.
                var temperatureEfficiencyOfSupplyAir = c50 > 0.87 ? 0.87 : c50;
                var humidityEfficiencyOfSupplyAir = maximumTemperatureEfficiency2 > 0.87 ? 0.87 : maximumTemperatureEfficiency2;
                var recoverySensible = Math.Abs(c53);
                var recoveryTotal = Math.Abs(RZLS);
                // Difference between the total and sensible magnitudes, returned alongside both.
                var anzeigeRZLS = Math.Abs(recoveryTotal - recoverySensible);
                var c52 = inletAirTemperatureDifference;
                var c55 = d29;

                // b4 records whether either adjustment below changed the supply efficiencies. Only
                // then are the supply temperature, humidity and powers rebuilt from them; the
                // exhaust outlet state is left as computed.
                var b4 = false;
                // Compares the unadjusted input temperature; GetTemperatureEfficiencyForHumidity
                // then shifts the efficiency by the outdoor relative humidity.
                if (iniData.CSEC && outdoorAir.Temperature > 30)
                {
                    b4 = true;
                    temperatureEfficiencyOfSupplyAir = GetTemperatureEfficiencyForHumidity(temperatureEfficiencyOfSupplyAir, outdoorAir.RelativeHumidity);
                }

                /** Leistungsgrad zu klein anpassen **/
                if (!iniData.DFAV)
                {
                    // Takes the lower of the two face velocities; at 1.15 or above no reduction
                    // applies.
                    var minimumFaceAirVelocity = Math.Min(d17, d19);
                    if (minimumFaceAirVelocity < maxFaceAirVelocityWithEfficiencyReduction)
                    {
                        b4 = true;
                        temperatureEfficiencyOfSupplyAir = GetEfficiency(efficiencyReduction, minimumFaceAirVelocity, temperatureEfficiencyOfSupplyAir);
                        humidityEfficiencyOfSupplyAir = GetEfficiency(efficiencyReduction, minimumFaceAirVelocity, humidityEfficiencyOfSupplyAir);
                    }
                }

                /** aktuelle ZULUFTTEMPERATUR **/
                if (b4)
                {
                    // The rebuild uses the same interpolation and the same 0.02 rule for c53 as
                    // before, so the powers follow the adjusted efficiencies.
                    supplyAirTemperature = temperatureEfficiencyOfSupplyAir * (extractAir.Temperature - outdoorAirTemperature) + outdoorAirTemperature;
                    supplyAirHumidity = humidityEfficiencyOfSupplyAir * (extractAirAbsoluteHumidity - c9) + c9;
                    ZuTempAt14B = HXCalc.Fr(rotorInput.OutdoorAirPressure, supplyAirTemperature, supplyAirHumidity);
                    if (ZuTempAt14B > 99.9)
                    {
                        RZFeuchteAt22 = "99.9";
                    }
                    else
                    {
                        RZFeuchteAt22 = RotorUtils.RoundDoubleFormat(ZuTempAt14B, "0.0000");
                    }

                    RZLS = (HXCalc.Fh(rotorInput.OutdoorAirPressure, supplyAirTemperature, supplyAirHumidity) - outdoorAirEnthalpy) * outdoorAirMassFlow;
                    c53 = (supplyAirTemperature - outdoorAirTemperature) * outdoorAirMassFlow * NormWk;
                    if (Math.Abs((supplyAirHumidity - c9) * outdoorAirMassFlow * 3.6) < 0.02)
                    {
                        c53 = RZLS;
                    }

                    recoverySensible = Math.Abs(c53);
                    recoveryTotal = Math.Abs(RZLS);
                    anzeigeRZLS = Math.Abs(recoveryTotal - recoverySensible);
                }

                // All four volumes are taken at height 0: the inlet volumes at the inlet
                // temperatures and the outlet volumes at the outlet temperatures. The outlet
                // volumes go into the outlet streams.
                var VZU1070 = RotorAirVolume.GetActualAirVolumeForHeightAboveSeaLevel(outdoorAir.VolumeFlow, outdoorAir.Temperature, 0);
                var VAB1070 = RotorAirVolume.GetActualAirVolumeForHeightAboveSeaLevel(extractAir.VolumeFlow, extractAir.Temperature, 0);
                var vzu = RotorAirVolume.GetActualAirVolumeForHeightAboveSeaLevel(outdoorAir.VolumeFlow, supplyAirTemperature, 0);
                var vab = RotorAirVolume.GetActualAirVolumeForHeightAboveSeaLevel(extractAir.VolumeFlow, exhaustAirOutletTemperature, 0);

                // VZU1070 fills parameter VB2 and VAB1070 fills VB1. The drop computed from VB2
                // returns as OutletActualPressureDrop and is stored in the exhaust stream. The
                // drop from VB1 returns as InletActualPressureDrop and is stored in the supply
                // stream.
                var pressureDropOutput = CalculateActualPressureDrop(VZU1070, VAB1070, outdoorAirTemperature, centerAirTemperature, extractAir.Temperature,
                    d13, d15, iniData.PKOR, iniData.RotorDepth, bladeAreaPerCubicMeterInSquareMeterPer2, bladeWidthPerHydraulicDiameter);
                var pressureDropOutletActual = pressureDropOutput.OutletActualPressureDrop;
                var pressureDropInletActual = pressureDropOutput.InletActualPressureDrop;

                // Nominal streams carry per-hour mass flows (×3600), the face velocities d17 and
                // d19, and both nominal and actual pressure drops. The exhaust stream passes 0 in
                // the place where the supply stream passes RZLT.
                var nominalSupplyAirStream = new OutletAirStream(vzu, outdoorAirMassFlow * 3600, d17, supplyAirTemperature, supplyAirHumidity, RZFeuchteAt22, RZLT, temperatureEfficiencyOfSupplyAir, humidityEfficiencyOfSupplyAir, deltaPText, pressureDropInletActual);
                var nominalExhaustAirStream = new OutletAirStream(vab, extractAirMassFlow * 3600, d19, exhaustAirOutletTemperature, SchnitTempAt21ne, FeuchtigkeitAbluft15Dr, 0, minimumTemperatureEfficiency, minimumTemperatureEfficiency2, deltaPBot, pressureDropOutletActual);
                // Inlet streams report the unchanged outdoor values and the nudged extract values
                // c3 and c4.
                var actualSupplyAirStream = new InletAirStream(outdoorAir.VolumeFlow, VZU1070, exhaustAirTemperature, c9, c5);
                var actualExhaustAirStream = new InletAirStream(extractAir.VolumeFlow, VAB1070, c3, extractAirAbsoluteHumidity, c4);
                // Warnings come from the nominal outlet streams only.
                warnings = GetWarnings(nominalSupplyAirStream, nominalExhaustAirStream);

                return new RotorCasePerformanceInternalResult(warnings, nominalSupplyAirStream, nominalExhaustAirStream, actualSupplyAirStream, actualExhaustAirStream, recoverySensible, anzeigeRZLS, recoveryTotal,
                    minimumTemperatureRecoveryRatio, maximumTemperatureRecoveryRatio2, c52, c55, YSensible);
            }
            catch (Exception)
            {
                // Any exception thrown in the chain ends here. The result then has null streams
                // and zero numbers, so callers must look for this warning before reading the
                // streams.
                warnings.Add(PerformanceOutputWarning.PerformanceCalculationException);
                return new RotorCasePerformanceInternalResult(warnings, null, null, null, null, 0, 0, 0, 0, 0, 0, 0, 0);

            }
        }

        #region Helpers


        /// <summary>
        /// Adds at most two warnings, each at most once: one when either pressure drop lies outside
        /// 20–250, and one when either velocity is below 0.9. An empty list means both checks
        /// passed.
        /// </summary>
        private static List<PerformanceOutputWarning> GetWarnings(OutletAirStream supply, OutletAirStream exhaust)
        {
            var warnings = new List<PerformanceOutputWarning>();

            if (supply.PressureDrop > 250 || supply.PressureDrop < 20 || exhaust.PressureDrop > 250 || exhaust.PressureDrop < 20)
            {
                warnings.Add(PerformanceOutputWarning.WarningPressureDrop);
            }

            if (supply.Velocity < 0.9 || exhaust.Velocity < 0.9)
            {
                warnings.Add(PerformanceOutputWarning.WarningFaceAirVelocity);
            }

            return warnings;
        }

        /// <summary>
        /// Xeff and Xmax are looked up by name in ConfigBase and parsed with the invariant culture.
        /// Single throws when a name is missing or appears twice, and double.Parse throws on text
        /// that is not a number.
        /// </summary>
        public static IniDataInternal GetIniDataInternal(ProductDataStatic productDataStatic, ProductDataRotor productDataRotor, ProductDataCase caseData)
        {
            return new IniDataInternal(productDataRotor.CKOR, productDataRotor.FKOR, productDataRotor.PKOR, productDataRotor.NKOR, productDataRotor.TKOR, productDataRotor.CSEC, productDataRotor.DFAV,
                double.Parse(productDataStatic.ConfigBase.Single(c => c.Name == "Xeff").Value, CultureInfo.InvariantCulture),
                double.Parse(productDataStatic.ConfigBase.Single(c => c.Name == "Xmax").Value, CultureInfo.InvariantCulture),
                productDataRotor.ST,
                productDataRotor.MK,
                productDataRotor.MS,
                productDataRotor.SA,
                productDataRotor.MD,
                productDataRotor.LB,
                productDataRotor.LH,
                productDataRotor.RL,
                caseData.RD, caseData.RE);
        }

        public static EfficiencyReduction GetEfficiencyReduction(ProductDataStatic data)
        {
            // Reads 17 named constants, one per velocity band of GetEfficiency, in the order the
            // EfficiencyReduction constructor takes them. A missing or duplicated name makes
            // Single throw.
            return new EfficiencyReduction(
                        double.Parse(data.NumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.FAV_smaller_0_95_EfficiencyReduction.ToString()).Value, CultureInfo.InvariantCulture),
                        double.Parse(data.NumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.FAV_smaller_1_00_EfficiencyReduction.ToString()).Value, CultureInfo.InvariantCulture),
                        double.Parse(data.NumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.FAV_smaller_1_01_EfficiencyReduction.ToString()).Value, CultureInfo.InvariantCulture),
                        double.Parse(data.NumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.FAV_smaller_1_02_EfficiencyReduction.ToString()).Value, CultureInfo.InvariantCulture),
                        double.Parse(data.NumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.FAV_smaller_1_03_EfficiencyReduction.ToString()).Value, CultureInfo.InvariantCulture),
                        double.Parse(data.NumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.FAV_smaller_1_04_EfficiencyReduction.ToString()).Value, CultureInfo.InvariantCulture),
                        double.Parse(data.NumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.FAV_smaller_1_05_EfficiencyReduction.ToString()).Value, CultureInfo.InvariantCulture),
                        double.Parse(data.NumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.FAV_smaller_1_06_EfficiencyReduction.ToString()).Value, CultureInfo.InvariantCulture),
                        double.Parse(data.NumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.FAV_smaller_1_07_EfficiencyReduction.ToString()).Value, CultureInfo.InvariantCulture),
                        double.Parse(data.NumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.FAV_smaller_1_08_EfficiencyReduction.ToString()).Value, CultureInfo.InvariantCulture),
                        double.Parse(data.NumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.FAV_smaller_1_09_EfficiencyReduction.ToString()).Value, CultureInfo.InvariantCulture),
                        double.Parse(data.NumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.FAV_smaller_1_10_EfficiencyReduction.ToString()).Value, CultureInfo.InvariantCulture),
                        double.Parse(data.NumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.FAV_smaller_1_11_EfficiencyReduction.ToString()).Value, CultureInfo.InvariantCulture),
                        double.Parse(data.NumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.FAV_smaller_1_12_EfficiencyReduction.ToString()).Value, CultureInfo.InvariantCulture),
                        double.Parse(data.NumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.FAV_smaller_1_13_EfficiencyReduction.ToString()).Value, CultureInfo.InvariantCulture),
                        double.Parse(data.NumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.FAV_smaller_1_14_EfficiencyReduction.ToString()).Value, CultureInfo.InvariantCulture),
                        double.Parse(data.NumberConstants.Single(c => c.Name == IniNumberConstant.NumberConstantNames.FAV_smaller_1_15_EfficiencyReduction.ToString()).Value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Both calls share the density taken from centerTemperature. VB2 pairs with the density
        /// from inletTemperature, and VB1 pairs with the density from outletTemperature.
        /// </summary>
        private static PressureDropOutput CalculateActualPressureDrop(double VB2,
            double VB1,
            double inletTemperature,
            double centerTemperature,
            double outletTemperature,
            double sizeAr,
            double TypWerh,
            double TypDruK,
            double TypRoLg,
            double TypLaDw,
            double TypFuGr)
        {
            var airDensityAt20Kelvin = RotorPressureDrop.GetAirDensityByTemperature(inletTemperature);
            var centerTemperatureCalculated = RotorPressureDrop.GetAirDensityByTemperature(centerTemperature);
            var airDensityAt10Kelvin = RotorPressureDrop.GetAirDensityByTemperature(outletTemperature);
            /** Windgeschwindigkeit **/
            var VG150 = VB2 / 3600 / sizeAr * TypWerh; // Einblasrichtung
            // Velocity as for d17 and d18: per-second flow over sizeAr, times TypWerh, which the
            // caller fills with d13 and d15.
            var fluidVelocity = VB1 / 3600 / sizeAr * TypWerh;

            /** Druckverluste **/
            var pressureDropOutletActual = RotorPressureDrop.CalculatePressureDrop(TypDruK, TypRoLg, centerTemperatureCalculated, airDensityAt20Kelvin, VG150, TypLaDw, TypFuGr, NormVi);

            var pressureDropInletActual = RotorPressureDrop.CalculatePressureDrop(TypDruK, TypRoLg, centerTemperatureCalculated, airDensityAt10Kelvin, fluidVelocity, TypLaDw, TypFuGr, NormVi);

            return new PressureDropOutput(pressureDropOutletActual, pressureDropInletActual);
        }


        /// <summary>
        /// SubTemperatureverhältnis(Version0.9) Quelle: PZ019_WRG_Motorumdrehzahl_EN308_qs
        /// </summary>
        /// <returns>The <see cref="double"/>.</returns>
        private static double GetTemperatureEfficiencyForHumidity(double temperatureEfficiency, double relativeHumidity)
        {
            // The shift is −(rH/100 − 0.5)/10, so 70 % gives −0.02, 30 % gives +0.02 and 50 %
            // leaves the efficiency unchanged. The result is held between 0 and 100.
            var efficiencyReduction = -((relativeHumidity / 100) - 0.5) / 10;
            var newTemperatureEfficiency = temperatureEfficiency + efficiencyReduction;

            if (newTemperatureEfficiency < 0)
            {
                return 0;
            }

            return newTemperatureEfficiency > 100 ? 100 : newTemperatureEfficiency;
        }

        /// <summary>
        /// Subtracts a band value chosen by face velocity and never returns less than 0; velocities
        /// of 1.15 or more come back unchanged. Bands include their upper edge, so 1.034 falls in
        /// the 1.04 band and exactly 1.00 in the 1.00 band.
        /// </summary>
        private static double GetEfficiency(EfficiencyReduction er, double faceAirVelocity, double efficiency)
        {
            if (faceAirVelocity >= maxFaceAirVelocityWithEfficiencyReduction)
            {
                return efficiency;
            }

            double efficiencyReductionValue;

            if (faceAirVelocity <= 0.95)
                efficiencyReductionValue = er.FAV_smaller_0_95_EfficiencyReduction;
            else if (faceAirVelocity <= 1)
                efficiencyReductionValue = er.FAV_smaller_1_00_EfficiencyReduction;
            else if (faceAirVelocity <= 1.01)
                efficiencyReductionValue = er.FAV_smaller_1_01_EfficiencyReduction;
            else if (faceAirVelocity <= 1.02)
                efficiencyReductionValue = er.FAV_smaller_1_02_EfficiencyReduction;
            else if (faceAirVelocity <= 1.03)
                efficiencyReductionValue = er.FAV_smaller_1_03_EfficiencyReduction;
            else if (faceAirVelocity <= 1.04)
                efficiencyReductionValue = er.FAV_smaller_1_04_EfficiencyReduction;
            else if (faceAirVelocity <= 1.05)
                efficiencyReductionValue = er.FAV_smaller_1_05_EfficiencyReduction;
            else if (faceAirVelocity <= 1.06)
                efficiencyReductionValue = er.FAV_smaller_1_06_EfficiencyReduction;
            else if (faceAirVelocity <= 1.07)
                efficiencyReductionValue = er.FAV_smaller_1_07_EfficiencyReduction;
            else if (faceAirVelocity <= 1.08)
                efficiencyReductionValue = er.FAV_smaller_1_08_EfficiencyReduction;
            else if (faceAirVelocity <= 1.09)
                efficiencyReductionValue = er.FAV_smaller_1_09_EfficiencyReduction;
            else if (faceAirVelocity <= 1.10)
                efficiencyReductionValue = er.FAV_smaller_1_10_EfficiencyReduction;
            else if (faceAirVelocity <= 1.11)
                efficiencyReductionValue = er.FAV_smaller_1_11_EfficiencyReduction;
            else if (faceAirVelocity <= 1.12)
                efficiencyReductionValue = er.FAV_smaller_1_12_EfficiencyReduction;
            else if (faceAirVelocity <= 1.13)
                efficiencyReductionValue = er.FAV_smaller_1_13_EfficiencyReduction;
            else if (faceAirVelocity <= 1.14)
                efficiencyReductionValue = er.FAV_smaller_1_14_EfficiencyReduction;
            else if (faceAirVelocity <= maxFaceAirVelocityWithEfficiencyReduction)
                efficiencyReductionValue = er.FAV_smaller_1_15_EfficiencyReduction;
            else efficiencyReductionValue = 0;

            var newefficiency = efficiency - efficiencyReductionValue;

            if (newefficiency < 0)
            {
                newefficiency = 0;
            }

            return newefficiency;
        }

        #region RRG

        /// <summary>
        /// EffMaxWerte(15.04.2008)
        /// </summary>
        /// <param name="rH">relative Humidity</param>
        /// <param name="tL">Temperature outdoor air</param>
        /// <param name="Art"></param>
        /// <returns></returns>
        public static double SorpIso(double rH, double tL, double Art)
        {
            var c16 = 0.0;

            // Scales rH by Art/50 and by a temperature factor of 1 + 0.0075 × (25 − tL), then
            // holds the result between 0 and 90. Example: rH 60, Art 2 and tL 15 give 2.4 × 1.075
            // = 2.58.
            c16 = rH * Art / 50 * (100 + ((25 - tL) * 0.75)) / 100;

            if (c16 > 90)
            {
                c16 = 90;
            }

            // Sicherheitseinbau
            if (c16 < 0)
            {
                c16 = 0;
            }

            return c16;
        }
        #endregion

        /// <summary>
        /// Thresholds are inclusive lower bounds: 74 and above is H1, 70 is H2, 65 is H3, 60 is H4,
        /// and anything lower, or NaN, is H5. For example, 72 gives H2.
        /// </summary>
        public static string GetRotorEnergyEfficiencyClass(double energyEfficiency)
        {
            if (energyEfficiency >= 74)
            {
                return "H1";
            }

            if (energyEfficiency >= 70)
            {
                return "H2";
            }

            if (energyEfficiency >= 65)
            {
                return "H3";
            }

            if (energyEfficiency >= 60)
            {
                return "H4";
            }
            return "H5";
        }

        #endregion
    }
}
