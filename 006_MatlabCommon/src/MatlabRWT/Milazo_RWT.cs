/*
 * Rates a rotary heat exchanger. The public entry converts the CASER input types to internal
 * types, runs the calculation and converts the result back. The calculation takes these steps: (1)
 * build the inflow area from the wheel size; (2) fill the inlet states; (3) pick the colder inlet
 * as the cold side; (4) read pressure drop and efficiencies from spline curves over face velocity;
 * (5) correct them for temperature, mass ratio and caps; (6) compute the outlet states with
 * FillAir2R; then add leakage, heat flows and effectiveness values. Results are written into
 * RWT.result in slots ordered by stream 1 and stream 3, not by cold and warm.
 */
using System;
using CASER = MatlabCommon.CASER;
using MatlabCommon;
using static MatlabCommon.ExchangerDefinitions;

namespace MatlabRWT
{
    // Function [airout, RWT, errorcodes] = Milazo_RWT(airin, RWT, control)
    public static class Milazo_RWT
    {
        public static CASER.CASERDefinitions.RWTResult Fkt(CASER.CASERDefinitions.AIR airIn, CASER.CASERDefinitions.RWT rwtIn, CASER.CASERDefinitions.Control controlIn)
        {
            AIR inAir = new AIR(airIn);
            MatlabCommon.ExchangerDefinitions.RWT rwt = new MatlabCommon.ExchangerDefinitions.RWT(rwtIn);
            Control control = new Control(controlIn);
            var result = Fkt(inAir, rwt, control);

            return result.GetAsRWTCASERResult();
        }

        private static MatlabCommon.ExchangerDefinitions.RWTResult Fkt(AIR airIn, MatlabCommon.ExchangerDefinitions.RWT RWT,
            Control control)
        {
            MatlabCommon.ExchangerDefinitions.RWTResult result = new MatlabCommon.ExchangerDefinitions.RWTResult();

            double sectorized;
            // Any nonzero definition[5] counts as sectorized.
            if (RWT.definition[5] == 0.0)
            {
                sectorized = 0.0;
            }
            else
            {
                sectorized = 1.0;
            }

            double diameter = RWT.definition[6];
            // Diameter is converted to metres by dividing by 1000, then reduced by 0.08.
            double innerDiameter = diameter / 1000.0 - 0.08;
            double hubPlateSize = Hubplatesize.Fkt(diameter, sectorized) / 1000.0;
            // This is the annulus between the inner diameter and the hub plate, using 3.141,
            // halved because each stream passes through half of the wheel face.
            double inflowArea = (Math.Pow(innerDiameter, 2.0) - Math.Pow(hubPlateSize, 2.0)) * 3.141 / 4.0 * 0.5;
            AIR airin = airIn.Clone();

            // When control[6] is 0, mass flows come from hourly volume flows, using density 1.2
            // scaled by pressure over 101325 Pa.
            if (control[6] == 0.0)
            {
                airin.mdot[1] = airin.Vdot_h[1] * 1.2 / 3600.0 * airin.p[1] / 101325.0;
                airin.mdot[3] = airin.Vdot_h[3] * 1.2 / 3600.0 * airin.p[3] / 101325.0;
            }

            // FillAir1R needs mass flows, so the volume flow conversion above must come first.
            AIR airout = FillAir1R.Fkt(airin, inflowArea);

            int coldIndex;
            int warmIndex;
            double massFluxCold;
            double massFluxWarm;
            double massRatio;
            double velocityCold;
            double velocityWarm;
            // When the inlet temperatures are equal, stream 1 is taken as cold.
            if (airout.T[1] <= airout.T[3])
            {
                coldIndex = 1;
                warmIndex = 3;
                massFluxCold = airout.mdot[coldIndex] / inflowArea;
                massFluxWarm = airout.mdot[warmIndex] / inflowArea;
                // In both branches massRatio is cold flux over warm flux.
                massRatio = massFluxCold / massFluxWarm;
                // Velocity is mass flux over a fixed density of 1.2, not the computed density.
                velocityCold = massFluxCold / 1.2;
                velocityWarm = massFluxWarm / 1.2;
            }
            else
            {
                coldIndex = 3;
                warmIndex = 1;
                massFluxCold = airout.mdot[coldIndex] / inflowArea;
                massFluxWarm = airout.mdot[warmIndex] / inflowArea;
                massRatio = massFluxCold / massFluxWarm;
                velocityCold = massFluxCold / 1.2;
                velocityWarm = massFluxWarm / 1.2;
            }

            // parameters joins RWT.physical entries 1–20 and RWT.Parameter entries 1–30. Each
            // curve below takes a leading value and six entries of it.
            MDblList parameters = new MDblList(RWT.physical, 1, 20, RWT.Parameter, 1, 30);
            MDblList pressureDropCurve = new MDblList(0.0, parameters, 1, 6);
            MDblList efficiencyCurveLow = new MDblList(50.0, parameters, 7, 12);
            MDblList efficiencyCurveHigh = new MDblList(50.0, parameters, 13, 18);
            MDblList humidityCurveLow = new MDblList(50.0, parameters, 19, 24);
            MDblList humidityCurveHigh = new MDblList(50.0, parameters, 25, 30);
            // x holds seven velocity nodes from 0 to 3, which serve as the spline abscissa for
            // every curve.
            MDblList x = new MDblList(new double[]
            {
                0.0,
                0.25,
                0.5,
                0.75,
                1.0,
                2.0,
                3.0
            });

            double maxEfficiency = parameters[37];

            double pressureDropCold = Spline.Fkt(x, pressureDropCurve, velocityCold);
            double pressureDropWarm = Spline.Fkt(x, pressureDropCurve, velocityWarm);
            // The spline value is scaled linearly by parameters[32] and offset by parameters[31].
            pressureDropCold = parameters[31] + parameters[32] * pressureDropCold;
            pressureDropWarm = parameters[31] + parameters[32] * pressureDropWarm;

            double efficiencyLow = Spline.Fkt(x, efficiencyCurveLow, velocityCold);
            double efficiencyHigh = Spline.Fkt(x, efficiencyCurveHigh, velocityCold);

            double meanTemperature = (airout.T[1] + airout.T[3]) * 0.5;
            // This interpolates linearly in mean temperature: 15 gives the low curve and 30 the
            // high curve, and values beyond extrapolate. Example: low 70, high 76 and mean 20 give
            // 72.
            double temperatureEfficiency = efficiencyLow + (efficiencyHigh - efficiencyLow) / 15.0 * (meanTemperature - 15.0);
            temperatureEfficiency = parameters[34] * temperatureEfficiency + parameters[33];
            temperatureEfficiency = Math.Min(phi_korr.Fkt(temperatureEfficiency, massRatio), 98.0);
            // This also keeps the warm-side value below 98; for example, massRatio 1.1 and
            // efficiency 92 give 101.2, so efficiency becomes about 89.09.
            if (temperatureEfficiency * massRatio > 98.0)
            {
                temperatureEfficiency = 98.0 / massRatio;
            }

            double coldOutletTemperature = airout.T[coldIndex] + temperatureEfficiency / 100.0 * (airout.T[warmIndex] - airout.T[coldIndex]);
            // Energy balance on the mass ratio: the warm stream cools by massRatio times the rise
            // of the cold stream.
            double warmOutletTemperature = airout.T[warmIndex] - massRatio * (coldOutletTemperature - airout.T[coldIndex]);

            // The limit efficiency lies midway between the maximum and the actual efficiency, but
            // never below the actual one.
            double limitEfficiency = Math.Max((maxEfficiency + temperatureEfficiency) / 2.0, temperatureEfficiency);
            double coldOutletTemperatureLimit = airout.T[coldIndex] + limitEfficiency / 100.0 * (airout.T[warmIndex] - airout.T[coldIndex]);
            double warmOutletTemperatureLimit = airout.T[warmIndex] - massRatio * (coldOutletTemperatureLimit - airout.T[coldIndex]);

            // Condensate is warm inlet humidity minus saturation at the warm outlet. It is clamped
            // at 0 below, so the warm stream never gains moisture here.
            double condensate = airout.x[warmIndex] - MatlabCommon.xs_t_p.Fkt(warmOutletTemperature, airout.p[warmIndex]);
            double condensateLimit = airout.x[warmIndex] - MatlabCommon.xs_t_p.Fkt(warmOutletTemperatureLimit, airout.p[warmIndex]);

            condensate = Math.Max(0.0, condensate);
            condensateLimit = Math.Max(0.0, condensateLimit);

            // The weight goes from 0 to 1 as condensate goes from 0.001 to 0.002; for example,
            // 0.0015 gives 0.5. Small condensate relies fully on the limit value.
            double weight = condensate * 1000.0 - 1.0;
            weight = Math.Max(Math.Min(weight, 1.0), 0.0);

            double moistureTransfer = condensate * weight + condensateLimit * (1.0 - weight);

            double humidityEfficiencyLow = Spline.Fkt(x, humidityCurveLow, velocityCold);
            // The high humidity curve is read at the warm velocity, while the low curve uses the
            // cold velocity.
            double humidityEfficiencyHigh = Spline.Fkt(x, humidityCurveHigh, velocityWarm);
            meanTemperature = (airout.T[1] + airout.T[3]) * 0.5;

            double humidityEfficiency = humidityEfficiencyLow + (humidityEfficiencyHigh - humidityEfficiencyLow) / 15.0 * (meanTemperature - 15.0);
            humidityEfficiency = Math.Min(100.0, Math.Max(0.0, humidityEfficiency));

            double humidityEfficiencyWarm = humidityEfficiency;
            double rotorType = RWT.definition[4];

            // These are the condensation-based values, read back at indices 1 to 3 if the sorption
            // path does worse.
            MDblList fallbackValues = new MDblList(new double[]
            {
                moistureTransfer,
                humidityEfficiency,
                humidityEfficiencyWarm
            });

            // When definition[4] is above 1, the code switches to a sorption path that uses the
            // humidity difference instead of condensation.
            if (RWT.definition[4] > 1.0)
            {
                humidityEfficiencyLow = Spline.Fkt(x, humidityCurveLow, velocityCold);
                humidityEfficiencyHigh = Spline.Fkt(x, humidityCurveHigh, velocityWarm);
                meanTemperature = (airout.T[1] + airout.T[3]) * 0.5;
                humidityEfficiency = humidityEfficiencyLow + (humidityEfficiencyHigh - humidityEfficiencyLow) / 15.0 * (meanTemperature - 15.0);

                // Mean pressure over 101325 gives a factor of 1 at standard pressure, clamped to
                // the range 0.95 to 1.05.
                double pressureFactor = 0.2 * (airout.p[1] + airout.p[3]) / 2.0 / 101325.0 + 0.8;
                humidityEfficiency *= Math.Min(1.05, Math.Max(0.95, pressureFactor));
                humidityEfficiency = Math.Min(phi_korr.Fkt(humidityEfficiency, massRatio), 95.0);
                if (humidityEfficiency * massRatio > 95.0)
                {
                    humidityEfficiency = 95.0 / massRatio;
                }

                moistureTransfer = airout.x[warmIndex] - airout.x[coldIndex];
                humidityEfficiencyWarm = Math.Min(humidityEfficiency * massRatio, 95.0);

                // The two paths are compared by moisture transfer times efficiency. If sorption
                // gives less, the condensation values return and rotorType becomes 1.
                if (moistureTransfer * humidityEfficiency < fallbackValues[1] * fallbackValues[2])
                {
                    moistureTransfer = fallbackValues[1];
                    humidityEfficiency = fallbackValues[2];
                    humidityEfficiencyWarm = fallbackValues[3];
                    rotorType = 1.0;
                }
            }

            // The argument order matters: humidityEfficiencyWarm becomes eps_WL, and
            // moistureTransfer becomes kdP, so FillAir2R moves the warm mass flow times the two of
            // them, over 100.
            airout = FillAir2R.Fkt(airout, coldIndex, warmIndex, humidityEfficiency, humidityEfficiencyWarm, temperatureEfficiency, pressureDropCold, pressureDropWarm, moistureTransfer, rotorType);

            Lekage_RWT.Res leakageResult = Lekage_RWT.Fkt(control[9], RWT, airout);

            double heatFlowCold = airout.mdot[coldIndex] * (airout.h[coldIndex + 1] - airout.h[coldIndex]);
            double heatFlowWarm = airout.mdot[warmIndex] * (airout.h[warmIndex] - airout.h[warmIndex + 1]);

            // Both enthalpies use the lower humidity of inlet and outlet, so the difference is
            // sensible heat only.
            h_t_x_p.Res exhaustOutlet = h_t_x_p.Fkt(airout.T[4], Math.Min(airout.x[3], airout.x[4]), airout.p[4]);
            h_t_x_p.Res exhaustInlet = h_t_x_p.Fkt(airout.T[3], Math.Min(airout.x[3], airout.x[4]), airout.p[3]);
            double exhaustSensibleHeat = airout.mdot[3] * (exhaustOutlet.h - exhaustInlet.h);

            h_t_x_p.Res supplyOutlet = h_t_x_p.Fkt(airout.T[2], Math.Min(airout.x[1], airout.x[2]), airout.p[2]);
            h_t_x_p.Res supplyInlet = h_t_x_p.Fkt(airout.T[1], Math.Min(airout.x[1], airout.x[2]), airout.p[1]);
            double supplySensibleHeat = airout.mdot[1] * (supplyInlet.h - supplyOutlet.h);

            double humidityEffectivenessCold;
            double humidityEffectivenessWarm;
            // A humidity or temperature gap below 1e-6, including a negative one, gives 0 instead
            // of a division.
            if (airout.x[warmIndex] - airout.x[coldIndex] < 1e-06)
            {
                humidityEffectivenessCold = 0.0;
                humidityEffectivenessWarm = 0.0;
            }
            else
            {
                humidityEffectivenessCold = (airout.x[coldIndex + 1] - airout.x[coldIndex]) / (airout.x[warmIndex] - airout.x[coldIndex]);
                humidityEffectivenessWarm = (airout.x[warmIndex] - airout.x[warmIndex + 1]) / (airout.x[warmIndex] - airout.x[coldIndex]);
            }

            double temperatureEffectivenessCold;
            double temperatureEffectivenessWarm;
            if (airout.T[warmIndex] - airout.T[coldIndex] < 1e-06)
            {
                temperatureEffectivenessCold = 0.0;
                temperatureEffectivenessWarm = 0.0;
            }
            else
            {
                temperatureEffectivenessCold = (airout.T[coldIndex + 1] - airout.T[coldIndex]) / (airout.T[warmIndex] - airout.T[coldIndex]);
                temperatureEffectivenessWarm = (airout.T[warmIndex] - airout.T[warmIndex + 1]) / (airout.T[warmIndex] - airout.T[coldIndex]);
            }

            // Exhaust is cold here, so the warm values fill the stream 1 slots. Slot 8 therefore
            // always holds the stream 1 temperature effectiveness, and slot 10 holds the stream 3
            // value.
            if (coldIndex == 3)
            {
                RWT.result[1] = pressureDropWarm;
                RWT.result[2] = pressureDropCold;
                RWT.result[3] = 0.0;
                RWT.result[4] = 0.0;
                RWT.result[5] = 0.0;
                RWT.result[6] = 0.0;
                RWT.result[7] = pressureDropCold;
                RWT.result[8] = temperatureEffectivenessWarm;
                RWT.result[9] = temperatureEfficiency / 100.0;
                RWT.result[10] = temperatureEffectivenessCold;
                RWT.result[11] = temperatureEfficiency / 100.0;
                RWT.result[12] = heatFlowWarm;
                RWT.result[13] = heatFlowCold;
                RWT.result[21] = humidityEffectivenessWarm;
                RWT.result[22] = humidityEffectivenessCold;
                RWT.result[27] = velocityWarm;
                RWT.result[28] = velocityCold;
                RWT.result[40] = pressureDropWarm;
            }
            else
            {
                RWT.result[1] = pressureDropCold;
                RWT.result[2] = pressureDropWarm;
                RWT.result[3] = 0.0;
                RWT.result[4] = 0.0;
                RWT.result[5] = 0.0;
                RWT.result[6] = 0.0;
                RWT.result[7] = pressureDropWarm;
                RWT.result[8] = temperatureEffectivenessCold;
                RWT.result[9] = temperatureEfficiency / 100.0;
                RWT.result[10] = temperatureEffectivenessWarm;
                RWT.result[11] = temperatureEfficiency / 100.0;
                RWT.result[12] = heatFlowCold;
                RWT.result[13] = heatFlowWarm;
                RWT.result[21] = humidityEffectivenessCold;
                RWT.result[22] = humidityEffectivenessWarm;
                RWT.result[27] = velocityCold;
                RWT.result[28] = velocityWarm;
                RWT.result[40] = pressureDropCold;
            }

            // Efficiency receives the stream 3 temperature effectiveness from slot 10, so it must
            // run after the slots above are filled.
            Efficiency.Res efficiency = Efficiency.Fkt(airout, pressureDropCold, RWT.result[10]);

            RWT.result[14] = -99.0;
            RWT.result[15] = efficiency.Effizienzzahl;
            RWT.result[16] = efficiency.Klasse;
            // Condensate mass flow is condensate per kilogram times the mass flow at outlets 2 and
            // 4.
            RWT.result[17] = airout.xliquid[2] * airout.mdot[2];
            RWT.result[18] = airout.xliquid[4] * airout.mdot[4];

            // Zwilling takes the stream 1 temperature effectiveness from slot 8.
            double rWZ = Zwilling.Fkt(airout.T[1], airout.T[3], RWT.result[8]).RWZ2;

            RWT.result[19] = rWZ;

            RWT.result[20] = 0.0;
            RWT.result[23] = efficiency.ERP16;
            RWT.result[24] = efficiency.ERP18;
            RWT.result[25] = leakageResult.OACF;
            RWT.result[26] = leakageResult.EATR * 100.0;
            RWT.result[29] = 0.0;
            RWT.result[30] = leakageResult.optSpuelzonenwinkel;
            RWT.result[31] = 0.0;
            RWT.result[32] = efficiency.Total_Efficiency;
            RWT.result[33] = efficiency.Temperature_Effectiveness;
            RWT.result[34] = efficiency.Latent_Effectiveness;
            RWT.result[35] = efficiency.Total_Effectiveness;
            RWT.result[36] = efficiency.Temperature_Effectiveness_dry;
            RWT.result[37] = supplySensibleHeat;
            RWT.result[38] = exhaustSensibleHeat;
            RWT.result[39] = leakageResult.LCLASS;
            RWT.result[41] = efficiency.Temperature_Effectiveness;
            RWT.result[42] = efficiency.Latent_Effectiveness;
            RWT.result[43] = efficiency.Total_Effectiveness;
            RWT.result[44] = 0.0;
            RWT.result[45] = 0.0;
            RWT.result[46] = 0.0;
            RWT.result[47] = 0.0;
            RWT.result[48] = 0.0;
            RWT.result[49] = 0.0;
            RWT.result[50] = 0.0;
            result.result = RWT.result;

            // The error codes are set to 0 whenever the calculation returns.
            result.errorcodes.SetValue(0.0);
            result.air = airout.Clone();

            return result;
        }
    }
}
