/*
 * Immutable input bundle holding a default density, the outdoor air pressure, and the RN, TM and
 * XM values, assigned once in the constructor and returned unchanged by its properties.
 */
namespace Rotor.Definitions
{
    public class RotorInputInternal
    {
        private readonly double _defaultDensity;
        private readonly double _outdoorAirPressure;
        private readonly double _rN;
        private readonly double _tM;
        private readonly double _xM;

        /// <summary>
        /// Five doubles in a row, so argument order must match the parameter list exactly; nothing
        /// is range-checked.
        /// </summary>
        public RotorInputInternal(
             double defaultDensity,
             double outdoorAirPressure,
             double rN,
             double tM,
             double xM)
        {
            this._defaultDensity = defaultDensity;
            this._outdoorAirPressure = outdoorAirPressure;
            this._rN = rN;
            this._tM = tM;
            this._xM = xM;
        }
        /// <summary>
        /// Extract air Temperature
        /// </summary>
        public double TM { get => _tM; }

        /// <summary>
        /// Extract air Humidity
        /// </summary>
        public double XM { get => _xM; }
        public double RN => _rN;
        public double OutdoorAirPressure => _outdoorAirPressure;
        public double DefaultDensity => _defaultDensity;
    }
}
