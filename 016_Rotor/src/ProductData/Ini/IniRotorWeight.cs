using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Rotor.ProductData.Ini
{
    /// <summary>
    /// One row of a rotor weight table: the rotor diameter and one weight per rotor type. The
    /// header row names the columns ("DIAM" and the types' detail names), so their order is
    /// taken from the header.
    /// </summary>
    public abstract class IniRotorWeight : IniTableRow
    {
        public const string DiameterColumnName = "DIAM";

        public static readonly Regex RowRegex = new Regex(@"(\d{4})\s+(\d{4}\.\d)\s+(\d{4}\.\d)\s+(\d{4}\.\d)");

        public const bool HasFixedLength = false;

        /// <summary>
        /// One group per column; the type names are five characters wide.
        /// </summary>
        public static readonly Regex HeaderRowRegex = new Regex(@"(DIAM)\s+([a-zA-Z0-9_]{5})\s+([a-zA-Z0-9_]{5})\s+([a-zA-Z0-9_]{5})");

        private readonly Dictionary<string, string> _weightsByRotorType = new Dictionary<string, string>();

        public string RotorDiameter { get; private set; }

        /// <summary>
        /// Reads a row, naming its values by the column names the header left in information.
        /// </summary>
        public void ExtractFromString(string s, FlexibleHeaderTableRowInformation information)
        {
            Match m = information.RowRegex.Match(s);
            if (!m.Success)
            {
                throw new ArgumentException("String '" + s + "' does not match the pattern for a " + information.TableName);
            }

            _weightsByRotorType.Clear();
            for (int i = 1; i < m.Groups.Count && i <= information.ColumnNames.Count; i++)
            {
                string column = information.ColumnNames[i - 1];
                string value = VBNetValueToString(m.Groups[i].Value);
                if (column == DiameterColumnName)
                {
                    RotorDiameter = value;
                }
                else
                {
                    _weightsByRotorType[column] = value;
                }
            }
        }

        /// <summary>
        /// The rotor weight in kg for the type's detail name; 0 for a type the table has no
        /// column for.
        /// </summary>
        public double GetForRotorType(string detailName)
        {
            return detailName != null && _weightsByRotorType.TryGetValue(detailName, out var weight)
                ? double.Parse(weight, CultureInfo.InvariantCulture)
                : 0;
        }

        public override string ToString()
        {
            return "RD: " + RotorDiameter + "; " + string.Join("; ", _weightsByRotorType);
        }
    }
}
