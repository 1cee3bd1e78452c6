using System;

namespace CalnoZa
{
    /// <summary>
    /// Holds one psychrometric state of moist air. The constructor is private, so instances come
    /// only from the Create methods. Each of those fills every property through LoadResults before
    /// returning.
    /// </summary>
    internal class MoistAir
    {
        #region Public Members
        internal double Altitude { get; private set; }    // m.s.n.m
        internal double AtmospherePressure { get; private set; }    //kPa
        internal double DryBulbTemp { get; private set; }     //ºC
        internal double WetBulbTemp { get; private set; }     // ºC
        internal double DewPointTemp { get; private set; }    // ºC
        internal double RelativeHumidity { get; private set; }  //%
        internal double AbsoluteHumidity { get; private set; }  //g/Kg
        internal double SpecificVolume { get; private set; }    //m^3/Kg
        internal double Enthalpy { get; private set; }    //kJ/Kg
        /// <summary>
        /// Density is the reciprocal of SpecificVolume in kg/m^3. At 20 ºC, dry air and 101.325
        /// kPa, v is about 0.8305, giving a density of about 1.204.
        /// </summary>
        internal double Density
        {
            get { return (1 / this.SpecificVolume); }
        }
        private MoistAir() { }
        #endregion

        #region Static Members
        /// <summary>
        /// Obtiene la altitud en metros sobre el nivel del mar partiendo de una presion atmosferica en kPa
        /// </summary>
        /// <param name="atmospherePressure">Presion atmosferica en kPa</param>
        /// <returns>Altitud en metros sobre el nivel del mar</returns>
        internal static double GetAltitude(double atmospherePressure)
        {
            // atmPresMax holds the pressure at the highest altitude, which is the smallest
            // pressure, and atmPresMin holds the largest. Both bounds sit 0.1 m inside the range
            // of GetAtmospherePressure, so it does not throw here.
            double atmPresMax = GetAtmospherePressure(10999.9);
            double atmPresMin = GetAtmospherePressure(-4999.9);
            //Comprobamos que los datos sean correctos
            if (atmospherePressure < atmPresMax || atmospherePressure > atmPresMin)
            {
                throw new ArgumentOutOfRangeException("atmospherePressure");
            }
            // This inverts GetAtmospherePressure with the same constants, so 89.875 kPa gives
            // about 1000 m.
            double altitude = atmospherePressure / 101.325;
            altitude = Math.Pow(altitude, 1 / 5.2559) - 1;
            double constant = -2.25577 * Math.Pow(10, -5);
            double result = altitude / constant;
            return result;
        }
        /// <summary>
        /// Obtiene la presion atmosferica en kPa Partiendo de una altitud dada en metros sobre el nivel del mar
        /// </summary>
        /// <param name="altitude">Altitud en metros sobre el nivel del mar</param>
        /// <returns>Presion atmosferica en kPa</returns>
        internal static double GetAtmospherePressure(double altitude)
        {
            // This is the same range ValidateAltitude enforces, and the base of the power stays
            // positive across it.
            if (altitude < (-5000.0) || altitude > 11000.0)
            {
                throw new ArgumentOutOfRangeException("altitude");
            }
            // Example: 1000 m gives 1 - 0.0225577 = 0.97744, which raised to 5.2559 is about
            // 0.88699. Times 101.325 that is about 89.875 kPa. 0 m gives exactly 101.325.
            double constant = 1 - 2.25577 * Math.Pow(10, -5) * altitude;
            return 101.325 * Math.Pow(constant, 5.2559);
        }
        /// <summary>
        /// Obtiene una estructura de tipo Aire Humedo partiendo del bulbo seco y humedo de temperatura y de su altura sobre el nivel del mar.
        /// </summary>
        /// <param name="dbt">Temperatura Bulbo Seco (ºC)</param>
        /// <param name="wbt">Temperatura Bulbo Humedo (ºC)</param>
        /// <param name="alt">Altitud en metros sobre el nivel del mar</param>
        /// <returns>Estructura de tipo Aire Humedo</returns>
        internal static MoistAir CreateByWetBulbTemp(double dbt, double wbt, double alt)
        {
            MoistAir ma = new MoistAir();

            UpdateByWetBulbTemp(ma, dbt, wbt, alt);

            return ma;
        }
        /// <summary>
        /// Obtiene una estructura de tipo Aire Humedo partiendo del bulbo seco de temperatura y de su humedad relativa y altura sobre el nivel del mar
        /// </summary>
        /// <param name="dbt">Temperatura Bulbo Seco (ºC)</param>
        /// <param name="rh">Humedad Relativa en %</param>
        /// <param name="alt">Altitud en metros sobre el nivel del mar</param>
        /// <returns>Estructura de tipo Aire Humedo</returns>
        internal static MoistAir CreateByRelativeHumidity(double dbt, double rh, double alt)
        {
            MoistAir ma = new MoistAir();

            UpdateByRelativeHumidity(ma, dbt, rh, alt);

            return ma;
        }
        /// <summary>
        /// Obtiene una estructura de tipo Aire Humedo partiendo del bulbo seco y Punto de Rocio de temperatura y de su altura sobre el nivel del mar
        /// </summary>
        /// <param name="dbt">Temperatura Bulbo Seco (ºC)</param>
        /// <param name="dpt">Temperatura Punto de Rocio (ºC)</param>
        /// <param name="alt">Altitud en metros sobre el nivel del mar</param>
        /// <returns>Estructura de tipo Aire Humedo</returns>
        internal static MoistAir CreateByDewPointTemp(double dbt, double dpt, double alt)
        {
            MoistAir ma = new MoistAir();

            UpdateByDewPointTemp(ma, dbt, dpt, alt);

            return ma;
        }
        /// <summary>
        /// Obtiene una estructura de tipo Aire Humedo partiendo del bulbo seco de temperatura, su entalpia y altura sobre el nivel del mar.
        /// </summary>
        /// <param name="dbt">Temperatura Bulbo Seco (ºC)</param>
        /// <param name="h">Entalpia en Kj/Kg</param>
        /// <param name="alt">Altitud en metros sobre el nivel del mar</param>
        /// <returns>Estructura de tipo Aire Humedo</returns>
        public static MoistAir CreateByEnthalpy(double dbt, double h, double alt)
        {
            MoistAir ma = new MoistAir();

            UpdateByEnthalpy(ma, dbt, h, alt);

            return ma;
        }
        /// <summary>
        /// Obtiene una estructura de tipo Aire Humedo partiendo del bulbo seco de temperatura, su humedad absoluta y altura sobre el nivel del mar
        /// </summary>
        /// <param name="dbt">Temperatura Bulbo Seco (ºC)</param>
        /// <param name="w">Humedad Absoluta en g/Kg</param>
        /// <param name="alt">Altitud en metros sobre el nivel del mar</param>
        /// <returns>Estructura de tipo Aire Humedo</returns>
        public static MoistAir CreateByAbsoluteHumidity(double dbt, double w, double alt)
        {
            MoistAir ma = new MoistAir();

            UpdateByAbsoluteHumidity(ma, dbt, w, alt);

            return ma;
        }
        #endregion

        #region Instance Members
        /// <summary>
        /// The shared updater validates before assigning anything, so an invalid input throws and
        /// leaves this instance as it was.
        /// </summary>
        public void UpdateByWetBulbTemp(double dbt, double wbt, double alt)
        {
            UpdateByWetBulbTemp(this, dbt, wbt, alt);
        }

        public void UpdateByRelativeHumidity(double dbt, double rh, double alt)
        {
            UpdateByRelativeHumidity(this, dbt, rh, alt);
        }

        public void UpdateByDewPointTemp(double dbt, double dpt, double alt)
        {
            UpdateByDewPointTemp(this, dbt, dpt, alt);
        }

        public void UpdateByEnthalpy(double dbt, double h, double alt)
        {
            UpdateByEnthalpy(this, dbt, h, alt);
        }

        public void UpdateByAbsoluteHumidity(double dbt, double w, double alt)
        {
            UpdateByAbsoluteHumidity(this, dbt, w, alt);
        }
        #endregion

        #region Updaters
        private static void UpdateByWetBulbTemp(MoistAir ma, double dbt, double wbt, double alt)
        {
            // All checks run before any value is computed, and LoadResults is the last step. Any
            // exception therefore leaves ma unchanged.
            ValidateDryBulbTemp(dbt);
            ValidateWetBulbTemp(wbt);
            ValidateAltitude(alt);

            double atmPressureKPa = GetAtmospherePressure(alt);
            double atmPressurePa = atmPressureKPa * 1000;
            //Obtenemos la PresionSaturacion
            double pWs = GetSaturationPressure(wbt);                //Presion Vapor del agua a temperatura de bulbo humedo
            //Obtenemos la humedad absoluta de saturacion
            double ws = GetAbsoluteHumidity(atmPressurePa, pWs);

            //Obtenemos la humedad absoluta del aire
            double w = GetAbsoluteHumidity(dbt, wbt, ws);
            //Obtenemos la PresionSaturacion a la temperatura seca
            double pWsDbt = GetSaturationPressure(dbt);              //Presion Vapor del agua a temperatura seca
            //Obtenemos la humedad de saturacion a temperatura seca
            double wsDbt = GetAbsoluteHumidity(atmPressurePa, pWsDbt);
            //Obtenemos el grado de saturacion
            double mu = GetDegreeOfSaturation(w, wsDbt);

            //Obtenemos La humedad relativa
            double rh = GetRelativeHumidity(mu, pWsDbt, atmPressurePa);

            //Obtenemos el volumen especifico
            double v = GetSpecificVolume(dbt, w, atmPressureKPa);

            //Obtenemos la entalpia
            double h = GetEnthalpy(dbt, w);

            //Obtenemos la temperatura de condensacion
            double dpt = GetDewPointTemp(pWsDbt, rh);

            //Cargamos los Resultados
            LoadResults(ma, dbt, wbt, dpt, alt, atmPressureKPa, w, rh * 100, v, h);
        }
        private static void UpdateByRelativeHumidity(MoistAir ma, double dbt, double rh, double alt)
        {
            ValidateDryBulbTemp(dbt);
            ValidateRelativeHumidity(rh);
            ValidateAltitude(alt);

            double atmPressureKPa = GetAtmospherePressure(alt);
            double atmPressurePa = atmPressureKPa * 1000;
            //Obtenemos la PresionSaturacion
            double pWs = GetSaturationPressure(dbt);                //Presion Vapor del agua a temperatura de seca
            //Obtenemos la PresionVapor
            double rhTanto = rh / 100;
            double pW = rhTanto * pWs;//PresionVapor del agua
            //Obtenemos la humedad absoluta
            double w = GetAbsoluteHumidity(atmPressurePa, pW);

            //Obtenemos el volumen especifico
            double v = GetSpecificVolume(dbt, w, atmPressureKPa);

            //Obtenemos la entalpia
            double h = GetEnthalpy(dbt, w);

            //Obtenemos la temperatura de condensacion
            double dpt = GetDewPointTemp(pWs, rhTanto);

            //Obtenemos la temperatura del bulbo humedo
            double wbt = GetWetBulbTemperature(dbt, rh, atmPressurePa, w);

            //Cargamos los Resultados
            LoadResults(ma, dbt, wbt, dpt, alt, atmPressureKPa, w, rh, v, h);
        }
        private static void UpdateByDewPointTemp(MoistAir ma, double dbt, double dpt, double alt)
        {
            ValidateDryBulbTemp(dbt);
            ValidateDewPointTemperature(dpt);
            ValidateAltitude(alt);

            double atmPressureKPa = GetAtmospherePressure(alt);
            double atmPressurePa = atmPressureKPa * 1000;
            //Obtenemos la PresionSaturacion
            double pWsDpt = GetSaturationPressure(dpt);	//Presion Vapor del agua a temperatura de Punto de Rocio
            //Obtenemos la humedad absoluta
            double w = GetAbsoluteHumidity(atmPressurePa, pWsDpt);

            //Obtenemos la PresionSaturacion
            double pWsDbt = GetSaturationPressure(dbt);                //Presion Vapor del agua a temperatura seca
            //Obtenemos la humedad absoluta de saturacion
            double ws = GetAbsoluteHumidity(atmPressurePa, pWsDbt);
            //Obtenemos el grado de saturacion
            double mu = GetDegreeOfSaturation(w, ws);

            //Obtenemos La humedad relativa
            double rh = GetRelativeHumidity(mu, pWsDbt, atmPressurePa);
            // A dew point above the dry-bulb temperature gives mu above 1 and rhPer above 100,
            // which makes GetWetBulbTemperature throw.
            double rhPer = rh * 100;

            //Obtenemos el volumen especifico
            double v = GetSpecificVolume(dbt, w, atmPressureKPa);

            //Obtenemos la entalpia
            double h = GetEnthalpy(dbt, w);

            //Obtenemos la temperatura del bulbo humedo
            double wbt = GetWetBulbTemperature(dbt, rhPer, atmPressurePa, w);

            //Cargamos los Resultados
            LoadResults(ma, dbt, wbt, dpt, alt, atmPressureKPa, w, rhPer, v, h);
        }
        private static void UpdateByEnthalpy(MoistAir ma, double dbt, double h, double alt)
        {
            ValidateDryBulbTemp(dbt);
            // ValidateEnthalpy rejects only NaN and infinities, so the w derived below can be
            // negative for a low h.
            ValidateEnthalpy(h);
            ValidateAltitude(alt);

            double atmPressureKPa = GetAtmospherePressure(alt);
            double atmPressurePa = atmPressureKPa * 1000;
            //Obtenemos la PresionSaturacion a la temperatura seca
            double pWsDbt = GetSaturationPressure(dbt);              //Presion Vapor del agua a temperatura seca
            //Obtenemos la humedad absoluta de la entalpia y temperatura de bulbo seco
            double w = GetAbsoluteHumidityFromEnthalpy(h, dbt);
            //Obtenemos la humedad de saturacion a temperatura seca
            double wsDbt = GetAbsoluteHumidity(atmPressurePa, pWsDbt);
            //Obtenemos el grado de saturacion
            double mu = GetDegreeOfSaturation(w, wsDbt);
            //Obtenemos la humedad relativa
            double rh = GetRelativeHumidity(mu, pWsDbt, atmPressurePa);
            double rhPer = rh * 100;

            //Obtenemos el volumen especifico
            double v = GetSpecificVolume(dbt, w, atmPressureKPa);
            //Obtenemos la temperatura del bulbo humedo
            double wbt = GetWetBulbTemperature(dbt, rh, atmPressurePa, w);
            //Obtenemos la temperatura de condensacion
            double dpt = GetDewPointTemp(pWsDbt, rh);

            //Cargamos los Resultados
            LoadResults(ma, dbt, wbt, dpt, alt, atmPressureKPa, w, rhPer, v, h);
        }
        private static void UpdateByAbsoluteHumidity(MoistAir ma, double dbt, double w, double alt)
        {
            ValidateDryBulbTemp(dbt);
            // Only NaN and infinities are rejected. w enters every formula below as a mass ratio
            // of water to dry air, for example 0.01.
            ValidateAbsoluteHumidity(w);
            ValidateAltitude(alt);

            double atmPressureKPa = GetAtmospherePressure(alt);
            double atmPressurePa = atmPressureKPa * 1000;
            //Obtenemos la PresionSaturacion
            double pWsDbt = GetSaturationPressure(dbt);       //Presion de Vapor de Saturacion
            //Obtenemos la humedad absoluta de saturacion a temperatura seca				
            double wsDbt = GetAbsoluteHumidity(atmPressurePa, pWsDbt);

            //Obtenemos el Grado de Saturacion
            double mu = GetDegreeOfSaturation(w, wsDbt);

            //Obtenemos la Humedad Relativa
            double rh = GetRelativeHumidity(mu, pWsDbt, atmPressurePa);
            double rhPer = rh * 100;

            //Obtenemos el volumen especifico
            double v = GetSpecificVolume(dbt, w, atmPressureKPa);
            //Obtenemos la temperatura de bulbo humedo
            double wbt = GetWetBulbTemperature(dbt, rh, atmPressurePa, w);
            //Obtenemos la temperatura de rocio
            double dpt = GetDewPointTemp(pWsDbt, rh);
            //Obtenemos la entalpia
            double h = GetEnthalpy(dbt, w);

            //Cargamos los Resultados
            LoadResults(ma, dbt, wbt, dpt, alt, atmPressureKPa, w, rhPer, v, h);
        }
        #endregion

        #region Loaders

        /// <summary>
        /// Carga los resultados en la estructura
        /// </summary>
        /// <param name="dbt">DryBulbTemperature</param>
        /// <param name="wbt">WetBulbTemperature</param>
        /// <param name="dpt">DewPointTemperature</param>
        /// <param name="alt">Altitude</param>
        /// <param name="pKPa">AtmosphericPressure</param>
        /// <param name="w">AbsoluteHumidity</param>
        /// <param name="rh">RelativeHumidity</param>
        /// <param name="v">SpecificVolume</param>
        /// <param name="h">Enthalpy</param>
        private static void LoadResults(MoistAir ma, double dbt, double wbt, double dpt, double alt, double pKPa, double w, double rh, double v, double h)
        {
            ma.DryBulbTemp = dbt;               // ºC
            ma.WetBulbTemp = wbt;               // ºC
            ma.Altitude = alt;                  // m.s.n.m
            ma.AtmospherePressure = pKPa;       // kPa
            ma.AbsoluteHumidity = w;            // g/Kg
            ma.RelativeHumidity = rh;           // %
            ma.SpecificVolume = v;              // m^3/Kg
            ma.Enthalpy = h;                    // kJ/Kg
            ma.DewPointTemp = dpt;              // ºC
        }
        #endregion

        #region PsychrometryMethods
        /// <summary>
        /// Returns the natural log of the water vapor saturation pressure in Pa, with t in ºC and T
        /// in K. The bounds are open, so -100 and 200 themselves throw.
        /// </summary>
        private static double GetLnSaturationPressure(double t)
        {
            if (t <= -100 || t >= 200)
            {
                throw new ArgumentOutOfRangeException("t", "Temperature range [-100, 200]");
            }
            double T = t + 273.15;
            // Below 0 ºC these coefficients give saturation over ice; from 0 ºC up, over liquid
            // water. At 20 ºC the result is about 2339 Pa.
            if (t < 0)
            {
                double a1 = -5.6745359 * Math.Pow(10, 3);
                double a2 = -9.677843 * Math.Pow(10, -3);
                double a3 = +6.2215701 * Math.Pow(10, -7);
                double a4 = +2.0747825 * Math.Pow(10, -9);
                double a5 = -9.484024 * Math.Pow(10, -13);
                return (a1 / T) + 6.3925247 + (a2 * T) + (a3 * Math.Pow(T, 2)) + (a4 * Math.Pow(T, 3)) + (a5 * Math.Pow(T, 4)) + 4.1635019 * Math.Log(T);
            }
            else
            {
                double a1 = -5.8002206 * Math.Pow(10, 3);
                double a2 = -4.8640239 * Math.Pow(10, -2);
                double a3 = +4.1764768 * Math.Pow(10, -5);
                double a4 = -1.4452093 * Math.Pow(10, -8);
                return (a1 / T) + 1.3914993 + (a2 * T) + (a3 * Math.Pow(T, 2)) + (a4 * Math.Pow(T, 3)) + 6.5459673 * Math.Log(T);
            }
        }
        private static double GetSaturationPressure(double t)
        {
            double lnPs = GetLnSaturationPressure(t);
            double retVal = Math.Exp(lnPs);
            return retVal;
        }
        /// <summary>
        /// p and pw must share units, and callers pass Pa. 0.621945 is the ratio of the molar
        /// masses of water and dry air. Example: p = 101325 and pw = 2339 give about 0.014697. pw
        /// equal to p divides by zero.
        /// </summary>
        private static double GetAbsoluteHumidity(double p, double pw)
        {
            double retVal = 0.621945 * (pw / (p - pw));
            return retVal;
        }
        /// <summary>
        /// Computes the humidity ratio from dry- and wet-bulb temperatures, where ws is the
        /// saturation ratio at the wet-bulb temperature. At or above 0 ºC the water is taken as
        /// liquid and below as ice, hence the different constants.
        /// </summary>
        private static double GetAbsoluteHumidity(double dbt, double wbt, double ws)
        {
            double ktanto, den;
            if (wbt >= 0)
            {
                ktanto = (2501 - (2.326 * wbt)) * ws - (1.006 * (dbt - wbt));
                den = 2501 + (1.86 * dbt) - (4.186 * wbt);
            }
            else
            {
                ktanto = (2830 - (0.24 * wbt)) * ws - (1.006 * (dbt - wbt));
                den = 2830 + (1.86 * dbt) - (2.1 * wbt);
            }
            double retVal = ktanto / den;

            return retVal;
        }
        private static double GetAbsoluteHumidityFromEnthalpy(double h, double dbt)
        {
            // Solves GetEnthalpy for w, so GetEnthalpy(dbt, result) returns h again.
            double ktanto = h - (1.006 * dbt);
            double den = 2501 + (1.86 * dbt);
            double retVal = ktanto / den;

            return retVal;
        }
        private static double GetDegreeOfSaturation(double absoluteHumidity, double absoluteHumidityUnderSat)
        {
            // A value of 1 means saturated. Both arguments must be taken at the same temperature
            // and pressure.
            return (absoluteHumidity / absoluteHumidityUnderSat);
        }
        private static double GetRelativeHumidity(double mu, double pw, double p)
        {
            // Converts degree of saturation to relative humidity as a fraction. pw is the
            // saturation pressure at dry bulb, in the same unit as p. mu = 0 gives 0 and mu = 1
            // gives 1.
            double puzzle = 1 - (1 - mu) * (pw / p);
            return (mu / puzzle);
        }
        private static double GetSpecificVolume(double dbt, double w, double p)
        {
            //dbt: Temperatura de bulbo seco
            //w: Humedad Absoluta
            //p: Presion Atmosferica
            double retVal = (0.287042 * (dbt + 273.15) * (1 + 1.607858 * w)) / p;

            return retVal;
        }
        private static double GetEnthalpy(double dbt, double w)
        {
            // Result is in kJ per kg of dry air, with w as a mass ratio. Example: 20 ºC and w =
            // 0.01 give 20.12 + 0.01 * 2538.2, about 45.50.
            return (1.006 * dbt) + w * (2501 + (1.86 * dbt));
        }
        private static double GetDewPointTemp(double pWsDbt, double rh)
        {
            // rh must be a fraction here. rh = 0 makes pW zero, Log10 returns negative infinity,
            // and the result is NaN.
            double pW = pWsDbt * rh;
            double retVal = (35.85 * Math.Log10(pW) - 2148.496) / (Math.Log10(pW) - 10.2858) - 273.15;
            return retVal;
        }
        private static double GetWetBulbTemperature(double dbt, double rh, double pPa, double w)
        {
            // rh is checked in percent but is not used by the search below.
            if (rh < 0.0 || rh > 100.0)
            {
                throw new ArgumentOutOfRangeException("rh");
            }
            // Coarse search: starting at dbt, the guess drops 1 ºC at a time until the guess just
            // used falls below the wet-bulb value it yields, for at most 1000 steps. Every guess
            // must stay inside (-100, 200) ºC or GetSaturationPressure throws.
            int i = 0;
            double wbt = dbt;
            double result = wbt;
            double pws = 0.0;
            double pw = 0.0;
            do
            {
                pws = GetSaturationPressure(wbt);
                pw = GetAbsoluteHumidity(pPa, pws);
                // pw here holds the saturation humidity ratio at the guess, not a pressure.
                result = (dbt * (1.0 + 1.805 * w) + 2501.0 * (w - pw)) / (1.0 + 4.186 * w - 2.381 * pw);
                --wbt;
                ++i;
            }
            while ((wbt + 1.0) > result && i < 1000);

            // The fine search restarts 0.5 ºC above the coarse answer and steps 0.05 ºC, for at
            // most 9999 steps. The last computed value is returned, not the guess.
            wbt = result + 0.5;
            i = 0;
            do
            {
                pws = GetSaturationPressure(wbt);
                pw = GetAbsoluteHumidity(pPa, pws);
                result = (dbt * (1.0 + 1.805 * w) + 2501.0 * (w - pw)) / (1.0 + 4.186 * w - 2.381 * pw);
                wbt -= 0.05;
                ++i;
            }
            while ((wbt + 0.01) > result && i < 9999);
            return result;
        }
        #endregion

        #region Validaciones
        private static void ValidateDryBulbTemp(double dbt)
        {
            // The two-bound constructor makes a closed interval, so -60 and 160 are accepted. The
            // whole range lies inside the open (-100, 200) range of GetLnSaturationPressure.
            Interval dbtInterval = new Interval(-60, 160);
            if (!dbtInterval.Contains(dbt))
            {
                throw new ArgumentOutOfRangeException(string.Format("DryBulbTemp must be into interval: {0}", dbtInterval.ToString("0")));
            }
        }
        private static void ValidateWetBulbTemp(double wbt)
        {
            Interval wbtInterval = new Interval(-60, 160);
            if (!wbtInterval.Contains(wbt))
            {
                throw new ArgumentOutOfRangeException(string.Format("WetBulbTemp must be into interval: {0}", wbtInterval.ToString("0")));
            }
        }
        private static void ValidateDewPointTemperature(double dpt)
        {
            Interval dptInterval = new Interval(-60, 160);
            if (!dptInterval.Contains(dpt))
            {
                throw new ArgumentOutOfRangeException(string.Format("DewPointTemp must be into interval: {0}", dptInterval.ToString("0")));
            }
        }
        private static void ValidateAltitude(double alt)
        {
            // This range matches the bounds GetAtmospherePressure accepts.
            Interval altInterval = new Interval(-5000, 11000);
            if (!altInterval.Contains(alt))
            {
                throw new ArgumentOutOfRangeException(string.Format("Altitude must be into interval: {0}", altInterval.ToString("0")));
            }
        }
        private static void ValidateRelativeHumidity(double rh)
        {
            Interval rhInterval = new Interval(0.0, 100.0);
            if (!rhInterval.Contains(rh))
            {
                throw new ArgumentOutOfRangeException(string.Format("RelativeHumidity must be into interval: {0}", rhInterval.ToString("0")));
            }
        }
        private static void ValidateEnthalpy(double h)
        {
            // The bounds are the extreme finite doubles, so every finite value passes, while NaN
            // and infinities fail Contains and throw.
            Interval hInterval = new Interval(double.MinValue, double.MaxValue);
            if (!hInterval.Contains(h))
            {
                throw new ArgumentOutOfRangeException(string.Format("Enthalpy must be into interval: {0}", hInterval.ToString("0.00")));
            }
        }
        private static void ValidateAbsoluteHumidity(double w)
        {
            Interval wInterval = new Interval(double.MinValue, double.MaxValue);
            if (!wInterval.Contains(w))
            {
                throw new ArgumentOutOfRangeException(string.Format("AbsoluteHumidity must be into interval: {0}", wInterval.ToString("0.0000")));
            }
        }
        #endregion

        #region Private Class
        /// <summary>
        /// Represents a range of doubles with each end open or closed. min may equal max, which
        /// gives a single point when both ends are closed.
        /// </summary>
        private class Interval
        {
            #region Private Members
            private bool IntervalContainsMinValue { get; set; }
            private bool IntervalContainsMaxValue { get; set; }

            private double Min { get; set; }
            private double Max { get; set; }
            #endregion

            #region Constructors
            public Interval(double min, double max)
                : this(min, max, true, true)
            {
            }
            private Interval(double min, double max, bool intervalContainsMinValue, bool intervalContainsMaxValue)
            {
                SetMinMaxValues(min, max, intervalContainsMinValue, intervalContainsMaxValue);
            }
            #endregion

            #region Methods
            public bool Contains(double value)
            {
                // Strict comparisons are false for NaN, and NaN never equals an end, so NaN is
                // never contained.
                if (value > Min && value < Max)
                {
                    return true;
                }
                else if (IntervalContainsMinValue && value == Min)
                {
                    return true;
                }
                else if (IntervalContainsMaxValue && value == Max)
                {
                    return true;
                }
                return false;
            }

            public string ToString(string numberFormat)
            {
                string minStr = Min.ToString(numberFormat);
                string maxStr = Max.ToString(numberFormat);
                string startKey = "(";
                string endKey = "(";

                if (IntervalContainsMinValue) startKey = "[";
                if (IntervalContainsMaxValue) endKey = "[";
                string toString = string.Format("{0}{1}, {2}{3}", startKey, minStr, maxStr, endKey);
                return toString;
            }

            private void SetMinMaxValues(double min, double max, bool minIncluded, bool maxIncluded)
            {
                // Only min > max is rejected; NaN bounds pass because every comparison with NaN is
                // false.
                if (min > max)
                {
                    throw new ArgumentException("Min value must be less or equal than Max value", "min");
                }
                this.Min = min;
                this.Max = max;
                this.IntervalContainsMaxValue = maxIncluded;
                this.IntervalContainsMinValue = minIncluded;
            }
            #endregion
        }
        #endregion
    }
}
