/*
 * Rotor information warnings, each with an explicit integer code; the codes have gaps, so numbers
 * cannot be derived from declaration positions.
 */
namespace Rotor.Definitions
{
    public enum RotorInfoWarning
    {
        WarningMotorPowerNotInIni = 10,
        WarningCopFanNotInIni = 20,
        WarningCopT02NotInIni = 30,
        WarningCopT01NotInIni = 40,
        /// <summary>
        /// Casing, price and weight warnings step by ten from 550 to 650.
        /// </summary>
        WarningNoCasingDimensionsFound = 550,
        WarningNoCasingDimensionCompatibleWithRotor = 560,
        WarningNoCasingDimensionCompatibleWithRotorD2 = 570,
        WarningCasingDimensions = 580,
        WarningPriceCalculation = 590,
        WarningCasingAndWeightCalculation = 600,
        WarningFormNotFound = 610,
        WarningRotorPriceAndWeightNotFound = 620,
        WarningRotorTypeWeightCalculation = 630,
        WarningRotorTypePriceCalculation = 640,
        WarningRotorTypeInvalidForDiameter = 650,
    }
}
