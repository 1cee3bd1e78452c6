/*
 * Immutable bundle of the constants and form code that RotorWeight.GetCasingWeight needs.
 * RotorWeight.GetCasingWeightData fills it by parsing named INI constants, and GetCasingWeight
 * reads it back to scale the casing weight.
 */
namespace Rotor.Definitions
{
    public class CasingWeightData
    {
        /// <summary>
        /// GetCasingWeight adds F1 through F6 together and multiplies the casing area by that sum,
        /// so their order does not change the result.
        /// </summary>
        private readonly double _f1;
        private readonly double _f2;
        private readonly double _f3;
        private readonly double _f4;
        private readonly double _f5;
        private readonly double _f6;
        private readonly double _screwExtraWeightFactor;

        /// <summary>
        /// GetCasingWeight reads only the first three characters: 'S' at index 0, 'Z' at index 1
        /// and 'A' at index 2 each switch on one of the three multipliers below.
        /// </summary>
        private readonly string _form;

        private readonly double _weightSurchargeSegmentedCasing;
        private readonly double  _weightSurchargeSidePanels;
        private readonly double _casingWeightFactorAluminium;
      
        public CasingWeightData(
            double f1, double f2, double f3,
            double f4, double f5, double f6,
            double screwExtraWeightFactor,
            string form,
            double weightSurchargeSegmentedCasing, double weightSurchargeSidePanels, double casingWeightFactorAluminium)

        {
            _f1 = f1;
            _f2 = f2;
            _f3 = f3;
            _f4 = f4;
            _f5 = f5;
            _f6 = f6;
            _screwExtraWeightFactor = screwExtraWeightFactor;
            _form = form;
            _weightSurchargeSegmentedCasing = weightSurchargeSegmentedCasing;
            _weightSurchargeSidePanels = weightSurchargeSidePanels;
            _casingWeightFactorAluminium = casingWeightFactorAluminium;
        }

        public double F1 => _f1;
        public double F2 => _f2;
        public double F3 => _f3;
        public double F4 => _f4;
        public double F5 => _f5;
        public double F6 => _f6;

        public double ScrewExtraWeightFactor => _screwExtraWeightFactor;

        public string Form => _form;
        public double WeightSurchargeSegmentedCasing => _weightSurchargeSegmentedCasing;
        public double WeightSurchargeSidePanels => _weightSurchargeSidePanels;
        public double CasingWeightFactorAluminium => _casingWeightFactorAluminium;
    }
}
