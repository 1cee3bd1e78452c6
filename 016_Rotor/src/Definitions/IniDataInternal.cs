/*
 * Carries nineteen read-only settings, seventeen doubles and two booleans, that are set once
 * through the constructor and returned unchanged by same-named properties. No value is derived,
 * defaulted or checked here, so zero or negative numbers are kept as given.
 */
namespace Rotor.Definitions
{
    public class IniDataInternal
    {
        /// <summary>
        /// Field order matches the constructor parameter order; the parameter position is the only
        /// thing that binds each argument to its field.
        /// </summary>
        private readonly double _cKOR;
        private readonly double _fKOR;
        private readonly double _pKOR;
        private readonly double _nKOR;
        private readonly double _tKOR;
        private readonly bool _cSEC;
        private readonly bool _dFAV;
        private readonly double _xeff;
        private readonly double _xmax;
        private readonly double _sT;
        private readonly double _mK;
        private readonly double _materialThickness;
        private readonly double _activePlating;
        private readonly double _materialDensity;
        private readonly double _bladeWidth;
        private readonly double _bladeHeight;
        private readonly double _rotorDepth;
        private readonly double _rD;
        private readonly double _rE;

        /// <summary>
        /// Seventeen parameters are doubles passed by position, so two swapped doubles compile
        /// without complaint and end up under the wrong property. Only cSEC and dFAV, the bools,
        /// would be caught by the compiler if misplaced.
        /// </summary>
        public IniDataInternal(
            double cKOR, double fKOR, double pKOR, 
            double nKOR, double tKOR, bool cSEC, bool dFAV, 
            double xeff, double xmax, double sT, double mK, 
            double materialThickness, double activePlating, double materialDensity, 
            double bladeWidth, double bladeHeight, double rotorDepth, double rD, double rE)
        {
            _cKOR = cKOR;
            _fKOR = fKOR;
            _pKOR = pKOR;
            _nKOR = nKOR;
            _tKOR = tKOR;
            // CSEC and DFAV are the only flags in the set; every other member is numeric.
            _cSEC = cSEC;
            _dFAV = dFAV;
            _xeff = xeff;
            _xmax = xmax;
            _sT = sT;
            _mK = mK;
            _materialThickness = materialThickness;
            _activePlating = activePlating;
            _materialDensity = materialDensity;
            _bladeWidth = bladeWidth;
            _bladeHeight = bladeHeight;
            _rotorDepth = rotorDepth;
            _rD = rD;
            _rE = rE;
        }


        public double CKOR => _cKOR;
        public double FKOR => _fKOR;
        public double PKOR => _pKOR;
        public double NKOR => _nKOR;
        public double TKOR => _tKOR;
        public bool CSEC => _cSEC;
        public bool DFAV => _dFAV;
        public double Xeff => _xeff;
        public double Xmax => _xmax;
        public double ST => _sT;
        public double MK => _mK;
        public double MaterialThickness => _materialThickness;
        public double ActivePlating => _activePlating;
        public double MaterialDensity => _materialDensity;
        public double BladeWidth => _bladeWidth;
        public double BladeHeight => _bladeHeight;
        public double RotorDepth => _rotorDepth;

        /// <summary>
        /// RD and RE come from the last two constructor arguments, after rotorDepth.
        /// </summary>
        public double RD => _rD;
        public double RE => _rE;
    }
}
