/*
 * Stores seventeen efficiency-reduction values, one for each threshold spelled in the member
 * names: 0.95, then 1.00 through 1.15 in steps of 0.01. Each value is set once in the constructor
 * and exposed unchanged through a matching read-only property. The class does no lookup,
 * interpolation or validation. Picking the entry for a given value and keeping the seventeen
 * numbers consistent is left to whoever builds and reads the instance.
 */
namespace Rotor.Definitions
{
    public class EfficiencyReduction
    {
        /// <summary>
        /// Fields, constructor parameters and properties all run in the same ascending threshold
        /// order. Keeping the three lists aligned is what ties each number to its threshold, since
        /// nothing else links them.
        /// </summary>
        private readonly double _fAV_smaller_0_95_EfficiencyReduction;
        private readonly double _fAV_smaller_1_00_EfficiencyReduction;
        private readonly double _fAV_smaller_1_01_EfficiencyReduction;
        private readonly double _fAV_smaller_1_02_EfficiencyReduction;
        private readonly double _fAV_smaller_1_03_EfficiencyReduction;
        private readonly double _fAV_smaller_1_04_EfficiencyReduction;
        private readonly double _fAV_smaller_1_05_EfficiencyReduction;
        private readonly double _fAV_smaller_1_06_EfficiencyReduction;
        private readonly double _fAV_smaller_1_07_EfficiencyReduction;
        private readonly double _fAV_smaller_1_08_EfficiencyReduction;
        private readonly double _fAV_smaller_1_09_EfficiencyReduction;
        private readonly double _fAV_smaller_1_10_EfficiencyReduction;
        private readonly double _fAV_smaller_1_11_EfficiencyReduction;
        private readonly double _fAV_smaller_1_12_EfficiencyReduction;
        private readonly double _fAV_smaller_1_13_EfficiencyReduction;
        private readonly double _fAV_smaller_1_14_EfficiencyReduction;
        private readonly double _fAV_smaller_1_15_EfficiencyReduction;

        /// <summary>
        /// All seventeen parameters are doubles taken by position. Swapping two arguments at a call
        /// site still compiles and silently binds a value to the wrong threshold, so named
        /// arguments are the way to keep them straight.
        /// </summary>
        public EfficiencyReduction(
            double fAV_smaller_0_95_EfficiencyReduction,
            double fAV_smaller_1_00_EfficiencyReduction, 
            double fAV_smaller_1_01_EfficiencyReduction, 
            double fAV_smaller_1_02_EfficiencyReduction, 
            double fAV_smaller_1_03_EfficiencyReduction, 
            double fAV_smaller_1_04_EfficiencyReduction, 
            double fAV_smaller_1_05_EfficiencyReduction,
            double fAV_smaller_1_06_EfficiencyReduction, 
            double fAV_smaller_1_07_EfficiencyReduction, 
            double fAV_smaller_1_08_EfficiencyReduction, 
            double fAV_smaller_1_09_EfficiencyReduction, 
            double fAV_smaller_1_10_EfficiencyReduction,
            double fAV_smaller_1_11_EfficiencyReduction, 
            double fAV_smaller_1_12_EfficiencyReduction, 
            double fAV_smaller_1_13_EfficiencyReduction, 
            double fAV_smaller_1_14_EfficiencyReduction, 
            double fAV_smaller_1_15_EfficiencyReduction
            )
        {
            // Each assignment copies one argument into the field for the same threshold. No value
            // is clamped or compared with its neighbours, so negative values, NaN or an unordered
            // sequence are kept as given.
            _fAV_smaller_0_95_EfficiencyReduction = fAV_smaller_0_95_EfficiencyReduction;
            _fAV_smaller_1_00_EfficiencyReduction = fAV_smaller_1_00_EfficiencyReduction;
            _fAV_smaller_1_01_EfficiencyReduction = fAV_smaller_1_01_EfficiencyReduction;
            _fAV_smaller_1_02_EfficiencyReduction = fAV_smaller_1_02_EfficiencyReduction;
            _fAV_smaller_1_03_EfficiencyReduction = fAV_smaller_1_03_EfficiencyReduction;
            _fAV_smaller_1_04_EfficiencyReduction = fAV_smaller_1_04_EfficiencyReduction;
            _fAV_smaller_1_05_EfficiencyReduction = fAV_smaller_1_05_EfficiencyReduction;
            _fAV_smaller_1_06_EfficiencyReduction = fAV_smaller_1_06_EfficiencyReduction;
            _fAV_smaller_1_07_EfficiencyReduction = fAV_smaller_1_07_EfficiencyReduction;
            _fAV_smaller_1_08_EfficiencyReduction = fAV_smaller_1_08_EfficiencyReduction;
            _fAV_smaller_1_09_EfficiencyReduction = fAV_smaller_1_09_EfficiencyReduction;
            _fAV_smaller_1_10_EfficiencyReduction = fAV_smaller_1_10_EfficiencyReduction;
            _fAV_smaller_1_11_EfficiencyReduction = fAV_smaller_1_11_EfficiencyReduction;
            _fAV_smaller_1_12_EfficiencyReduction = fAV_smaller_1_12_EfficiencyReduction;
            _fAV_smaller_1_13_EfficiencyReduction = fAV_smaller_1_13_EfficiencyReduction;
            _fAV_smaller_1_14_EfficiencyReduction = fAV_smaller_1_14_EfficiencyReduction;
            _fAV_smaller_1_15_EfficiencyReduction = fAV_smaller_1_15_EfficiencyReduction;
        }

        /// <summary>
        /// The properties are plain getters over readonly fields, so an instance never changes
        /// after construction.
        /// </summary>
        public double FAV_smaller_0_95_EfficiencyReduction => _fAV_smaller_0_95_EfficiencyReduction;

        /// <summary>
        /// Between this member and the previous one the threshold in the name jumps from 0.95 to
        /// 1.00. This is the only step in the set wider than 0.01.
        /// </summary>
        public double FAV_smaller_1_00_EfficiencyReduction => _fAV_smaller_1_00_EfficiencyReduction;

        public double FAV_smaller_1_01_EfficiencyReduction => _fAV_smaller_1_01_EfficiencyReduction;

        public double FAV_smaller_1_02_EfficiencyReduction => _fAV_smaller_1_02_EfficiencyReduction;

        public double FAV_smaller_1_03_EfficiencyReduction => _fAV_smaller_1_03_EfficiencyReduction;

        public double FAV_smaller_1_04_EfficiencyReduction => _fAV_smaller_1_04_EfficiencyReduction;

        public double FAV_smaller_1_05_EfficiencyReduction => _fAV_smaller_1_05_EfficiencyReduction;

        public double FAV_smaller_1_06_EfficiencyReduction => _fAV_smaller_1_06_EfficiencyReduction;

        public double FAV_smaller_1_07_EfficiencyReduction => _fAV_smaller_1_07_EfficiencyReduction;

        public double FAV_smaller_1_08_EfficiencyReduction => _fAV_smaller_1_08_EfficiencyReduction;

        public double FAV_smaller_1_09_EfficiencyReduction => _fAV_smaller_1_09_EfficiencyReduction;

        public double FAV_smaller_1_10_EfficiencyReduction => _fAV_smaller_1_10_EfficiencyReduction;

        public double FAV_smaller_1_11_EfficiencyReduction => _fAV_smaller_1_11_EfficiencyReduction;

        public double FAV_smaller_1_12_EfficiencyReduction => _fAV_smaller_1_12_EfficiencyReduction;

        public double FAV_smaller_1_13_EfficiencyReduction => _fAV_smaller_1_13_EfficiencyReduction;

        public double FAV_smaller_1_14_EfficiencyReduction => _fAV_smaller_1_14_EfficiencyReduction;

        /// <summary>
        /// This is the last and highest threshold in the names; the class has no entry beyond 1.15.
        /// </summary>
        public double FAV_smaller_1_15_EfficiencyReduction => _fAV_smaller_1_15_EfficiencyReduction;
    }
}
