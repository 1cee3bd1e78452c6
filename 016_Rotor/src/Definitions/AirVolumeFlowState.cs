/*
 * Holds an air stream's volume flow, temperature and relative humidity as read-only values set
 * once in the constructor. Nothing is converted or checked. InletAirStream carries the same three
 * values plus actual volume flow and absolute humidity.
 */
namespace Rotor.Definitions
{
    public class AirVolumeFlowState
    {
        private readonly double _volumeFlow;
        private readonly double _temperature;
        private readonly double _relativeHumidity;

        public AirVolumeFlowState(double volumeFlow, double temperature, double relativeHumidity)
        {
            _volumeFlow = volumeFlow;
            _temperature = temperature;
            _relativeHumidity = relativeHumidity;
        }

        /// <summary>
        /// Vo‚.Inlet         
        /// </summary>
        public double VolumeFlow => _volumeFlow;

        /// <summary>
        /// to.Inlet        
        /// </summary>
        public double Temperature => _temperature;

        /// <summary>
        /// phio.Inlet           
        /// </summary>
        public double RelativeHumidity => _relativeHumidity;

    }
}
