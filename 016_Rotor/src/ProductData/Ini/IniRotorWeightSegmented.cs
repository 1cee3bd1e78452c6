/*
 * Binds the [ROTOR_WEIGHT_SEGMENTED] table to the row parsing inherited from IniRotorWeight. It
 * reuses that class's row and header regexes with this table's own names, and the getter and
 * ExtractFromString both hand out the same static layout.
 */
namespace Rotor.ProductData.Ini
{
  public class IniRotorWeightSegmented : IniRotorWeight
  {
    #region Static Members

    /// <summary>
    /// One static instance serves every row, so the ColumnNames that each GetFirstDataRowIndex call
    /// clears and refills are shared by all instances.
    /// </summary>
    public static FlexibleHeaderTableRowInformation TableRowInformation
        = new FlexibleHeaderTableRowInformation()
        {
          TableName = IniTableName,
          TableNameAfter = "[(C)2002/Gb]",
          RowRegex = IniRotorWeight.RowRegex,
          HasFixedLength = IniRotorWeight.HasFixedLength,
          HeaderRowRegex = IniRotorWeight.HeaderRowRegex
        };

    #endregion

    #region Public Constants

    public const string IniTableName = "[ROTOR_WEIGHT_SEGMENTED]";

    #endregion

    public override ITableRowInformation GetTableRowInformation
    {
      get
      {
        return TableRowInformation;
      }
    }

    public override void ExtractFromString(string s)
    {
      ExtractFromString(s, TableRowInformation);
    }
  }
}
