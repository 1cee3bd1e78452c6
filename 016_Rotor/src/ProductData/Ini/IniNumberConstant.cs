namespace Rotor.ProductData.Ini
{
    /// <summary>
    /// One named number of the [NUMBER_CONSTANTS] section, written Name='Value'.
    /// </summary>
    public class IniNumberConstant : IniConfig
    {
        public const string IniTableName = "[NUMBER_CONSTANTS]";

        /// <summary>
        /// The names the calculations read; each must appear exactly once in the section.
        /// </summary>
        public enum NumberConstantNames
        {
            /// <summary>
            /// Each member name must match a name in the section exactly, because the enum is the
            /// list the calculations look up.
            /// </summary>
            F_WGV_KF_1_5mm,
            F_WGV_MF_1_5mm,
            F_WGV_GF_1_5mm,
            F_WGV_KF_2_5mm,
            F_WGV_MF_2_5mm,
            F_WGV_GF_2_5mm,
            ScrewExtraWeightFactor,
            WeightSurchargeSegmentedCasing,
            WeightSurchargeSidePanels,
            CasingWeightFactorAluminium,
            CasingPricePerSquareMeter,
            PriceSurchargeSegmentedCasing,
            PriceSurchargeSidePanels,
            CasingPriceFactorAluminium,
            FAV_smaller_0_95_EfficiencyReduction,
            FAV_smaller_1_00_EfficiencyReduction,
            FAV_smaller_1_01_EfficiencyReduction,
            FAV_smaller_1_02_EfficiencyReduction,
            FAV_smaller_1_03_EfficiencyReduction,
            FAV_smaller_1_04_EfficiencyReduction,
            FAV_smaller_1_05_EfficiencyReduction,
            FAV_smaller_1_06_EfficiencyReduction,
            FAV_smaller_1_07_EfficiencyReduction,
            FAV_smaller_1_08_EfficiencyReduction,
            FAV_smaller_1_09_EfficiencyReduction,
            FAV_smaller_1_10_EfficiencyReduction,
            FAV_smaller_1_11_EfficiencyReduction,
            FAV_smaller_1_12_EfficiencyReduction,
            FAV_smaller_1_13_EfficiencyReduction,
            FAV_smaller_1_14_EfficiencyReduction,
            FAV_smaller_1_15_EfficiencyReduction
        }

        /// <summary>
        /// The section is read from [NUMBER_CONSTANTS] up to the [TYPE] header.
        /// </summary>
        public new static ITableRowInformation TableRowInformation = new DefaultTableRowInformation()
        {
            TableName = IniTableName,
            TableNameAfter = IniType.IniTableName,
            RowRegex = IniConfig.TableRowInformation.RowRegex,
            HasFixedLength = false
        };

        /// <summary>
        /// The field above hides IniConfig.TableRowInformation instead of overriding it. This
        /// override is what makes the cache bound the section by [NUMBER_CONSTANTS] and [TYPE].
        /// </summary>
        public override ITableRowInformation GetTableRowInformation => TableRowInformation;

        public override void ExtractFromString(string s)
        {
            // The row format is IniConfig's; only the section name passed along differs.
            ExtractFromString(s, IniTableName);
        }
    }
}
