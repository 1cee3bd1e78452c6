using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Rotor.ProductData.Ini
{
    /// <summary>
    /// One assembly position of the [INST] table with its casing price factor.
    /// </summary>
    public class IniInst : IniTableRow
    {
        public const string IniTableName = "[INST]";

        public static ITableRowInformation TableRowInformation;

        public override ITableRowInformation GetTableRowInformation => TableRowInformation;

        /// <summary>
        /// The table ends at [PURGE], so [PURGE] must follow [INST] in the file. A row name is
        /// exactly three upper-case letters.
        /// </summary>
        static IniInst()
        {
            // NAME PXCAS
            TableRowInformation = new DefaultTableRowInformation()
            {
                TableName = IniTableName,
                TableNameAfter = IniPurge.IniTableName,
                RowRegex = new Regex(@"([A-Z]{3})\s+(\d\.\d{2})"),
                HasFixedLength = false,
                FirstDataRowIndex = 11
            };
        }

        public string Name { get; private set; }
        public double PriceFactorCasing { get; private set; }

        public override void ExtractFromString(string s)
        {
            Match m = TableRowInformation.RowRegex.Match(s);
            if (!m.Success)
            {
                throw new ArgumentException("String '" + s + "' does not match the pattern for a " + IniTableName);
            }

            Name = m.Groups[1].Value;
            // Invariant culture makes "1.25" read as 1.25 on any machine. The pattern limits the
            // factor to 0.00 through 9.99.
            PriceFactorCasing = double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            // This uses invariant culture as well, so the text shows a point as the separator, as
            // the file does.
            return string.Format(CultureInfo.InvariantCulture, "NAME: {0}; PXCAS: {1}", Name, PriceFactorCasing);
        }
    }
}
