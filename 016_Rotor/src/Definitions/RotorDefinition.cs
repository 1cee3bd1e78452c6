/*
 * Immutable description of a rotor: reference air density and pressure, a rotor type string,
 * rotations per minute, two purge-sector pressures, and the TM and XM values. The constructor
 * assigns each argument to its field, and the properties return them; nothing is derived or
 * validated.
 */
namespace Rotor.Definitions
{
    public class RotorDefinition
    {
        private readonly double _referenceAirDensity;
        /// <summary>
        /// Free-form string; no value is checked, so null is kept as passed.
        /// </summary>
        private readonly string _rotorType;
        private readonly double _referenceAirPressure;
        private readonly double _rotationPerMinute;
        private readonly double _purgeSectorExhaustAirPressure;
        private readonly double _purgeSectorSupplyAirPressure;
        private readonly double _tM;
        private readonly double _xM;

        /// <summary>
        /// Eight positional arguments, seven of them double, so order must match. For example, the
        /// exhaust purge-sector pressure comes before the supply one, and a swap compiles silently.
        /// </summary>
        public RotorDefinition(
             double referenceAirDensity,
             string rotorType,
             double referenceAirPressure,
             double rotationPerMinute,
             double purgeSectorExhaustAirPressure,
             double purgeSectorSupplyAirPressure,
             double tM,
             double xM)
        {
            this._referenceAirDensity = referenceAirDensity;
            this._rotorType = rotorType;
            this._referenceAirPressure = referenceAirPressure;
            this._rotationPerMinute = rotationPerMinute;
            this._purgeSectorExhaustAirPressure = purgeSectorExhaustAirPressure;
            this._purgeSectorSupplyAirPressure = purgeSectorSupplyAirPressure;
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

        public double ReferenceAirDensity => _referenceAirDensity;
        public string RotorType => _rotorType;
        public double ReferenceAirPressure => _referenceAirPressure;
        public double RotationPerMinute => _rotationPerMinute;
        public double PurgeSectorExhaustAirPressure => _purgeSectorExhaustAirPressure;
        public double PurgeSectorSupplyAirPressure => _purgeSectorSupplyAirPressure;
    }
}
