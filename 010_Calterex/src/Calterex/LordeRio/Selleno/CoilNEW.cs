using System;
using System.Globalization;

namespace Selleno.LordeRio
{
    /// <summary>
    /// The coil library as the selection (Calterex.Selection) calls it: it hands the work to
    /// Calterex.LordeRio's Coil (licence check in the constructor and in Compute), with Compute
    /// taking and returning the selection's input and output, and adds the geometry look-ups the
    /// selection loop needs.
    /// </summary>
    public class CoilNEW
    {
        private readonly Calterex.LordeRio.Coil coil;

        public CoilNEW()
        {
            coil = new Calterex.LordeRio.Coil();
        }

        /// <summary>
        /// Computes the coil with Calterex.LordeRio's Compute and adds the members only the
        /// selection reads.
        /// </summary>
        public CoilOutputNEW Compute(CoilInputNEW input)
        {
            CoilOutputNEW output = new CoilOutputNEW();
            coil.Compute(input, output);
            if (output.ErrorNumber != 0) return output;
            AddSelectionMembers(input, output);
            return output;
        }

        /// <summary>
        /// The members only the selection reads, added to a coil that Compute has computed.
        /// </summary>
        private static void AddSelectionMembers(CoilInputNEW input, CoilOutputNEW output)
        {
            output.ManifoldMaxVelocityInlet = Calterex.LordeRio.Coil.GetManifoldMaximumVelocity(input.CoilType, input.ManifoldMaterialID, input.FldID, output.ManifoldDiameterInlet);
            output.ManifoldMaxVelocityOutlet = Calterex.LordeRio.Coil.GetManifoldMaximumVelocity(input.CoilType, input.ManifoldMaterialID, input.FldID, output.ManifoldDiameterOutlet);

            // The same reserve of 15 mm per tube spacing as the selection's shared TR limit.
            output.TRMaxForSelection = input.TRMaxForSelection;
            output.MaxNRForSelection = input.TRMaxForSelection > 0 && output.XT > 0
                ? Math.Floor((input.TRMaxForSelection - 15) / output.XT) : double.PositiveInfinity;
            output.CustomerTR = input.CustomerTR;

            output.CoilCode = string.Format(CultureInfo.InvariantCulture, "{0}-{1}R-{2}T-{3}-{4}",
                output.GeometryCode, input.RowCount, input.TubeCount,
                input.Length, input.FinDistance);
        }

        /// <summary>
        /// Tube count for a finned height HR (mm) of the geometry. The key is the caller's; this
        /// library's licence is checked by Coil's constructor.
        /// </summary>
        public int GetNumberOfTubes(int geometryID, double HR, string key)
        {
            return coil.GetTubeCountForHeight(geometryID, HR);
        }

        /// <summary>
        /// The TR values (mm, ascending) the support tables allow for the computed coil.
        /// </summary>
        public double[] GetTRList(CoilInputNEW input, CoilOutputNEW output)
        {
            return coil.GetTRValues(input, output);
        }

        /// <summary>
        /// Expiry date of the coil library's licence.
        /// </summary>
        public DateTime GetExpireDate()
        {
            return coil.GetExpireDate();
        }
    }
}
