/*
 * Holds the results for an outlet air stream: flows, velocity, temperature, humidity, condensate,
 * two efficiencies and two pressure drops, all fixed at construction and exposed read-only.
 * Nothing here derives one value from another. Related pairs, such as volume and mass flow or the
 * two pressure drops, arrive as separate arguments.
 */
namespace Rotor.Definitions
{
    public class OutletAirStream
    {
        private readonly double _volumeFlow;
        private readonly double _massFlow;
        private readonly double _velocity;
        private readonly double _temperature;
        private readonly double _absoluteHumidity;
        /// <summary>
        /// Unlike the double RelativeHumidity on InletAirStream, this one is a string. It carries
        /// whatever text the caller formatted and must be parsed before any arithmetic.
        /// </summary>
        private readonly string _relativeHumidity;
        private readonly double _condensate;
        private readonly double _temperatureEfficiency;
        private readonly double _humidityEfficiency;
        private readonly double _pressureDrop;
        private readonly double _pressureDropActual;

        /// <summary>
        /// Ten of the eleven parameters are doubles taken by position; only relativeHumidity, the
        /// string, would be caught by the compiler if misplaced.
        /// </summary>
        public OutletAirStream(double volumeFlow,
            double massFlow,
            double velocity,
            double temperature,
            double absoluteHumidity,
            string relativeHumidity,
            double condensate,
            double temperatureEfficiency,
            double humidityEfficiency,
            double pressureDrop,
            double pressureDropActual)
        {
            _volumeFlow = volumeFlow;
            _massFlow = massFlow;
            _velocity = velocity;
            _temperature = temperature;
            _absoluteHumidity = absoluteHumidity;
            _relativeHumidity = relativeHumidity;
            _condensate = condensate;
            _temperatureEfficiency = temperatureEfficiency;
            _humidityEfficiency = humidityEfficiency;
            _pressureDrop = pressureDrop;
            _pressureDropActual = pressureDropActual;
        }

        public double VolumeFlow => _volumeFlow;

        public double MassFlow => _massFlow;

        public double Velocity => _velocity;

        public double Temperature => _temperature;

        public double AbsoluteHumidity => _absoluteHumidity;

        public string RelativeHumidity => _relativeHumidity;

        public double Condensate => _condensate;

        public double TemperatureEfficiency => _temperatureEfficiency;

        public double HumidityEfficiency => _humidityEfficiency;

        public double PressureDrop => _pressureDrop;

        public double PressureDropActual => _pressureDropActual;
    }
}
