using System;

namespace Selleno.LordeRio
{
    /// <summary>
    /// The coil input as the selection (Calterex.Selection) knows it: Calterex.LordeRio's
    /// CoilInput plus the members only the selection reads or writes.
    /// </summary>
    [Serializable()]
    public class CoilInputNEW : Calterex.LordeRio.CoilInput
    {
        private int customerTR;
        private int isHide;
        private int modeHeight;
        private int modeLength;
        private int siparisMiktari;
        private double hr;
        private double trMaxForSelection;
        private double trMinForSelection;
        private string fldName;

        /// <summary>
        /// Copy of this input, with the added members.
        /// </summary>
        public new CoilInputNEW Copy()
        {
            return (CoilInputNEW)base.Copy();
        }

        /// <summary>
        /// Fin pitch, the name the selection's configuration uses for FinDistance
        /// Unit: mm
        /// </summary>
        public double FinPitch
        {
            get { return FinDistance; }
            set { FinDistance = value; }
        }

        /// <summary>
        /// Finned height the tube count is worked out from when ModeHeight is 1
        /// Unit: mm
        /// </summary>
        public double HR
        {
            get { return hr; }
            set { hr = value; }
        }

        /// <summary>
        /// 1: the tube count follows from HR (GetNumberOfTubes)
        /// </summary>
        public int ModeHeight
        {
            get { return modeHeight; }
            set { modeHeight = value; }
        }

        /// <summary>
        /// 1: the price takes the coil's Length
        /// </summary>
        public int ModeLength
        {
            get { return modeLength; }
            set { modeLength = value; }
        }

        /// <summary>
        /// How the TR was set by the selection: 0 calculated, 1 clamped to the maximum, 2 raised
        /// to the minimum
        /// </summary>
        public int CustomerTR
        {
            get { return customerTR; }
            set { customerTR = value; }
        }

        /// <summary>
        /// Per-product TR limits of the selection (0 as maximum: none)
        /// Unit: mm
        /// </summary>
        public double TRMaxForSelection
        {
            get { return trMaxForSelection; }
            set { trMaxForSelection = value; }
        }

        public double TRMinForSelection
        {
            get { return trMinForSelection; }
            set { trMinForSelection = value; }
        }

        /// <summary>
        /// Fluid name as the host shows it
        /// </summary>
        public string FldName
        {
            get { return fldName; }
            set { fldName = value; }
        }

        public int IsHide
        {
            get { return isHide; }
            set { isHide = value; }
        }

        /// <summary>
        /// Order quantity
        /// </summary>
        public int siparismiktari
        {
            get { return siparisMiktari; }
            set { siparisMiktari = value; }
        }
    }
}
