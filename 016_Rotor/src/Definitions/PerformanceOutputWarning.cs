/*
 * Performance warnings, each pinned to an explicit integer code.
 */
namespace Rotor.Definitions
{
    public enum PerformanceOutputWarning
    {
        PerformanceCalculationException = 99,
        WarningPressureDrop = 500,
        WarningFaceAirVelocity = 510,
    }
}
