namespace Vallavio.EnergyClasses.Interfaces
{
    /// <summary>
    /// Energy class. COM clients pass the numbers, so keep this order: none first, then each class
    /// in the order the modules list it (_arrow for ISA+ units, _arrow_up for exhaust-only units,
    /// the plain name otherwise).
    /// </summary>
    public enum EECclass
    {
        none,
        A_plus_arrow,
        A_plus_arrow_up,
        A_plus,
        A_arrow,
        A_arrow_up,
        A,
        B_arrow,
        B_arrow_up,
        B,
        C_arrow,
        C_arrow_up,
        C,
        D_arrow,
        D_arrow_up,
        D,
        E_arrow,
        E_arrow_up,
        E
    }
}
