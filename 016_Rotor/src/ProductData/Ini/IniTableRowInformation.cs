using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Rotor.ProductData.Ini
{
  /// <summary>
  /// Contains information about how the contents of a table row should be formatted.
  /// FirstDataRowIndex is the starting string index of the very first data row after the headers.
  /// </summary>
  public class DefaultTableRowInformation : ITableRowInformation
  {
    public string TableName { get; set; }
    public string TableNameAfter { get; set; }
    public Regex RowRegex { get; set; }
    public bool HasFixedLength { get; set; }
    public int RowLength { get; set; }

    /// <summary>
    /// A fixed character position for tables with no header row.
    /// </summary>
    public int FirstDataRowIndex;

    /// <summary>
    /// Gets the index of the first row of data in the table. Since there is no header row, this will match the character position for the first row.
    /// </summary>
    /// <param name="iniData"></param>
    /// <returns></returns>
    public int GetFirstDataRowIndex(string iniData = null)
    {
      return FirstDataRowIndex;
    }
  }

  /// <summary>
  /// Contains information about how the contents of a table row should be formatted.
  /// Varient of the `DefaultTableRowInformation` class made to handle headers with expected column orders.
  /// </summary>
  public class FlexibleHeaderTableRowInformation : ITableRowInformation
  {
    public FlexibleHeaderTableRowInformation()
    {
      ColumnNames = new List<string>();
    }

    public string TableName { get; set; }
    public string TableNameAfter { get; set; }
    public Regex RowRegex { get; set; }
    public bool HasFixedLength { get; set; }
    public int RowLength { get; set; }
    public Regex HeaderRowRegex { get; set; }
    public List<string> ColumnNames { get; private set; }

    /// <summary>
    /// The list is cleared before the checks, so after any exception ColumnNames is empty, not
    /// stale.
    /// </summary>
    public int GetFirstDataRowIndex(string iniData = null)
    {
      ColumnNames.Clear();
      if (iniData == null)
      {
        throw new ArgumentException("iniData must not be null for FlexibleHeaderTableRowInformation!");
      }

      if (HeaderRowRegex == null)
      {
        throw new ArgumentException("The HeaderRowRegex must not be null for FlexibleHeaderTableRowInformation!");
      }

      // Only the first header match in iniData is used.
      Match m = HeaderRowRegex.Match(iniData);
      if (!m.Success)
      {
        throw new Exception("The header row of " + TableName + " does not match the specified format!");
      }

      // Group 0 is the whole match. Groups 1 and up give the column names in file order.
      for (int i = 1; i < m.Groups.Count; i++)
      {
        ColumnNames.Add(m.Groups[i].Value);
      }

      // This is the length of the matched header text, not the position where it ends in iniData.
      return m.Groups[0].Value.Length;
    }
  }
}
