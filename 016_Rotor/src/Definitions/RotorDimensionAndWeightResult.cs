/*
 * Immutable result that pairs an error flag with a total weight, a RotorCasingDimension and a text
 * form of the dimension and weight.
 */
namespace Rotor.Definitions
{
    public class RotorDimensionAndWeightResult
    {
        /// <summary>
        /// The flag and the values are stored independently; nothing here clears or checks the
        /// values when hasError is true.
        /// </summary>
        public RotorDimensionAndWeightResult(bool hasError, double totalWeight, RotorCasingDimension casingDimension, string dimensionAndWeightString)
        {
            this._hasError = hasError;
            this._totalWeight = totalWeight;
            this._casingDimension = casingDimension;
            this._dimensionAndWeightString = dimensionAndWeightString;
        }

        private readonly bool _hasError;
        public bool HasError => _hasError;

        private readonly double _totalWeight;

        public double TotalWeight => _totalWeight;

        private readonly RotorCasingDimension _casingDimension;

        public RotorCasingDimension CasingDimension => _casingDimension;

        private readonly string _dimensionAndWeightString;

        public string DimensionAndWeightString => _dimensionAndWeightString;
    }
}
