/*
 * Immutable result for one performance case: warnings, four air streams, three recovery values and
 * two maximum rotational speeds, set once by the constructor and read through matching properties.
 * It has the fields of RotorCasePerformanceInternalResult without XL, P0 and Y0, and
 * RotorPerformanceResult holds it next to the purge result.
 */
using System.Collections.Generic;

namespace Rotor.Definitions
{
    public class RotorCasePerformanceResult
    {
        /// <summary>
        /// Keeps the list reference passed in; Warnings returns it unchanged, including null.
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
        /// Ten positional arguments, with runs of the same type (two OutletAirStream, two
        /// InletAirStream, five doubles), so a swapped argument compiles silently. No value is
        /// checked.
        /// </summary>
        public RotorCasePerformanceResult(IReadOnlyList<PerformanceOutputWarning> warnings, OutletAirStream supplyAir, OutletAirStream exhaustAir, InletAirStream outdoorAir, 
            InletAirStream extractAir, double recoverySensible, double recoveryHumidity, double recoveryTotal, double rotationalSpeedThermalMax, double rotationalSpeedExchangeMax)
        {
            this._warnings = warnings;
            this._supplyAir = supplyAir;
            this._exhaustAir = exhaustAir;
            this._outdoorAir = outdoorAir;
            this._extractAir = extractAir;
            this._recoverySensible = recoverySensible;
            this._recoveryHumidity = recoveryHumidity;
            this._recoveryTotal = recoveryTotal;
            this._rotationalSpeedThermalMax = rotationalSpeedThermalMax;
            this._rotationalSpeedExchangeMax = rotationalSpeedExchangeMax;
        }
        public OutletAirStream SupplyAir => _supplyAir;
        public OutletAirStream ExhaustAir => _exhaustAir;
        public InletAirStream OutdoorAir => _outdoorAir;
        public InletAirStream ExtractAir => _extractAir;
        public double RecoverySensible => this._recoverySensible;
        public double RecoveryHumidity => this._recoveryHumidity;
        public double RecoveryTotal => this._recoveryTotal;
        public double RotationalSpeedThermalMax => this._rotationalSpeedThermalMax;
        public double RotationalSpeedExchangeMax=> this._rotationalSpeedExchangeMax;    
    
        public IReadOnlyList<PerformanceOutputWarning> Warnings => _warnings;
    }
}
