using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Rotor.ProductData.Ini
{
    /// <summary>
    /// One purge sector of the [PURGE] table, written "PU=angle factor". An empty angle ("PU= ")
    /// is the entry without a purge sector.
    /// </summary>
    public class IniPurge : IniTableRow
    {
        public const string IniTableName = "[PURGE]";

        public static ITableRowInformation TableRowInformation;

        public override ITableRowInformation GetTableRowInformation => TableRowInformation;

        static IniPurge()
        {
            TableRowInformation = new DefaultTableRowInformation()
            {
                TableName = IniTableName,
                TableNameAfter = IniSize.IniTableName,
                RowRegex = new Regex(@"PU=(\d*(\.\d+)?)\s+(\d\.\d{2})"),
                HasFixedLength = false,
                FirstDataRowIndex = 43
            };
        }

        /// <summary>
        /// Purge sector angle in degrees; null for the entry without a purge sector.
        /// </summary>
        public double? Angle { get; private set; }
        public string PriceFactor { get; private set; }

        public override void ExtractFromString(string s)
        {
            Match m = TableRowInformation.RowRegex.Match(s);
            if (!m.Success)
            {
                throw new ArgumentException("String '" + s + "' does not match the pattern for a " + IniTableName);
            }

            Angle = m.Groups[1].Value.Length == 0 ? (double?)null : double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
            PriceFactor = VBNetValueToString(m.Groups[3].Value);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "PU: {0}; PX: {1}", Angle, PriceFactor);
        }
    }
}
