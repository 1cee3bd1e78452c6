namespace Calterex.LordeRio
{
    /// <summary>
    /// Mode and constant holders that Coil compares or casts. Their values are the codes CoilInput
    /// carries (as Calculator and the native bridge put them in) and agree with the code that
    /// computes with them.
    /// </summary>
    public partial class Coil : Coil_Interface
    {
        /// <summary>
        /// CoilInput.CoilType. Compute casts the same number to defs.CoilType, so 1 to 4 follow it;
        /// 5 is the steam coil, which only takes fluid 0 (water).
        /// </summary>
        private enum Coil_types
        {
            CT_HEATER = 1,
            CT_COOLER = 2,
            CT_EVAPORATOR = 3,
            CT_CONDENSER = 4,
            CT_PUMP = 5
        }

        /// <summary>
        /// CoilInput.ModeManifold: 0 sizes the diameters for the given set count, 1 takes the
        /// user's diameters, 2 sizes the set count too.
        /// </summary>
        private enum ModeManifold
        {
            Automatic = 0,
            AutoSets = 2
        }

        /// <summary>
        /// CoilInput.ModeLoad: 1 is part load (the outlet air temperature is given).
        /// </summary>
        private enum Mode_load
        {
            ML_PART_LOAD = 1
        }

        /// <summary>
        /// CoilInput.ModeAirMoistureInlet: 0 relative humidity, 1 wet-bulb temperature.
        /// </summary>
        private enum Mode_moist_air
        {
            MMA_RELATIVE_HUMIDITY = 0,
            MMA_WETBULB_TEMPERATURE = 1
        }

        /// <summary>
        /// CoilInput.ModeAirFlow: 0 volumetric flow, 1 face velocity, 2 mass flow.
        /// </summary>
        private enum Mode_air_flow
        {
            MAF_VOLUME_FLOW = 0,
            MAF_VELOCITY = 1,
            MAF_MASS_FLOW = 2
        }

        /// <summary>
        /// CoilInput.ModeAtmosphericPressure: 0 pressure, 1 altitude, 2 inlet density.
        /// </summary>
        private enum Mode_atmopheric_pressure
        {
            MAP_KPA = 0,
            MAP_ALTITUDE = 1,
            MAP_DENSITY = 2
        }

        /// <summary>
        /// CoilInput.ModePassOrCircuit: 0 the circuit count is given, 1 the pass count.
        /// </summary>
        private enum Mode_in_or_out_Circuits
        {
            MPC_CIRCUIT = 0,
            MPC_PASS = 1
        }

        /// <summary>
        /// The one tube material beyond 1, 2, 5, 6 and 7 that validation accepts. The material
        /// tables (Materials, GetTubeThicknessValues) know 8 and have no row for 11, so it is 8.
        /// </summary>
        private enum Tube_materials
        {
            TM_ALUMINIUM_3003 = 8
        }

        /// <summary>
        /// Manifold materials as validation uses them. The manifold tables size material 2 with
        /// the copper list (12.7 .. 133 mm) and material 5 with the steel list (21.3 .. 139.7 mm);
        /// these values follow those tables, so each branch checks the sizes its material has.
        /// </summary>
        private enum Manifold_materials
        {
            MM_STEEL_GALVANIZED = 2,
            MM_COPPER = 5
        }

        /// <summary>
        /// CoilInput.ModeAirFlow as DetermineAirProperties reads it.
        /// </summary>
        private static class InputVelocity
        {
            public const int VolumetricFlow = 0;
            public const int Velocity = 1;
            public const int MassFlow = 2;
        }

        /// <summary>
        /// CoilInput.ModeAtmosphericPressure as DetermineAirProperties reads it.
        /// </summary>
        private static class InputAtmosphericPressure
        {
            public const int AtmosphericPressure = 0;
            public const int Altitude = 1;
            public const int Density = 2;
        }

        /// <summary>
        /// CoilInput.ModeAirMoistureInlet as DetermineAirProperties reads it.
        /// </summary>
        private static class InputModeAirHumidityInlet
        {
            public const int Humidity = 0;
            public const int WetbulbTemperature = 1;
        }

        /// <summary>
        /// CoilInput.ModeAirReferenceMassFlow: 0 off; above 0 the mass flow is referred to a
        /// density. Calculator passes 1 (density given) or 2 (reference temperature given).
        /// </summary>
        private static class InputModeAirReferenceMassFlow
        {
            public const int Off = 0;
            public const int ActualDensity = 1;
            public const int ReferenceTemperatureHumidity = 2;
            public const int ReferenceTemperature = 3;
        }

        /// <summary>
        /// CoilInput.ModeLoad (copied to defs.Air.ModeLoad by DetermineAirProperties): 1 is part load.
        /// </summary>
        private static class InputModeLoad
        {
            public const int Partload = 1;
        }

        /// <summary>
        /// Fluid ids of the property tables (RefpropInterpolation.Fluid).
        /// </summary>
        private static class Refrigerants
        {
            public const int Air = (int)RefpropInterpolation.Fluid.Air;
        }

        internal partial class defs
        {
            /// <summary>
            /// defs.Coil.SurfaceReserveErrorType, as Compute maps it to its messages.
            /// </summary>
            public static class SurfaceReserveError
            {
                public const int None = 0;
                public const int TooBigSurface = 1;
                public const int TooSmallSurface = 2;
                public const int NotConverged = 3;
                public const int PresddurDropTooBigInTube = 4;
            }

            /// <summary>
            /// Passed as the fluid id of the property tables for air properties: Metric is air (1).
            /// </summary>
            public enum UnitType
            {
                Metric = 1
            }
        }
    }
}
