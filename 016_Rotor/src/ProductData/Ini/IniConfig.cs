/*
 * Base for sections made of Name='Value' rows. ExtractFromString matches a row with the shared
 * regex or a caller's override. It stores group 1 as Name and group 2 as Value, so "Bvel='2.5'"
 * gives Name "Bvel" and Value "2.5".
 */
using System;
using System.Text.RegularExpressions;

namespace Rotor.ProductData.Ini
{
    public abstract class IniConfig : IniTableRow
    {
        /// <summary>
        /// No TableName is set here; each derived section supplies its own and reuses this
        /// RowRegex.
        /// </summary>
        public new static ITableRowInformation TableRowInformation = new DefaultTableRowInformation()
        {
            RowRegex = new Regex(@"([a-zA-Z0-9_]+)='([a-zA-Z0-9\\\./\-\+\*ßäöüÄÖÜ_€@ \(\):]+)'"),
            HasFixedLength = false
        };

        public string Name { get; private set; }
        public string Value { get; private set; }
        
        public void ExtractFromString(string s, string tableName, Regex overrideRegex = null)
        {
            Match m = (overrideRegex ?? TableRowInformation.RowRegex).Match(s);
            // The match is unanchored and takes the first hit, and an empty quoted value cannot
            // match.
            if (!m.Success)
                throw new ArgumentException($"String '{s}' does not match the pattern for a {tableName}");
            else
            {
                Name = m.Groups[1].Value;
                Value = m.Groups[2].Value;
            }
        }

        public override string ToString()
        {
            return $"{Name}='{Value}'";
        }
    }
}
