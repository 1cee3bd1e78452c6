/*
 * Describes an inlet air stream by five values stored once and read back through properties.
 * Volume flow and actual volume flow, and absolute and relative humidity, are separate inputs. The
 * class does not compute one from the other, so the caller must keep each pair consistent.
 */
namespace Rotor.Definitions
{
    public class InletAirStream
    {
        private readonly double _volumeFlow;
        private readonly double _actualVolumeFlow;
        private readonly double _temperature;
        private readonly double _absoluteHumidity;
        private readonly double _relativeHumidity;

        /// <summary>
        /// Parameters are taken in the same order as the fields, all as doubles, so a swap compiles
        /// silently.
        /// </summary>
        public InletAirStream(double volumeFlow,
            double actualVolumeFlow,
            double temperature,
            double absoluteHumidity,
            double relativeHumidity)
        {
            _volumeFlow = volumeFlow;
            _actualVolumeFlow = actualVolumeFlow;
            _temperature = temperature;
            _absoluteHumidity = absoluteHumidity;
            _relativeHumidity = relativeHumidity;
        }

        /// <summary>
        /// Vo‚.Inlet         
        /// </summary>
        public double VolumeFlow => _volumeFlow;

        /// <summary>
        /// tVo‚.Inlet             
        /// </summary>
        public double ActualVolumeFlow => _actualVolumeFlow;

        /// <summary>
        /// to.Inlet        
        /// </summary>
        public double Temperature => _temperature;

        /// <summary>
        /// xo.Inlet        
        /// </summary>
        public double AbsoluteHumidity => _absoluteHumidity;

        /// <summary>
        /// phio.Inlet           
        /// </summary>
        public double RelativeHumidity => _relativeHumidity;
    }
}
