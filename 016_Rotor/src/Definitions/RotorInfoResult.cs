/*
 * Immutable summary of one rotor selection: expert-mode warnings, strings for type name,
 * construction, drive, assembly position and sealing, nested price, dimension-and-weight and
 * energy results, and an ini-file expiry string. The constructor assigns all ten arguments to
 * fields, and each property returns one field unchanged. RotorPriceResult and
 * RotorDimensionAndWeightResult each carry their own HasError flag, so errors are read per nested
 * part, not from this object.
 */
using System;
using System.Collections.Generic;

namespace Rotor.Definitions
{
    public class RotorInfoResult
    {
        /// <summary>
        /// Five strings in a row follow the warnings, then the price, dimension-and-weight and
        /// energy results in that order, then another string. A swapped string compiles silently,
        /// and none are checked for null.
        /// </summary>
        public RotorInfoResult(
            IReadOnlyList<RotorInfoWarning> warnings,
            string rotorTypeName,
            string constructionType,
            string driveType,
            string assemblyPosition,
            string sealingType,
            RotorPriceResult price,
            RotorDimensionAndWeightResult dimensionAndWeight, 
            RotorEnergyPerformanceResult energy,
            string iniFileExpiryDate
            )
        {
            this._warnings = warnings;
            this._rotorTypeName      = rotorTypeName;
            this._constructionType   = constructionType;
            this._driveType          = driveType;
            this._assemblyPosition   = assemblyPosition;
            this._sealingType        = sealingType;
            this._price              = price;
            this._dimensionAndWeight = dimensionAndWeight;
            this._energy             = energy;
            this._iniFileExpiryDate  = iniFileExpiryDate;
        }

        private readonly string _rotorTypeName;

        /// <summary>
        /// RotorTypeName
        /// </summary>
        public string RotorTypeName => _rotorTypeName;

        private readonly string _constructionType;
        
        /// <summary>
        /// Design
        /// </summary>
        public string ConstructionType => _constructionType;

        private readonly string _driveType;

        /// <summary>
        /// Drive Type
        /// </summary>
        public string DriveType => _driveType;

        private readonly string _assemblyPosition;

        /// <summary>
        /// Assemblyposition
        /// </summary>
        public string AssemblyPosition => _assemblyPosition;

        private readonly string _sealingType;

        /// <summary>
        /// Sealingtype
        /// </summary>
        public string SealingType => _sealingType;

        private readonly RotorPriceResult _price;

        public RotorPriceResult Price => _price;

        private readonly RotorDimensionAndWeightResult _dimensionAndWeight;
        public RotorDimensionAndWeightResult DimensionAndWeight => _dimensionAndWeight;
        private readonly RotorEnergyPerformanceResult _energy;

        public RotorEnergyPerformanceResult Energy => _energy;

        /// <summary>
        /// Kept as a string; it is not parsed into a date here.
        /// </summary>
        private readonly string _iniFileExpiryDate;

        public string IniFileExpiryDate => _iniFileExpiryDate;

        private readonly IReadOnlyList<RotorInfoWarning> _warnings;

        /// <summary>
        /// Expert mode warnings
        /// </summary>
        public IReadOnlyList<RotorInfoWarning> Warnings => _warnings;

    }
}
