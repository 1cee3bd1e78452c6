/*
 * Parses one row of the [CASING_DIMENSIONS] table, which ends at [FACTORY]. Each row gives a
 * sealing type, a rotor diameter range, a casing range, a casing depth and the forms the row
 * applies to. The static constructor builds the shared row description once. ExtractFromString
 * matches a row against that regex and fills the properties. ToString gives a one-line summary of
 * the parsed values.
 */
using System;
using System.Text.RegularExpressions;
using Rotor.Definitions;

namespace Rotor.ProductData.Ini
{
    public class IniCasingDimensions : IniTableRow
    {
        public const string IniTableName = "[CASING_DIMENSIONS]";
        public static ITableRowInformation  TableRowInformation;

        public override ITableRowInformation GetTableRowInformation => TableRowInformation;

        static IniCasingDimensions()
        {
            TableRowInformation = new DefaultTableRowInformation()
            {
                TableName = IniTableName,
                TableNameAfter = "[FACTORY]",
                RowRegex = new Regex(@"([a-zA-Z0-9_ ]{11})\s{4}(\d{4})\s{4}(\d{4})\s{3}(\d{4})\s{3}(\d{4})\s{2}(\d{4})\s+(\*|([a-zA-Z\*]+(,[a-zA-Z\*]+)*))\s"),
                HasFixedLength = false,
                FirstDataRowIndex = 49
            };
        }

        public string SealingType { get; private set; }
        public int MinRotorDiameter { get; private set; }
        public int MaxRotorDiameter { get; private set; }
        public int MinCasing { get; private set; }

        /// <summary>
        /// Example: MinCasing 100 with MinRotorDiameter 500 gives 600; the Max variant adds the
        /// maximums the same way.
        /// </summary>
        public int MinCasingIncludingRotorDiameter => MinCasing + MinRotorDiameter;

        public int MaxCasing { get; private set; }
        public int MaxCasingIncludingRotorDiameter => MaxCasing + MaxRotorDiameter;
        public int CasingDepth { get; private set; }
        public string[] ValidForms { get; private set; }

        public override void ExtractFromString(string s)
        {
            Match m = TableRowInformation.RowRegex.Match(s);
            if (!m.Success)
                throw new ArgumentException($"String '{s};' does not match the pattern for a {IniTableName}");
            else
            {
                // The fixed-width type field may carry padding spaces, so it is trimmed: 'D1'
                // padded to 11 characters becomes 'D1'.
                SealingType = m.Groups[1].Value.Trim();
                // Each numeric group is exactly four digits, so Int32.Parse cannot fail or
                // overflow here; '0500' parses to 500.
                MinRotorDiameter = Int32.Parse(m.Groups[2].Value);
                MaxRotorDiameter = Int32.Parse(m.Groups[3].Value);
                MinCasing = Int32.Parse(m.Groups[4].Value);
                MaxCasing = Int32.Parse(m.Groups[5].Value);
                CasingDepth = Int32.Parse(m.Groups[6].Value);
                // Group 7 is the whole forms alternative, so '*' yields ["*"] and 'A,B' yields
                // ["A","B"].
                ValidForms = m.Groups[7].Value.Trim().Split(',');
            }
        }

        public override string ToString()
        {
            return string.Concat("SealingType: ", SealingType, "; ", string.Format("MinRotD: {0}; ", MinRotorDiameter), string.Format("MaxRotD: {0}; ", MaxRotorDiameter), string.Format("MinCas: {0}; ", MinCasing), string.Format("MaxCas: {0}; ", MaxCasing), "Valid Forms: ", string.Join(", ", this.ValidForms), "; ");
        }
    }
}
