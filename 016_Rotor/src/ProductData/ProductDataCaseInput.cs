/*
 * Carries one raw product request as read-only data: the selection strings as entered, V2, the
 * expert-mode flag and PyIsValid, each set once by the constructor and exposed through a getter.
 */
namespace Rotor.ProductData
{
    public class ProductDataCaseInput
    {

        private readonly double _v2;
        private readonly string _tY;
        private readonly string _iD;
        private readonly string _fO;
        private readonly string _mO;
        private readonly string _pO;
        private readonly string _rS;
        private readonly string _casingWidth;
        private readonly string _casingHeight;
        private readonly bool _expertMode;
        private readonly string _pU;
        private readonly string _sealingType;
        private readonly bool _pyIsValid;

        /// <summary>
        /// Performs no validation. Strings such as "0" or "*" pass through unchanged, and the
        /// IniDataStatic readers give them meaning; for example, "0" as form or drive selects entry
        /// 0.
        /// </summary>
        public ProductDataCaseInput(
            double v2,
            string tY, string iD, string fO, string mO, string pO,
            string rS, string casingWidth, string casingHeight, bool expertMode, string pU, string sealingType, bool pyIsValid)
        {
            this._v2 = v2;
            this._tY = tY;
            this._iD = iD;
            this._fO = fO;
            this._mO = mO;
            this._pO = pO;
            this._rS = rS;
            this._casingWidth = casingWidth;
            this._casingHeight = casingHeight;
            this._expertMode = expertMode;
            this._pU = pU;
            this._sealingType = sealingType;
            this._pyIsValid = pyIsValid;
        }

        public string ID { get => _iD; }
        public string FO { get => _fO; }
        public string MO { get => _mO;  }
        public string PO { get => _pO; }
        public string RS { get => _rS; }
        public string CasingWidth { get => _casingWidth;  }
        public string CasingHeight { get => _casingHeight;  }
        /// <summary>
        /// Unlike IniInput, which stores ExpertMode as a "0"/"1" string, this is a bool, so any
        /// text conversion happens before construction.
        /// </summary>
        public bool ExpertMode { get => _expertMode; }
        public string PU { get => _pU; }
        public string SealingType { get => _sealingType; }
        public string TY { get => _tY;  }
        public bool PyIsValid { get => _pyIsValid;  }

        public double V2 { get => _v2; }

    }
}
