using System;
using System.Text.RegularExpressions;

namespace Rotor.ProductData.Ini
{
    /// <summary>
    /// One row of a rotor price table: the base price of a rotor of this diameter, before the
    /// type's price factor. The segmented and unsegmented tables share the row format.
    /// </summary>
    public abstract class IniRotorPrice : IniTableRow
    {
        /// <summary>
        /// Both price tables share this one pattern: a four-digit diameter and a price with five
        /// digits before the point and two after.
        /// </summary>
        public static readonly Regex RowRegex = new Regex(@"(\d{4})\s+(\d{5}\.\d{2})");

        public string RotorDiameter { get; private set; }
        public string Price { get; private set; }

        public override void ExtractFromString(string s)
        {
            Match m = RowRegex.Match(s);
            if (!m.Success)
            {
                // The virtual property names the real table, segmented or unsegmented, in the
                // message.
                throw new ArgumentException("String '" + s + "' does not match the pattern for " + GetTableRowInformation.TableName);
            }

            // "1200" stays "1200", "0800" becomes "800", so rows compare with a diameter's ToString.
            RotorDiameter = VBNetValueToString(m.Groups[1].Value);
            // The price is kept as a string, so its digits reach the caller without a double round
            // trip.
            Price = VBNetValueToString(m.Groups[2].Value);
        }

        public override string ToString()
        {
            return $"RD: {RotorDiameter}; PX: {Price}";
        }
    }

    public class IniRotorPriceUnsegmented : IniRotorPrice
    {
        public const string IniTableName = "[ROTOR_PRICE_UNSEGMENTED]";

        /// <summary>
        /// This section ends where the segmented table starts, so the file must list unsegmented,
        /// then segmented, then [ROTOR_WEIGHT_UNSEGMENTED].
        /// </summary>
        public static ITableRowInformation TableRowInformation = new DefaultTableRowInformation()
        {
            TableName = IniTableName,
            TableNameAfter = IniRotorPriceSegmented.IniTableName,
            RowRegex = IniRotorPrice.RowRegex,
            HasFixedLength = false,
            FirstDataRowIndex = 11
        };

        public override ITableRowInformation GetTableRowInformation => TableRowInformation;
    }

    public class IniRotorPriceSegmented : IniRotorPrice
    {
        public const string IniTableName = "[ROTOR_PRICE_SEGMENTED]";

        public static ITableRowInformation TableRowInformation = new DefaultTableRowInformation()
        {
            TableName = IniTableName,
            TableNameAfter = IniRotorWeightUnsegmented.IniTableName,
            RowRegex = IniRotorPrice.RowRegex,
            HasFixedLength = false,
            FirstDataRowIndex = 11
        };

        public override ITableRowInformation GetTableRowInformation => TableRowInformation;
    }
}
