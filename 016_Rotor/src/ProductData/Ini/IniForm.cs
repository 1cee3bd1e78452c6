using System;
using System.Text.RegularExpressions;

namespace Rotor.ProductData.Ini
{
    /// <summary>
    /// One casing form of the [FORM] table, which follows [TYPE]: its largest rotor diameter and
    /// the price and weight factors of the casing and rotor. A form name starting with "S" is a
    /// segmented rotor, a "Z" in second place adds side panels, an "A" in third place means an
    /// aluminium casing.
    /// </summary>
    public class IniForm : IniTableRow
    {
        public const string IniTableName = "[FORM]";

        public static ITableRowInformation TableRowInformation;

        public override ITableRowInformation GetTableRowInformation => TableRowInformation;

        static IniForm()
        {
            // NAME MAXD PXCAS PXROT GHCAS
            TableRowInformation = new DefaultTableRowInformation()
            {
                TableName = IniTableName,
                TableNameAfter = IniDrive.IniTableName,
                RowRegex = new Regex(@"([A-Z]{3})\s+(\d{4})\s+(\d\.\d{2})\s+(\d\.\d{2})\s+(\d\.\d{2})"),
                HasFixedLength = false,
                FirstDataRowIndex = 28
            };
        }

        public string Name { get; private set; }
        public string MaxDiameter { get; private set; }
        public string CorrectionFactorPriceCasing { get; private set; }
        public string CorrectionFactorPriceRotor { get; private set; }
        public string CorrectionFactorWeightCasing { get; private set; }

        public override void ExtractFromString(string s)
        {
            Match m = TableRowInformation.RowRegex.Match(s);
            if (!m.Success)
            {
                throw new ArgumentException("String '" + s + "' does not match the pattern for a " + IniTableName);
            }

            Name = m.Groups[1].Value;
            MaxDiameter = VBNetValueToString(m.Groups[2].Value);
            CorrectionFactorPriceCasing = VBNetValueToString(m.Groups[3].Value);
            CorrectionFactorPriceRotor = VBNetValueToString(m.Groups[4].Value);
            CorrectionFactorWeightCasing = VBNetValueToString(m.Groups[5].Value);
        }

        public override string ToString()
        {
            return $"NAME: {Name}; MAXD: {MaxDiameter}; PXCAS: {CorrectionFactorPriceCasing}; PXROT: {CorrectionFactorPriceRotor}; GHCAS: {CorrectionFactorWeightCasing}";
        }
    }
}
