/*
 * Immutable bundle for one rotor performance case: warnings, two outlet and two inlet air streams,
 * three recovery values, two maximum rotational speeds, and three further values stored as _xL,
 * _p0 and _y0. The constructor only assigns fields, and each property returns its field, so
 * nothing is computed or checked here. It carries the same data as RotorCasePerformanceResult plus
 * those three values.
 */
using System.Collections.Generic;

namespace Rotor.Definitions
{
    /// <summary>
    ///  Update: Spin off from original class RotorPerformanceResult
    ///  The aim is to split the RotorPerformanceResult into two parts for the purpose of 
    ///  developing the dynamic rotorspeed algorithm.
    ///  This part: RotorCasePerformanceInternalResult, the core calculation part
    /// </summary>
    public class RotorCasePerformanceInternalResult
    {
        /// <summary>
        /// Holds the list reference passed in; a null list comes back as null from Warnings.
        /// </summary>
        private readonly IReadOnlyList<PerformanceOutputWarning> _warnings;
        private readonly OutletAirStream _supplyAir;
        private readonly OutletAirStream _exhaustAir;
        private readonly InletAirStream _outdoorAir;
        private readonly InletAirStream _extractAir;
        private readonly double _recoverySensible;
        private readonly double _recoveryHumidity;
        private readonly double _recoveryTotal;
        private readonly double _rotationalSpeedThermalMax;
        private readonly double _rotationalSpeedExchangeMax;
        /// <summary>
        /// _xL, _p0 and _y0 are stored as given and exposed as XL, P0 and Y0; nothing in this class
        /// reads them.
        /// </summary>
        private readonly double _xL;
        private readonly double _p0;
        private readonly double _y0;

        /// <summary>
        /// Argument order matters. supplyAir comes before exhaustAir and outdoorAir before
        /// extractAir, and each pair shares a type, as do the five doubles that follow. A swapped
        /// pair still compiles and goes unnoticed, since no argument is checked.
        /// </summary>
        public RotorCasePerformanceInternalResult(IReadOnlyList<PerformanceOutputWarning> warnings,
             OutletAirStream supplyAir,
             OutletAirStream exhaustAir,
             InletAirStream outdoorAir,
             InletAirStream extractAir,
             double recoverySensible,
             double recoveryHumidity,
             double recoveryTotal,
             double rotationalSpeedThermalMax,
             double rotationalSpeedExchangeMax,
             double xL, 
             double p0, 
             double y0)
        {
            _warnings = warnings;
            _supplyAir = supplyAir;
            _exhaustAir = exhaustAir;
            _outdoorAir = outdoorAir;
            _extractAir = extractAir;
            _recoverySensible = recoverySensible;
            _recoveryHumidity = recoveryHumidity;
            _recoveryTotal = recoveryTotal;
            _rotationalSpeedThermalMax = rotationalSpeedThermalMax;
            _rotationalSpeedExchangeMax = rotationalSpeedExchangeMax;
            this._xL = xL;
            this._p0 = p0;
            this._y0 = y0;
        }
        public OutletAirStream SupplyAir => _supplyAir;

        public OutletAirStream ExhaustAir => _exhaustAir;

        public InletAirStream OutdoorAir => _outdoorAir;

        public InletAirStream ExtractAir => _extractAir;

        public double RecoverySensible => _recoverySensible;

        public double RecoveryHumidity => _recoveryHumidity;

        public double RecoveryTotal => _recoveryTotal;

        public double RotationalSpeedThermalMax => _rotationalSpeedThermalMax;

        public double RotationalSpeedExchangeMax => _rotationalSpeedExchangeMax;

        public double XL => _xL;

        public double P0 => _p0;

        public double Y0 => _y0;

        public IReadOnlyList<PerformanceOutputWarning> Warnings => _warnings;
    }
}
