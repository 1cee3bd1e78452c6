namespace Selleno.LordeRio
{
    /// <summary>
    /// Coil product lines as the selection compares them with CoilInput.CoilType. They lie
    /// outside the 1 to 5 of Calterex.LordeRio's Compute (heater, cooler, evaporator, condenser,
    /// steam) and of Calterex.Selection.Selection.CoilType.
    /// </summary>
    public static class CoilType
    {
        public const int AL = 11;
        public const int Copper = 12;
        public const int StainlessSteel = 13;
        public const int HollowProfile = 14;
        public const int ChilledBeam = 15;
    }

    /// <summary>
    /// Values of CoilInput.ModeLoad: 0 full load (capacity judged), 1 part load (surface reserve
    /// judged).
    /// </summary>
    public static class CurveType
    {
        public const int Cooling = 0;
        public const int PartLoad = 1;
    }
}
