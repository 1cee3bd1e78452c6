/*
 * Immutable record of the user's rotor choices: construction, drive, assembly position, casing
 * size, casing width and height, and sealing type as strings, plus an expert-mode flag and a
 * purge-sector angle. The constructor assigns every argument to its field, and each property
 * returns it, with no parsing or validation.
 */
namespace Rotor.Definitions
{
    public class RotorUserInput
    {
        private readonly string _constructionType;
        private readonly string _driveType;
        private readonly string _assemblyPosition;
        private readonly string _rotorCasingSize;
        /// <summary>
        /// Casing width and height are held as strings and are not converted to numbers here.
        /// </summary>
        private readonly string _casingWidth;
        private readonly string _casingHeight;
        private readonly bool _expertMode;
        private readonly double _purgeSectorAngle;
        private readonly string _sealingType;
        /// <summary>
        /// Nine positional arguments, the first six of them consecutive strings, so a swapped pair
        /// such as casingWidth and casingHeight compiles silently.
        /// </summary>
        public RotorUserInput(
            string constructionType,
            string driveType, 
            string assemblyPosition,
            string rotorCasingSize, 
            string casingWidth, 
            string casingHeight,
            bool expertMode, 
            double purgeSectorAngle, 
            string sealingType)
        {
            this._constructionType = constructionType;
            this._driveType = driveType;
            this._assemblyPosition = assemblyPosition;
            this._rotorCasingSize = rotorCasingSize;
            this._casingWidth = casingWidth;
            this._casingHeight = casingHeight;

            this._expertMode = expertMode;
            this._purgeSectorAngle = purgeSectorAngle;
            this._sealingType = sealingType;
            
        }
        public string ConstructionType => _constructionType;
        public string DriveType => _driveType;
        public string AssemblyPosition => _assemblyPosition;
        public string RotorCasingSize => _rotorCasingSize;
        public string CasingWidth => _casingWidth;
        public string CasingHeight => _casingHeight;
        public bool ExpertMode => _expertMode;
        public double PurgeSectorAngle => _purgeSectorAngle;
        public string SealingType => _sealingType;
    }
}
