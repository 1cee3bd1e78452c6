/*
 * Corrects an efficiency for the mass flow ratio mv with a cubic factor. One cubic applies below 1
 * and another above 1; exactly 1 leaves the value unchanged.
 */
using System;

namespace MatlabRWT
{
    // Function [phi_ziel] = phi_korr(phi_orig,mv)
    public static class phi_korr
    {
        public static double Fkt(double phi_orig, double mv)
        {
            double phiTarget = phi_orig;
            if (mv == 1.0)
            {
                phiTarget = phi_orig;
            }
            if (mv < 1.0)
            {
                // At mv = 1 the cubics give 1.0 and 1.0002, so the correction is nearly continuous
                // there.
                phiTarget = phi_orig * (0.1166 * Math.Pow(mv, 3.0) - 0.3222 * Math.Pow(mv, 2.0) - 0.1078 * mv + 1.3134);
            }
            if (mv > 1.0)
            {
                phiTarget = phi_orig * (0.0001 * Math.Pow(mv, 3.0) + 0.0721 * Math.Pow(mv, 2.0) - 0.5606 * mv + 1.4886);
            }
            return phiTarget;
        }
    }
}
