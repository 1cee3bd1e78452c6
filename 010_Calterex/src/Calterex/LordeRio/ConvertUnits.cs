using System;

namespace Calterex.LordeRio
{
    /// <summary>
    /// Both conversions round to 12 decimals, so a round trip may differ from the input past that
    /// precision.
    /// </summary>
    internal static class ConvertUnits
    {
        /// <summary>
        /// Convert Celsius to Kelvin and round the answer.
        /// </summary>
        public static double CelsiusToKelvin(double Celcius)
        {
            // Math.Round uses banker's rounding here, so exact midpoints at the twelfth decimal go
            // to the even digit.
            return Math.Round((Celcius + 273.15), 12);
        }

        /// <summary>
        /// Convert Kelvin to Celsius and round the answer.
        /// </summary>
        public static double KelvinToCelsius(double Kelvin)
        {
            return Math.Round((Kelvin - 273.15), 12);
        }
    }
}
