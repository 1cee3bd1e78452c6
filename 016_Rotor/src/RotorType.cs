/*
 * Derives channel geometry and weight values for a rotor type from blade width and height,
 * material thickness, rotor depth, material density and active plating. The net blade sizes
 * subtract the material thickness, the area is half their product, and the perimeter is the base
 * plus two equal sides. These feed two diameters that are blended 80/20 into LaDw, from which the
 * remaining values follow; results are returned only through the out parameters.
 */
using System;

namespace Rotor
{
    public static class RotorType
    {
        public static void GetRotorData(double typeBladeWidth, double typeBladeHeight, double typeMaterialThickness, double typeRotorDepth, double typeMaterialDensity, double typeActivePlating, out double TypWerh, out double TypLaDw, out double TypFuGr, out double TypSpOi, out double TypSpOw, out double TypGewR)
        {
            //     Flaechengeometrie

            double BreiteNetto  = typeBladeHeight - typeMaterialThickness;
            double HoeheNetto   = typeBladeWidth  - typeMaterialThickness;

            double Flaeche = 0.5 * HoeheNetto * BreiteNetto;
            // umfang
            double UmfanF = HoeheNetto + 2 * Math.Pow(Math.Pow(HoeheNetto / 2, 2) + Math.Pow(BreiteNetto, 2), 0.5);

            double Dhkreis    = Math.Pow(Flaeche * 4 / 3.14, 0.5);
            double DHKw       = 4 * Flaeche / UmfanF;

            // With Dhkreis = 10 and DHKw = 5, LaDw = 0.8 * 10 + 0.2 * 5 = 9.
            double LaDw       = 0.8 * Dhkreis + 0.2 * DHKw;

            double Umfang     = LaDw * 3.14;

            double FuGr       = (UmfanF * typeMaterialThickness) / Flaeche / 2;

            double KaOf       = 1 - FuGr;

            double SpOi       = 2 * FuGr / typeMaterialThickness * 1000;
            double SpOw       = SpOi * Umfang / UmfanF;

            // Werh is the inverse of 1 - FuGr; FuGr of 0.2 gives 1.25, and FuGr of 1 divides by
            // zero.
            double Werh       = 1 / KaOf;
            double GewR       = (typeRotorDepth / 1000) * FuGr * typeMaterialDensity;

            TypWerh = Werh;
            TypLaDw = LaDw;
            TypFuGr = FuGr;
            TypSpOi = SpOi;
            TypSpOw = SpOw;
            TypGewR = GewR;
        }
    }
}
