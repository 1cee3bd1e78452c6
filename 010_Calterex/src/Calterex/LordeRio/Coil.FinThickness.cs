/*
 * Looks up the fin sheet thickness for a coil from its geometry size, tube diameter, fin type, fin
 * material, fin spacing and row count, and offers the standard thicknesses a user may pick at or
 * above that value. The enum-based GetFinThickness holds the whole rule table as nested ifs. It
 * reports failures as negative codes: -1 for a spacing outside the allowed range, -2 for a
 * material the geometry has no band for, and -3 for a geometry and tube combination it does not
 * cover. The overloads taking a geometry id first decode it through GetGeometryProperties and then
 * delegate to the enum-based lookup, and the public ones also cast an integer material id to
 * Material. GetFinThicknessValues builds a per-geometry ladder of thicknesses and calls the same
 * lookup. It returns null on any negative code, and otherwise the ladder trimmed to values not
 * below the looked-up thickness.
 */
using System.Collections.Generic;
using System.Linq;

namespace Calterex.LordeRio
{
    public partial class Coil : Coil_Interface
    {
        
        /// <summary>
        /// Walks a chain of geometry and tube tests, then a fin-spacing minimum, then the fin
        /// material, and finally ascending spacing thresholds, and takes the thickness of the first
        /// threshold the spacing fits under. The tests are ordered, so an earlier, looser test
        /// shadows later ones; a single-row test placed first wins over the multi-row thresholds
        /// after it. RowCount matters only where it is compared with 1, and finType only decides
        /// between the two F32x28 branches. A spacing exactly on a threshold stays in the lower
        /// band where the test uses &lt;= and moves up a band where it uses &lt;.
        /// </summary>
        private double GetFinThickness(GeometrySize geometrySize, TubeDiameter tubeDiameter, FinType finType, double RowCount, Material FinMaterial, double FinDistance)
        {                   
            // Starts at -1, so a branch whose spacing is below its minimum (the empty blocks
            // below) returns -1 without assigning anything. The codes -2 and -3 are written
            // explicitly, and a positive value comes only from a matching material band.
            double result = -1;
            // M25x19 is covered only with the 3/8 inch tube; M25x19 with any other tube matches
            // none of the later tests and ends at -3. Unlike the other branches, this one checks
            // the spacing minimum inside each material, so an unsupported material gets -2
            // whatever the spacing.
            if (((geometrySize == GeometrySize.M25x19) && (tubeDiameter == TubeDiameter._3x8inch)))
            {
                // Plain aluminium on M25x19 accepts spacings from 1.6 through 4 and gets -1 above
                // 4, with a row-count override in front of the multi-row bands.
                if ((FinMaterial == Material.Aluminium))
                {
                    // A spacing under 1.6 keeps -1. With RowCount 1 and spacing 3.5, the first
                    // test (<= 4 and one row) gives 0.12. With RowCount 2 the same spacing skips
                    // that test, fails <= 3.2 and lands on 0.11, and a spacing of 3.0 with two
                    // rows gives 0.1.
                    if ((FinDistance < 1.6))
                    {
                    }
                    else
                        if (((FinDistance <= 4) && (RowCount == 1)))
                            result = 0.12;
                        else                      
                            if ((FinDistance <= 3.2))
                                result = 0.1;
                            else
                                if ((FinDistance <= 4))
                                    result = 0.11;
                                else
                                    result = -1; 
                    
                }
                else
                {
                    // Epoxy-coated aluminium uses a slightly higher minimum of 1.7 and a single
                    // thickness band that ignores row count.
                    if ((FinMaterial == Material.Epoxy_Coated_Al))
                    {
                        // Spacings from 1.7 through 4.2 give 0.11, and above 4.2 the result is -1.
                        // A spacing of 1.65 stays at -1 here even though it would pass the
                        // aluminium minimum of 1.6.
                        if ((FinDistance < 1.7))
                        {
                        }
                        else
                            if ((FinDistance <= 4.2))
                                result = 0.11;
                            else
                                result = -1;  
                    }
                    else
                    {
                        // Hydrophilic-coated aluminium follows the epoxy rule exactly, 1.7 through
                        // 4.2 giving 0.11. Any other material, copper and the AlMg alloys
                        // included, gets -2 on this geometry.
                        if ((FinMaterial == Material.Hydrophilic_Coated_Al))
                        {
                            if ((FinDistance < 1.7))
                            {
                            }
                            else
                                if ((FinDistance <= 4.2))
                                    result = 0.11;
                                else
                                    result = -1;
                        }
                        else
                            result = -2;
                    }
                }
            }
            else
            {
                
                // F25x22 accepts either 3/8 inch or 5/16 inch tubes. The tube diameter is tested
                // again inside the aluminium, epoxy and hydrophilic bands, where it admits the
                // widest spacings only for 3/8 inch.
                if ((((geometrySize == GeometrySize.F25x22) 
                            && ((tubeDiameter == TubeDiameter._3x8inch) || (tubeDiameter == TubeDiameter._5x16inch)))))
                {
                    // The 1.2 minimum is tested before the material, so an unsupported material
                    // with a spacing below 1.2 returns -1 rather than -2. Every later geometry
                    // branch keeps this order, spacing minimum first and material second.
                    if ((FinDistance < 1.2))
                    {
                    }
                    else
                    {    
                        // The aluminium bands rise 0.1, 0.12, 0.18, 0.2 as the spacing grows, with
                        // a single-row override that covers everything up to 4.2.
                        if ((FinMaterial == Material.Aluminium))
                        {
                            // Trace for two rows: 3.6 gives 0.1, 4.0 gives 0.12 and 4.3 gives
                            // 0.18. A spacing of 5.0 gives 0.2 with a 3/8 inch tube but -1 with
                            // 5/16 inch, and anything above 5.4 is -1. With one row every spacing
                            // from 1.2 to 4.2 gives 0.12, so the 0.1 band is never used for
                            // single-row coils.
                            if (((FinDistance <= 4.2) && (RowCount == 1)))
                                result = 0.12;
                            else
                                if ((FinDistance <= 3.6))
                                    result = 0.1;
                                else
                                    if ((FinDistance <= 4.2))
                                        result = 0.12;    
                                    else
                                        if ((FinDistance <= 4.4))
                                            result = 0.18;
                                        else
                                            if ((FinDistance <= 5.4) && (tubeDiameter == TubeDiameter._3x8inch))
                                                result = 0.2;
                                            else
                                                result = -1;
            
                        }
                        else
                        {
                            // Copper has no row-count override here: spacings from 1.2 through 2.1
                            // give 0.1, up to 3.6 give 0.12, and wider gives -1. The M25
                            // geometries in this method have no copper band and return -2 for it.
                            if ((FinMaterial == Material.Copper))
                            {
                                // Example: 2.1 sits on the boundary and gets 0.1, 2.2 gets 0.12,
                                // and 3.7 gets -1 for either tube diameter.
                                if ((FinDistance <= 2.1))
                                    result = 0.1;
                                else
                                    if ((FinDistance <= 3.6))
                                        result = 0.12;    
                                    else
                                        result = -1;
                            }
                            else
                            {
                                // Epoxy tests < 4 where hydrophilic below tests <= 4, so a spacing
                                // of exactly 4.0 gives 0.18 for epoxy but 0.11 for hydrophilic.
                                if ((FinMaterial == Material.Epoxy_Coated_Al))
                                {
                                    // From 1.2 up to just under 4 the result is 0.11, from 4
                                    // through 4.2 it is 0.18, and up to 5.5 it stays 0.18 only
                                    // with a 3/8 inch tube. A 5/16 inch tube above 4.2 ends at -1.
                                    if ((FinDistance < 4))
                                        result = 0.11;
                                    else
                                        if ((FinDistance <= 4.2))
                                            result = 0.18;
                                        else
                                            if ((FinDistance <= 5.5) && (tubeDiameter == TubeDiameter._3x8inch))
                                                result = 0.18;
                                            else
                                                result = -1;    
                                }
                                else
                                {
                                    // Hydrophilic coating adds a 0.2 band from 4.4 to 5.4 on 3/8
                                    // inch tubes, where epoxy keeps 0.18 up to 5.5. Any material
                                    // other than the four handled in this branch gets -2.
                                    if ((FinMaterial == Material.Hydrophilic_Coated_Al))
                                    {
                                        // Example on a 5/16 inch tube: 4.4 gives 0.18 and 4.5
                                        // gives -1. On a 3/8 inch tube the same 4.5 gives 0.2, and
                                        // 5.45 gives -1.
                                        if ((FinDistance <= 4))
                                            result = 0.11;
                                        else
                                            if ((FinDistance <= 4.4))
                                                result = 0.18;
                                            else
                                                if ((FinDistance <= 5.4) && (tubeDiameter == TubeDiameter._3x8inch))
                                                    result = 0.2;
                                                else
                                                    result = -1;
                                    }
                                    else
                                        result = -2;
                                }
                            }
                        }
                    }
                }
                else 
                    if ((((geometrySize == GeometrySize.M25x22) && (tubeDiameter == TubeDiameter._3x8inch))))
                    {
                        // M25x22 is covered only with 3/8 inch tubes and uses a 1.6 spacing
                        // minimum for every material.
                        if ((FinDistance < 1.6))
                        {
                        }
                        else
                        {
                            if ((FinMaterial == Material.Aluminium))
                            {
                                // A single-row coil gets 0.12 anywhere from 1.6 through 4.2. A
                                // multi-row coil gets 0.1 up to 3.6 and 0.12 above that up to 4.2.
                                // Above 4.2 the result is -1 regardless of rows.
                                if (((FinDistance <= 4.2) && (RowCount == 1)))
                                    result = 0.12;
                                else
                                    if ((FinDistance <= 3.6))
                                        result = 0.1;
                                    else
                                        if ((FinDistance <= 4.2))
                                            result = 0.12;
                                        else
                                            result = -1;
                                
                            }
                            else
                            {
                                // Both coated aluminium variants share one band on M25x22, 0.11 up
                                // to 3.6 and -1 beyond, so their range stops lower than the 4.2 of
                                // plain aluminium.
                                if ((FinMaterial == Material.Epoxy_Coated_Al))
                                {
                                    if ((FinDistance <= 3.6))
                                        result = 0.11;
                                    else
                                        result = -1;
                                }
                                else
                                {
                                    // Copper and the AlMg alloys have no band for M25x22 and reach
                                    // -2 once the spacing is at least 1.6.
                                    if ((FinMaterial == Material.Hydrophilic_Coated_Al))
                                    {
                                        if ((FinDistance <= 3.6))
                                            result = 0.11;
                                        else
                                            result = -1;
                                    }
                                    else
                                        result = -2;
                                }
                            }
                        }
                    }
                    else 
                        if ((((geometrySize == GeometrySize.M25x12) && (tubeDiameter == TubeDiameter._3x8inch))))
                        {
                            // M25x12 supports aluminium only: every other material with a spacing
                            // of at least 1.6 gets -2, and smaller spacings return -1 before the
                            // material is looked at.
                            if ((FinDistance < 1.6))
                            {
                            }
                            else
                                if ((FinMaterial == Material.Aluminium))
                                {
                                    // With the 3/8 inch tube this branch requires, aluminium from
                                    // 1.6 through 2.5 gives 0.12 and any wider spacing ends at -1.
                                    // Row count is not consulted.
                                    if ((((FinDistance <= 2.5) 
                                                && (tubeDiameter == TubeDiameter._3x8inch))))
                                        result = 0.12;
                                    else
                                    {
                                        if ((((FinDistance <= 2.7) 
                                                    && (tubeDiameter == TubeDiameter._5x16inch))))
                                            result = 0.12;
                                        else
                                            result = -1; 
                                    }
                                }
                                else
                                    result = -2;

                
                        }
                        else 
                            if ((((geometrySize == GeometrySize.M25x25) && (tubeDiameter == TubeDiameter._3x8inch))))
                            {
                                // M25x25 is covered with the 3/8 inch tube and a 1.6 spacing
                                // minimum; other tubes on M25x25 fall through to -3.
                                if ((FinDistance < 1.6))
                                {
                                }
                                else
                                {
                                    if ((FinMaterial == Material.Aluminium))
                                    {
                                        // One row: 1.6 through 4 gives 0.12. More rows: up to 2.5
                                        // gives 0.1, and above 2.5 up to 4 gives 0.12. Above 4 the
                                        // result is -1 regardless of rows, so a two-row coil at
                                        // 3.0 gets 0.12 and at 2.0 gets 0.1.
                                        if (((RowCount == 1) && (FinDistance <= 4)))
                                            result = 0.12;
                                        else
                                            if ((FinDistance <= 2.5))
                                                result = 0.1;
                                            else
                                                if ((FinDistance <= 4))
                                                    result = 0.12;
                                                else
                                                    result = -1;
                                
                                    }
                                    else
                                    {
                                        if ((FinMaterial == Material.Epoxy_Coated_Al))
                                        {
                                            // The single-row and multi-row tests both give 0.11 up
                                            // to 3.9, so for epoxy the row count does not change
                                            // the result. Above 3.9 the result is -1.
                                            if (((RowCount == 1) && (FinDistance <= 3.9)))
                                                result = 0.11;
                                            else
                                                if ((FinDistance <= 3.9))
                                                    result = 0.11;
                                                else
                                                    result = -1;
                                        }
                                        else
                                        {
                                            if ((FinMaterial == Material.Hydrophilic_Coated_Al))
                                            {
                                                // Hydrophilic repeats the epoxy rule exactly.
                                                // Materials other than aluminium and the two
                                                // coatings, such as copper, get -2 on M25x25.
                                                if (((RowCount == 1) && (FinDistance <= 3.9)))
                                                    result = 0.11;
                                                else
                                                    if ((FinDistance <= 3.9))
                                                        result = 0.11;
                                                    else
                                                        result = -1;
                                            }
                                            else
                                                result = -2;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                
                                // F32x28 splits on fin type. A fin type other than TES is handled
                                // here and accepts 1/2 inch, 3/8 inch or 12 mm tubes. TES goes to
                                // the next branch, which accepts only 1/2 inch and 12 mm, so TES
                                // with a 3/8 inch tube matches no branch and returns -3.
                                if (((geometrySize == GeometrySize.F32x28) 
                                            && ((tubeDiameter == TubeDiameter._1x2inch) || (tubeDiameter == TubeDiameter._3x8inch) || (tubeDiameter == TubeDiameter._12mm)) 
                                                && (finType != FinType.TES)))
                                {
                                    if ((FinDistance < 1.6))
                                    {
                                    }
                                    else
                                    {
                                        if ((FinMaterial == Material.Aluminium))
                                        {
                                            // Aluminium: one row up to 4 gives 0.12. Otherwise up
                                            // to 3.6 gives 0.1, up to 4 gives 0.12, up to 6 gives
                                            // 0.15, up to 8 gives 0.16, and wider is -1. For two
                                            // rows at 5.0 the first three tests fail and the
                                            // result is 0.15.
                                            if (((RowCount == 1) && (FinDistance <= 4)))
                                                result = 0.12;
                                            else
                                                if ((FinDistance <= 3.6))
                                                    result = 0.1;
                                                else
                                                    if ((FinDistance <= 4))
                                                        result = 0.12;
                                                    else
                                                        if ((FinDistance <= 6))
                                                            result = 0.15;
                                                        else
                                                            if ((FinDistance <= 8))
                                                                result = 0.16;
                                                            else
                                                                result = -1;
                                
                                        }
                                        else
                                        {
                                            if ((FinMaterial == Material.Copper))
                                            {
                                                // Copper has the most bands. One row up to 3.2 gives
                                                // 0.12. Otherwise up to 2.1 gives 0.1, below 3.2
                                                // gives 0.12, 3.2 through 3.6 gives 0.13, and above
                                                // 3.6 up to 6 gives 0.15 across two tests with the
                                                // same value. So exactly 3.2 gives 0.12 for one row
                                                // but 0.13 for two, and above 6 the result is -1.
                                                if (((RowCount == 1) && (FinDistance <= 3.2)))
                                                    result = 0.12;
                                                else
                                                    if ((FinDistance <= 2.1))
                                                        result = 0.1;
                                                    else
                                                        if ((FinDistance < 3.2))
                                                            result = 0.12;
                                                        else
                                                            if ((FinDistance <= 3.6))
                                                                result = 0.13;
                                                            else
                                                                if ((FinDistance <= 4))
                                                                    result = 0.15;
                                                                else
                                                                    if ((FinDistance <= 6))
                                                                        result = 0.15;
                                                                    else
                                                                        result = -1;
                                            }
                                            else
                                            {
                                                if ((FinMaterial == Material.Epoxy_Coated_Al))
                                                {
                                                    // Epoxy on non-TES F32x28: up to 4.2 gives 0.11, up
                                                    // to 6 gives 0.15, up to 8 gives 0.16, and wider is
                                                    // -1, with no row-count override.
                                                    if ((FinDistance <= 4.2))
                                                        result = 0.11;
                                                    else
                                                        if ((FinDistance <= 6))
                                                            result = 0.15;
                                                        else
                                                            if ((FinDistance <= 8))
                                                                result = 0.16;
                                                            else
                                                                result = -1;
                                                }
                                                else
                                                {
                                                    if ((FinMaterial == Material.Hydrophilic_Coated_Al))
                                                    {
                                                        // Hydrophilic differs from epoxy at both ends: its
                                                        // first band stops at 4 instead of 4.2, and above 6
                                                        // up to 8 gives 0.18 instead of 0.16. At 4.1 epoxy
                                                        // gives 0.11 and hydrophilic 0.15. The AlMg alloys
                                                        // have no band in the non-TES branch and return -2.
                                                        if ((FinDistance <= 4))
                                                            result = 0.11;
                                                        else
                                                            if ((FinDistance <= 6))
                                                                result = 0.15;
                                                            else
                                                                if ((FinDistance <= 8))
                                                                    result = 0.18;
                                                                else
                                                                    result = -1;
                                                    }
                                                    else
                                                        result = -2;
                                                }
                                            }
                                        }
                                    }
                    
                                }
                                else
                                {
                                    // TES fins on F32x28 have their own table, which also lists
                                    // copper and the two AlMg alloys.
                                    if (((geometrySize == GeometrySize.F32x28) && 
                                        ((tubeDiameter == TubeDiameter._1x2inch) || (tubeDiameter == TubeDiameter._12mm)) && 
                                        (finType == FinType.TES)))
                                    {
                                        if ((FinDistance < 1.6))
                                        {
                                        }
                                        else
                                        {
                                            if ((FinMaterial == Material.Aluminium))
                                            {
                                                // Aluminium with TES fins: one row up to 4 gives
                                                // 0.12. Otherwise up to 4 gives 0.1, up to 5 gives
                                                // 0.12, up to 6 gives 0.15, and wider is -1. The
                                                // upper limit is 6 rather than the 8 allowed for
                                                // non-TES fins, so a spacing of 7 is -1 here but
                                                // 0.16 there.
                                                if (((RowCount == 1) && (FinDistance <= 4)))
                                                    result = 0.12;
                                                else
                                                    if ((FinDistance <= 4))
                                                        result = 0.1;
                                                    else
                                                        if ((FinDistance <= 5))
                                                            result = 0.12;
                                                        else
                                                            if ((FinDistance <= 6))
                                                                result = 0.15;
                                                            else
                                                                result = -1;
                                
                                            }
                                            else
                                            {
                                                if ((FinMaterial == Material.Epoxy_Coated_Al))
                                                {
                                                    // Epoxy, hydrophilic and copper share one table in
                                                    // the TES branch: up to 3.6 gives 0.12, up to 4
                                                    // gives 0.14, up to 6 gives 0.15, and wider is -1,
                                                    // with no row-count override.
                                                    if ((FinDistance <= 3.6))
                                                        result = 0.12;
                                                    else
                                                        if ((FinDistance <= 4))
                                                            result = 0.14;
                                                        else
                                                            if ((FinDistance <= 6))
                                                                result = 0.15;
                                                            else
                                                                result = -1;
                                                }
                                                else
                                                {
                                                    if ((FinMaterial == Material.Hydrophilic_Coated_Al))
                                                    {
                                                        // The hydrophilic bands match epoxy; for example 3.8
                                                        // gives 0.14 and 5.5 gives 0.15.
                                                        if ((FinDistance <= 3.6))
                                                            result = 0.12;
                                                        else
                                                            if ((FinDistance <= 4))
                                                                result = 0.14;
                                                            else
                                                                if ((FinDistance <= 6))
                                                                    result = 0.15;
                                                                else
                                                                    result = -1;
                                                    }
                                                    else
                                                    {
                                                        if ((FinMaterial == Material.Copper))
                                                        {
                                                            // For TES fins copper repeats the coated-aluminium
                                                            // bands exactly, unlike the separate copper table of
                                                            // the non-TES branch.
                                                            if ((FinDistance <= 3.6))
                                                                result = 0.12;
                                                            else
                                                                if ((FinDistance <= 4))
                                                                    result = 0.14;
                                                                else
                                                                    if ((FinDistance <= 6))
                                                                        result = 0.15;
                                                                    else
                                                                        result = -1;
                                                        }
                                                        else
                                                        {
                                                            // AlMg3_5754 has a single band, 0.15 through 3.5,
                                                            // and AlMg2_5 below allows up to 4. These two
                                                            // single-band rules recur unchanged in every
                                                            // remaining geometry branch.
                                                            if ((FinMaterial == Material.AlMg3_5754))
                                                            {
                                                                if ((FinDistance <= 3.5))
                                                                    result = 0.15;
                                                                else
                                                                    result = -1;
                                                            }
                                                            else
                                                            {
                                                                // At 3.8, AlMg2_5 gives 0.15 while AlMg3_5754 gives
                                                                // -1. Any other material value, including an integer
                                                                // id outside the handled members, gets -2.
                                                                if ((FinMaterial == Material.AlMg2_5))
                                                                {
                                                                    if ((FinDistance <= 4))
                                                                        result = 0.15;
                                                                    else
                                                                        result = -1;
                                                                }
                                                                else
                                                                    result = -2;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else 
                                        if (((geometrySize == GeometrySize.F38x33) 
                                                && ((tubeDiameter == TubeDiameter._5x8inch) || (tubeDiameter == TubeDiameter._1x2inch) 
                                                    || (tubeDiameter == TubeDiameter._12mm) || (tubeDiameter == TubeDiameter._15mm)) 
                                                && !(((tubeDiameter == TubeDiameter._5x8inch) || (tubeDiameter == TubeDiameter._15mm)) && 
                                                    (FinMaterial == Material.Aluminium) && (FinDistance > 8))))
                                        {
                                            // Reaching here means F38x33 with a 5/8 inch, 1/2
                                            // inch, 12 mm or 15 mm tube, except aluminium wider
                                            // than 8 on 5/8 inch or 15 mm tubes. That case fails
                                            // the branch condition and matches no later branch, so
                                            // it returns -3, while aluminium wider than 8 on 1/2
                                            // inch or 12 mm gets -1 from the bands below.
                                            if ((FinDistance < 1.6))
                                            {
                                            }
                                            else
                                            {
                                                if ((FinMaterial == Material.Aluminium))
                                                {
                                                    // Aluminium: one row up to 5 gives 0.12. Otherwise
                                                    // up to 3.2 gives 0.1, up to 5 gives 0.12, up to 8
                                                    // gives 0.15, and wider is -1. Two rows at 4.0 give
                                                    // 0.12, and two rows at 3.0 give 0.1.
                                                    if (((RowCount == 1) && (FinDistance <= 5)))
                                                        result = 0.12;
                                                    else
                                                        if ((FinDistance <= 3.2))
                                                            result = 0.1;
                                                        else
                                                            if ((FinDistance <= 5))
                                                                result = 0.12;
                                                            else
                                                                if ((FinDistance <= 8))
                                                                    result = 0.15;
                                                                else
                                                                    result = -1;
                                
                                                }
                                                else
                                                {
                                                    if ((FinMaterial == Material.Copper))
                                                    {
                                                        // Copper: up to 3.6 gives 0.12, up to 4.2 gives
                                                        // 0.15, and wider gives -1.
                                                        if ((FinDistance <= 3.6))
                                                            result = 0.12;
                                                        else
                                                            if ((FinDistance <= 4.2))
                                                                result = 0.15;
                                                            else
                                                                result = -1;
                                                    }
                                                    else
                                                    {
                                                        if ((FinMaterial == Material.Epoxy_Coated_Al))
                                                        {
                                                            // Epoxy: up to 3.2 gives 0.11, up to 4 gives 0.14,
                                                            // up to 6 gives 0.15, up to 8 gives 0.18, and wider
                                                            // gives -1. Hydrophilic below uses the same
                                                            // thresholds and values.
                                                            if ((FinDistance <= 3.2))
                                                                result = 0.11;
                                                            else
                                                                if ((FinDistance <= 4))
                                                                    result = 0.14;
                                                                else
                                                                    if ((FinDistance <= 6))
                                                                        result = 0.15;
                                                                    else
                                                                        if ((FinDistance <= 8))
                                                                            result = 0.18;
                                                                        else
                                                                            result = -1;
                                                        }
                                                        else
                                                        {
                                                            if ((FinMaterial == Material.Hydrophilic_Coated_Al))
                                                            {
                                                                // At 7.0 the first three tests fail and the result
                                                                // is 0.18. At 3.2 exactly the result is 0.11, and at
                                                                // 3.3 it is 0.14.
                                                                if ((FinDistance <= 3.2))
                                                                    result = 0.11;
                                                                else
                                                                    if ((FinDistance <= 4))
                                                                        result = 0.14;
                                                                    else
                                                                        if ((FinDistance <= 6))
                                                                            result = 0.15;
                                                                        else
                                                                            if ((FinDistance <= 8))
                                                                                result = 0.18;
                                                                            else
                                                                                result = -1;
                                                            }
                                                            else
                                                            {
                                                                // The AlMg bands match the TES branch; any material
                                                                // not handled above gets -2.
                                                                if ((FinMaterial == Material.AlMg3_5754))
                                                                {
                                                                    if ((FinDistance <= 3.5))
                                                                        result = 0.15;
                                                                    else
                                                                        result = -1;
                                                                }
                                                                else
                                                                {
                                                                    if ((FinMaterial == Material.AlMg2_5))
                                                                    {
                                                                        if ((FinDistance <= 4))
                                                                            result = 0.15;
                                                                        else
                                                                            result = -1;
                                                                    }
                                                                    else
                                                                        result = -2;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else 
                                            if (((geometrySize == GeometrySize.V38x11) || (geometrySize == GeometrySize.V19x16) 
                                                        || ((geometrySize == GeometrySize.V21x18) 
                                                            && ((tubeDiameter == TubeDiameter._5mm) 
                                                            || (tubeDiameter == TubeDiameter._6mm) 
                                                            || (tubeDiameter == TubeDiameter._6x35mm) 
                                                            || (tubeDiameter == TubeDiameter._6x5mm) 
                                                            || (tubeDiameter == TubeDiameter._7mm) 
                                                            || (tubeDiameter == TubeDiameter._8mm) 
                                                            || (tubeDiameter == TubeDiameter._10mm)))))
                                            {
                                                // V38x11 and V19x16 match with any tube, and V21x18
                                                // only with the listed small metric tubes. All of
                                                // them use a table identical to F38x33's, but
                                                // without the wide-aluminium exclusion in the branch
                                                // condition, so aluminium wider than 8 gets -1 here
                                                // rather than -3.
                                                if ((FinDistance < 1.6))
                                                {
                                                }
                                                else
                                                {
                                                    if ((FinMaterial == Material.Aluminium))
                                                    {
                                                        // Aluminium: one row at 4.5 gives 0.12, two rows at
                                                        // 3.0 give 0.1, any row count at 7.0 gives 0.15, and
                                                        // 8.5 gives -1.
                                                        if (((RowCount == 1) && (FinDistance <= 5)))
                                                            result = 0.12;
                                                        else
                                                            if ((FinDistance <= 3.2))
                                                                result = 0.1;
                                                            else
                                                                if ((FinDistance <= 5))
                                                                    result = 0.12;
                                                                else
                                                                    if ((FinDistance <= 8))
                                                                        result = 0.15;
                                                                    else
                                                                        result = -1;
                                
                                                    }
                                                    else
                                                    {
                                                        if ((FinMaterial == Material.Copper))
                                                        {
                                                            // Copper stops at 4.2 as in F38x33: 3.6 gives 0.12,
                                                            // 4.0 gives 0.15, and 4.3 gives -1.
                                                            if ((FinDistance <= 3.6))
                                                                result = 0.12;
                                                            else
                                                                if ((FinDistance <= 4.2))
                                                                    result = 0.15;
                                                                else
                                                                    result = -1;
                                                        }
                                                        else
                                                        {
                                                            if ((FinMaterial == Material.Epoxy_Coated_Al))
                                                            {
                                                                // Coated aluminium: a spacing of 3.5 gives 0.14 for
                                                                // both epoxy and hydrophilic, 6.5 gives 0.18, and
                                                                // 8.1 gives -1.
                                                                if ((FinDistance <= 3.2))
                                                                    result = 0.11;
                                                                else
                                                                    if ((FinDistance <= 4))
                                                                        result = 0.14;
                                                                    else
                                                                        if ((FinDistance <= 6))
                                                                            result = 0.15;
                                                                        else
                                                                            if ((FinDistance <= 8))
                                                                                result = 0.18;
                                                                            else
                                                                                result = -1;
                                                            }
                                                            else
                                                            {
                                                                // Hydrophilic repeats the epoxy thresholds and
                                                                // values one for one.
                                                                if ((FinMaterial == Material.Hydrophilic_Coated_Al))
                                                                {
                                                                    if ((FinDistance <= 3.2))
                                                                        result = 0.11;
                                                                    else
                                                                        if ((FinDistance <= 4))
                                                                            result = 0.14;
                                                                        else
                                                                            if ((FinDistance <= 6))
                                                                                result = 0.15;
                                                                            else
                                                                                if ((FinDistance <= 8))
                                                                                    result = 0.18;
                                                                                else
                                                                                    result = -1;
                                                                }
                                                                else
                                                                {
                                                                    // Same AlMg rules as the other branches; unmatched
                                                                    // materials return -2.
                                                                    if ((FinMaterial == Material.AlMg3_5754))
                                                                    {
                                                                        if ((FinDistance <= 3.5))
                                                                            result = 0.15;
                                                                        else
                                                                            result = -1;
                                                                    }
                                                                    else
                                                                    {
                                                                        if ((FinMaterial == Material.AlMg2_5))
                                                                        {
                                                                            if ((FinDistance <= 4))
                                                                                result = 0.15;
                                                                            else
                                                                                result = -1;
                                                                        }
                                                                        else
                                                                            result = -2;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else 
                                                if (((geometrySize == GeometrySize.M40x35) && ((tubeDiameter == TubeDiameter._5x8inch) || (tubeDiameter == TubeDiameter._1x2inch) || (tubeDiameter == TubeDiameter._12mm) || (tubeDiameter == TubeDiameter._15mm))))
                                                {
                                                    // M40x35 accepts the same four tubes as F38x33, but
                                                    // its condition has no exclusion and its bands
                                                    // differ.
                                                    if ((FinDistance < 1.6))
                                                    {
                                                    }
                                                    else
                                                    {
                                                        if ((FinMaterial == Material.Aluminium))
                                                        {
                                                            // The first three tests all give 0.12, so aluminium
                                                            // from 1.6 through 5 is 0.12 whatever the row count.
                                                            // Above 5 up to 8 it is 0.15, and wider is -1.
                                                            if (((RowCount == 1) && (FinDistance <= 4)))
                                                                result = 0.12;
                                                            else
                                                                if ((FinDistance <= 4))
                                                                    result = 0.12;
                                                                else
                                                                    if ((FinDistance <= 5))
                                                                        result = 0.12;
                                                                    else
                                                                        if ((FinDistance <= 8))
                                                                            result = 0.15;
                                                                        else
                                                                            result = -1;
                                
                                                        }
                                                        else
                                                        {
                                                            if ((FinMaterial == Material.Copper))
                                                            {
                                                                // Copper: up to 3.6 gives 0.12, up to 4.2 gives
                                                                // 0.15, and wider gives -1.
                                                                if ((FinDistance <= 3.6))
                                                                    result = 0.12;
                                                                else
                                                                    if ((FinDistance <= 4.2))
                                                                        result = 0.15;
                                                                    else
                                                                        result = -1;
                                                            }
                                                            else
                                                            {
                                                                if ((FinMaterial == Material.Epoxy_Coated_Al))
                                                                {
                                                                    // Epoxy: a single-row coil up to 2.5 gets 0.12 and a
                                                                    // multi-row one 0.11. Above 2.5 both get 0.11 up to
                                                                    // 5, then 0.15 up to 8, then -1. So one row at 2.5
                                                                    // gives 0.12 but at 2.6 gives 0.11.
                                                                    if (((RowCount == 1) 
                                                                                && (FinDistance <= 2.5)))
                                                                        result = 0.12;
                                                                    else
                                                                        if ((FinDistance <= 2.5))
                                                                            result = 0.11;
                                                                        else
                                                                            if ((FinDistance <= 5))
                                                                                result = 0.11;
                                                                            else
                                                                                if ((FinDistance <= 8))
                                                                                    result = 0.15;
                                                                                else
                                                                                    result = -1;
                                                                }
                                                                else
                                                                {
                                                                    if ((FinMaterial == Material.Hydrophilic_Coated_Al))
                                                                    {
                                                                        // Hydrophilic uses strict < at 5 and 6: 4.99 gives
                                                                        // 0.11, exactly 5.0 gives 0.15, and exactly 6.0
                                                                        // gives 0.18. Above 8 the result is -1.
                                                                        if ((FinDistance < 5))
                                                                            result = 0.11;
                                                                        else
                                                                            if ((FinDistance < 6))
                                                                                result = 0.15;
                                                                            else
                                                                                if ((FinDistance <= 8))
                                                                                    result = 0.18;
                                                                                else
                                                                                    result = -1;
                                                                    }
                                                                    else
                                                                    {
                                                                        // AlMg alloys get the single 0.15 band up to 3.5 or
                                                                        // 4; everything else gets -2.
                                                                        if ((FinMaterial == Material.AlMg3_5754))
                                                                        {
                                                                            if ((FinDistance <= 3.5))
                                                                                result = 0.15;
                                                                            else
                                                                                result = -1;
                                                                        }
                                                                        else
                                                                        {
                                                                            if ((FinMaterial == Material.AlMg2_5))
                                                                            {
                                                                                if ((FinDistance <= 4))
                                                                                    result = 0.15;
                                                                                else
                                                                                    result = -1;
                                                                            }
                                                                            else
                                                                                result = -2;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else 
                                                    if ((((geometrySize == GeometrySize.M35x35) && (tubeDiameter == TubeDiameter._12mm))))
                                                    {
                                                        // M35x35 is covered only with a 12 mm tube; other
                                                        // tubes on M35x35 end at -3.
                                                        if ((FinDistance < 1.6))
                                                        {
                                                        }
                                                        else
                                                        {
                                                            if ((FinMaterial == Material.Aluminium))
                                                            {
                                                                // Aluminium uses strict < for every threshold below
                                                                // 8. For two rows, 3.5 gives 0.1, exactly 3.6 gives
                                                                // 0.12, 5.5 gives 0.15, 6.0 gives 0.18, 10 gives
                                                                // 0.2, and above 12 gives -1. One row below 3.6
                                                                // gives 0.12 instead of 0.1.
                                                                if (((RowCount == 1) && (FinDistance < 3.6)))
                                                                    result = 0.12;
                                                                else
                                                                    if ((FinDistance < 3.6))
                                                                        result = 0.1;
                                                                    else
                                                                        if ((FinDistance < 5.5))
                                                                            result = 0.12;
                                                                        else
                                                                            if ((FinDistance < 6))
                                                                                result = 0.15;
                                                                            else
                                                                                if ((FinDistance <= 8))
                                                                                    result = 0.18;
                                                                                else
                                                                                    if ((FinDistance <= 12))
                                                                                        result = 0.2;
                                                                                    else
                                                                                        result = -1;
                                
                                                            }
                                                            else
                                                            {
                                                                if ((FinMaterial == Material.Copper))
                                                                {
                                                                    // Copper: up to 3.6 gives 0.12, up to 4 gives 0.15,
                                                                    // and wider gives -1.
                                                                    if ((FinDistance <= 3.6))
                                                                        result = 0.12;
                                                                    else
                                                                        if ((FinDistance <= 4))
                                                                            result = 0.15;
                                                                        else
                                                                            result = -1;
                                                                }
                                                                else
                                                                {
                                                                    if ((FinMaterial == Material.Epoxy_Coated_Al))
                                                                    {
                                                                        // Epoxy: one row up to 2.5 gets 0.12, and otherwise
                                                                        // 0.11 up to 5. Beyond 5 the result is -1, with no
                                                                        // 0.15 band like the one in M40x35.
                                                                        if (((RowCount == 1) 
                                                                                    && (FinDistance <= 2.5)))
                                                                            result = 0.12;
                                                                        else
                                                                            if ((FinDistance <= 2.5))
                                                                                result = 0.11;
                                                                            else
                                                                                if ((FinDistance <= 5))
                                                                                    result = 0.11;
                                                                                else
                                                                                    result = -1;
                                                                    }
                                                                    else
                                                                    {
                                                                        if ((FinMaterial == Material.Hydrophilic_Coated_Al))
                                                                        {
                                                                            // Hydrophilic has a single 0.11 band up to 5, so 5.5
                                                                            // gives -1 here.
                                                                            if ((FinDistance <= 5))
                                                                                result = 0.11;
                                                                            else
                                                                                result = -1;
                                                                        }
                                                                        else
                                                                        {
                                                                            // AlMg rules as before; unmatched materials get -2.
                                                                            if ((FinMaterial == Material.AlMg3_5754))
                                                                            {
                                                                                if ((FinDistance <= 3.5))
                                                                                    result = 0.15;
                                                                                else
                                                                                    result = -1;
                                                                            }
                                                                            else
                                                                            {
                                                                                if ((FinMaterial == Material.AlMg2_5))
                                                                                {
                                                                                    if ((FinDistance <= 4))
                                                                                        result = 0.15;
                                                                                    else
                                                                                        result = -1;
                                                                                }
                                                                                else
                                                                                    result = -2;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else 
                                                        if ((((geometrySize == GeometrySize.M50x50))))
                                                        {
                                                            // M50x50 matches with any tube diameter and has the
                                                            // highest spacing minimum, 2, so a spacing of 1.8
                                                            // that the other branches accept returns -1 here.
                                                            if ((FinDistance < 2))
                                                            {
                                                            }
                                                            else
                                                            {
                                                                if ((FinMaterial == Material.Aluminium))
                                                                {
                                                                    // Aluminium has the widest range in the table and no
                                                                    // row-count override. Up to 5 gives 0.12, up to 10
                                                                    // gives 0.15, up to 14 gives 0.2, up to 19.7 gives
                                                                    // 0.25, and wider is -1; for example 12 gives 0.2.
                                                                    if ((FinDistance <= 5))
                                                                        result = 0.12;
                                                                    else
                                                                        if ((FinDistance <= 10))
                                                                            result = 0.15;
                                                                        else
                                                                            if ((FinDistance <= 14))
                                                                                result = 0.2;
                                                                            else
                                                                                if ((FinDistance <= 19.7))
                                                                                    result = 0.25;
                                                                                else
                                                                                    result = -1;
                                
                                                                }
                                                                else
                                                                {
                                                                    if ((FinMaterial == Material.Epoxy_Coated_Al))
                                                                    {
                                                                        // Coated aluminium stops much earlier: 0.11 up to 4,
                                                                        // 0.15 up to 6, and -1 beyond.
                                                                        if ((FinDistance <= 4))
                                                                            result = 0.11;
                                                                        else
                                                                            if ((FinDistance <= 6))
                                                                                result = 0.15;
                                                                            else
                                                                                result = -1;
                                                                    }
                                                                    else
                                                                    {
                                                                        // Hydrophilic uses the epoxy bands unchanged.
                                                                        if ((FinMaterial == Material.Hydrophilic_Coated_Al))
                                                                        {
                                                                            if ((FinDistance <= 4))
                                                                                result = 0.11;
                                                                            else
                                                                                if ((FinDistance <= 6))
                                                                                    result = 0.15;
                                                                                else
                                                                                    result = -1;
                                                                        }
                                                                        else
                                                                        {
                                                                            if ((FinMaterial == Material.AlMg3_5754))
                                                                            {
                                                                                if ((FinDistance <= 3.5))
                                                                                    result = 0.15;
                                                                                else
                                                                                    result = -1;
                                                                            }
                                                                            else
                                                                            {
                                                                                // After AlMg2_5 every remaining material, copper
                                                                                // included, gets -2 on M50x50.
                                                                                if ((FinMaterial == Material.AlMg2_5))
                                                                                {
                                                                                    if ((FinDistance <= 4))
                                                                                        result = 0.15;
                                                                                    else
                                                                                        result = -1;
                                                                                }
                                                                                else
                                                                                    result = -2;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                            result = -3;
                                }
                            }
            }
            // The final else of the geometry chain sets -3 when no geometry and tube combination
            // matched. The caller can therefore tell an uncovered geometry (-3), an unsupported
            // material (-2) and a spacing outside the table (-1) apart, and any positive result is
            // one of the thicknesses written in the bands.
            return result;   
          
        }
    
        /// <summary>
        /// Resolves the geometry id into its size, tube diameter and fin type, then runs the rule
        /// table. Error codes from the table pass through unchanged.
        /// </summary>
        private double GetFinThickness(int GeometryID, double RowCount, Material FinMaterial, double FinDistance)
        {
            double result = 0.0;
                       
            GeometrySize GeometrySize1;
            TubeDiameter TubeDiameter1;
            FinType FinType1;
            TubeType TubeType1;
            
            // GetGeometryProperties fills all four out values. Whatever combination it yields
            // drives the branch chain, where an uncovered one gives -3.
            GetGeometryProperties(GeometryID, out GeometrySize1, out TubeDiameter1, out FinType1, out TubeType1);
            result = GetFinThickness(GeometrySize1, TubeDiameter1, FinType1, RowCount, FinMaterial, FinDistance);
            return result;
        }

        /// <summary>
        /// Public entry taking the material as an integer id. The id is cast straight to Material,
        /// and the cast does not check that the id names a defined member; an unknown id matches no
        /// material test and yields -2 once the geometry and spacing minimum pass.
        /// </summary>
        public double GetFinThickness(int GeometryID, double RowCount, int FinMaterialID, double FinDistance)
        {
            double result = 0.0;
            GeometrySize GeometrySize1;
            TubeDiameter TubeDiameter1;
            FinType FinType1;
            TubeType TubeType1;

            GetGeometryProperties(GeometryID, out GeometrySize1, out TubeDiameter1, out FinType1, out TubeType1);
            result = GetFinThickness(GeometrySize1, TubeDiameter1, FinType1, RowCount, (Material)FinMaterialID, FinDistance);
            return result;
        }
   
        /// <summary>
        /// Returns the standard thicknesses a coil may use at or above the table value, in
        /// ascending order, or null when the table gives an error code. The ladder starts from nine
        /// common thicknesses and is widened or cut per geometry before trimming.
        /// </summary>
        private double[] GetFinThicknessValues(GeometrySize geometrySize, TubeDiameter tubeDiameter, FinType finType, double RowCount, Material FinMaterial, double FinDistance)
        {
            // Values are added in ascending order without duplicates, and both the last-element
            // check and the trimming loop below rely on that order.
            List<double> ListOfValues = new List<double>();
            ListOfValues.Add(0.1);
            ListOfValues.Add(0.11);
            ListOfValues.Add(0.12);
            ListOfValues.Add(0.13);
            ListOfValues.Add(0.14);
            ListOfValues.Add(0.15);
            ListOfValues.Add(0.16);
            ListOfValues.Add(0.18);
            ListOfValues.Add(0.2);

            // The RemoveRange indices refer to the nine-entry base ladder, where index 6 is 0.16
            // and index 8 is 0.2. Geometry sizes with no case, such as M25x22, V19x16 and V21x18,
            // keep all nine values.
            switch (geometrySize)
            {
                // The larger geometries add 0.25 after 0.2, so the ladder stays ascending.
                case GeometrySize.F38x33:
                case GeometrySize.V38x11:
                case GeometrySize.M35x35:
                case GeometrySize.M40x35:
                    ListOfValues.Add(0.25);
                    break;
                // M50x50 adds 0.25 and 0.35 and is the only geometry that reaches 0.35. Its table
                // tops out at 0.25, so any positive table value leaves 0.35 in the trimmed result.
                case GeometrySize.M50x50:
                    ListOfValues.Add(0.25);
                    ListOfValues.Add(0.35);
                    break;
                // RemoveRange(6, 3) drops 0.16, 0.18 and 0.2, leaving 0.1 to 0.15, which covers
                // the 0.12 maximum these geometries' tables give.
                case GeometrySize.M25x19:
                case GeometrySize.M25x12:
                    ListOfValues.RemoveRange(6, 3);
                    break;
                // With 5/16 inch tubes 0.2 is removed and the ladder tops out at 0.18. This
                // matches the table, where F25x22 reaches 0.2 only with 3/8 inch tubes.
                case GeometrySize.F25x22:
                    if (tubeDiameter == TubeDiameter._5x16inch)
                        ListOfValues.RemoveRange(8, 1);
                    break;
                // F32x28 ends at 0.18, which is also the highest value its two table branches give
                // (hydrophilic, non-TES).
                case GeometrySize.F32x28:
                    ListOfValues.RemoveRange(8, 1);
                    break;
                // For M25x25 the ladder is cut by tube diameter. With the 3/8 inch tube the table
                // covers, 0.2 is removed and the ladder ends at 0.18.
                case GeometrySize.M25x25:
                    if (tubeDiameter == TubeDiameter._5x16inch)
                        ListOfValues.RemoveRange(6, 3);
                    else
                        if (tubeDiameter == TubeDiameter._3x8inch)
                            ListOfValues.RemoveRange(8, 1);
                    break;
            }

            // The lookup runs after the ladder is built, and its result decides how much of the
            // ladder is kept.
            double OriginalValue = GetFinThickness(geometrySize, tubeDiameter, finType, RowCount, FinMaterial, FinDistance);
            // Any error code (-1, -2 or -3) makes the method return null rather than an empty
            // array, so callers must check for null.
            if (OriginalValue <= 0)
                return null;
            // If the table value equals or exceeds the top of the ladder, the result is a
            // one-element array holding the table value. For example, F25x22 with a 5/16 inch
            // tube, aluminium, two rows and spacing 4.3 gives 0.18; the ladder ends at 0.18, so
            // the result is {0.18}.
            if (OriginalValue >= ListOfValues[ListOfValues.Count - 1])
                return new double[1] {OriginalValue};

            // Removes ladder entries smaller than the table value from the front, and the first
            // entry not below the value ends the loop. Because the ladder is ascending, each
            // removal happens at index 0, and i is stepped back to -1 so the next pass checks the
            // new first entry. The check above ensures the last entry exceeds the value, so the
            // list never empties.
            for (int i = 0; i < ListOfValues.Count; i++)
            {
                if (ListOfValues[i]<OriginalValue)
                {
                    // Remove deletes the first element equal to this value, which is the one at
                    // index i because the ladder has no duplicates.
                    ListOfValues.Remove(ListOfValues[i]);
                    i--;
                }
                else 
                    break;
            }
            // M25x19 with aluminium, two rows and spacing 3.5 gives 0.11; the ladder 0.1 to 0.15
            // loses 0.1, giving {0.11, 0.12, 0.13, 0.14, 0.15}. M50x50 aluminium at 12 gives 0.2,
            // and the result is {0.2, 0.25, 0.35}.
            return ListOfValues.ToArray();
            

        }

        /// <summary>
        /// Id-based overload: decodes the geometry the same way as GetFinThickness and returns null
        /// whenever the table reports an error.
        /// </summary>
        private double[] GetFinThicknessValues(int GeometryID, double RowCount, Material FinMaterial, double FinDistance)
        {
            double[] result = null;

            GeometrySize GeometrySize1;
            TubeDiameter TubeDiameter1;
            FinType FinType1;
            TubeType TubeType1;

            // The decoded size, tube diameter and fin type select both the ladder adjustments and
            // the table branch.
            GetGeometryProperties(GeometryID, out GeometrySize1, out TubeDiameter1, out FinType1, out TubeType1);
            result = GetFinThicknessValues(GeometrySize1, TubeDiameter1, FinType1, RowCount, FinMaterial, FinDistance);
            return result;
        }

        /// <summary>
        /// Public counterpart taking the material as an integer id. As with GetFinThickness, the id
        /// is cast to Material unchecked, so an id that names no defined member matches no band and
        /// always ends in null.
        /// </summary>
        public double[] GetFinThicknessValues(int GeometryID, double RowCount, int FinMaterialID, double FinDistance)
        {
            double[] result = null;
            GeometrySize GeometrySize1;
            TubeDiameter TubeDiameter1;
            FinType FinType1;
            TubeType TubeType1;

            GetGeometryProperties(GeometryID, out GeometrySize1, out TubeDiameter1, out FinType1, out TubeType1);
            result = GetFinThicknessValues(GeometrySize1, TubeDiameter1, FinType1, RowCount, (Material)FinMaterialID, FinDistance);
            return result;
        }
    }
}
