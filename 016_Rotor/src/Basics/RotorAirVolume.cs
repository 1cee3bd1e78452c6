using System;

namespace Rotor.Basics
{
    /// <summary>
    /// Converts nominal air volume, referenced to 20 °C and 1013.25 mbar, to the actual volume at a
    /// given temperature and pressure or altitude.
    /// </summary>
    public static class RotorAirVolume
    {
        /// <summary>
        /// atmosphericPressureAtSeaLevel = 101325.0;
        /// </summary>
        public const double atmosphericPressureAtSeaLevel = 101325.0;
        /// <summary>
        /// mbarPressureAtSeaLevel = 1013.25;
        /// </summary>
        public const double mbarPressureAtSeaLevel = 1013.25;
        /// <summary>
        /// k = 1.235
        /// </summary>
        private const double k = 1.235;
        /// <summary>
        /// kelvinAt0DegreesCelsius = 273.15
        /// </summary>
        public const double kelvinAt0DegreesCelsius = 273.15;    
        /// <summary>
        /// Calculates the actual air flow according to the height above sea level and
        /// the actual temperature. The nominal volume flow was measured at a temperature of 20°C
        /// at sea level of 101325 Pa. See DIN 1946 Part 2 ((The temperature at sea level is 0°C).
        /// </summary>
        /// <param name="airVolume">Luftvolumen</param>
        /// <param name="temperature">Temperatur</param>
        /// <param name="heightAboveSeaLevel">Höhe über NN</param>
        /// <returns></returns>
        public static double GetActualAirVolumeForHeightAboveSeaLevel(double airVolume, double temperature, double heightAboveSeaLevel)
        {          
            double currentAirPressure = GetCurrentAirPressure(heightAboveSeaLevel);            
            return GetActualAirVolume(airVolume, temperature, currentAirPressure);
        }

        /// <summary>
        /// Calculates the actual air flow according to air pressure and
        /// the actual temperature. The nominal volume flow was measured at a temperature of 20°C
        /// at sea level of 1013.25 mbar. See DIN 1946 Part 2 (The temperature at sea level is 0°C).
        /// </summary>
        /// <param name="airVolume">Luftvolumen in m³/h</param>
        /// <param name="temperature">Temperatur °C</param>
        /// <param name="currentAirPressure">Luftdruck mbar</param>
        /// <returns></returns>
        public static double GetActualAirVolume(double airVolume, double temperature, double currentAirPressure)
        {
            double deltaAirPressure = currentAirPressure - mbarPressureAtSeaLevel;
            // The scale factor is (T + 273.15)/293.15 × 1013.25/p. Example: 1000 m³/h at 20 °C and
            // 900 mbar gives about 1125.8 m³/h.
            return airVolume * ((temperature + kelvinAt0DegreesCelsius) / 293.15 * (mbarPressureAtSeaLevel / (deltaAirPressure + mbarPressureAtSeaLevel)));
        }

        /// <summary>
        /// Berechnet der Luftdruck in hPa
        /// in Abhängigkeit der Höhe über NN
        /// </summary>
        /// <param name="heightAboveSeaLevel">Höhe über Normal Null</param>
        public static double GetCurrentAirPressure(double heightAboveSeaLevel)
        {
            // Barometric formula with a 0.0065 K/m lapse rate over a 273.15 K base. Example: at
            // 1000 m the ratio base is about 0.97620, giving about 894 mbar.
            double pressureRatioBase = 1.0 -  0.0065 * heightAboveSeaLevel / kelvinAt0DegreesCelsius;
            return mbarPressureAtSeaLevel * Math.Pow(pressureRatioBase, 5.2553191489361701);
        }        
    }
}
