using System;
using System.Globalization;

namespace Rotor.ProductData.Ini
{
  /// <summary>
  /// Base class for one parsed row of a table in the settings file.
  /// </summary>
  public abstract class IniTableRow
  {
    public abstract ITableRowInformation GetTableRowInformation { get; }

    #region Public Fields

    /// <summary>
    /// Matches "1234", "1.23" or "12.3", always four characters. It contains three nested groups,
    /// which shift the group numbers of any later groups in a pattern that embeds it.
    /// </summary>
    public static string Pattern4DigitDecimal = @"((\d{4})|(\d{1}\.\d{2})|(\d{2}\.\d{1}))";

    #endregion

    /// <summary>
    /// Extracts the contents of this table row from a string.
    /// This method should only parse a single row for a given table.
    /// </summary>
    /// <param name="s">String that should match the expected format for a given table to extract its contents.</param>
    public abstract void ExtractFromString(string s);

    /// <summary>
    /// Converts a value from Visual Basic formatting to a regular dotted(.) decimal string.
    /// </summary>
    /// <param name="value">Value with the decimal seperated by (.).</param>
    /// <returns>String of the value with  the decimal seperated by (.).</returns>
    public static string VBNetValueToString(string value)
    {
      // Parsing with the invariant culture and printing it again drops leading and trailing zeros.
      // For example, "0012" gives "12" and "1.50" gives "1.5". Text that is not a number throws
      // FormatException.
      return double.Parse(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
    }
  }
}
