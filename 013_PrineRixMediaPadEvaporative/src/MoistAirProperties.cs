/*
 * Computes a full set of moist-air properties from dry-bulb temperature, altitude and one second
 * property: wet-bulb temperature, relative humidity, dew point, enthalpy or absolute humidity.
 * Each Create factory makes an empty instance and passes it to the matching private static Update
 * routine, and each instance Update method calls that same routine on this, so both paths share
 * one calculation. Each routine validates its inputs, turns altitude into pressure, derives
 * saturation pressure and humidity ratio, then fills in the remaining properties and writes them
 * all at once through LoadResults. Relative humidity is stored in percent, while the helpers work
 * with fractions, pascals or kPa as noted beside each call.
 */
using System;
using System.Runtime.CompilerServices;

namespace PrineRix.MediaPadEvaporative
{
    internal class MoistAirProperties
    {
        internal double Altitude { get; private set; } // (m)
        internal double AtmospherePressure { get; private set; } // (kPa)
        internal double DryBulbTemp { get; private set; } // (ºC)
        internal double WetBulbTemp { get; private set; } // (ºC)
        internal double DewPointTemp { get; private set; } // (ºC)
        internal double RelativeHumidity { get; private set; } // (%)
        internal double AbsoluteHumidity { get; private set; } // (kg/kg)
        internal double SpecificVolume { get; private set; } // (m3/Kg)
        internal double Enthalpy { get; private set; } // (Kj/Kg)
        /// <summary>
        /// Derived on each read instead of being stored. For example, a specific volume of 0.83
        /// m3/kg gives about 1.20 kg/m3.
        /// </summary>
        internal double Density
        {
            get
            {
                return 1 / SpecificVolume;
            }
        }

        /// <summary>
        /// Private so that instances come only from the Create factories, which load every property
        /// before returning.
        /// </summary>
        private MoistAirProperties()
        {
        }

        /// <summary>
        /// Inverts GetAtmospherePressure. For example, 101.325 kPa gives a ratio of 1, then
        /// 1^0.19026 - 1 = 0, so the altitude is 0 m.
        /// </summary>
        internal static double GetAltitude(double atmospherePressure)
        {
            // Pressure falls as altitude rises, so the highest altitude gives the lower pressure
            // limit. Both probes sit just inside the [-5000, 11000] m range, where
            // GetAtmospherePressure does not throw.
            var limitLeftAP = GetAtmospherePressure(10999.9);
            var limitRightAP = GetAtmospherePressure(-4999.9);

            if ((atmospherePressure < limitLeftAP) || (atmospherePressure > limitRightAP))
                throw new ArgumentOutOfRangeException("atmospherePressure");

            var iterationVariable = atmospherePressure / 101.325;
            // The exponent is the reciprocal of the 5.2559 used in GetAtmospherePressure, which
            // undoes that power.
            iterationVariable = Math.Pow(iterationVariable, 0.190262371810727) - 1;
            var x = -2.25577 * Math.Pow(10, -5);
            var altitude = iterationVariable / x;
            return altitude;
        }

        /// <summary>
        /// Returns kPa. For example, 0 m gives 101.325 kPa, and 1000 m gives x = 0.97744, so
        /// 101.325 * 0.97744^5.2559 ≈ 89.88 kPa.
        /// </summary>
        internal static double GetAtmospherePressure(double altitude)
        {
            if ((altitude < -5000) || (altitude > 11000))
                throw new ArgumentOutOfRangeException("altitude");

            var x = 1 - 2.25577 * Math.Pow(10, -5) * altitude;
            return 101.325 * Math.Pow(x, 5.2559);
        }


        // Factory methods

        internal static MoistAirProperties CreateByWetBulbTemp(double dbt, double wbt, double alt)
        {
            // If the Update call throws, the half-built instance is never returned.
            var ma = new MoistAirProperties();
            UpdateByWetBulbTemp(ma, dbt, wbt, alt);
            return ma;
        }

        internal static MoistAirProperties CreateByRelativeHumidity(double dbt, double rh, double alt)
        {
            var ma = new MoistAirProperties();
            UpdateByRelativeHumidity(ma, dbt, rh, alt);
            return ma;
        }

        internal static MoistAirProperties CreateByDewPointTemp(double dbt, double dpt, double alt)
        {
            var ma = new MoistAirProperties();
            UpdateByDewPointTemp(ma, dbt, dpt, alt);
            return ma;
        }

        internal static MoistAirProperties CreateByEnthalpy(double dbt, double h, double alt)
        {
            var ma = new MoistAirProperties();
            UpdateByEnthalpy(ma, dbt, h, alt);
            return ma;
        }

        internal static MoistAirProperties CreateByAbsoluteHumidity(double dbt, double w, double alt)
        {
            var ma = new MoistAirProperties();
            UpdateByAbsoluteHumidity(ma, dbt, w, alt);
            return ma;
        }

        // Update methods

        internal void UpdateByWetBulbTemp(double dbt, double wbt, double alt)
        {
            // LoadResults is the only writer and runs last, so if validation or calculation
            // throws, this instance keeps its previous values.
            UpdateByWetBulbTemp(this, dbt, wbt, alt);
        }

        internal void UpdateByRelativeHumidity(double dbt, double rh, double alt)
        {
            UpdateByRelativeHumidity(this, dbt, rh, alt);
        }

        internal void UpdateByDewPointTemp(double dbt, double dpt, double alt)
        {
            UpdateByDewPointTemp(this, dbt, dpt, alt);
        }

        internal void UpdateByEnthalpy(double dbt, double h, double alt)
        {
            UpdateByEnthalpy(this, dbt, h, alt);
        }

        internal void UpdateByAbsoluteHumidity(double dbt, double w, double alt)
        {
            UpdateByAbsoluteHumidity(this, dbt, w, alt);
        }

        // Calculation methods

        private static void UpdateByWetBulbTemp(MoistAirProperties ma, double dbt, double wbt, double alt)
        {
            // All three checks run before any calculation, so out-of-range input fails with no
            // partial work.
            ValidateDryBulbTemp(dbt);
            ValidateWetBulbTemp(wbt);
            ValidateAltitude(alt);

            var pKPa = GetAtmospherePressure(alt);       // (kPa)
            var pPa = pKPa * 1000;                       // (Pa)
            // Saturation pressure at the wet-bulb temperature gives the saturated humidity ratio
            // ws, which the three-argument GetAbsoluteHumidity turns into the actual humidity
            // ratio w.
            var pWs = GetSaturationPressure(wbt);        // (Pa)
            var ws = GetAbsoluteHumidity(pPa, pWs);       // (kg/kg)
            var w = GetAbsoluteHumidity(dbt, wbt, ws);  // (kg/kg)
            var pWsDbt = GetSaturationPressure(dbt);     // (Pa)
            var wsDbt = GetAbsoluteHumidity(pPa, pWsDbt); // (kg/kg)
            var mu = GetDegreeOfSaturation(w, wsDbt);     // (-)
            // GetRelativeHumidity returns a fraction here, and the value is multiplied by 100 only
            // when passed to LoadResults.
            var rh = GetRelativeHumidity(mu, pWsDbt, pPa);  // (-)

            var v = GetSpecificVolume(dbt, w, pKPa);    // (m3/kg)
            var h = GetEnthalpy(dbt, w);                // (kJ/kg)

            // Calculation of other properties
            var dpt = GetDewPointTemp(pWsDbt, rh); // (Cº)

            LoadResults(ma, dbt, wbt, dpt, alt, pKPa, w, rh * 100, v, h);
        }

        private static void UpdateByRelativeHumidity(MoistAirProperties ma, double dbt, double rh, double alt)
        {
            ValidateDryBulbTemp(dbt);
            ValidateRelativeHumidity(rh);
            ValidateAltitude(alt);

            var pKPa = GetAtmospherePressure(alt);       // (kPa) 
            var pPa = pKPa * 1000;                       // (Pa)
            var pWs = GetSaturationPressure(dbt);        // (Pa)
            // Here mu holds the relative humidity as a fraction (50 % gives 0.5), not the degree
            // of saturation it holds in the other routines. pw = mu * pWs is then the vapour
            // pressure.
            var mu = rh / 100;
            var pw = mu * pWs;                                // (Pa)
            var w = GetAbsoluteHumidity(pPa, pw);         // (kg/kg)

            var v = GetSpecificVolume(dbt, w, pKPa);    // (m3/kg)
            var h = GetEnthalpy(dbt, w);                // (kJ/kg)

            // Calculation of other properties
            var dpt = GetDewPointTemp(pWs, mu);         // (Cº)
            // rh is passed in percent, which matches the 0–100 check inside GetWetBulbTemperature.
            var wbt = GetWetBulbTemperature(dbt, rh, pPa, w); // (Cº)

            LoadResults(ma, dbt, wbt, dpt, alt, pKPa, w, rh, v, h);
        }

        private static void UpdateByDewPointTemp(MoistAirProperties ma, double dbt, double dpt, double alt)
        {
            ValidateDryBulbTemp(dbt);
            ValidateDewPointTemperature(dpt);
            ValidateAltitude(alt);

            var pKPa = GetAtmospherePressure(alt);       // (kPa)
            var pPa = pKPa * 1000;                       // (Pa)
            var pw = GetSaturationPressure(dpt);         // (Pa)
            var w = GetAbsoluteHumidity(pPa, pw);        // (kg/kg)
            var pWs = GetSaturationPressure(dbt);        // (Pa)
            var wsDbt = GetAbsoluteHumidity(pPa, pWs);   // (kg/kg)
            var mu = GetDegreeOfSaturation(w, wsDbt);    // (-)
            // Vapour pressure comes from the saturation pressure at the dew point, and relative
            // humidity is derived from it through the degree of saturation.
            var rh = GetRelativeHumidity(mu, pWs, pPa); // (-)
            var v = GetSpecificVolume(dbt, w, pKPa);  // (m3/kg)
            var h = GetEnthalpy(dbt, w);              // (kJ/kg)

            // Calculation of other properties
            var rhPercentage = rh * 100;
            // Converted to percent first, because GetWetBulbTemperature rejects values outside
            // 0–100.
            var wbt = GetWetBulbTemperature(dbt, rhPercentage, pPa, w);

            LoadResults(ma, dbt, wbt, dpt, alt, pKPa, w, rhPercentage, v, h);
        }

        private static void UpdateByEnthalpy(MoistAirProperties ma, double dbt, double h, double alt)
        {
            ValidateDryBulbTemp(dbt);
            ValidateEnthalpy(h);
            ValidateAltitude(alt);

            var pKPa = GetAtmospherePressure(alt);       // (kPa)
            var pPa = pKPa * 1000;                       // (Pa)
            var pWs = GetSaturationPressure(dbt);        // (Pa)
            // Inverts GetEnthalpy to recover the humidity ratio from h and dbt.
            var w = GetAbsoluteHumidityFromEnthalpy(h, dbt); // (kg/kg)
            var wsDbt = GetAbsoluteHumidity(pPa, pWs); // (kg/kg)
            var mu = GetDegreeOfSaturation(w, wsDbt);     // (-)
            var rh = GetRelativeHumidity(mu, pWs, pPa); // (-)
            var rhPercentage = rh * 100;
            var v = GetSpecificVolume(dbt, w, pKPa);    // (m3/kg)


            // Calculation of other properties
            var wbt = GetWetBulbTemperature(dbt, rh, pPa, w);
            var dpt = GetDewPointTemp(pWs, rh); 

            // The input enthalpy is stored as given, not recomputed from w.
            LoadResults(ma, dbt, wbt, dpt, alt, pKPa, w, rhPercentage, v, h);
        }

        private static void UpdateByAbsoluteHumidity(MoistAirProperties ma, double dbt, double w, double alt)
        {
            ValidateDryBulbTemp(dbt);
            ValidateAbsoluteHumidity(w);
            ValidateAltitude(alt);
            
            var pKPa = GetAtmospherePressure(alt);       // (kPa)
            var pPa = pKPa * 1000;                       // (Pa)
            var pWs = GetSaturationPressure(dbt);        // (Pa)
            // In this routine w is an input, so only the saturation values at dbt must be computed
            // before the degree of saturation.
            var wsDbt = GetAbsoluteHumidity(pPa, pWs);  // (kg/kg)
            var mu = GetDegreeOfSaturation(w, wsDbt);     // (-)
            var rh = GetRelativeHumidity(mu, pWs, pPa); // (-)
            var rhPercentage = rh * 100;
            var v = GetSpecificVolume(dbt, w, pKPa);    // (m3/kg)


            // Calculation of other properties
            var wbt = GetWetBulbTemperature(dbt, rh, pPa, w);
            var dpt = GetDewPointTemp(pWs, rh);
            // Enthalpy is derived last here, because w was given instead of h.
            var h = GetEnthalpy(dbt, w);                // (kJ/kg)

            LoadResults(ma, dbt, wbt, dpt, alt, pKPa, w, rhPercentage, v, h);
        }


        // HELPER METHODS

        private static void LoadResults(MoistAirProperties ma, double dbt, double wbt, double dpt, double alt, double pKPa, double w, double rh, double v, double h)
        {
            // Sets all nine stored properties together, so a loaded instance never mixes values
            // from two different states.
            ma.DryBulbTemp = dbt;
            ma.WetBulbTemp = wbt;
            ma.Altitude = alt;
            ma.AtmospherePressure = pKPa;
            ma.AbsoluteHumidity = w;
            ma.RelativeHumidity = rh;
            ma.SpecificVolume = v;
            ma.Enthalpy = h;
            ma.DewPointTemp = dpt;
        }


        /// <summary>
        /// Input data:: 
        /// t: TBS en ºC
        /// Range: [-100, 200] ºC
        ///
        /// Función calcula la presión/presión de saturación como logaritmo natural Ln(pSat) en Pa.
        /// </summary>
        private static double GetLnSaturationPressure(double t)
        {
            // Pasos 1.1. a 1.4. Función que calcula el logaritmo neperiano de la presión de saturación.
        
            if (t <= -100 || t >= 200) throw new ArgumentOutOfRangeException("t", "Temperature range [-100, 200]");

            // The correlations work in kelvin.
            double ta = t + 273.15;
            double k1, k2, k3, k4;

            // Below 0 °C one correlation is used, and at 0 °C and above the other one. The branch
            // depends only on the sign of t.
            if (t < 0)
            {
                k1 = -5.6745359 * Math.Pow(10, 3);
                k2 = -9.677843 * Math.Pow(10, -3);
                k3 = 6.2215701 * Math.Pow(10, -7);
                k4 = 2.0747825 * Math.Pow(10, -9);
                var k5 = -9.484024 * Math.Pow(10, -13);
                return (k1 / ta) + 6.3925247 + (k2 * ta) + (k3 * Math.Pow(ta, 2)) + (k4 * Math.Pow(ta, 3)) + (k5 * Math.Pow(ta, 4)) + (4.1635019 * Math.Log(ta));
            }
            else
            {
                k1 = -5.8002206 * Math.Pow(10, 3);
                k2 = -4.8640239 * Math.Pow(10, -2);
                k3 = 4.1764768 * Math.Pow(10, -5);
                k4 = -1.4452093 * Math.Pow(10, -8);
                return (k1 / ta) + 1.3914993 + (k2 * ta) + (k3 * Math.Pow(ta, 2)) + (k4 * Math.Pow(ta, 3)) + 6.5459673 * Math.Log(ta);
            }

        }



        // PASO 1. Cálculo de la presión de saturación en Pa;

        private static double GetSaturationPressure(double t)
        {
            // Pasos 1.1. a 1.6. Función que calcula la presión de saturación.
            // La presión de saturación se calcula como la exponencial del logaritmo natural de la presión de saturación.

            double lnSatPressure = GetLnSaturationPressure(t);
            // Exponentiating the natural logarithm gives the pressure in Pa. For example, t = 20
            // °C gives about 2339 Pa.
            double res = Math.Exp(lnSatPressure);
            return res;
        }

        // PASO 2. Cálculo de la humedad absoluta en Kg/Kg

        private static double GetAbsoluteHumidity(double p, double pw)
        {
            // Función que calcula la humedad absoluta.
            // Conocida como la masa de agua por unidad de masa de aire seco.

            double result = 0.621945 * (pw / (p - pw));
            // 0.621945 is the ratio of the molar masses of water vapour and dry air. For example,
            // p = 101325 Pa and pw = 2339 Pa give 0.621945 * 2339 / 98986 ≈ 0.0147 kg/kg. If pw
            // equals p, the division gives infinity.
            return result;
        }

        // PASO 3. Cálculo de la humedad absoluta a partir de la temperatura de bulbo húmedo en Kg/Kg

        private static double GetAbsoluteHumidity(double dbt, double wbt, double ws)
        {
            // Función que calcula la humedad absoluta a partir de la temperatura de bulbo húmedo.
            double a, b;
            // At or above 0 °C wet-bulb the first pair of coefficients applies, and below it the
            // second pair does.
            if (wbt >= 0)
            {
                a = ((2501 - 2.326 * wbt) * ws) - (1.006 * (dbt - wbt));
                b = 2501 + 1.86 * dbt - 4.186 * wbt;
            }
            else
            {
                a = ((2830 - 0.24 * wbt) * ws) - (1.006 * (dbt - wbt));
                b = 2830 + 1.86 * dbt - 2.1 * wbt;
            }

            // The numerator removes the sensible-heat term 1.006 * (dbt - wbt) from the latent
            // term on ws. When dbt equals wbt, the result reduces to roughly ws.
            double result = a / b;
            return result;
        }

        // PASO 3. Cálculo de la humedad absoluta en Kg/Kg

        private static double GetAbsoluteHumidityFromEnthalpy(double h, double dbt)
        {
            // Función que calcula la humedad absoluta a partir de la entalpia.
            double a = h - 1.006 * dbt;
            // Solves h = 1.006 t + w (2501 + 1.86 t) for w. For example, h = 50 and t = 20 give
            // 29.88 / 2538.2 ≈ 0.0118 kg/kg.
            double b = 2501 + 1.86 * dbt;
            double result = a / b;
            return result;
        }

        // PASO 4. Cálculo del grado de saturación 

        private static double GetDegreeOfSaturation(double absoluteHumidity, double absoluteHumidityUnderSat)
        {
            // Función que calcula el grado de saturación
            /* El grado de saturación (mu-μ) es la relación entre la humedad absoluta del aire y 
             * la humedad absoluta de aire saturado.
             */

            double result = absoluteHumidity / absoluteHumidityUnderSat;
            return result;
        }

        // PASO 6. Cálculo de la humedad relativa 

        private static double GetRelativeHumidity(double mu, double pw, double p)
        {
            // Converts the degree of saturation into relative humidity as a fraction. mu = 1 gives
            // 1, and mu = 0 gives 0. pw and p must use the same units.
            double denom = 1 - (1 - mu) * (pw / p);
            double result = mu / denom;
            return result;
        }
        // PASO 7. Cálculo del volumen específico

        private static double GetSpecificVolume(double dbt, double w, double p)
        {
            // p must be in kPa, and every caller passes pKPa. 1.607858 is the reciprocal of
            // 0.621945. For example, t = 20 and w = 0 give 0.287042 * 293.15 / 101.325 ≈ 0.830
            // m3/kg.
            double result = 0.287042 * (dbt + 273.15) * (1 + 1.607858 * w) / p;
            return result;
        }

        // PASO 8. Cálculo de la entalpía 

        private static double GetEnthalpy(double dbt, double w)
        {
            // Sensible heat of dry air plus w times the heat of the vapour. For example, t = 20
            // and w = 0.01 give 20.12 + 25.38 ≈ 45.5 kJ/kg.
            double result = 1.006 * dbt + w * (2501 + 1.86 * dbt);
            return result;
        }

        // PASO 9. Cálculo de la temperatura del punto de rocío 
        private static double GetDewPointTemp(double pWsDbt, double rh)
        {
            // num is the vapour pressure in Pa. An rh of 0 makes Log10 negative infinity and the
            // result NaN. For example, num = 2339 gives -2027.7 / -6.917 ≈ 293.16 K, which is
            // about 20 °C.
            double num = pWsDbt * rh;
            double a = 35.85 * Math.Log10(num) - 2148.496;
            double b = Math.Log10(num) - 10.2858;
            double result = (a / b) - 273.15;
            return result;
        }

        // PASO 10. Cálculo de la temperatura de bulbo húmedo 
        private static double GetWetBulbTemperature(double dbt, double rh, double pPa, double w)
        {
            // rh is used only for this check and does not enter the calculation.
            if (rh < 0 || rh > 100)
            {
                throw new ArgumentOutOfRangeException("rh");
            }

            // Two-stage search. A coarse pass steps the trial temperature down by 1 °C from dbt,
            // then a fine pass restarts near the estimate and steps by 0.05 °C.
            int iterations = 0;
            double bh1 = dbt;
            // bh2 stays equal to dbt throughout, and only bh1, the trial temperature for
            // saturation, moves.
            double bh2 = bh1;

            double ws, bh2Calc, wsCalc;
            do
            {
                ws = GetSaturationPressure(bh1);
                wsCalc = GetAbsoluteHumidity(pPa, ws);
                // Gives a wet-bulb estimate from dbt, w and the saturated humidity ratio at the
                // trial temperature.
                bh2Calc = (bh2 * (1 + (1.805 * w)) + (2501 * (w - wsCalc))) / (1 + (4.186 * w) - (2.381 * wsCalc));
                bh1--;
                iterations++;
            } while (((bh1 + 1) > bh2Calc) && (iterations < 1000));
            // The fine pass starts 0.5 °C above the coarse estimate so that it approaches the
            // estimate from above.
            bh1 = bh2Calc + 0.5;

            iterations = 0;
            do
            {
                ws = GetSaturationPressure(bh1);
                wsCalc = GetAbsoluteHumidity(pPa, ws);
                bh2Calc = (bh2 * (1 + (1.805 * w)) + (2501 * (w - wsCalc))) / (1 + (4.186 * w) - (2.381 * wsCalc));
                bh1 -= 0.05;
                iterations++;
            } while (((bh1 + 0.01) > bh2Calc) && (iterations < 9999));
            // Returns the last estimate, not the trial temperature.
            return bh2Calc;
        }


        // HELPER METHODS


        private static void ValidateDryBulbTemp(double dbt)
        {
            // [-60, 160]
            var i = new Interval(-60, 160);
            // Interval(-60, 160) is closed, so -60 and 160 pass. NaN fails every comparison in
            // Contains and is rejected.
            if (!i.Contains(dbt))
                throw new ArgumentOutOfRangeException(
                    string.Format("DryBulbTemp must be into interval: {0}", i.ToString("0")));
        }

        private static void ValidateWetBulbTemp(double wbt)
        {
            // [-60, 160]
            var i = new Interval(-60, 160);
            if (!i.Contains(wbt))
                throw new ArgumentOutOfRangeException(string.Format("WetBulbTemp must be into interval: {0}", i.ToString("0")));
        }

        private static void ValidateDewPointTemperature(double dpt)
        {
            // [-60, 160]
            var i = new Interval(-60, 160);
            if (!i.Contains(dpt))
                throw new ArgumentOutOfRangeException(string.Format("DewPointTemp must be into interval: {0}", i.ToString("0")));
        }

        /// <summary>
        /// Same range as GetAtmospherePressure, which is checked again there.
        /// </summary>
        private static void ValidateAltitude(double alt)
        {
            // [-5000, 11000]
            var i = new Interval(-5000, 11000);
            if (!i.Contains(alt))
                throw new ArgumentOutOfRangeException(string.Format("Altitude must be into interval: {0}", i.ToString("0")));
        }

        private static void ValidateRelativeHumidity(double rh)
        {
            // [0, 100]
            var i = new Interval(0, 100);
            if (!i.Contains(rh))
                throw new ArgumentOutOfRangeException(string.Format("RelativeHumidity must be into interval: {0}", i.ToString("0")));
        }

        private static void ValidateEnthalpy(double h)
        {
            // -Infinitive - Infinitive
            var i = new Interval(double.MinValue, double.MaxValue);
            if (!i.Contains(h))
                throw new ArgumentOutOfRangeException(string.Format("Enthalpy must be into interval: {0}", i.ToString("0.00")));
        }

        private static void ValidateAbsoluteHumidity(double w)
        {
            // -Infinitive - Infinitive
            var i = new Interval(double.MinValue, double.MaxValue);
            if (!i.Contains(w))
                throw new ArgumentOutOfRangeException(string.Format("AbsoluteHumidity must be into interval: {0}", i.ToString("0.0000")));
        }

        #region nested classes


        /// <summary>
        /// A numeric range with separately inclusive or exclusive ends, used by the Validate
        /// methods for range checks and messages.
        /// </summary>
        private class Interval
        {
            private bool IntervalContainsMinValue { get; set; }
            private bool IntervalContainsMaxValue { get; set; }
            private double Min { get; set; }
            private double Max { get; set; }

            /// <summary>
            /// The only public-facing constructor, which makes both ends inclusive.
            /// </summary>
            internal Interval(double min, double max) : this(min, max, true, true)
            {
            }

            private Interval(double min, double max, bool intervalContainsMinValue, bool intervalContainsMaxValue)
            {
                SetMinMaxValues(min, max, intervalContainsMinValue, intervalContainsMaxValue);
            }

            /// <summary>
            /// The interior test is strict, so ends match only through the tolerance tests. With
            /// the default double.Epsilon, a difference must be exactly 0. For example, for [-60,
            /// 160], Contains(160) is true and Contains(160.0001) is false.
            /// </summary>
            internal bool Contains(double value, double tolerance = double.Epsilon)
            {
                if (value > Min && value < Max) return true;
                if (IntervalContainsMinValue && Math.Abs(value - Min) < tolerance) return true;
                if (IntervalContainsMaxValue && Math.Abs(value - Max) < tolerance) return true;
                return false;
            }

            /// <summary>
            /// Brackets mark included ends and parentheses excluded ones. For example, the interval
            /// (-60, 160) with both ends included and format "0" gives "[-60, 160]".
            /// </summary>
            internal string ToString(string numberFormat)
            {
                var sMin = Min.ToString(numberFormat);
                var sMax = Max.ToString(numberFormat);
                var sMinCh = "(";
                var sMaxCh = ")";
                if (IntervalContainsMinValue) sMinCh = "[";
                if (IntervalContainsMaxValue) sMaxCh = "]";

                var sInterval = string.Format("{0}{1}, {2}{3}", sMinCh, sMin, sMax, sMaxCh);
                return sInterval;
            }

            private void SetMinMaxValues(double min, double max, bool minIncluded, bool maxIncluded)
            {
                // min equal to max is allowed and gives a single-point interval.
                if (min > max) throw new ArgumentException("Min value must be less or equal than Max value", "min");
                Min = min;
                Max = max;
                IntervalContainsMaxValue = maxIncluded;
                IntervalContainsMinValue = minIncluded;
            }
        }
        #endregion
    }
}
