namespace Rotor.ProductData
{
    /// <summary>
    /// Immutable per-type rotor constants, read from one INI type row and taking the
    /// sealing-dependent OACF and EATR values.
    /// </summary>
    public class ProductDataRotor
    {
        private readonly double _lH;
        private readonly double _lB;
        private readonly double _rL;
        private readonly double _mS;
        private readonly double _mD;
        private readonly double _mK;
        private readonly double _sT;
        private readonly double _sA;
        private readonly double _tyPx;
        private readonly double _pKOR;
        private readonly double _cKOR;
        private readonly double _tKOR;
        private readonly double _fKOR;
        private readonly double _nKOR;
        private readonly double _oACF;
        private readonly double _eATR;
        /// <summary>
        /// This is the UF flag from the provider, which is true only when the INI value DFAV is
        /// exactly 1.
        /// </summary>
        private readonly bool _dFAV;
        private readonly bool _cSEC;

        /// <summary>
        /// The parameters are positional doubles of the same type, so callers must keep this exact
        /// order.
        /// </summary>
        public ProductDataRotor(double lH, double lB, double rL, double mS, double mD, double mK, double sT, double sA, double tyPx,
            double pKOR, double cKOR, double tKOR, double fKOR, double nKOR, double oACF, double eATR, bool dFAV, bool cSEC)
        {
            _lH = lH; _lB = lB; _rL = rL; _mS = mS; _mD = mD; _mK = mK; _sT = sT; _sA = sA; _tyPx = tyPx;
            _pKOR = pKOR; _cKOR = cKOR; _tKOR = tKOR; _fKOR = fKOR; _nKOR = nKOR; _oACF = oACF; _eATR = eATR;
            _dFAV = dFAV; _cSEC = cSEC;
        }

        /// <summary>   height of sorbent channels </summary>
        /// <remarks>   v5.09.01 </remarks>
        public double LH { get => _lH; }
        /// <summary>   width of sorbent channels </summary>
        /// <remarks>   v5.09.01 </remarks>
        public double LB { get => _lB; }
        /// <summary>   rotor depth. Das ist die Dicke der drehenden Scheibe </summary>
        /// <remarks>   v5.09.01 </remarks>
        public double RL { get => _rL; }
        /// <summary>   storage capacity classification </summary>
        /// <remarks>   v5.09.01 </remarks>
        public double MS { get => _mS; }
        /// <summary>   density of the material </summary>
        /// <remarks>   v5.09.01 </remarks>
        public double MD { get => _mD; }
        /// <summary>   specific heat of rotor material </summary>
        /// <remarks>   v5.09.01 </remarks>
        public double MK { get => _mK; }
        /// <summary>   sorption classification </summary>
        /// <remarks>   v5.09.01 </remarks>
        public double ST { get => _sT; }
        /// <summary>   IO62 ACTIVE SORPTION TYPE EXAMINE </summary>
        /// <remarks>   v5.09.01 </remarks>
        public double SA { get => _sA; }
        /// <summary>   type-specific Correction factor for the rotor price </summary>
        /// <remarks>   v5.09.01 </remarks>
        public double TyPx { get => _tyPx; }
        /// <summary>   pressure loss Correction factor </summary>
        /// <remarks>   v5.09.01 </remarks>
        public double PKOR { get => _pKOR; }
        /// <summary>   correction factor for condensation </summary>
        /// <remarks>   v5.09.01 </remarks>
        public double CKOR { get => _cKOR; }
        /// <summary>   thermal efficiency Correction factor </summary>
        /// <remarks>   v5.09.01 </remarks>
        public double TKOR { get => _tKOR; }
        /// <summary>   correction factor for moisture retention capacity </summary>
        /// <remarks>   v5.09.01 </remarks>
        public double FKOR { get => _fKOR; }
        /// <summary>   correction factor for the maximum speed at which the rotor can be controlled by water </summary>
        /// <remarks>   v5.09.01 </remarks>
        public double NKOR { get => _nKOR; }
        /// <summary>   shape factor portion of air that passes through the gap between the housing and the rotor periphery(LHD) </summary>
        /// <remarks>   v5.09.01 </remarks>
        public double OACF { get => _oACF; }
        /// <summary>   TT - De-Icing </summary>
        /// <remarks>   v5.09.01 </remarks>
        public double EATR { get => _eATR; }
        /// <summary>   Rotor can always be controlled by air independently from air velocity correction</summary>
        /// <remarks>   v1.26.00. Check if this value is 0 or 1 is done directly after the import from the ini-file </remarks>
        public bool DFAV { get => _dFAV; }
        /// <summary>   use of the temperature calculation according to VDI 3803-1 (2006) Appendix E </summary>
        /// <remarks>   v1.28.00. </remarks>
        public bool CSEC { get => _cSEC; }
    }
}
