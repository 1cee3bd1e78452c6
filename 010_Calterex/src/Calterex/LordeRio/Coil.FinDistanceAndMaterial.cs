/*
 * Builds the lists of fin distances and fin materials allowed for a coil geometry. The public
 * overloads take a geometry ID, resolve it through GetGeometryProperties into geometry size, tube
 * diameter and fin type, and pass these to private overloads. The fin distance list is bounded
 * above by a hard-coded table keyed on geometry, tube diameter and fin material (and, for F32x28,
 * fin type and row count). It is bounded below by the first candidate for which GetFinThickness
 * returns a positive value. The fin material list keeps each material ID that GetFinThickness does
 * not answer with -2.
 */
using System.Collections.Generic;
using License;

namespace Calterex.LordeRio
{
    public partial class Coil : Coil_Interface
    {

        #region Fin distance

        /// <summary>
        /// Returns the candidates from FinDistanceValues that lie between minFD and maxFD
        /// inclusive, in ascending order. The result is empty when no branch below matches the
        /// given geometry, tube and material.
        /// </summary>
        private double[] GetFinDistanceValues(GeometrySize geometrySize, TubeDiameter tubeDiameter,
            FinType finType, Material FinMaterial, int RowCount)
        {

            // The candidates must stay in ascending order, because the filter loop stops at the
            // first value above maxFD and would drop any smaller values placed after it.
            double[] FinDistanceValues = { 1.2, 1.6, 1.7, 1.8, 1.95, 2.0, 2.05, 2.1, 2.2, 2.25, 2.3, 2.4, 2.5, 2.6, 2.7,
											   2.8, 2.9, 3.0, 3.1, 3.2, 3.3, 3.4, 3.5, 3.6, 3.8, 3.9, 4.0, 4.2, 4.4, 4.5,
											   5.0, 5.4,
											   5.5, 6.0, 7.0, 8.0, 9.0, 10,  12,  13,  14,  15, 16, 17, 18, 19, 20, 21, 22};
            // Stays -1 when no branch sets it, for example F25x22 with a tube other than 3/8 or
            // 5/16 inch, or an unlisted material. Every candidate then exceeds it and the result
            // is empty.
            double maxFD = -1;
            // Stays -1 if no candidate gives a positive thickness; then no value is skipped at the
            // low end.
            double minFD = -1;

            /* M25x19 */
            if (geometrySize == GeometrySize.M25x19 && tubeDiameter == TubeDiameter._3x8inch)
            {
                if (FinMaterial == Material.Aluminium)
                {
                    maxFD = 4.0;
                }
                else if (FinMaterial == Material.Epoxy_Coated_Al || FinMaterial == Material.Hydrophilic_Coated_Al)
                {
                    maxFD = 4.2;
                }
            }
            /* F25x22 */
            else if (geometrySize == GeometrySize.F25x22)
            {
                if (FinMaterial == Material.Aluminium || FinMaterial == Material.Hydrophilic_Coated_Al)
                {
                    if (tubeDiameter == TubeDiameter._3x8inch)
                    {
                        maxFD = 5.4;
                    }
                    if (tubeDiameter == TubeDiameter._5x16inch)
                    {
                        maxFD = 4.4;
                    }
                }
                else if (FinMaterial == Material.Epoxy_Coated_Al)
                {
                    if (tubeDiameter == TubeDiameter._3x8inch)
                    {
                        maxFD = 5.5;
                    }
                    if (tubeDiameter == TubeDiameter._5x16inch)
                    {
                        maxFD = 4.2;
                    }
                }
                else if (FinMaterial == Material.Copper)
                {
                    maxFD = 3.6;
                }
            }
            /* M25x22 */
            else if (geometrySize == GeometrySize.M25x22 && tubeDiameter == TubeDiameter._3x8inch)
            {
                if (FinMaterial == Material.Aluminium)
                {
                    maxFD = 4.2;
                }
                else if (FinMaterial == Material.Epoxy_Coated_Al || FinMaterial == Material.Hydrophilic_Coated_Al)
                {
                    maxFD = 3.6;
                }
            }
            /* M25x12 */
            else if (geometrySize == GeometrySize.M25x12 && tubeDiameter == TubeDiameter._3x8inch)
            {
                maxFD = 2.5;
            }
            else if (geometrySize == GeometrySize.M25x12 && tubeDiameter == TubeDiameter._5x16inch)
            {
                maxFD = 2.7;
            }
            /* M25x25 */
            else if (geometrySize == GeometrySize.M25x25)
            {
                if (FinMaterial == Material.Aluminium)
                {
                    maxFD = 4.0;
                }
                else if (FinMaterial == Material.Epoxy_Coated_Al || FinMaterial == Material.Hydrophilic_Coated_Al)
                {
                    maxFD = 3.9;
                }
            }

            /* F32x28 */
            else if (geometrySize == GeometrySize.F32x28 &&
                (tubeDiameter == TubeDiameter._1x2inch || tubeDiameter == TubeDiameter._12mm || tubeDiameter == TubeDiameter._3x8inch))
            {
                // For F32x28, TES fins use their own, lower bounds, and only aluminium and the two
                // coated aluminium materials get one.
                if (finType != FinType.TES)
                {
                    if (FinMaterial == Material.Aluminium || FinMaterial == Material.Epoxy_Coated_Al || FinMaterial == Material.Hydrophilic_Coated_Al)
                    {
                        maxFD = 8.0;
                        // With more than 12 rows on 12 mm tubes, the 8.0 limit drops to 6.0 for
                        // plain aluminium and to 4.0 for the coated variants.
                        if (RowCount > 12 && tubeDiameter == TubeDiameter._12mm)
                        {
                            if (FinMaterial == Material.Aluminium) maxFD = 6.0;
                            else maxFD = 4.0;
                        }
                    }
                    else if (FinMaterial == Material.Copper)
                    {
                        maxFD = 4.0;
                    }
                    else if (FinMaterial == Material.AlMg3_5754)
                    {
                        maxFD = 3.5;
                    }
                    else if (FinMaterial == Material.AlMg2_5)
                    {
                        maxFD = 4.0;
                    }

                }
                else /* FinType.TES */
                {
                    if (FinMaterial == Material.Aluminium)
                    {
                        maxFD = 5.0;
                    }
                    else if (FinMaterial == Material.Epoxy_Coated_Al || FinMaterial == Material.Hydrophilic_Coated_Al)
                    {
                        maxFD = 4.0;
                    }
                }

            }
            /* F38x33 */
            else if (geometrySize == GeometrySize.F38x33 &&
                (tubeDiameter == TubeDiameter._5x8inch || tubeDiameter == TubeDiameter._1x2inch || tubeDiameter == TubeDiameter._12mm || tubeDiameter == TubeDiameter._15mm))
            {
                if (FinMaterial == Material.Aluminium ||
                    FinMaterial == Material.Epoxy_Coated_Al || FinMaterial == Material.Hydrophilic_Coated_Al)
                {
                    maxFD = 8.0;
                }
                else if (FinMaterial == Material.Copper)
                {
                    maxFD = 4.2;
                }
                else if (FinMaterial == Material.AlMg3_5754)
                {
                    maxFD = 3.5;
                }
                else if (FinMaterial == Material.AlMg2_5)
                {
                    maxFD = 4.0;
                }
            }
            /* M40x35 */
            else if (geometrySize == GeometrySize.M40x35 &&
                (tubeDiameter == TubeDiameter._5x8inch || tubeDiameter == TubeDiameter._15mm || tubeDiameter == TubeDiameter._1x2inch || tubeDiameter == TubeDiameter._12mm))
            {
                if (FinMaterial == Material.Aluminium ||
                    FinMaterial == Material.Epoxy_Coated_Al || FinMaterial == Material.Hydrophilic_Coated_Al)
                {
                    maxFD = 8.0;
                }
                else if (FinMaterial == Material.Copper)
                {
                    maxFD = 4.2;
                }
                else if (FinMaterial == Material.AlMg3_5754)
                {
                    maxFD = 3.5;
                }
                else if (FinMaterial == Material.AlMg2_5)
                {
                    maxFD = 4.0;
                }
            }
            /* M35x35 */
            else if (geometrySize == GeometrySize.M35x35 && (tubeDiameter == TubeDiameter._12mm || tubeDiameter == TubeDiameter._15mm))
            {
                if (FinMaterial == Material.Aluminium)
                {
                    // At 12.0, the last kept candidate is 12, since 13 is the next value and
                    // exceeds it.
                    maxFD = 12.0;
                }
                else if (FinMaterial == Material.Epoxy_Coated_Al || FinMaterial == Material.Hydrophilic_Coated_Al)
                {
                    maxFD = 5.0;
                }
                else if (FinMaterial == Material.Copper)
                {
                    maxFD = 4.0;
                }
            }

            /* M50x50 */
            else if (geometrySize == GeometrySize.M50x50)
            {
                if (FinMaterial == Material.Aluminium)
                {
                    // 19.7 is not itself a candidate, so 19 is the largest value returned, and the
                    // loop breaks at 20.
                    maxFD = 19.7;
                }
                else if (FinMaterial == Material.Epoxy_Coated_Al || FinMaterial == Material.Hydrophilic_Coated_Al)
                {
                    maxFD = 6.0;
                }
            }

            /* V38x11 */
            else if (geometrySize == GeometrySize.V38x11 ||
                (geometrySize == GeometrySize.V21x18 && (
                tubeDiameter == TubeDiameter._5mm || tubeDiameter == TubeDiameter._6mm || tubeDiameter == TubeDiameter._8mm ||
                tubeDiameter == TubeDiameter._6x35mm || tubeDiameter == TubeDiameter._6x5mm || tubeDiameter == TubeDiameter._7mm ||
                tubeDiameter == TubeDiameter._10mm)) ||
                geometrySize == GeometrySize.V19x16)
            {
                // This branch covers V38x11 and V19x16 with any tube diameter, but V21x18 only
                // with the listed metric diameters. Other V21x18 tubes keep maxFD at -1.
                if (FinMaterial == Material.Aluminium || FinMaterial == Material.Epoxy_Coated_Al || FinMaterial == Material.Hydrophilic_Coated_Al)
                {
                    maxFD = 8.0;
                }
                else if (FinMaterial == Material.Copper)
                {
                    maxFD = 4.2;
                }
                else if (FinMaterial == Material.AlMg3_5754)
                {
                    maxFD = 3.5;
                }
                else if (FinMaterial == Material.AlMg2_5)
                {
                    maxFD = 4.0;
                }

            }

            /* find min mm value */
            for (int i = 0; i < FinDistanceValues.Length; i++)
            {
                // The lower bound uses fixed arguments, 3.0 and Material.Aluminium, whatever fin
                // material was asked for, so minFD depends only on geometry, tube and fin type.
                // The first candidate with a positive thickness wins.
                if (GetFinThickness(geometrySize, tubeDiameter, finType, 3.0, Material.Aluminium, FinDistanceValues[i]) > 0)
                {
                    minFD = FinDistanceValues[i];
                    break;
                }
            }



            // Example: M25x19 with 3/8 inch tubes and aluminium gives maxFD 4.0. If minFD came out
            // as 2.0, then 1.2 to 1.95 are skipped, 2.0 through 4.0 are added, and the loop stops
            // at 4.2.
            List<double> li = new List<double>();
            for (int i = 0; i < FinDistanceValues.Length; i++)
            {
                if (FinDistanceValues[i] < minFD)
                {
                    continue;
                }
                else if (FinDistanceValues[i] > maxFD)
                {/* no need to check other values, they will not be added to list */
                    break;
                }
                else
                {
                    li.Add(FinDistanceValues[i]);
                }

            }

            // A fresh array is returned each call, so callers may modify it without affecting
            // later results.
            return li.ToArray();
        }

        /// <summary>
        /// FinMaterialID is cast straight to Material. An ID that no branch handles simply yields
        /// an empty array. RowCount only affects the F32x28 branch.
        /// </summary>
        public double[] GetFinDistanceValues(int GeometryID, int FinMaterialID, int RowCount)
        {

            GeometrySize geometrySize;
            TubeDiameter tubeDiameter;
            FinType finType;
            TubeType tubeType;
            // The tube type output is not used by the fin distance lookup.
            GetGeometryProperties(GeometryID, out geometrySize, out tubeDiameter, out finType, out tubeType);

            return GetFinDistanceValues(geometrySize, tubeDiameter, finType, (Material)FinMaterialID, RowCount);
        }


        #endregion



        #region Fin material

        /// <summary>
        /// Probes each material ID against GetFinThickness and keeps the ones the geometry
        /// supports. The order follows the IDs.
        /// </summary>
        private double[] GetFinMaterialValues(GeometrySize geometrySize, TubeDiameter tubeDiameter,
            FinType finType)
        {
            List<double> li = new List<double>();

            // Only the material IDs 1 to 11 are tried; other enum values are never offered.
            for (int i = 1; i <= 11; i++)
            {
                // Fin thickness 2.0 and fin distance 2.0 are fixed probe inputs. Only a return of
                // exactly -2 excludes a material; any other value, including other negatives,
                // keeps it.
                if (GetFinThickness(geometrySize, tubeDiameter, finType, 2.0, (Material)i, 2.0) != -2)
                    li.Add(i);
            }

            // The integer IDs are returned as doubles, e.g. 1.0 for ID 1, so callers must cast
            // them back to Material.
            return li.ToArray();


        }

        /// <summary>
        /// Resolves the geometry ID the same way as the fin distance overload, then lists the
        /// supported fin materials for it.
        /// </summary>
        public double[] GetFinMaterialValues(int GeometryID)
        {

            GeometrySize geometrySize;
            TubeDiameter tubeDiameter;
            FinType finType;
            TubeType tubeType;
            // The tube type output is ignored here as well; only size, diameter and fin type reach
            // the probe.
            GetGeometryProperties(GeometryID, out geometrySize, out tubeDiameter, out finType, out tubeType);

            return GetFinMaterialValues(geometrySize, tubeDiameter, finType);


        }
        #endregion

    }
}
