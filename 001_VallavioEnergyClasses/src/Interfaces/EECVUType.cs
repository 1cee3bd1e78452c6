namespace Vallavio.EnergyClasses.Interfaces
{
    /// <summary>
    /// Kind of ventilation unit. COM clients pass the numbers, so keep this order.
    /// UVU: supply and exhaust side; UVU_SUP: supply side only; UVU_ETA: exhaust side only.
    /// </summary>
    public enum EECVUType
    {
        UVU,
        UVU_SUP,
        UVU_ETA
    }
}
