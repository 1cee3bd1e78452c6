using System;
using System.Collections.Generic;
using System.Data;

namespace Calterex.LordeRio
{
    /// <summary>
    /// Geometry look-ups that the selection's coil interface (Selleno.LordeRio.CoilNEW) asks of
    /// this library. They read the same geometry table and TR tables that Compute uses.
    /// </summary>
    public partial class Coil : Coil_Interface
    {
        #region Selection look-ups

        /// <summary>The geometry's row of the geometry table; an unknown geometry raises error 11.</summary>
        private DataRow GetGeometryRow(int geometryID)
        {
            DataRow[] rows = ds.Tables[dsIndexes.tbl_Geometry].Select("GeometryID='" + geometryID + "'");
            if (rows.Length != 1)
                throw new CalterexException(Language.Message.GeometryNotSupported, 11);
            return rows[0];
        }

        /// <summary>
        /// Tube count that fits a finned height: the geometry's frame height (column HR) plus
        /// one tube spacing (column BST) per tube, as DetermineCoilProperties builds the height.
        /// Both columns and the height are in mm.
        /// </summary>
        internal int GetTubeCountForHeight(int geometryID, double finnedHeight)
        {
            DataRow geometry = GetGeometryRow(geometryID);
            double tubeSpacing = Convert.ToDouble(geometry["BST"]);
            double frameHeight = Convert.ToDouble(geometry["HR"]);
            int tubeCount = (int)Math.Floor((finnedHeight - frameHeight) / tubeSpacing + 1e-9);
            return tubeCount < 0 ? 0 : tubeCount;
        }

        /// <summary>
        /// The distances between transversal supports (mm, ascending, each once) that GetTR's
        /// table offers for the coil's geometry, manifold material and manifold diameters, over
        /// the 1 to 12 rows it covers. Empty when no table row matches the diameters.
        /// </summary>
        internal double[] GetTRValues(CoilInput input, CoilOutput output)
        {
            DataRow geometry = GetGeometryRow(input.GeometryID);

            defs.Coil coil = new defs.Coil();
            coil.type = defs.CoilType.Unknown;
            coil.TRandETableType = (TRandETableType)Convert.ToInt32(geometry["TR_and_E_TableID"]);
            coil.manifoldMaterialID = input.ManifoldMaterialID;
            coil.manifoldInletDiameter = output.ManifoldDiameterInlet / 1000;
            coil.manifoldOutletDiameter = output.ManifoldDiameterOutlet / 1000;

            List<double> values = new List<double>();
            for (int rowCount = 1; rowCount <= 12; rowCount++)
            {
                coil.rowCount = rowCount;
                double tr = Math.Round(GetTR(coil) * 1000, 3);
                if (tr > 0 && !values.Contains(tr)) values.Add(tr);
            }
            values.Sort();
            return values.ToArray();
        }

        /// <summary>
        /// Highest manifold velocity (m/s) that GetWarningMessages lets pass without warning 3
        /// (the manifold velocity warning) for a manifold of the given diameter (mm). The rule covers heaters and coolers only;
        /// other coil types get no limit.
        /// </summary>
        internal static double GetManifoldMaximumVelocity(int coilType, int manifoldMaterialID, int fluidID, double diameter)
        {
            if (coilType != (int)defs.CoilType.Heater && coilType != (int)defs.CoilType.Cooler)
                return double.PositiveInfinity;

            // Material 2 uses steel pipe bands (54 and 80 mm); every other material the copper
            // bands (60.3 and 89.9 mm). Fluid 0 gets a higher limit for larger manifolds (2.0 and
            // 2.4 m/s); other fluids stay capped at 1.8 m/s above the smallest band.
            double smallBand = manifoldMaterialID == 2 ? 54.0 : 60.3;
            double largeBand = manifoldMaterialID == 2 ? 80.0 : 89.9;
            if (diameter <= smallBand) return 1.501;
            if (fluidID != 0) return 1.801;
            return diameter <= largeBand ? 2.001 : 2.401;
        }

        #endregion
    }
}
