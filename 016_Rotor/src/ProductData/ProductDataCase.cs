/*
 * Holds one product selection as read-only data: seven Find* indices, text codes, casing width,
 * height and depth as strings, the form and sealing type, several double factors and the PyIsValid
 * flag. Each of the 25 fields is set once by the constructor and returned unchanged by a getter of
 * the same name, so an instance never changes after creation.
 */
namespace Rotor.ProductData
{
    public class ProductDataCase
    {
        private readonly int _findType;
        private readonly int _findDrive;
        private readonly int _findSI;
        private readonly int _findCD;
        private readonly int _findForm;
        private readonly int _findPo;
        private readonly int _findPu;
        private readonly string _tY;
        private readonly string _mO;
        private readonly string _rS;
        private readonly double _rD;
        private readonly double _rE;
        private readonly string _pO;
        private readonly string _pU;
        private readonly string _casingWidth;
        private readonly string _casingHeight;
        private readonly string _casingDepth;
        private readonly string _form;
        private readonly string _sealingType;
        private readonly double _foPx;
        private readonly double _frPx;
        private readonly double _foGh;
        private readonly double _poPx;
        private readonly double _puPx;
        private readonly bool _pyIsValid;

        /// <summary>
        /// Copies its arguments without checks, so nulls, negative indices and empty strings are
        /// stored as given. Many neighbouring parameters share a type, so a swapped argument would
        /// still compile; keep the call order aligned with this list.
        /// </summary>
        public ProductDataCase(int findType, int findDrive, int findSI, int findCD, int findForm, int findPo, int findPu, 
            string tY, string mO, string rS, double rD, double rE, string pO, string pU,
            string casingWidth, string casingHeight, string casingDepth, string form, string sealingType, double foPx, 
            double frPx, double foGh, double poPx, double puPx, bool pyIsValid)
        {
            this._findType = findType;
            this._findDrive = findDrive;
            this._findSI = findSI;
            this._findCD = findCD;
            this._findForm = findForm;
            this._findPo = findPo;
            this._findPu = findPu;
            this._tY = tY;
            this._mO = mO;
            this._rS = rS;
            this._rD = rD;
            this._rE = rE;
            this._pO = pO;
            this._pU = pU;
            this._casingWidth = casingWidth;
            this._casingHeight = casingHeight;
            this._casingDepth = casingDepth;
            this._form = form;
            this._sealingType = sealingType;
            this._foPx = foPx;
            this._frPx = frPx;
            this._foGh = foGh;
            this._poPx = poPx;
            this._puPx = puPx;
            this._pyIsValid = pyIsValid;
        }

        /// <summary>
        /// When the value comes from IniDataStatic.ReadIniCasingDimensions, -1 means no
        /// casing-dimension entry applied, and GetFormatedPX prints "-" instead of a price for it.
        /// </summary>
        public int FindCD { get => _findCD; }
        public int FindForm { get => _findForm; }
        public int FindPo { get => _findPo; }
        public int FindPu { get => _findPu; }
        public string RS { get => _rS; }
        public double RD { get => _rD; }
        public double RE { get => _rE; }
        public string PO { get => _pO; }
        public string PU { get => _pU; }
        public string CasingWidth { get => _casingWidth;  }  // casing width
        public string CasingHeight { get => _casingHeight;  } // casing height
        /// <summary>
        /// If these strings come from IniDataStatic.ReadIniSizes, width and height may still be "*"
        /// or numbers computed there. CasingDepth is null when that method found no casing entry.
        /// </summary>
        public string CasingDepth { get => _casingDepth; }
        public string Form { get => _form;  } // through flow conditions of the casing
        public double FoPx { get => _foPx; }  // eventual additional charge for special form
        public double FrPx { get => _frPx; }
        public double FoGh { get => _foGh; }
        public double PoPx { get => _poPx; }
        public double PuPx { get => _puPx; }
        public string TY { get => _tY;  }
        public int FindSI { get => _findSI; }
        public string MO { get => _mO;  }
        public int FindDrive { get => _findDrive; }
        public int FindType { get => _findType; }

        public string SealingType { get => _sealingType; }

        public bool PyIsValid { get => _pyIsValid; }
    }
}
