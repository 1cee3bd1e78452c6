namespace Vallavio.EnergyClasses.Interfaces
{
    /// <summary>
    /// Error reported in ResultError. COM clients pass the numbers, so keep this order.
    /// </summary>
    public enum EECerror
    {
        none,
        wrong_input
    }
}
