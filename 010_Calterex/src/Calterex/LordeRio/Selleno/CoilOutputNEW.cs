using System;

namespace Selleno.LordeRio
{
    /// <summary>
    /// The coil output as the selection (Calterex.Selection) knows it: Calterex.LordeRio's
    /// CoilOutput plus the members CoilNEW.Compute and the selection add.
    /// </summary>
    [Serializable()]
    public class CoilOutputNEW : Calterex.LordeRio.CoilOutput
    {
        private string coilCode;
        private double manifoldMaxVelocityInlet;
        private double manifoldMaxVelocityOutlet;
        private double maxNRForSelection;
        private double trMaxForSelection;
        private double trMinSelected;
        private int customerTR;

        /// <summary>
        /// Copy of this output, with the added members.
        /// </summary>
        public new CoilOutputNEW Copy()
        {
            return (CoilOutputNEW)base.Copy();
        }

        /// <summary>
        /// Product code: geometry code, rows, tubes, finned length (mm) and fin pitch (mm)
        /// </summary>
        public string CoilCode { get { return coilCode; } set { coilCode = value; } }

        /// <summary>
        /// Highest manifold velocities without the manifold velocity warning
        /// Unit: m/s
        /// </summary>
        public double ManifoldMaxVelocityInlet { get { return manifoldMaxVelocityInlet; } set { manifoldMaxVelocityInlet = value; } }
        public double ManifoldMaxVelocityOutlet { get { return manifoldMaxVelocityOutlet; } set { manifoldMaxVelocityOutlet = value; } }

        /// <summary>
        /// Highest row count whose TR fits TRMaxForSelection
        /// </summary>
        public double MaxNRForSelection { get { return maxNRForSelection; } set { maxNRForSelection = value; } }

        /// <summary>
        /// The input's TRMaxForSelection as the computation saw it
        /// Unit: mm
        /// </summary>
        public double TRMaxForSelection { get { return trMaxForSelection; } set { trMaxForSelection = value; } }

        /// <summary>
        /// TR chosen by the selection when the calculated TR lay below the minimum
        /// Unit: mm
        /// </summary>
        public double TRMinSelected { get { return trMinSelected; } set { trMinSelected = value; } }

        /// <summary>
        /// See CoilInputNEW.CustomerTR
        /// </summary>
        public int CustomerTR { get { return customerTR; } set { customerTR = value; } }
    }
}
