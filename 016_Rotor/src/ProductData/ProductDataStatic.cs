/*
 * Bundles every table read from one product ini file into a single read-only holder built by
 * ProductDataProvider.GetProductDataStatic. It is then handed to the per-case lookups, where
 * GetProductDataCase reads types, sizes, casing dimensions, forms, drives, installations, purges
 * and the [BASE] config from it. The constructor only stores the references it is given, and each
 * property returns its field unchanged. No validation, copying or defaulting happens here.
 */
using System.Collections.Generic;
using Rotor.ProductData.Ini;

namespace Rotor.ProductData
{
    public class ProductDataStatic
    {
        /// <summary>
        /// Fields are readonly and set only in the constructor; the lists are held by reference,
        /// not copied.
        /// </summary>
        private readonly IReadOnlyList<IniNumberConstant> _numberConstants;
        private readonly IReadOnlyList<IniType> _types;
        private readonly IReadOnlyList<IniFactory> _factories;
        private readonly IReadOnlyList<IniInst> _insts;
        private readonly IReadOnlyList<IniDrive> _drives;
        private readonly IReadOnlyList<IniForm> _forms;
        private readonly IReadOnlyList<IniSize> _sizes;
        private readonly IReadOnlyList<IniCasingDimensions> _casingDimensions;
        private readonly IReadOnlyList<IniPurge> _purges;
        /// <summary>
        /// Segmented and unsegmented rotors keep separate price and weight lists; callers choose
        /// the list, nothing here chooses between them.
        /// </summary>
        private readonly IReadOnlyList<IniRotorPrice> _rotorPricesUnsegmented;
        private readonly IReadOnlyList<IniRotorPrice> _rotorPricesSegmented;
        private readonly IReadOnlyList<IniRotorWeight> _rotorWeightsUnsegmented;
        private readonly IReadOnlyList<IniRotorWeight> _rotorWeightsSegmented;
        /// <summary>
        /// The config lists hold Name='Value' rows; GetProductDataCase looks up Bvel and Bdpv in
        /// the base list with Single, so each of those names must appear there exactly once.
        /// </summary>
        private readonly IReadOnlyList<IniConfig> _configBase;
        private readonly IReadOnlyList<IniConfig> _configClient;
        private readonly IReadOnlyList<IniConfig> _configMain;

        /// <summary>
        /// Parameter order must match the argument order in GetProductDataStatic. Two price lists,
        /// two weight lists and three config lists share their types, so swapping them would
        /// compile without any error.
        /// </summary>
        public ProductDataStatic(IReadOnlyList<IniNumberConstant> numberConstants,
            IReadOnlyList<IniType> types,
            IReadOnlyList<IniFactory> factories,
            IReadOnlyList<IniInst> insts,
            IReadOnlyList<IniDrive> drives,
            IReadOnlyList<IniForm> forms,
            IReadOnlyList<IniSize> sizes,
            IReadOnlyList<IniCasingDimensions> casingDimensions,
            IReadOnlyList<IniPurge> purges,
            IReadOnlyList<IniRotorPrice> rotorPricesUnsegmented,
            IReadOnlyList<IniRotorPrice> rotorPricesSegmented,
            IReadOnlyList<IniRotorWeight> rotorWeightsUnsegmented,
            IReadOnlyList<IniRotorWeight> rotorWeightsSegmented,
            IReadOnlyList<IniConfig> configBase,
            IReadOnlyList<IniConfig> configClient,
            IReadOnlyList<IniConfig> configMain)
        {
            // A null argument is stored as given and only fails later, when a caller reads from
            // that list.
            _numberConstants = numberConstants;
            _types = types;
            _factories = factories;
            _insts = insts;
            _drives = drives;
            _forms = forms;
            _sizes = sizes;
            _casingDimensions = casingDimensions;
            _purges = purges;
            _rotorPricesUnsegmented = rotorPricesUnsegmented;
            _rotorPricesSegmented = rotorPricesSegmented;
            _rotorWeightsUnsegmented = rotorWeightsUnsegmented;
            _rotorWeightsSegmented = rotorWeightsSegmented;
            _configBase = configBase;
            _configClient = configClient;
            _configMain = configMain;
        }

        /// <summary>
        /// Every getter returns the stored reference unchanged, so callers see exactly the lists
        /// passed to the constructor.
        /// </summary>
        public IReadOnlyList<IniNumberConstant> NumberConstants{ get => _numberConstants;}
        public IReadOnlyList<IniType> Types{ get => _types;}
        public IReadOnlyList<IniFactory> Factories { get => _factories;}
        public IReadOnlyList<IniInst> Insts{ get => _insts;}
        public IReadOnlyList<IniDrive> Drives{ get => _drives;}
        public IReadOnlyList<IniForm> Forms { get => _forms;}
        public IReadOnlyList<IniSize> Sizes{ get => _sizes;}
        public IReadOnlyList<IniCasingDimensions> CasingDimensions { get => _casingDimensions;}
        public IReadOnlyList<IniPurge> Purges{ get => _purges;}
        public IReadOnlyList<IniRotorPrice> RotorPricesUnsegmented{ get => _rotorPricesUnsegmented;}
        public IReadOnlyList<IniRotorPrice> RotorPricesSegmented{ get => _rotorPricesSegmented;}
        public IReadOnlyList<IniRotorWeight> RotorWeightsUnsegmented{ get => _rotorWeightsUnsegmented;}
        public IReadOnlyList<IniRotorWeight> RotorWeightsSegmented{ get => _rotorWeightsSegmented;}
        public IReadOnlyList<IniConfig> ConfigBase { get => _configBase; }
        public IReadOnlyList<IniConfig> ConfigClient { get => _configClient; }
        public IReadOnlyList<IniConfig> ConfigMain { get => _configMain; }
    }
}
