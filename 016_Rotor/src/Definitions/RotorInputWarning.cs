/*
 * Input warnings, each with an explicit integer code; declaration order does not follow numeric
 * order.
 */
namespace Rotor.Definitions
{
    public enum RotorInputWarning
    {
        WarningAirPressure = 60,
        WarningAirDensity = 70,
        WarningRotationSpeed = 80,
        WarningInletConditionAirTemperature = 100,
        /// <summary>
        /// Valued 90 though declared after 100, so sorting by value places it before the
        /// temperature warning.
        /// </summary>
        WarningInletConditionAirMassFlow = 90,
        WarningInletConditionAirRelativeHumidity = 110,
        WarningOutletConditionAirMassFlow = 120,
        WarningOutletConditionAirTemperature = 130,
        WarningOutletConditionAirRelativeHumidity = 140,
        WarningTM = 150,
        WarningXM = 160,
        WarningPressureDifferenceAbove750 = 520,
        WarningSorbothermAndRhx = 530,
        WarningSorbothermAndDrhx = 540
    }
}
