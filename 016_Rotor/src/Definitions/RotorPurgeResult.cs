/*
 * Immutable purge result with descriptive names: a warnings list; angles, flows, four air
 * pressures and correction values as doubles; and the purge sector in use as the only int. The
 * constructor assigns every argument to the field of the same name, and each property returns it
 * unchanged, so nothing is derived, range-checked or tied to another value; PurgeSectorAngle and
 * OptimalPurgeSectorAngle, for instance, can differ freely. RotorPerformanceResult holds it beside
 * RotorCasePerformanceResult.
 */
using System.Collections.Generic;

namespace Rotor.Definitions
{
    public class RotorPurgeResult
    {
        private readonly IReadOnlyList<PurgeWarnings> _warnings;
        private readonly double _purgeSectorAngle;
        private readonly double _seal;
        private readonly double _sealingLeakageFlow;
        private readonly double _purgeAirFlow;
        private readonly double _purgeSectorTotalFlow;
        private readonly double _partOfSupplyAirFlow;
        private readonly double _extractAirPressure;
        private readonly double _exhaustAirPressure;
        private readonly double _outdoorAirPressure;
        private readonly double _supplyAirPressure;
        private readonly double _carryOverAirFlow;
        /// <summary>
        /// The only integer value, taken as passed with no range check.
        /// </summary>
        private readonly int _purgeSectorInUse;
        private readonly double _optimalPurgeSectorAngle;
        private readonly double _exhaustAirTransfer;
        private readonly double _outdoorAirCorrectionFactor;

        /// <summary>
        /// Sixteen positional arguments. The four pressures come in extract, exhaust, outdoor,
        /// supply order, which differs from the supply, exhaust, outdoor, extract order of the air
        /// streams in RotorCasePerformanceResult, so match arguments by name.
        /// </summary>
        public RotorPurgeResult(
           IReadOnlyList<PurgeWarnings> warnings,
           double purgeSectorAngle,
           double seal,
           double sealingLeakageFlow,
           double purgeAirFlow,
           double purgeSectorTotalFlow,
           double partOfSupplyAirFlow,
           double extractAirPressure,
           double exhaustAirPressure,
           double outdoorAirPressure,
           double supplyAirPressure,
           double carryOverAirFlow,
           int purgeSectorInUse,
           double optimalPurgeSectorAngle,
           double exhaustAirTransfer,
           double outdoorAirCorrectionFactor
        )
        {
            this._warnings = warnings;
            this._purgeSectorAngle = purgeSectorAngle;
            this._seal = seal;
            this._sealingLeakageFlow = sealingLeakageFlow;
            this._purgeAirFlow = purgeAirFlow;
            this._purgeSectorTotalFlow = purgeSectorTotalFlow;
            this._partOfSupplyAirFlow = partOfSupplyAirFlow;
            this._extractAirPressure = extractAirPressure;
            this._exhaustAirPressure = exhaustAirPressure;
            this._outdoorAirPressure = outdoorAirPressure;
            this._supplyAirPressure = supplyAirPressure;
            this._carryOverAirFlow = carryOverAirFlow;
            this._purgeSectorInUse = purgeSectorInUse;
            this._optimalPurgeSectorAngle = optimalPurgeSectorAngle;
            this._exhaustAirTransfer = exhaustAirTransfer;
            this._outdoorAirCorrectionFactor = outdoorAirCorrectionFactor;

        }

        /// <summary>
        /// Returns the list reference passed to the constructor, including null.
        /// </summary>
        public IReadOnlyList<PurgeWarnings> Warnings => _warnings;
        public double PurgeSectorAngle => _purgeSectorAngle;
        public double Seal => _seal;
        public double SealingLeakageFlow => _sealingLeakageFlow;
        public double PurgeAirFlow => _purgeAirFlow;
        public double PurgeSectorTotalFlow => _purgeSectorTotalFlow;
        public double PartOfSupplyAirFlow => _partOfSupplyAirFlow;
        public double ExtractAirPressure => _extractAirPressure;
        public double ExhaustAirPressure => _exhaustAirPressure;
        public double OutdoorAirPressure => _outdoorAirPressure;
        public double SupplyAirPressure => _supplyAirPressure;
        public double CarryOverAirFlow => _carryOverAirFlow;
        public int PurgeSectorInUse => _purgeSectorInUse;
        public double OptimalPurgeSectorAngle => _optimalPurgeSectorAngle;
        public double ExhaustAirTransfer => _exhaustAirTransfer;
        public double OutdoorAirCorrectionFactor => _outdoorAirCorrectionFactor;

    }
}
