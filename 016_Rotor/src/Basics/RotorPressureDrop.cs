using System;

namespace Rotor.Basics
{
    /// <summary>
    /// Air density and the pressure drop of the rotor matrix: laminar friction in the channels
    /// (Hagen-Poiseuille, 32 * mu * L * v / d²) plus the inlet and outlet losses.
    /// </summary>
    public static class RotorPressureDrop
    {
        /// <summary>
        /// Standard air pressure in hPa, used where only the temperature is known.
        /// </summary>
        private const double StandardAirPressure = 1013.25;

        /// <summary>
        /// Moist air density in kg/m³ from the pressure in hPa, the temperature in °C and the
        /// absolute humidity in g/kg; without a pressure (0 or less) the default density is used.
        /// </summary>
        public static double GetDensity(double defaultDensity, double airPressure, double temperature, double absoluteHumidity)
        {
            if (airPressure <= 0)
            {
                return defaultDensity;
            }

            return HXCalc.Fd(airPressure, temperature, absoluteHumidity);
        }

        /// <summary>
        /// Dry air density in kg/m³ at standard pressure for a temperature in °C; 20 °C gives
        /// about 1.204.
        /// </summary>
        public static double GetAirDensityByTemperature(double temperature)
        {
            return HXCalc.Fd(StandardAirPressure, temperature, 0);
        }

        /// <summary>
        /// Pressure drop in Pa over the rotor matrix. The friction term uses the mean density in
        /// the matrix and the inlet/outlet term the density of the entering air; d29 in
        /// RotorPerformanceInternal takes the fixed density 1.2 for both.
        /// </summary>
        /// <param name="pkor">correction factor of the rotor type for the pressure drop</param>
        /// <param name="rotorDepth">rotor depth in mm</param>
        /// <param name="meanDensity">density of the air in the matrix in kg/m³</param>
        /// <param name="fluidDensity">density of the entering air in kg/m³</param>
        /// <param name="velocity">air velocity in the channels in m/s</param>
        /// <param name="hydraulicDiameter">hydraulic diameter of the channels in mm</param>
        /// <param name="solidFraction">share of the face closed by the foil</param>
        /// <param name="kinematicViscosity">kinematic viscosity in 1e-6 m²/s (mm and 1e-6 cancel)</param>
        public static double CalculatePressureDrop(double pkor, double rotorDepth, double meanDensity, double fluidDensity,
            double velocity, double hydraulicDiameter, double solidFraction, double kinematicViscosity)
        {
            double friction = pkor * 32 * rotorDepth / 1000 * meanDensity * kinematicViscosity * velocity / Math.Pow(hydraulicDiameter, 2);
            double inletOutlet = (1 + 4 * solidFraction) * fluidDensity / 2 * Math.Pow(velocity, 2);

            return friction + inletOutlet;
        }
    }
}
