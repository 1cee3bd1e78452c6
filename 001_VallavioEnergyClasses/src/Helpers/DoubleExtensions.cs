using System;

namespace Vallavio.EnergyClasses.Helpers
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// True when value and other differ by no more than eps (so equal values are close even
        /// for eps 0).
        /// </summary>
        public static bool IsCloseTo(this double value, double other, double eps)
        {
            return Math.Abs(value - other) <= eps;
        }

        /// <summary>
        /// True when value lies between a and b, ends included, whichever of the two is larger.
        /// </summary>
        public static bool IsBetween(this double value, double a, double b)
        {
            return value >= Math.Min(a, b) && value <= Math.Max(a, b);
        }
    }
}
