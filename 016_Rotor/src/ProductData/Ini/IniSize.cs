/*
 * Parses one [SIZE] row of eleven fixed-width numeric fields into string properties. A static
 * constructor builds the shared layout: the row regex, a fixed row length and a fixed start offset
 * for the first data row. ExtractFromString matches one row against that regex, keeps the first
 * field verbatim and normalises the rest through VBNetValueToString.
 */
using System;
using System.Text.RegularExpressions;

namespace Rotor.ProductData.Ini
{
  public class IniSize : IniTableRow
  {
    #region Static Members

    public static ITableRowInformation TableRowInformation;

    #endregion

    #region Public Constants

    public const string IniTableName = "[SIZE]";

    #endregion

    public override ITableRowInformation GetTableRowInformation
    {
      get
      {
        return TableRowInformation;
      }
    }

    #region Public Properties

    public string Name { get; private set; }

    public string RotorDiameter { get; private set; }

    public string CasingHeight { get; private set; }

    public string CasingWidth { get; private set; }

    public string CasingDepth { get; private set; }

    public string FreeAreaFactor { get; private set; }

    public string FilletWidth { get; private set; }

    public string BaseWeightRotor { get; private set; }

    public string BaseWeightChassis { get; private set; }

    public string BasePriceRotor { get; private set; }

    public string BasePriceChassis { get; private set; }

    #endregion

    #region Contructors

    static IniSize()
    {
      // RowLength 62 follows from the regex: nine 4-digit fields (36 chars), plus two 8-char
      // fields like 01234.50 (16 chars), plus ten single whitespace separators, gives 62.
      TableRowInformation = new DefaultTableRowInformation()
      {
        TableName = IniTableName,
        TableNameAfter = "[CASING_DIMENSIONS]",
        RowRegex = new Regex(@"(\d{4})\s(\d{4})\s(\d{4})\s(\d{4})\s(\d{4})\s(\d{4})\s(\d{4})\s(\d{4})\s(\d{4})\s(\d{5}\.\d{2})\s(\d{5}\.\d{2})"),
        HasFixedLength = true,
        RowLength = 62,
        FirstDataRowIndex = 68
      };
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public IniSize()
    {
    }

    #endregion

    #region Public Methods

    /// <summary>
    ///   Extracts the data from the INI table row (SYNTAX: ini-file.htm#[X100]).
    ///   Throws exceptions if the data does not conform to the defined syntax.
    ///   Missing data will cause other methods that rely on this data to throw exceptions.
    /// </summary>
    /// <param name="s"></param>
    public override void ExtractFromString(string s)
    {
      // The regex is not anchored, so Match succeeds on the first matching stretch anywhere in s
      // and ignores text around it; on failure the throw happens before any property changes.
      Match m = TableRowInformation.RowRegex.Match(s);
      if (!m.Success)
      {
        throw new ArgumentException("String '" + s + "' does not match the pattern for a [SIZE]");
      }
      // Name is kept as matched, so leading zeros survive: "0450" stays "0450".
      Name = m.Groups[1].Value;
      // VBNetValueToString parses with the invariant culture and prints the value back, which
      // drops leading zeros and trailing fractional zeros: "0450" becomes "450" and "01234.50"
      // becomes "1234.5".
      RotorDiameter = VBNetValueToString(m.Groups[2].Value);
      CasingHeight = VBNetValueToString(m.Groups[3].Value);
      CasingWidth = VBNetValueToString(m.Groups[4].Value);
      CasingDepth = VBNetValueToString(m.Groups[5].Value);
      FreeAreaFactor = VBNetValueToString(m.Groups[6].Value);
      FilletWidth = VBNetValueToString(m.Groups[7].Value);
      BaseWeightRotor = VBNetValueToString(m.Groups[8].Value);
      BaseWeightChassis = VBNetValueToString(m.Groups[9].Value);
      BasePriceRotor = VBNetValueToString(m.Groups[10].Value);
      BasePriceChassis = VBNetValueToString(m.Groups[11].Value);
    }

    public override string ToString()
    {
      // Labels follow the column order of the row, with the first seven numbered 0 to 6.
      return "C(0): " + Name +
      "; D(1): " + RotorDiameter +
      "; H(2): " + CasingHeight +
      "; B(3): " + CasingWidth +
      "; T(4): " + CasingDepth +
      "; %(5): " + FreeAreaFactor +
      "; S(6): " + FilletWidth +
      "; GROT: " + BaseWeightRotor +
      "; GCHA: " + BaseWeightChassis +
      "; €ROT####: " + BasePriceRotor +
      "; €CHA####: " + BasePriceChassis;
    }
    #endregion
  }
}
