/*
 * Purge warnings, each given an explicit integer code rather than a position.
 */
namespace Rotor.Definitions
{
    public enum PurgeWarnings
    {
        P21_Standard_Used = 1,
        P12_Standard_Used = 2,
        PurgeCalculationNotCalculated = 98,
        PurgeCalculationException = 99
    }
}
