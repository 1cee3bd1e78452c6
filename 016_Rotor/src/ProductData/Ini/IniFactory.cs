using System;
using System.Text.RegularExpressions;

namespace Rotor.ProductData.Ini
{
    /// <summary>
    /// One factory of the [FACTORY] table; IniType.FactoryId refers to its Id.
    /// </summary>
    public class IniFactory : IniTableRow
    {
        public const string IniTableName = "[FACTORY]";

        public static ITableRowInformation TableRowInformation;

        public override ITableRowInformation GetTableRowInformation => TableRowInformation;

        /// <summary>
        /// The table ends at [ROTOR_PRICE_UNSEGMENTED], so that header must follow [FACTORY] in the
        /// file.
        /// </summary>
        static IniFactory()
        {
            // ID NAME
            TableRowInformation = new DefaultTableRowInformation()
            {
                TableName = IniTableName,
                TableNameAfter = IniRotorPriceUnsegmented.IniTableName,
                RowRegex = new Regex(@"(\d{2})\s+([a-zA-Z_]+)"),
                HasFixedLength = false,
                FirstDataRowIndex = 8
            };
        }

        public int Id { get; private set; }
        public string Name { get; private set; }

        public override void ExtractFromString(string s)
        {
            Match m = TableRowInformation.RowRegex.Match(s);
            if (!m.Success)
            {
                throw new ArgumentException("String '" + s + "' does not match the pattern for a " + IniTableName);
            }

            // The pattern allows exactly two digits, so int.Parse cannot fail or overflow here.
            // "07" becomes 7.
            Id = int.Parse(m.Groups[1].Value);
            Name = m.Groups[2].Value;
        }

        public override string ToString()
        {
            return $"ID: {Id}; NAME: {Name}";
        }
    }
}
