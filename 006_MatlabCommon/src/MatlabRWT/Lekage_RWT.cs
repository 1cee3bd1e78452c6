/*
 * Estimates leakage and carry-over of a rotary exchanger from a pressure difference, the wheel
 * definition and parameters, and the air state. It returns an outdoor air correction factor, a
 * transfer ratio, a leakage class 1 to 5, and a purge angle limited to 1 to 5.
 */
using System;
using static MatlabCommon.ExchangerDefinitions;

namespace MatlabRWT
{
    // Function [OACF EATR LCLASS optSpuelzonenwinkel] = Lekage_RWT(dp2211,RWT,AIR)
    public static class Lekage_RWT
    {
        /// <summary>
        /// OACF is the total flow over mdot[4], EATR is a transfer ratio, LCLASS is a class from 1
        /// to 5, and optSpuelzonenwinkel is a purge angle.
        /// </summary>
        public struct Res
        {
            public double OACF;

            public double EATR;

            public double LCLASS;

            public double optSpuelzonenwinkel;
        }

        public static Res Fkt(double dp2211, MatlabCommon.ExchangerDefinitions.RWT RWT,
            AIR AIR)
        {
            Res result = default;
            double pressureDifference = dp2211;
            double dp = RWT.definition[11];
            double rotorType = RWT.definition[10];

            double mdotsupply = AIR.mdot[4];
            // This is definition[6]/1000 times definition[12] times 3.141, over 60.
            double wheelSpeed = RWT.definition[6] / 1000.0 * RWT.definition[12] * 3.141 / 60.0;
            double dwellTime = RWT.definition[13] / 1000.0 / AIR.v[1];

            // Carry-over grows with speed, dwell time, diameter, and the velocity and density of
            // the stream.
            double carryOverSupply = wheelSpeed * dwellTime * RWT.definition[6] / 1000.0 * 0.25 * AIR.v[1] * AIR.rho[1];

            double carryOverExhaust = wheelSpeed * dwellTime * RWT.definition[6] / 1000.0 * 0.25 * AIR.v[3] * AIR.rho[3];

            double leakageCoefficient;
            // Band selection and the interpolation both use the absolute value.
            if (Math.Abs(pressureDifference) < 100.0)
            {
                // This interpolates linearly between Parameter[20] to [24], placed at 0, 100, 200,
                // 400 and 800. Example: |dp| = 150 lies halfway between Parameter[21] and
                // Parameter[22]. From 800 up the value is constant.
                leakageCoefficient = Math.Abs(pressureDifference) / 100.0 * (RWT.Parameter[21] - RWT.Parameter[20]) + RWT.Parameter[20];
            }
            else if (Math.Abs(pressureDifference) < 200.0)
            {
                leakageCoefficient = (Math.Abs(pressureDifference) - 100.0) / 100.0 * (RWT.Parameter[22] - RWT.Parameter[21]) + RWT.Parameter[21];
            }
            else if (Math.Abs(pressureDifference) < 400.0)
            {
                leakageCoefficient = (Math.Abs(pressureDifference) - 200.0) / 200.0 * (RWT.Parameter[23] - RWT.Parameter[22]) + RWT.Parameter[22];
            }
            else if (Math.Abs(pressureDifference) < 800.0)
            {
                leakageCoefficient = (Math.Abs(pressureDifference) - 400.0) / 400.0 * (RWT.Parameter[24] - RWT.Parameter[23]) + RWT.Parameter[23];
            }
            else
            {
                leakageCoefficient = RWT.Parameter[24];
            }

            // Unlike the band choice, this leakage uses the signed pressure difference, so a
            // negative difference gives negative leakage.
            double leakageSupply = leakageCoefficient * pressureDifference * RWT.definition[6] / 1000.0 * AIR.rho[4] / 3600.0;
            // Exhaust leakage adds twice the pressure difference between indices 3 and 2.
            double leakageExhaust = leakageCoefficient * (pressureDifference + 2.0 * (AIR.p[3] - AIR.p[2])) * RWT.definition[6] / 1000.0 * AIR.rho[3] / 3600.0;
            if (dp == 1.0)
            {
                carryOverSupply = 0.0;
            }
            if (rotorType == 2.0)
            {
                // The two conditions are separate, so when both hold the leakage is scaled by
                // Parameter[9] twice.
                leakageSupply = RWT.Parameter[9] * leakageSupply;
                leakageExhaust = RWT.Parameter[9] * leakageExhaust;
            }
            if (RWT.definition[1] > 20.0)
            {
                leakageSupply = RWT.Parameter[9] * leakageSupply;
                leakageExhaust = RWT.Parameter[9] * leakageExhaust;
            }
            double relativePressure = pressureDifference / 100.0;

            // This is a quadratic in the pressure difference in hundreds, with coefficients
            // Parameter[27] to [29].
            double eatrFactor = RWT.Parameter[27] + RWT.Parameter[28] * relativePressure + RWT.Parameter[29] * relativePressure * relativePressure;

            // Example: mdot 1.0 with net extra inflow 0.04 gives OACF 1.04, which falls into class
            // 2 below.
            result.OACF = (mdotsupply + leakageSupply + leakageExhaust + carryOverExhaust - carryOverSupply) / mdotsupply;

            result.EATR = eatrFactor * carryOverSupply / mdotsupply / result.OACF;
            if (pressureDifference < 0.0)
            {
                result.EATR = (eatrFactor * carryOverSupply - leakageSupply - leakageExhaust) / mdotsupply / result.OACF;
            }
            if (Math.Abs(result.OACF - 1.0) < 0.031)
            {
                result.LCLASS = 1.0;
            }
            else if (Math.Abs(result.OACF - 1.0) < 0.051)
            {
                result.LCLASS = 2.0;
            }
            else if (Math.Abs(result.OACF - 1.0) < 0.071)
            {
                result.LCLASS = 3.0;
            }
            else if (Math.Abs(result.OACF - 1.0) < 0.101)
            {
                result.LCLASS = 4.0;
            }
            else
            {
                result.LCLASS = 5.0;
            }
            // At a difference of 0 with positive Parameter[26], the power is 0 and the quotient is
            // infinite, so the angle clamps to 5.
            double purgeAngle = 51632.64 / (RWT.Parameter[25] * Math.Pow(Math.Abs(pressureDifference), RWT.Parameter[26]));
            result.optSpuelzonenwinkel = Math.Min(5.0, Math.Max(1.0, purgeAngle));
            return result;
        }
    }
}
