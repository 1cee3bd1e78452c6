using System;
using System.Globalization;

namespace Selleno.LordeRio
{
    /// <summary>
    /// The coil library as the selection (Calterex.Selection) calls it: Calterex.LordeRio's Coil
    /// (licence check in the constructor and in Compute) with Compute taking and returning the
    /// selection's input and output, and the geometry look-ups the selection loop needs.
    /// </summary>
    public class CoilNEW : Calterex.LordeRio.Coil
    {
        /// <summary>
        /// Computes the coil with Calterex.LordeRio's Compute and adds the members only the
        /// selection reads.
        /// </summary>
        public CoilOutputNEW Compute(CoilInputNEW input)
        {
            CoilOutputNEW output = new CoilOutputNEW();
            Compute(input, output);
            if (output.ErrorNumber != 0) return output;

            output.ManifoldMaxVelocityInlet = GetManifoldMaximumVelocity(input.CoilType, input.ManifoldMaterialID, input.FldID, output.ManifoldDiameterInlet);
            output.ManifoldMaxVelocityOutlet = GetManifoldMaximumVelocity(input.CoilType, input.ManifoldMaterialID, input.FldID, output.ManifoldDiameterOutlet);

            // The same reserve of 15 mm per tube spacing as the selection's shared TR limit.
            output.TRMaxForSelection = input.TRMaxForSelection;
            output.MaxNRForSelection = input.TRMaxForSelection > 0 && output.XT > 0
                ? Math.Floor((input.TRMaxForSelection - 15) / output.XT) : double.PositiveInfinity;
            output.CustomerTR = input.CustomerTR;

            output.CoilCode = string.Format(CultureInfo.InvariantCulture, "{0}-{1}R-{2}T-{3}-{4}",
                output.GeometryCode, input.RowCount, input.TubeCount,
                Math.Round(input.Length * 1000), input.FinDistance);
            return output;
        }

        /// <summary>
        /// Tube count for a finned height HR (mm) of the geometry. The key is the caller's; this
        /// library's licence is checked by the constructor.
        /// </summary>
        public int GetNumberOfTubes(int geometryID, double HR, string key)
        {
            return GetTubeCountForHeight(geometryID, HR);
        }

        /// <summary>
        /// The TR values (mm, ascending) the support tables allow for the computed coil.
        /// </summary>
        public double[] GetTRList(CoilInputNEW input, CoilOutputNEW output)
        {
            return GetTRValues(input, output);
        }
    }
}
