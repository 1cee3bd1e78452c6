/*
 * Static psychrometric helpers for moist air, where pL and pA pressures are taken in hPa and
 * multiplied by 100 to get Pa, humidity ratios are taken in g/kg and divided by 1000, and
 * temperatures are in °C. Ps (saturation pressure from temperature) and Ts (temperature from
 * pressure, by range) are the base that Fxs, Fr, Fx, Ftc, Ftr, Ftf, Fxf and Thr build on, and Fh
 * builds on Fxs. Ftf, Fth and Thr find a temperature by stepping and then interpolating. NNh and
 * NNp convert between a height and a pressure. No method keeps state, so calls can come in any
 * order.
 */
using System;
using Rotor.Definitions;

namespace Rotor.Basics
{
    public static class HXCalc
    {
        /// <summary>
        /// A cubic polynomial in its argument: 0 gives 1.006256 and 20 gives about 1.00685. Fth
        /// passes it an enthalpy-based estimate in place of a temperature.
        /// </summary>
        public static double Cp(double t)
        {
            return 1.006256 + 2.12536 * Math.Pow(10.0, -5.0) * t + 4.180195 * Math.Pow(10.0, -7.0) * t * t - 1.521916 * Math.Pow(10.0, -10.0) * Math.Pow(t, 3.0);
        }

        /// <summary>
        /// Works in Pa and kelvin internally. Dry air (x = 0) at 1013 hPa and 20 °C gives about
        /// 1.204, and the result falls as t rises.
        /// </summary>
        public static double Fd(double pL, double t, double x)
        {
            return (1.0 + x / 1000.0) / (x / 1000.0 + 0.6222) * (pL * 100.0) / 461.39 / (273.15 + t);
        }

        /// <summary>
        /// Enthalpy that allows for humidity above saturation. The part of x above Fxs goes into a
        /// separate condensate term, and the vapour term then counts only the saturation amount.
        /// </summary>
        public static double Fh(double pL, double t, double x)
        {
            double saturationHumidity = Fxs(pL, t) / 1000.0;
            double condensateEnthalpy;
            // At 0 °C and above, the excess is weighted by 4.19·t. For example, at 1013 hPa and 20
            // °C Fxs is about 14.69 g/kg, so x = 20 puts 5.31 g/kg (about 0.445) into this term,
            // and the total comes to about 57.9.
            if (t >= 0.0 && x / 1000.0 > saturationHumidity)
            {
                condensateEnthalpy = (x / 1000.0 - saturationHumidity) * 4.19 * t;
            }
            else if (t < 0.0 && x / 1000.0 > saturationHumidity)
            {
                // Below 0 °C the weight -334 + 2.09·t is negative, so the excess lowers the
                // enthalpy.
                condensateEnthalpy = (x / 1000.0 - saturationHumidity) * (-334.0 + 2.09 * t);
            }
            else
            {
                condensateEnthalpy = 0.0;
                // In the unsaturated case the actual x replaces the saturation value, so the
                // return line uses the real humidity and adds no condensate.
                saturationHumidity = x / 1000.0;
            }

            return 1.01 * t + saturationHumidity * (1.86 * t + 2501.0) + condensateEnthalpy;
        }

        /// <summary>
        /// The same sum as Fh's unsaturated case, but with no saturation check, so it keeps rising
        /// with x past the saturation limit.
        /// </summary>
        public static double FHxt(double t, double x)
        {
            return 1.01 * t + x / 1000.0 * (1.86 * t + 2501.0);
        }

        public static void SXht(double h, double t)
        {
            _ = 1000.0 * (h - 1.01 * t) / (1.86 * t + 2501.0);
        }

        public static double FThx(double h, object t)
        {
            double humidity = 0.0;
            return (h - 2.501 * humidity) / (1.01 + 0.00186 * humidity);
        }

        /// <summary>
        /// Relative humidity in percent: the vapour pressure implied by x, divided by Ps(t). This
        /// is the inverse of Fx. For example, 7.3 g/kg at 1013 hPa and 20 °C gives about 1175 Pa
        /// over 2337 Pa, which is about 50.3 %.
        /// </summary>
        public static double Fr(double pL, double t, double x)
        {
            return x / 1000.0 / (0.6222 + x / 1000.0) * (pL * 100.0) / Ps(t) * 100.0;
        }

        /// <summary>
        /// Converts x to a vapour pressure and inverts it with Ts. Below 100 Pa it returns -99
        /// without calling Ts; for example, 0.5 g/kg at 1013 hPa gives about 81 Pa and so returns
        /// -99.
        /// </summary>
        public static double Ftc(double pL, double xL)
        {
            double humidity = xL / 1000.0;
            double vapourPressure = humidity / (0.6222 + humidity) * (pL * 100.0);
            if (vapourPressure < 100.0)
            {
                return -99.0;
            }

            return Ts(vapourPressure);
        }

        /// <summary>
        /// Searches upward in temperature for the point where the saturated enthalpy reaches the
        /// air's enthalpy plus a (saturation minus actual humidity)·4.19·T term, then interpolates
        /// linearly inside the last step. Fxf relies on this result.
        /// </summary>
        public static double Ftf(double pL, double t, double xL)
        {
            double previousEnthalpySaturated = 0.0;
            double previousEnthalpyMixed = 0.0;
            double enthalpyMixed = 0.0;
            double saturationHumidity = 0.0;
            double saturationPressure = 0.0;
            double temperature = 0.0;
            double enthalpySaturated = 0.0;
            double enthalpy = 0.0;
            double pressureAtT = Ps(t);
            double humidity = xL / 1000.0;
            double vapourPressure = humidity * (pL * 100.0) / (0.6222 + humidity);
            // If x implies a higher vapour pressure than Ps(t), allowing a 1e-5 Pa tolerance, the
            // starting enthalpy uses the saturation humidity at t instead of x.
            double airHumidity = ((!(pressureAtT - vapourPressure >= -Math.Pow(10.0, -5.0))) ? (0.6222 * pressureAtT / (pL * 100.0 - pressureAtT)) : humidity);
            enthalpy = 1.01 * t + airHumidity * (1.86 * t + 2501.0);
            enthalpySaturated = 0.0;
            // The search starts a little below the point where x would saturate: Ts of the vapour
            // pressure minus 2, rounded by Convert.ToInt32 to a whole degree (ties go to even).
            // Below 100 Pa it starts at -22, the same range that makes Ftc return -99.
            temperature = ((!(vapourPressure < 100.0)) ? Convert.ToInt32(Ts(vapourPressure) - 2.0) : (-22.0));
            double step = 1.0;
            while (true)
            {
                // The step is added before the first test, so the first temperature checked is the
                // start plus 1.
                temperature += step;
                saturationPressure = Ps(temperature);
                saturationHumidity = 0.6222 * saturationPressure / (pL * 100.0 - saturationPressure);
                enthalpySaturated = 1.01 * temperature + saturationHumidity * (1.86 * temperature + 2501.0);
                enthalpyMixed = enthalpy + (saturationHumidity - humidity) * 4.19 * temperature;
                // Once the saturated enthalpy is no longer below the mixed value, the loop stops,
                // and temperature and step then describe the step that crossed.
                if (!(enthalpySaturated < enthalpyMixed))
                {
                    break;
                }

                previousEnthalpyMixed = enthalpyMixed;
                previousEnthalpySaturated = enthalpySaturated;
                // The step is a quarter of the enthalpy gap but never less than 1, so the loop
                // moves faster while it is far from the crossing.
                step = (enthalpyMixed - enthalpySaturated) / 4.0;
                if (step < 1.0)
                {
                    step = 1.0;
                }
            }

            // ratio is the gap before the last step divided by the overshoot after it. Both are
            // non-negative, so the result lies inside the last step. If the first test already
            // stops the loop, both previous values are still 0, ratio is 0, and the result is
            // temperature minus step.
            double ratio = (previousEnthalpyMixed - previousEnthalpySaturated) / (enthalpySaturated - enthalpyMixed);
            // Interpolation within the last step, giving temperature minus step/(1+ratio).
            return (temperature * (1.0 + ratio) - step) / (1.0 + ratio);
        }

        /// <summary>
        /// Temperature from enthalpy hv. It first makes a direct estimate that ignores saturation.
        /// Only if hv is below the unsaturated enthalpy at that estimate does it search with Fh,
        /// which counts condensate.
        /// </summary>
        public static double Fth(double pL, double hv, double xL)
        {
            double humidity = xL / 1000.0;
            // Cp receives hv - 2501·x, which serves here as an approximate temperature.
            double temperature = (hv - 2501.0 * humidity) / (Cp(hv - 2501.0 * humidity) + 1.86 * humidity);
            double dewPoint = Ftc(pL, xL);
            double enthalpy = 0.0;
            if (hv < 1.01 * temperature + humidity * (1.86 * temperature + 2501.0))
            {
                // Searches downward in 1-degree steps from Ftc's dew point plus 1, rounded to a
                // whole degree, until Fh falls to hv or below. A -99 from Ftc makes the search
                // start at -98.
                temperature = Convert.ToInt32(dewPoint + 1.0);
                double previousEnthalpy;
                while (true)
                {
                    previousEnthalpy = enthalpy;
                    enthalpy = Fh(pL, temperature, xL);
                    if (!(enthalpy > hv))
                    {
                        break;
                    }

                    temperature -= 1.0;
                }

                // Interpolates over the last 1-degree step: enthalpy is at temperature and
                // previousEnthalpy is at temperature + 1, so the fraction of the way hv lies
                // between them is added.
                temperature += (hv - enthalpy) / (previousEnthalpy - enthalpy);
            }

            return temperature;
        }

        /// <summary>
        /// Calculates the Dew Point
        /// </summary>
        /// <param name="pL">Luftdruck in hPa</param>
        /// <param name="RL">RelativeFeuchte in %rF</param>
        /// <param name="xL"></param>
        public static double Ftr(double pL, double RL, double xL)
        {
            // Dividing the vapour pressure implied by x by the relative humidity fraction gives a
            // saturation pressure, which Ts maps back to a temperature. For example, 1175 Pa at 50
            // %rF gives 2350 Pa, a temperature near 20 °C.
            double relativeHumidity = RL / 100.0;
            double humidity = xL / 1000.0;
            return Ts(humidity / (0.6222 + humidity) * (pL * 100.0) / relativeHumidity);
        }

        /// <summary>
        /// Humidity ratio in g/kg from relative humidity r in percent. This is the inverse of Fr:
        /// 50 % at 1013 hPa and 20 °C gives about 7.26 g/kg.
        /// </summary>
        public static double Fx(double pL, double t, double r)
        {
            return 0.6222 * (r / 100.0) / (pL * 100.0 / Ps(t) - r / 100.0) * 1000.0;
        }

        public static double Fxf(double pL, double t, double x)
        {
            // Saturation humidity at the temperature Ftf finds, without the clamp that Fxs
            // applies.
            double saturationPressure = Ps(Ftf(pL, t, x));
            return 0.6222 * saturationPressure / (pL * 100.0 - saturationPressure) * 1000.0;
        }

        public static double Fxs(double pL, double t)
        {
            double saturationPressure = Ps(t);
            // The clamp keeps the denominator at 1 Pa or more. When Ps(t) nears or passes the
            // total pressure (around 100 °C at 1013 hPa), the result is capped near
            // 0.6222·101299·1000 instead of dividing by zero or going negative.
            if (saturationPressure > pL * 100.0 - 1.0)
            {
                saturationPressure = pL * 100.0 - 1.0;
            }

            return 0.6222 * saturationPressure / (pL * 100.0 - saturationPressure) * 1000.0;
        }

        /// <summary>
        /// Dampfdruck (Sättigungsdampfdruck bzgl Wasser)
        /// aus Temperatur (°C)
        /// Ergebnis in Pascal (Pa)
        /// </summary>
        /// <param name="t">Eintritt im °C</param>
        public static double Ps(double t)
        {
            double pressure;
            // Three fits of 611·exp(quartic in t), split at 0.01 °C and 100 °C. The lowest branch
            // gives exactly 611 Pa at t = 0, and 20 °C gives about 2337 Pa.
            if (t < 0.01)
            {
                pressure = 611.0 * Math.Exp(8.203575 * Math.Pow(10.0, -2.0) * t - 5.268726 * Math.Pow(10.0, -4.0) * t * t - 2.066472 * Math.Pow(10.0, -5.0) * Math.Pow(t, 3.0) - 5.88887 * Math.Pow(10.0, -7.0) * Math.Pow(t, 4.0));
            }
            else if (t >= 0.01 && t <= 100.0)
            {
                pressure = 611.0 * Math.Exp(7.257 * Math.Pow(10.0, -2.0) * t - 2.937 * Math.Pow(10.0, -4.0) * t * t + 9.81 * Math.Pow(10.0, -7.0) * Math.Pow(t, 3.0) - 1.901 * Math.Pow(10.0, -9.0) * Math.Pow(t, 4.0));
            }
            else
            {
                pressure = 611.0 * Math.Exp(7.142753 * Math.Pow(10.0, -2.0) * t - 2.600931 * Math.Pow(10.0, -4.0) * t * t + 6.432223 * Math.Pow(10.0, -7.0) * Math.Pow(t, 3.0) - 7.410232 * Math.Pow(10.0, -10.0) * Math.Pow(t, 4.0));
            }

            return pressure;
        }

        /// <summary>
        /// Is TAUPUNKT MOLLIER Function
        /// Taupunkt (Thr) aus Luftdruck (hPa) , Enthalpie (kj/kg) und RelativeFeuchte in % rF
        /// </summary>
        /// <param name="pA">Luftdruck in hPa</param>
        /// <param name="h">Enthalpie in kj/kg</param>
        /// <param name="RL">RelativeFeuchte in %rF</param>
        public static double Thr(double pA, double h, double RL)
        {
            double humidity;
            // Starting enthalpy at h + 2 and temperature at h + 1 forces the first loop to run. It
            // steps down 1 degree at a time until the enthalpy at RL is no longer above h; for
            // example, h = 50 begins the tests at 50 °C.
            double enthalpy = h + 2.0;
            double temperature = h + 1.0;
            double p = pA * 100.0;
            double relativeHumidity = RL / 100.0;
            while (enthalpy > h)
            {
                temperature -= 1.0;
                humidity = 0.6222 * relativeHumidity / (p / Ps(temperature) - relativeHumidity);
                enthalpy = 1.01 * temperature + humidity * (1.86 * temperature + 2501.0);
            }

            // It then steps back up in 0.05 increments until the enthalpy reaches h. Subtracting
            // 0.025 returns the middle of that last step, within 0.025 of the crossing.
            while (enthalpy < h)
            {
                temperature += 0.05;
                humidity = 0.6222 * relativeHumidity / (p / Ps(temperature) - relativeHumidity);
                enthalpy = 1.01 * temperature + humidity * (1.86 * temperature + 2501.0);
            }

            return temperature - 0.025;
        }

        public static double Ts(double p)
        {
            double temperature = 0.0;
            // Inverse of Ps as a quartic in ln p, split at 611 Pa (Ps near 0 °C) and 101320 Pa
            // (close to Ps(100)). p must be positive, because Math.Log gives -infinity for 0 and
            // NaN for negative values.
            if (p < 611.0)
            {
                temperature = -36.954 * Math.Log(p) + 12.3323 * Math.Pow(Math.Log(p), 2.0) - 1.44599 * Math.Pow(Math.Log(p), 3.0) + 0.065712 * Math.Pow(Math.Log(p), 4.0);
            }
            else if (p >= 611.0 && p <= 101320.0)
            {
                temperature = -24.576 * Math.Log(p) + 6.2152 * Math.Pow(Math.Log(p), 2.0) - 0.47549 * Math.Pow(Math.Log(p), 3.0) + 0.016186 * Math.Pow(Math.Log(p), 4.0) + 0.01;
            }
            else
            {
                temperature = -28.841 * Math.Log(p) + 7.0525 * Math.Pow(Math.Log(p), 2.0) - 0.52218 * Math.Pow(Math.Log(p), 3.0) + 0.016732 * Math.Pow(Math.Log(p), 4.0) - 0.22;
            }

            return temperature;
        }

        /// <summary>
        /// NN-Höhe (Funktion von NN-Luftdruck) , return NN-Höhe in Meter
        /// </summary>
        /// <param name="pL">NN-Luftdruck in hPa</param>
        public static double NNh(double pL)
        {
            // Inverse of NNp: 1013 hPa gives 0 m, and lower pressures give positive heights.
            return Math.Log(pL / 1013.0) / -0.00012;
        }

        public static double NNp(double lev)
        {
            // Exponential fall-off from 1013 hPa at level 0; lev = 1000 gives about 898 hPa.
            return 1013.0 * Math.Exp(-0.00012 * lev);
        }
    }
}
