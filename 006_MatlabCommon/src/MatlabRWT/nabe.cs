/*
 * Returns a hub value from the rounded diameter and a segment count of 1, 4 or 8. Any other
 * segment count throws FunctionFailedException.
 */
using System;
using MatlabCommon;

namespace MatlabRWT
{
    // Function [Nabe]=nabe(durchmesser,segment)
    public static class nabe
    {
        public static double Fkt(double durchmesser, double segment)
        {
            // The starting value of −1 is replaced on every path that returns.
            double result = -1.0;
            // Rounding comes before the thresholds, so 999.6 rounds to 1000 and gives 0.098.
            int roundedDiameter = (int)Math.Round(durchmesser);
            if (segment == 1.0)
            {
                result = 0.055;
                // The thresholds run in ascending order, and each later match overwrites the
                // value. Example: 2000 gives 0.3, and 2451 gives 0.423.
                if (roundedDiameter > 999)
                {
                    result = 0.098;
                }
                if (roundedDiameter > 1499)
                {
                    result = 0.3;
                }
                if (roundedDiameter > 1899)
                {
                    result = 0.3;
                }
                if (roundedDiameter > 2450)
                {
                    result = 0.423;
                }
            }
            else if (segment == 4.0)
            {
                result = 0.35;
            }
            else
            {
                if (segment != 8.0)
                {
                    throw new FunctionFailedException(string.Format("Fkt 'nabe(durchmesser {0}, segment {1}' failed", durchmesser, segment));
                }
                result = 0.35;
                // With 8 segments, 3000 and above gives 0.55.
                if (roundedDiameter > 2999)
                {
                    result = 0.55;
                }
            }

            return result;
        }
    }
}
