// Stand-in for Calterex.Price.PriceOutput of the maker's price library (see Price.cs).
using System;

namespace Calterex.Price
{
    [Serializable]
    public class PriceOutput
    {
        public double Price { get; set; }
        /// <summary>kg</summary>
        public double Weight { get; set; }
        /// <summary>m²</summary>
        public double ExchangeSurface { get; set; }
        public int ErrorNumber { get; set; }
        public string ErrorDescription { get; set; }

        public PriceOutput Copy()
        {
            return (PriceOutput)MemberwiseClone();
        }
    }
}
