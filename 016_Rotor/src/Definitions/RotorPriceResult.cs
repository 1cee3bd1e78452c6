/*
 * Immutable price with an error flag; the price is stored even when hasError is true.
 */
namespace Rotor.Definitions
{
    public class RotorPriceResult
    {
        public RotorPriceResult(bool hasError, double price)
        {
            this._hasError = hasError;
            this._price = price;
        }

        private readonly bool _hasError;
        public bool HasError => _hasError;

        private readonly double _price;

        public double Price => _price;
    }
}
