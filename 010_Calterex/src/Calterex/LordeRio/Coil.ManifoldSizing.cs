/*
 * Sizes a coil's inlet and outlet manifolds and derives its dry weight, internal volume and
 * envelope dimensions, and also returns air properties through a single-entry cache.
 * AutomaticManifoldCalculations writes the manifold diameters and the set count onto the coil and
 * copies them to the output coil. GetTR and GetE look up support spacing and lateral distance in
 * millimetre tables, keyed by the larger manifold diameter, the manifold material, the table type
 * and the row count. CalculateManifoldDependentDimensions combines TR and E with tube-diameter
 * allowances into LDMax. The weight and volume functions read the resulting geometry, and -1 marks
 * a failed lookup throughout.
 */
using System;
using System.Linq;

namespace Calterex.LordeRio
{
    public partial class Coil : Coil_Interface
    {
        //************************
        //AUTOMATIC MANIFOLD CALCULATION
        //************************
        #region automatic manifold sizing
        private void AutomaticManifoldCalculations(defs.Fluid fluid, Coil.defs.Coil coil, Coil.defs.Coil coilOutput )
        {
            // Starts false so the first GetManifoldSizeMm call sizes the inlet. It is switched to
            // true only for the condenser outlet passes, so in AutoSets mode a non-condenser is
            // sized entirely as an inlet.
            bool isOutlet = false;
            // Automatic mode keeps the coil's current set count and sizes each side once. AutoSets
            // searches set counts 1 to 4. Any other mode leaves diameters and set count untouched
            // and only copies them to coilOutput at the end.
            if (coil.modeManifold == (int)Coil.ModeManifold.Automatic)
            {
                //calculations
                coil.manifoldInletDiameter = GetManifoldSizeMm(fluid, coil, isOutlet);
                // A return of -1 means GetManifoldSizeMm found no size. The fallback below stores
                // a diameter in metres, the same unit GetTR and GetE later multiply by 1000 to get
                // millimetres.
                if (coil.manifoldInletDiameter == -1) //Error
                {
                    // The first test wins, so a condenser whose manifold material is 5 gets 0.133,
                    // not 0.1397. Only non-condenser coils with a material other than 2 or 5 get
                    // 0.0889.
                    if (coil.manifoldMaterialID == 2 || coil.type == Coil.defs.CoilType.Condenser)
                        coil.manifoldInletDiameter = 0.133; //5"
                    else if (coil.manifoldMaterialID == 5)
                        coil.manifoldInletDiameter = 0.1397; //5.5"
                    else
                        coil.manifoldInletDiameter = 0.0889; //3.5"
                }
                // The -1 is overwritten in both branches below: condensers size the outlet on
                // their own, and every other coil type reuses the inlet diameter.
                coil.manifoldOutletDiameter = -1;
                // Only condensers get an outlet sized separately from the inlet in Automatic mode.
                if (coil.type == Coil.defs.CoilType.Condenser)
                {
                    // Switching to outlet sizing lets GetManifoldSizeMm return a different
                    // diameter for the condenser outlet than for its inlet.
                    isOutlet = true;
                    coil.manifoldOutletDiameter = GetManifoldSizeMm(fluid, coil, isOutlet);
                    // A failed outlet lookup falls back to 0.133 whatever the manifold material,
                    // unlike the inlet fallback above.
                    if (coil.manifoldOutletDiameter == -1) //Error
                        coil.manifoldOutletDiameter = 0.133; //5"
                }
                else
                    coil.manifoldOutletDiameter = coil.manifoldInletDiameter;
            }
            else if (coil.modeManifold == (int)Coil.ModeManifold.AutoSets)
            {
                // The loop index runs 0..3 and the stored count is index + 1, so counts 1, 2, 3
                // and 4 are tried in order. The search stops at the first count for which an inlet
                // size is found.
                for (int setCount = 0; setCount <= 3; setCount++)
                {
                    // The candidate count is written onto coil before the call, so
                    // GetManifoldSizeMm is made with that count in place.
                    coil.manifoldSetCount = setCount + 1;
                    coil.manifoldInletDiameter = GetManifoldSizeMm(fluid, coil, isOutlet);
                    // On the first success the outlet copies the inlet and the search ends. For
                    // example, if counts 1 and 2 fail and 3 succeeds, manifoldSetCount stays 3.
                    if (coil.manifoldInletDiameter != -1)
                    {
                        coil.manifoldOutletDiameter = coil.manifoldInletDiameter;
                        // Breaking here keeps the successful count; without it the next pass would
                        // overwrite both the count and the diameter.
                        break;
                    }
                    else if (coil.manifoldSetCount == 4 && coil.manifoldInletDiameter == -1)
                    {
                        //Error
                        if (coil.manifoldMaterialID == 2 || coil.type == Coil.defs.CoilType.Condenser)
                        {
                            // Reached only when all four counts failed. Copper manifolds and
                            // condensers fall back to 0.133 on both sides, and the set count is
                            // left at 4.
                            coil.manifoldInletDiameter = 0.133;
                            coil.manifoldOutletDiameter = 0.133;
                        }
                        else
                        {
                            // Every other material, including 5, falls back to 0.1397 here, while
                            // the Automatic branch gives 0.0889 to materials other than 2 and 5.
                            coil.manifoldInletDiameter = 0.1397;
                            coil.manifoldOutletDiameter = 0.1397;
                        }
                    }
                }
                // Condensers now size the outlet at the inlet's set count, raising the count if
                // the outlet does not fit. When the count changes, the inlet is resized so both
                // sides share one count.
                if (coil.type == Coil.defs.CoilType.Condenser)
                {
                    // Remembers the count the inlet was sized with, so a change made by the outlet
                    // search can be detected below.
                    int INSetCount = coil.manifoldSetCount;
                    coil.manifoldOutletDiameter = -1;
                    isOutlet = true;
                    // The outlet is tried first at the inlet's set count, with isOutlet now true.
                    coil.manifoldOutletDiameter = GetManifoldSizeMm(fluid, coil, isOutlet);
                    // A -1 here means the outlet needs more sets than the inlet did, or cannot be
                    // sized at all.
                    if (coil.manifoldOutletDiameter == -1) //Maximum set size controls.
                    {
                        // At 4 sets there is no larger count to try, so the outlet takes the 0.133
                        // fallback and the count stays 4.
                        if (coil.manifoldSetCount == 4)
                            coil.manifoldOutletDiameter = 0.133; //Error.
                        else
                        {
                            // The loop index starts at the current count, so the first count tried
                            // is one higher. For example, from 2 sets it tries 3 and then 4.
                            for (int setCount = coil.manifoldSetCount; setCount <= 3; setCount++)
                            {

                                coil.manifoldSetCount = setCount + 1;
                                coil.manifoldOutletDiameter = GetManifoldSizeMm(fluid, coil, isOutlet);
                                // Stops at the first count that yields an outlet size, leaving
                                // manifoldSetCount at that count.
                                if (coil.manifoldOutletDiameter != -1) break;
                            }
                            // Every larger count failed: the outlet falls back to 0.133 and the
                            // count is set to 4.
                            if (coil.manifoldOutletDiameter == -1) //Error
                            {
                                coil.manifoldOutletDiameter = 0.133;
                                coil.manifoldSetCount = 4;
                            }
                        }
                    }
                    // If the outlet search raised the count, the inlet diameter found at the old
                    // count no longer matches. It is recomputed at the new count.
                    if (INSetCount != coil.manifoldSetCount)
                    {
                        // Switches back to inlet sizing for the recomputation.
                        isOutlet = false;
                        coil.manifoldInletDiameter = GetManifoldSizeMm(fluid, coil, isOutlet);
                        // The inlet fallback here is 0.133 whatever the material, unlike the
                        // earlier fallbacks.
                        if (coil.manifoldInletDiameter == -1) //Error
                            coil.manifoldInletDiameter = 0.133; //5"
                    }
                } 
            }
            // Copies the results in every mode, including modes where nothing was recalculated, so
            // coilOutput always reflects coil's current manifold values.
            coilOutput.manifoldInletDiameter = coil.manifoldInletDiameter;
            coilOutput.manifoldOutletDiameter = coil.manifoldOutletDiameter;
            coilOutput.manifoldSetCount = coil.manifoldSetCount;
        }
        #endregion


        //SACALCULATE TEST WEIGHT
        #region Calculate test weight
        private double CalculateDryWeight( Coil.defs.Coil coil )
        {
            // Each tube is treated as a thin shell: circumference from the internal diameter ×
            // length × wall thickness × density × tubes × rows. For example, 0.01 m bore, 1 m
            // length, 0.0005 m wall, density 8900, 10 tubes and 2 rows gives about 2.80.
            double WTubes = 2 * pi * (coil.tubeDiameterInternal / 2) * coil.length * coil.tubeThickness * Materials[coil.tubeMaterialID].rho * coil.tubeCount * coil.rowCount;
            // Fin mass is the fin face area (XT × tubeCount by XL × rowCount) × fin thickness ×
            // fin density × finCount.
            double WFins = coil.XT * coil.tubeCount * (coil.XL * coil.rowCount) * coil.finThickness * Materials[coil.finMaterialID].rho * coil.finCount;

            // Density entry 6 is used for every manifold material except 2, which uses its own
            // entry.
            int manifoldMaterialID = 6;
            if (coil.manifoldMaterialID == 2) //If Copper Manifold
                manifoldMaterialID = 2;
            // Each header is treated as a shell whose length is the tube bank height plus 0.175.
            // For example, XT 0.05 with 20 tubes gives 1.175 m. The circumference uses the
            // manifold diameter set by the sizing step.
            double WManifolds = (0.175 + coil.XT * coil.tubeCount) * 2 * pi * (coil.manifoldInletDiameter / 2) * coil.manifoldInletThickness * Materials[manifoldMaterialID].rho; //Añadiendo 0.175 para fijar distancia entre 1ro y ultimo tubo al cabezal y calcular peso de cabezales
            // The outlet header uses its own diameter and thickness but the same length and
            // density as the inlet.
            WManifolds += (0.175 + coil.XT * coil.tubeCount) * 2 * pi * (coil.manifoldOutletDiameter / 2) * coil.manifoldOutletThickness * Materials[manifoldMaterialID].rho; //Calculating Manifolds Weight (given that header pitches are 0.175m greater than outernmost tubes)

            // 0.0015 is the support plate thickness used below.
            double deviation_soportes = 0.0015;
            // The support count is Convert.ToInt32(length × 1000 / 1200) + 1, which rounds to the
            // nearest integer with ties to even. For example, length 3.0 gives 2.5 → 2 → 3 plates,
            // and length 3.1 gives 2.58 → 3 → 4 plates.
            double WSoportes = coil.XT * coil.tubeCount * (coil.XL * coil.rowCount) * deviation_soportes * Materials[1].rho * (Convert.ToInt32(coil.length * 1000.0 / 1200.0) + 1); //1.5mm de MC por cada 1.2m de tubo

            double deviation_TR = 0.001;
            // This term scales with coil.TR, which CalculateManifoldDependentDimensions sets. The
            // weight therefore uses whatever TR the coil holds when this runs.
            double WTR = (0.085 + coil.length) * coil.TR * deviation_TR * Materials[6].rho * 2; //2 del numero de TRs (cada 0.720m)

            // The sum is returned unrounded, unlike the internal volume.
            return WTubes + WFins + WManifolds + WTR + WSoportes;
        }
        #endregion


        //CALCULATE INTERNAL VOLUME
        #region Calculate internal tolume
        private double CalculateInternalVolume(Coil.defs.Coil coil)
        {
            // The internal cross-section uses the internal tube diameter and is shared by the
            // straight tubes, the bends and the manifold stubs.
            double tubeInnerSectionArea = pi * Power(coil.tubeDiameterInternal / 2, 2);
            double VTubes = tubeInnerSectionArea * coil.length * coil.tubeCount * coil.rowCount;

            // Every tube end that is not a circuit end is joined by a bend. For example, 2 rows ×
            // 20 tubes with 8 circuits gives 32 bends.
            double circuitsNotInManifolds = coil.rowCount * coil.tubeCount - coil.circuitCount;
            // Each bend is a half circle of diameter XT plus 0.04 of straight run. For example, XT
            // 0.05 gives π × 0.025 + 0.04 ≈ 0.1185 m.
            double circuitLength = pi * (coil.XT / 2) + 0.04;
            double VCircuitsBend = tubeInnerSectionArea * circuitLength * circuitsNotInManifolds;

            // Non-evaporators count a stub at each end of every circuit (2 × circuitCount).
            // Evaporators count only circuitCount.
            double circuitsWithMixedVolumeInManifolds = (coil.type != Coil.defs.CoilType.Evaporator) ? (coil.circuitCount * 2) : (coil.circuitCount); //only the inlet manifold is fully filled with gas
            double HCircuit = -1;
            // Tubes of 10.02 mm or 8.38 mm OD get 0.05 m stubs and all others 0.06 m. The 1e-5 m
            // tolerance avoids exact floating-point equality.
            if (Math.Abs(coil.tubeDiameterExternal - (1.002 / 100)) < 0.00001 || Math.Abs(coil.tubeDiameterExternal - (0.838 / 100)) < 0.00001)
                HCircuit = 0.05;
            else
                HCircuit = 0.06;
            // Stub volume is the tube cross-section × stub length × stub count.
            double VCircuitsBendInManifolds = tubeInnerSectionArea * HCircuit * circuitsWithMixedVolumeInManifolds;

            // The inlet manifold is left out of the volume for evaporators. It is a cylinder of
            // the inner diameter over length LH, neither of which this code sets.
            double VInletManifold = (coil.type != Coil.defs.CoilType.Evaporator) ? (pi * Power(coil.manifoldInletInnerDiameter / 2, 2) * coil.LH) : 0;
            // The outlet manifold is counted for every coil type.
            double VOutletManifold = pi * Power(coil.manifoldOutletInnerDiameter / 2, 2) * coil.LH;

            double VTotalInTubes = VTubes + VCircuitsBend + VCircuitsBendInManifolds + VInletManifold + VOutletManifold;

            // Cubic metres × 1000 gives litres, rounded to 2 decimals. For example, 0.0123456 m³
            // becomes 12.35.
            return Math.Round(VTotalInTubes * 1000, 2);
        }
        #endregion


        //CALCULATE MANIFOLD DEPENDENT DIMENSIONS
        #region  Calculate Manifold dependent dimensions
        private void CalculateManifoldDependentDimensions(defs.Coil coil)
        {
            // Both lookups key on the current manifold diameters, so they reflect whatever the
            // sizing step last wrote. GetTR already returns metres.
            coil.TR = GetTR(coil);       //m
            // GetE returns millimetres, so it is divided here. Its -1 "no data" result therefore
            // becomes -0.001.
            coil.E = GetE(coil) / 1000;  //m
            // H and L are millimetre allowances chosen by tube outer diameter. They stay -1 for an
            // outer diameter not listed below.
            double H = -1;
            double L = -1;
            // Diameters are compared within 1e-5 m because OD is a double stored in metres.
            if (Math.Abs(coil.tubeDiameterExternal - (1.32 / 100)) < 0.00001)
            {
                H = 50; L = 50;
            }
            else if (Math.Abs(coil.tubeDiameterExternal - (1.65 / 100)) < 0.00001)
            {
                H = 60; L = 55;
            }
            else if (Math.Abs(coil.tubeDiameterExternal - (1.002 / 100)) < 0.00001)
            {
                H = 35; L = 35;
            }
            else if (Math.Abs(coil.tubeDiameterExternal - (0.838 / 100)) < 0.00001)
            {
                H = 35; L = 35;
            }
            else if (Math.Abs(coil.tubeDiameterExternal - (1.250 / 100)) < 0.00001)
            {
                H = 50; L = 50;
            }
            else if (Math.Abs(coil.tubeDiameterExternal - (1.550 / 100)) < 0.00001)
            {
                H = 60; L = 55;
            }
            // Tube material 6 overrides whatever H and L the outer diameter produced.
            if (coil.tubeMaterialID == 6)    //Stainless Steel seamless, larger diameters, L=45+10mm
            {
                H = 145; L = 55;
            }
            // Evaporators must also clear the distributor, so their length includes its maximum
            // diameter.
            if (coil.type == Coil.defs.CoilType.Evaporator)
            {
                double DMaxDistributorDiameter = GetDistributorMaximumDiameter(coil);
                // A failed distributor lookup propagates as LDMax = -1.
                if (DMaxDistributorDiameter == -1) //ERROR
                    coil.LDMax = -1;
                else
                {
                    // Position 0 is treated as front here. Any other value takes the back formula.
                    if (coil.manifoldPosition == 0) // If on Front
                    {
                        // Front: length + (H + L + D) / 1000. For example, length 2.0, H 50, L 50,
                        // D 61 gives 2.161, which rounds up to 2.17.
                        coil.LDMax = coil.length + (H + L + DMaxDistributorDiameter) / 1000;
                    }
                    else  // If on Back
                    {
                        // Back: length + E + (L + D) / 1000. H is not used on this side.
                        coil.LDMax = coil.length + coil.E + (L + DMaxDistributorDiameter) / 1000;
                    }
                    // Only the evaporator result is rounded up to whole centimetres.
                    coil.LDMax = RoundUpToNearestCentimeter(coil.LDMax);
                }

            }
            else
            {
                // For other coil types, position 1 is back and any other value takes the front
                // formula. The results are not rounded.
                if (coil.manifoldPosition == 1) // If on Back
                {
                    // Back adds the lateral distance E at both ends.
                    coil.LDMax = coil.length + 2*(coil.E);
                }
                else  // If on Front
                {
                    // Front adds E once plus L converted from millimetres.
                    coil.LDMax = coil.length + (coil.E) + (L / 1000);
                }
            }
        }

        /// <summary>
        /// Rounds a length in metres up to the next centimetre. The value × 100 is first snapped to
        /// one decimal so floating-point noise does not add a centimetre: 2.161 → 216.1 → 217 →
        /// 2.17, but 2.1600000001 → 216.0 → 216 → 2.16.
        /// </summary>
        private double RoundUpToNearestCentimeter(double value)
        {
            value = Math.Round(value * 100, 1);
            value = Math.Ceiling(value);
            // The final rounding removes noise left by dividing back to metres.
            value = Math.Round(value / 100, 2);
            return value;
        }
        #endregion

        #region Headers Arrangement dependent - functions
       
        /// <summary>
        /// Returns the transverse support spacing in metres. It is read from the millimetre table
        /// for the larger manifold diameter, the material and the table type, indexed by row count.
        /// Above 12 rows a formula is used instead, and evaporators are raised to clear the
        /// distributor.
        /// </summary>
        private double GetTR(defs.Coil coil) //OK
        // CALCULO DE DISTANCIA ENTRE SOPORTES TRANSVERSALES SEGÚN RECOMENDACIONES TABLAS PARA TUBO DE COBRE ASTM B68      
        {
            // The larger of the inlet and outlet diameters governs the choice of table row.
            var manifoldMaximumDiameter = coil.manifoldInletDiameter > coil.manifoldOutletDiameter ? coil.manifoldInletDiameter : coil.manifoldOutletDiameter;
            // Converting to millimetres and rounding to 3 decimals lets the exact == comparisons
            // below match. For example, 0.0889 m becomes 88.9.
            manifoldMaximumDiameter = Math.Round(manifoldMaximumDiameter * 1000, 3);
            // Stays -1 if no table applies with 12 or fewer rows. Table stays null when the
            // diameter or table type is not listed.
            double result = -1;
            double[] Table = null;
            if (coil.rowCount <= 12)
            {
                // Non-copper rows are keyed by pipe outer diameters from 21.3 to 139.7 mm. Copper
                // rows below are keyed by 10 to 133 mm.
                if (coil.manifoldMaterialID != 2) //if manifold ISN'T COPPER
                {
                    switch (coil.TRandETableType)
                    {
                        // Each array holds 12 millimetre spacings, one per row count from 1 to 12.
                        case TRandETableType.TableF2522:
                            //                                                                minimos segun filas -->                    1, 2, 3,   4,   5,   6,   7,   8,   9,  10,  11,  12 
                            //Tabla 25-22 - FPT 17 ton. DU-coilType Condenser  ac - Ductil </read from ASTM 5109/2015
                            if (manifoldMaximumDiameter == 21.3)       Table = new double[] { 110, 110, 110, 145, 145, 180, 215, 215, 250, 250, 285, 320 };
                            else if (manifoldMaximumDiameter == 26.9)  Table = new double[] { 110, 110, 110, 145, 145, 180, 215, 215, 250, 250, 285, 320 };
                            else if (manifoldMaximumDiameter == 33.2 || manifoldMaximumDiameter == 33.7 )  Table = new double[] { 110, 110, 110, 145, 145, 180, 215, 215, 250, 250, 285, 320 };
                            else if (manifoldMaximumDiameter == 42.2 || manifoldMaximumDiameter == 42.4 )  Table = new double[] { 110, 110, 110, 145, 145, 180, 215, 215, 250, 250, 285, 320 };
                            else if (manifoldMaximumDiameter == 48.3)  Table = new double[] { 145, 145, 145, 145, 180, 180, 215, 215, 250, 285, 320, 320 };
                            else if (manifoldMaximumDiameter == 60.3)  Table = new double[] { 145, 180, 180, 180, 180, 180, 215, 215, 250, 285, 320, 320 };
                            else if (manifoldMaximumDiameter == 76.1)  Table = new double[] { 180, 180, 180, 180, 215, 215, 215, 250, 285, 320, 320, 340 };
                            else if (manifoldMaximumDiameter == 89.9 || manifoldMaximumDiameter == 88.9 )  Table = new double[] { 215, 215, 215, 250, 250, 250, 250, 285, 320, 320, 340, 355 };
                            else if (manifoldMaximumDiameter == 114.3) Table = new double[] { 285, 285, 285, 285, 285, 285, 285, 285, 320, 320, 355, 375 };
                            else if (manifoldMaximumDiameter == 139.7) Table = new double[] { 320, 320, 320, 320, 320, 320, 375, 375, 375, 420, 420, 450 };
                            // An unmatched diameter leaves Table null and the result -1.
                            break;
                        // Same layout as the table above, with larger spacings at higher row
                        // counts.
                        case TRandETableType.TableF3228:
                            //                                                                minimo segun filas -->                     1,   2,   3,   4,   5,   6,   7,   8,   9,  10,  11,  12 
                            //Tabla 32-28 - FPT 22.2 ton DU-coilType Condenser  coilArrangement ac - Ductil </read from ASTM 5317/2015
                            if (manifoldMaximumDiameter == 21.3 ) Table = new double[] { 110, 110, 145, 145, 180, 215, 250, 285, 285, 320, 340, 375 };
                            else if (manifoldMaximumDiameter == 26.9 )  Table = new double[] { 110, 110, 145, 145, 180, 215, 250, 285, 285, 320, 340, 375 };
                            else if (manifoldMaximumDiameter == 33.2 || manifoldMaximumDiameter == 33.7 )  Table = new double[] { 110, 110, 145, 145, 180, 215, 250, 285, 285, 320, 340, 375 };
                            else if (manifoldMaximumDiameter == 42.2 || manifoldMaximumDiameter == 42.4 )  Table = new double[] { 110, 110, 145, 145, 180, 215, 250, 285, 285, 320, 340, 375 };
                            else if (manifoldMaximumDiameter == 48.3)  Table = new double[] { 145, 145, 180, 180, 215, 215, 250, 285, 320, 340, 375, 420 };
                            else if (manifoldMaximumDiameter == 60.3)  Table = new double[] { 180, 180, 180, 180, 215, 250, 285, 285, 320, 340, 375, 420 };
                            else if (manifoldMaximumDiameter == 76.1)  Table = new double[] { 215, 215, 215, 215, 250, 250, 285, 320, 340, 375, 420, 420 };
                            else if (manifoldMaximumDiameter == 89.9 || manifoldMaximumDiameter == 88.9 )  Table = new double[] { 215, 215, 215, 215, 250, 285, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 114.3) Table = new double[] { 285, 285, 285, 285, 285, 320, 320, 340, 375, 420, 420, 450 };
                            else if (manifoldMaximumDiameter == 139.7) Table = new double[] { 320, 320, 320, 320, 320, 320, 375, 375, 375, 420, 420, 450 };
                            break;
                        // Same layout; this table also serves copper in the branch below.
                        case TRandETableType.TableM4035:
                            //                                                                minimo segun filas -->                     1,   2,   3,   4,   5,   6,   7,   8,   9,  10,  11,  12 
                            //Tabla 40-35 - FPT 32 ton DU-coilType Condenser coilArrangement ac - Ductil and copper
                            if (manifoldMaximumDiameter == 21.3 )      Table = new double[] { 110, 110, 145, 180, 215, 250, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 26.9 ) Table = new double[] { 110, 110, 145, 180, 215, 250, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 33.2 || manifoldMaximumDiameter == 33.7 ) Table = new double[] { 110, 110, 145, 180, 215, 250, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 42.2 || manifoldMaximumDiameter == 42.4 ) Table = new double[] { 145, 145, 145, 180, 215, 250, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 48.3)  Table = new double[] { 145, 145, 145, 180, 215, 250, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 60.3)  Table = new double[] { 180, 180, 180, 215, 215, 285, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 76.1)  Table = new double[] { 215, 215, 215, 215, 250, 285, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 89.9 || manifoldMaximumDiameter == 88.9 )  Table = new double[] { 215, 215, 215, 215, 250, 285, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 114.3) Table = new double[] { 285, 285, 285, 285, 285, 320, 320, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 139.7) Table = new double[] { 340, 340, 340, 340, 355, 355, 355, 355, 375, 420, 450, 475 };
                            break;
                    }
                }
                else // else manifold IS COPPER
                {
                    // Copper manifolds use the same three table types, keyed by copper sizes.
                    switch (coil.TRandETableType)
                    {
                        case TRandETableType.TableF2522:
                            //                                                                minimos segun filas -->                   1,  2,   3,   4,   5,   6,   7,   8,   9,  10,  11,  12 
                            //Tabla 25-22 - FPT 17 ton. DU-coilType Condenser  ac - Ductil </read from ASTM 5109/2015
                            if (manifoldMaximumDiameter == 10 )      Table = new double[] { 110, 110, 110, 145, 145, 180, 215, 215, 250, 250, 285, 320 };
                            else if (manifoldMaximumDiameter == 12)  Table = new double[] { 110, 110, 110, 145, 145, 180, 215, 215, 250, 250, 285, 320 };
                            else if (manifoldMaximumDiameter == 12.7) Table = new double[] { 110, 110, 110, 145, 145, 180, 215, 215, 250, 250, 285, 320 };
                            else if (manifoldMaximumDiameter == 15)  Table = new double[] { 110, 110, 110, 145, 145, 180, 215, 215, 250, 250, 285, 320 };
                            else if (manifoldMaximumDiameter == 15.88) Table = new double[] { 110, 110, 110, 145, 145, 180, 215, 215, 250, 250, 285, 320 };
                            else if (manifoldMaximumDiameter == 16 )  Table = new double[] { 110, 110, 110, 145, 145, 180, 215, 215, 250, 250, 285, 320 };
                            else if (manifoldMaximumDiameter == 19 )  Table = new double[] { 110, 110, 110, 145, 145, 180, 215, 215, 250, 250, 285, 320 };
                            else if (manifoldMaximumDiameter == 22 )  Table = new double[] { 110, 110, 110, 145, 145, 180, 215, 215, 250, 250, 285, 320 };
                            else if (manifoldMaximumDiameter == 28) Table = new double[] { 110, 110, 110, 145, 145, 180, 215, 215, 250, 250, 285, 320 };
                            else if (manifoldMaximumDiameter == 35)  Table = new double[] { 110, 110, 110, 145, 145, 180, 215, 215, 250, 250, 285, 320 };
                            else if (manifoldMaximumDiameter == 42)  Table = new double[] { 145, 145, 145, 145, 180, 180, 215, 215, 250, 285, 320, 320 };
                            else if (manifoldMaximumDiameter == 54)  Table = new double[] { 145, 180, 180, 180, 180, 180, 215, 215, 250, 285, 320, 320 };
                            else if (manifoldMaximumDiameter == 66)  Table = new double[] { 180, 180, 180, 180, 215, 215, 215, 250, 285, 320, 320, 340 };
                            else if (manifoldMaximumDiameter == 80 )  Table = new double[] { 215, 215, 215, 250, 250, 250, 250, 285, 320, 320, 340, 355 };
                            else if (manifoldMaximumDiameter == 92) Table = new double[] { 285, 285, 285, 285, 285, 285, 285, 285, 320, 320, 355, 375 };
                            else if (manifoldMaximumDiameter == 105) Table = new double[] { 285, 285, 285, 285, 285, 285, 285, 285, 320, 320, 355, 375 };
                            else if (manifoldMaximumDiameter == 133) Table = new double[] { 320, 320, 320, 320, 320, 320, 375, 375, 375, 420, 420, 450 };
                            break;
                        case TRandETableType.TableF3228:
                            //                                                                            minimo segun filas -->                 1,   2,   3,   4,   5,   6,   7,   8,   9,  10,  11,  12 
                            //Tabla 32-28 - FPT 22.2 ton DU-coilType Condenser  coilArrangement ac - Ductil </read from ASTM 5317/2015
                            if (manifoldMaximumDiameter == 10 ) Table = new double[] { 110, 110, 145, 145, 180, 215, 250, 285, 285, 320, 340, 375 };
                            else if (manifoldMaximumDiameter == 12 ) Table = new double[] { 110, 110, 145, 145, 180, 215, 250, 285, 285, 320, 340, 375 };
                            else if (manifoldMaximumDiameter == 12.7) Table = new double[] { 110, 110, 145, 145, 180, 215, 250, 285, 285, 320, 340, 375 };
                            else if (manifoldMaximumDiameter == 15) Table = new double[] { 110, 110, 145, 145, 180, 215, 250, 285, 285, 320, 340, 375 };
                            else if (manifoldMaximumDiameter == 15.88) Table = new double[] { 110, 110, 145, 145, 180, 215, 250, 285, 285, 320, 340, 375 };
                            else if (manifoldMaximumDiameter == 16 ) Table = new double[] { 110, 110, 145, 145, 180, 215, 250, 285, 285, 320, 340, 375 };
                            else if (manifoldMaximumDiameter == 19 ) Table = new double[] { 110, 110, 145, 145, 180, 215, 250, 285, 285, 320, 340, 375 };
                            else if (manifoldMaximumDiameter == 22 ) Table = new double[] { 110, 110, 145, 145, 180, 215, 250, 285, 285, 320, 340, 375 };
                            else if (manifoldMaximumDiameter == 28) Table = new double[] { 110, 110, 145, 145, 180, 215, 250, 285, 285, 320, 340, 375 };
                            else if (manifoldMaximumDiameter == 35) Table = new double[] { 110, 110, 145, 145, 180, 215, 250, 285, 285, 320, 340, 375 };
                            else if (manifoldMaximumDiameter == 42) Table = new double[] { 145, 145, 180, 180, 215, 215, 250, 285, 320, 340, 375, 420 };
                            else if (manifoldMaximumDiameter == 54) Table = new double[] { 180, 180, 180, 180, 215, 250, 285, 285, 320, 340, 375, 420 };
                            else if (manifoldMaximumDiameter == 66) Table = new double[] { 215, 215, 215, 215, 250, 250, 285, 320, 340, 375, 420, 420 };
                            else if (manifoldMaximumDiameter == 80 ) Table = new double[] { 215, 215, 215, 215, 250, 285, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 92) Table = new double[] { 285, 285, 285, 285, 285, 320, 320, 340, 375, 420, 420, 450 };
                            else if (manifoldMaximumDiameter == 105) Table = new double[] { 285, 285, 285, 285, 285, 320, 320, 340, 375, 420, 420, 450 };
                            else if (manifoldMaximumDiameter == 133) Table = new double[] { 320, 320, 320, 320, 320, 320, 375, 375, 375, 420, 420, 450 };
                            break;
                        case TRandETableType.TableM4035:
                            //                                                                                         minimo segun filas -->      1,   2,   3,   4,   5,   6,   7,   8,   9,  10,  11,  12 
                            //Tabla 40-35 - FPT 32 ton DU-coilType Condenser coilArrangement ac - Ductil and copper
                            if (manifoldMaximumDiameter == 10 ) Table = new double[] { 110, 110, 145, 180, 215, 250, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 12 ) Table = new double[] { 110, 110, 145, 180, 215, 250, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 12.7) Table = new double[] { 110, 110, 145, 180, 215, 250, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 15) Table = new double[] { 110, 110, 145, 180, 215, 250, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 15.88) Table = new double[] { 110, 110, 145, 180, 215, 250, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 16 ) Table = new double[] { 110, 110, 145, 180, 215, 250, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 19 ) Table = new double[] { 110, 110, 145, 180, 215, 250, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 22 ) Table = new double[] { 110, 110, 145, 180, 215, 250, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 28) Table = new double[] { 110, 110, 145, 180, 215, 250, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 35) Table = new double[] { 145, 145, 145, 180, 215, 250, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 42) Table = new double[] { 145, 145, 145, 180, 215, 250, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 54) Table = new double[] { 180, 180, 180, 215, 215, 285, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 66) Table = new double[] { 215, 215, 215, 215, 250, 285, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 80 ) Table = new double[] { 215, 215, 215, 215, 250, 285, 285, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 92) Table = new double[] { 285, 285, 285, 285, 285, 320, 320, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 105) Table = new double[] { 285, 285, 285, 285, 285, 320, 320, 320, 340, 375, 420, 450 };
                            else if (manifoldMaximumDiameter == 133) Table = new double[] { 340, 340, 340, 340, 355, 355, 355, 355, 375, 420, 450, 475 };
                            break;
                    }
                }
                // The column is the rounded row count minus 1, converted from millimetres to
                // metres. For example, F2522 with 88.9 mm and 3 rows reads 215 and gives 0.215.
                if (Table != null)
                    result = ((Table[Convert.ToInt32(Math.Round(coil.rowCount)) - 1].ToString().Equals(" ") ? 0 : Convert.ToDouble(Table[Convert.ToInt32(Math.Round(coil.rowCount)) - 1])) / 1000);
            }
            else
            {
                // Above 12 rows the spacing is rows × XL + 0.025 m. For example, 14 rows with XL
                // 0.0433 gives 0.6312, rounded up to 0.64.
                result = coil.rowCount * coil.XL + 0.025;//temp 25mm
                result = RoundUpToNearestCentimeter(result);
            }
            // Evaporators may need more spacing to fit the distributor next to the manifold.
            if (coil.type == Coil.defs.CoilType.Evaporator)
            {
                double distributorMaximumDiameter = GetDistributorMaximumDiameter(coil);
                // A failed distributor lookup makes the whole result -1, even when a table value
                // was found.
                if (distributorMaximumDiameter == -1) return -1;
                // Clearance in millimetres is 20 + manifold diameter + distributor diameter. For
                // example, 88.9 + 61 + 20 = 169.9 gives 0.1699 m, rounded up to 0.17.
                double distributorManifoldLength = ((10 * 2) + manifoldMaximumDiameter + distributorMaximumDiameter) / 1000; //10mm from manifold is taped, reference measures substracting from the left side of components
                distributorManifoldLength = RoundUpToNearestCentimeter(distributorManifoldLength);
                // Only table results are raised. The result from the over-12-rows formula is kept
                // as is.
                if (result < distributorManifoldLength && Table != null)//Recalculo de "least value" de mayor a distribuidor
                {
                    // Scans every row-count column of the chosen table from the start and takes
                    // the first entry larger than the current result. For example, a result of
                    // 0.145 with entries 145, 145, 145, 180 becomes 0.18.
                    for (int i = 0; i < Table.Length; i++)
                    {
                        double currentValue = (Table[i].ToString().Equals(" ") ? 0 : Convert.ToDouble(Table[i])) / 1000;
                        if (currentValue > result)
                        {
                            result = currentValue;
                            // If no entry is larger, the result is left unchanged.
                            break;
                        }
                    }
                }
            }
            // Rounded to millimetre precision in metres.
            return Math.Round(result, 3);
        }

        
        /// <summary>
        /// Returns the distributor's maximum diameter in millimetres. It is chosen by circuit count
        /// and by the distributor tube diameter.
        /// </summary>
        private double GetDistributorMaximumDiameter(defs.Coil coil)
        {
            // The circuit count is floored and capped at 36. Counts of 0 and 1 give 0.
            int circuitCount = Convert.ToInt32(Math.Floor(coil.circuitCount));
            if (circuitCount > 36) circuitCount = 36;
            double[] Table = null;
            // Each array lists one value per distributor tube size; the size test below picks the
            // column.
            if (circuitCount == 0) Table = new double[] { 0, 0, 0 };
            else if (circuitCount == 1) Table = new double[] { 0, 0, 0 };
            else if (circuitCount == 2) Table = new double[] { 45.7, 45.7, 61 };
            else if (circuitCount == 3) Table = new double[] { 45.7, 45.7, 61 };
            else if (circuitCount == 4) Table = new double[] { 45.7, 45.7, 61 };
            else if (circuitCount == 5) Table = new double[] { 45.7, 61, 69, 5 };
            else if (circuitCount == 6) Table = new double[] { 45.7, 61, 69, 5 };
            else if (circuitCount == 7) Table = new double[] { 61, 69.5, 78 };
            else if (circuitCount == 8) Table = new double[] { 61, 69.5, 78 };
            else if (circuitCount == 9) Table = new double[] { 61, 78, 78 };
            else if (circuitCount == 10) Table = new double[] { 69.5, 78, 112 };
            else if (circuitCount == 11) Table = new double[] { 69.5, 95, 112 };
            else if (circuitCount == 12) Table = new double[] { 69.5, 95, 112 };
            else if (circuitCount == 13) Table = new double[] { 78, 95, 112 };
            else if (circuitCount == 14) Table = new double[] { 78, 95, 112 };
            else if (circuitCount == 15) Table = new double[] { 88, 105, 122 };
            else if (circuitCount == 16) Table = new double[] { 105, 122, 156 };
            else if (circuitCount == 17) Table = new double[] { 105, 122, 156 };
            else if (circuitCount == 18) Table = new double[] { 105, 122, 156 };
            else if (circuitCount == 19) Table = new double[] { 105, 156, 156 };
            else if (circuitCount == 20) Table = new double[] { 105, 156, 156 };
            else if (circuitCount == 21) Table = new double[] { 122, 156, 156 };
            else if (circuitCount == 22) Table = new double[] { 122, 156, 190 };
            else if (circuitCount == 23) Table = new double[] { 122, 156, 190 };
            else if (circuitCount == 24) Table = new double[] { 122, 156, 190 };
            else if (circuitCount == 25) Table = new double[] { 156, 156, 190 };
            else if (circuitCount == 26) Table = new double[] { 156, 190, 190 };
            else if (circuitCount == 27) Table = new double[] { 156, 190, 207 };
            else if (circuitCount == 28) Table = new double[] { 156, 190, 207 };
            else if (circuitCount == 29) Table = new double[] { 190, 190, 207 };
            else if (circuitCount == 30) Table = new double[] { 205, 205, 222 };
            else if (circuitCount == 31) Table = new double[] { 205, 222, 239 };
            else if (circuitCount == 32) Table = new double[] { 205, 222, 239 };
            else if (circuitCount == 33) Table = new double[] { 205, 222, 239 };
            else if (circuitCount == 34) Table = new double[] { 205, 222, 281.5 };
            else if (circuitCount == 35) Table = new double[] { 205, 222, 281.5 };
            else if (circuitCount == 36) Table = new double[] { 205, 222, 281.5 };
            double result = -1;
            // A tube diameter of 3/16 (within 1e-5) selects column 0 and 0.25 selects column 1.
            // Any other diameter selects column 2.
            if (Math.Abs(coil.distributor.TubeDiameter - (3.0 / 16)) < 0.00001) result = Table[0];
            else if (Math.Abs(coil.distributor.TubeDiameter - 0.25) < 0.00001) result = Table[1]; //1/4"
            else result = Table[2];
            // The value is returned in millimetres; callers divide by 1000.
            return result;
        }


        //SACANDO "E" - Lateral Tubing/Header distance
        private double GetE(defs.Coil coil)
        {
            // Uses the same larger-diameter-in-millimetres key as GetTR, so the exact comparisons
            // below match the table sizes.
            double manifMaxDiamTable = coil.manifoldInletDiameter > coil.manifoldOutletDiameter ? coil.manifoldInletDiameter : coil.manifoldOutletDiameter; //m
            manifMaxDiamTable = Math.Round(manifMaxDiamTable * 1000, 3);
            // Copper returns a fixed millimetre distance per size and table type.
            if (coil.manifoldMaterialID == 2) //if copper
            {
                switch (coil.TRandETableType)
                {
                    case TRandETableType.TableF2522:
                        // Each match returns at once, so the mix of "if" and "else if" does not
                        // change the result.
                        if (manifMaxDiamTable == 10) return 90;
                        if (manifMaxDiamTable == 12) return 90;
                        if (manifMaxDiamTable == 12.7) return 90;
                        else if (manifMaxDiamTable == 15) return 90;
                        else if (manifMaxDiamTable == 15.88) return 90;
                        else if (manifMaxDiamTable == 16) return 90;
                        else if (manifMaxDiamTable == 19) return 100;
                        else if (manifMaxDiamTable == 22) return 100;
                        else if (manifMaxDiamTable == 28) return 105;
                        else if (manifMaxDiamTable == 35) return 120;
                        else if (manifMaxDiamTable == 42) return 120;
                        else if (manifMaxDiamTable == 54) return 130; 
                        else if (manifMaxDiamTable == 66) return 150;
                        else if (manifMaxDiamTable == 80) return 160;
                        else if (manifMaxDiamTable == 92) return 185;
                        else if (manifMaxDiamTable == 105) return 185;
                        else if (manifMaxDiamTable == 133) return 220;
                        // An unmatched copper size leaves the switch and reaches the -1 return.
                        break;
                    case TRandETableType.TableF3228:
                        if (manifMaxDiamTable == 10) return 90;
                        if (manifMaxDiamTable == 12) return 90;
                        if (manifMaxDiamTable == 12.7) return 90;
                        else if (manifMaxDiamTable == 15) return 90;
                        else if (manifMaxDiamTable == 15.88) return 90;
                        else if (manifMaxDiamTable == 16) return 90;
                        else if (manifMaxDiamTable == 19) return 100;
                        else if (manifMaxDiamTable == 22) return 100;
                        else if (manifMaxDiamTable == 28) return 110;
                        else if (manifMaxDiamTable == 35) return 120;
                        else if (manifMaxDiamTable == 42) return 130;
                        else if (manifMaxDiamTable == 54) return 140;
                        else if (manifMaxDiamTable == 66) return 150;
                        else if (manifMaxDiamTable == 80) return 170;
                        else if (manifMaxDiamTable == 92) return 190;
                        else if (manifMaxDiamTable == 105) return 190;
                        else if (manifMaxDiamTable == 133) return 220;
                        break;
                    // Same sizes as the other copper tables, with slightly different distances.
                    case TRandETableType.TableM4035:
                        if (manifMaxDiamTable == 10) return 95; 
                        if (manifMaxDiamTable == 12) return 95;
                        if (manifMaxDiamTable == 12.7) return 95;
                        else if (manifMaxDiamTable == 15) return 95;
                        else if (manifMaxDiamTable == 15.88) return 95;
                        else if (manifMaxDiamTable == 16) return 95;
                        else if (manifMaxDiamTable == 19) return 100;
                        else if (manifMaxDiamTable == 22) return 100;
                        else if (manifMaxDiamTable == 28) return 110;
                        else if (manifMaxDiamTable == 35) return 120;
                        else if (manifMaxDiamTable == 42) return 125;
                        else if (manifMaxDiamTable == 54) return 135;
                        else if (manifMaxDiamTable == 66) return 150;
                        else if (manifMaxDiamTable == 80) return 165;
                        else if (manifMaxDiamTable == 92) return 190;
                        else if (manifMaxDiamTable == 105) return 190;
                        else if (manifMaxDiamTable == 133) return 220;
                        break;
                }

            }
            else if (coil.manifoldMaterialID == 5) //if stainless steel
            {
                // Material 5 returns fixed distances for the listed pipe diameters.
                switch (coil.TRandETableType)
                {
                    case TRandETableType.TableF2522:
                        // Only the exact diameters listed here match. Any other value falls
                        // through to -1.
                        if (manifMaxDiamTable == 21.3) return 90;
                        else if (manifMaxDiamTable == 26.9) return 100;
                        else if (manifMaxDiamTable == 33.2) return 105;
                        else if (manifMaxDiamTable == 42.2) return 120;
                        else if (manifMaxDiamTable == 48.3) return 120;
                        else if (manifMaxDiamTable == 60.3) return 130;
                        else if (manifMaxDiamTable == 76.1) return 150;
                        else if (manifMaxDiamTable == 89.9) return 160;
                        else if (manifMaxDiamTable == 114.3) return 185;
                        else if (manifMaxDiamTable == 139.7) return 220;
                        // An unmatched diameter leaves the switch and reaches the -1 return.
                        break;
                    case TRandETableType.TableF3228:
                        if (manifMaxDiamTable == 21.3) return 90;
                        else if (manifMaxDiamTable == 26.9) return 100;
                        else if (manifMaxDiamTable == 33.2) return 110;
                        else if (manifMaxDiamTable == 42.2) return 120;
                        else if (manifMaxDiamTable == 48.3) return 130;
                        else if (manifMaxDiamTable == 60.3) return 140;
                        else if (manifMaxDiamTable == 76.1) return 150;
                        else if (manifMaxDiamTable == 89.9) return 170;
                        else if (manifMaxDiamTable == 114.3) return 190;
                        else if (manifMaxDiamTable == 139.7) return 220;
                        break;
                    case TRandETableType.TableM4035:
                        // Same diameters as the other stainless tables, with the M4035 distances.
                        if (manifMaxDiamTable == 21.3) return 95;
                        else if (manifMaxDiamTable == 26.9) return 100;
                        else if (manifMaxDiamTable == 33.2) return 110;
                        else if (manifMaxDiamTable == 42.2) return 120;
                        else if (manifMaxDiamTable == 48.3) return 125;
                        else if (manifMaxDiamTable == 60.3) return 135;
                        else if (manifMaxDiamTable == 76.1) return 150;
                        else if (manifMaxDiamTable == 89.9) return 165;
                        else if (manifMaxDiamTable == 114.3) return 190;
                        else if (manifMaxDiamTable == 139.7) return 220;
                        // An unmatched diameter leaves the switch and reaches the -1 return.
                        break;
                }

            }
            else ////if ductile iron
            {                    
                // Every material other than 2 and 5 uses this formula, so it never reaches -1.
                // Below 33.2 mm the result is 110 + diameter (26.9 gives 136.9); otherwise it is
                // 210 + diameter (88.9 gives 298.9).
                if (manifMaxDiamTable < 33.2) return 110 + manifMaxDiamTable;
                else return 210 + manifMaxDiamTable;
            }
            // Reached only by copper or material 5 with an unlisted diameter or table type.
            return -1; //Error - No data
        }
        #endregion


        //REFRESCO DE PROPIEDADES CONOCIDAS EN AIRE
        #region RefPropAir
       
        void AirRefProp(RefPropCacheAir cache, double T, double P, out double rho, out double mu, out double Cp, out double k, out double Pr)
        {
            // A hit requires T and P to equal the cached key exactly; any other pair recomputes.
            // The five properties are then returned from the cache without calling the property
            // source.
            if ((cache.T == T) && (cache.P == P))
            {
                rho = cache.rho;
                mu = cache.mu;
                Cp = cache.Cp;
                k = cache.k;
                Pr = cache.Pr;
            }
            else
            {
                RefpropInterpolation.Result r = new RefpropInterpolation.Result();
                // On a miss the properties come from RefpropObject.TemperaturePressure, with 1 as
                // its first argument.
                r = RefpropObject.TemperaturePressure(1, T, P);
                rho = r.rho;
                mu = r.mu;
                Cp = r.Cp;
                k = r.k;
                Pr = r.Pr;
                // The inputs and results are written into cache's fields, so a following call with
                // the same T and P can be answered from them.
                cache.T = T;
                cache.P = P;
                cache.rho = rho;
                cache.mu = mu;
                cache.Cp = Cp;
                cache.k = k;
                cache.Pr = Pr;
            }
        }
        #endregion
    }
}
