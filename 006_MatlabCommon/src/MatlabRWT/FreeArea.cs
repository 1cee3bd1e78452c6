/*
 * Returns a free flow area: the diameter minus twice Svidsize, squared, minus Hubplatesize
 * squared, times π/8 and 1e-6.
 */
using System;

namespace MatlabRWT
{
    // Function [Freeflaeche]=FreeArea(big,zweisegmentig)

    public static class FreeArea
    {
        public static double Fkt(double diameter, double sectorized)
        {
                return (Math.Pow(diameter - 2.0 * MatlabRWT.Svidsize.Fkt(diameter, sectorized), 2.0) -
                    Math.Pow(MatlabRWT.Hubplatesize.Fkt(diameter, sectorized), 2.0)) * 3.141592653589793 / 8.0 * 1e-6;

        }
    }
}
