/*
 * Top-level performance result: input warnings plus the case performance and the purge result,
 * each passed in and returned unchanged.
 */
using System.Collections.Generic;

namespace Rotor.Definitions
{
    public class RotorPerformanceResult
    {
        private readonly IReadOnlyList<RotorInputWarning> _warnings;
        private readonly RotorCasePerformanceResult _casePerformance;
        private readonly RotorPurgeResult _purge;

        /// <summary>
        /// Nothing here checks the three arguments for null or combines their warnings lists.
        /// </summary>
        public RotorPerformanceResult(IReadOnlyList<RotorInputWarning> warnings, RotorCasePerformanceResult casePerformance, RotorPurgeResult purge)
        {
            this._warnings = warnings;
            this._casePerformance = casePerformance;
            this._purge = purge;
        }

        public RotorCasePerformanceResult CasePerformance => _casePerformance;

        public RotorPurgeResult Purge => _purge;

        public IReadOnlyList<RotorInputWarning> Warnings => _warnings;
    }
}
