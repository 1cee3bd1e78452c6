/*
 * Immutable holder for purge-sector figures under short names: a warnings list, fifteen doubles
 * and one int, _pdsk. The constructor copies each argument into its field, and each property
 * returns its field, so nothing is computed or checked. RotorPurgeResult also has one int among
 * its values but only fourteen doubles, so the two classes do not line up field for field.
 */
using System.Collections.Generic;

namespace Rotor.Definitions
{
    public class RotorPurgeInternalResult
    {
        /// <summary>
        /// Keeps the list reference passed in; null is not replaced.
        /// </summary>
        private readonly IReadOnlyList<PurgeWarnings> _warnings;
        private readonly double _beta;
        private readonly double _seal;
        private readonly double _puVL;
        private readonly double _puVP;
        private readonly double _puVS;
        private readonly double _puVA;
        private readonly double _pp11;
        private readonly double _pp12;
        private readonly double _pp21;
        private readonly double _pp22;
        private readonly double _puVM;
        private readonly int _pdsk;
        private readonly double _bOpt;
        private readonly double _vueb;
        private readonly double _eATR;
        private readonly double _oACF;

        /// <summary>
        /// Seventeen positional arguments, all double except warnings and pdsk. A swapped double,
        /// for example pp12 for pp21, compiles silently, so every call site must follow this exact
        /// order.
        /// </summary>
        public RotorPurgeInternalResult(
            IReadOnlyList<PurgeWarnings> warnings,
            double beta, 
            double seal,
            double puVL, 
            double puVP, 
            double puVS, 
            double puVA, 
            double pp11, 
            double pp12,
            double pp21,
            double pp22,
            double puVM,
            int pdsk, 
            double bOpt, 
            double vueb,
            double eATR, 
            double oACF)
        {
            this._warnings = warnings;
            this._beta = beta;
             this._seal = seal;
              this._puVL= puVL;
               this._puVP = puVP;
                this._puVS = puVS;
                 this._puVA = puVA;
                this._pp11 = pp11;
                 this._pp12 = pp12;
                  this._pp21 = pp21;
                   this._pp22 = pp22;
                    this._puVM = puVM;
                    this._pdsk = pdsk;
                     this._bOpt = bOpt;
                      this._vueb = vueb;
                       this._eATR = eATR;
                       this._oACF = oACF;

        }

        public double Seal => _seal;

        public double PuVL => _puVL;

        public double PuVP => _puVP;

        public double PuVS => _puVS;

        public double PuVA => _puVA;

        public double Pp11 => _pp11;

        public double Pp12 => _pp12;

        public double Pp21 => _pp21;

        public double Pp22 => _pp22;

        public double PuVM => _puVM;

        public double BOpt => _bOpt;

        public double Vueb => _vueb;

        public double EATR => _eATR;

        public double OACF => _oACF;

        public int Pdsk => _pdsk;
        public double Beta => _beta;

        public IReadOnlyList<PurgeWarnings> Warnings => _warnings;
    }
}
