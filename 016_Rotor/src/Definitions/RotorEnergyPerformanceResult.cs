/*
 * Immutable holder for two energy figures, COP_CoefficientOfPerformance and EOP_EnergyEfficiency,
 * plus an EfficiencyClass string, all set once by the constructor.
 */
namespace Rotor.Definitions
{
    public class RotorEnergyPerformanceResult
    {
        /// <summary>
        /// Values are stored as given; the class string is not derived from the two numbers here.
        /// </summary>
        public RotorEnergyPerformanceResult(double cOP_CoefficientOfPerformance, double eOP_EnergyEfficiency, string efficiencyClass)
        {
            this._cOP_CoefficientOfPerformance = cOP_CoefficientOfPerformance;
            this._eOP_EnergyEfficiency = eOP_EnergyEfficiency;
            this._efficiencyClass = efficiencyClass;
        }
        private readonly double _cOP_CoefficientOfPerformance;
        public double COP_CoefficientOfPerformance => _cOP_CoefficientOfPerformance;
        private readonly double _eOP_EnergyEfficiency;
        public double EOP_EnergyEfficiency => _eOP_EnergyEfficiency;

        private readonly string _efficiencyClass;

        public string EfficiencyClass => _efficiencyClass;
    }
}
