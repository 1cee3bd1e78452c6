/*
 * Binds the [ROTOR_WEIGHT_UNSEGMENTED] table to the row parsing inherited from IniRotorWeight,
 * with the same row and header regexes as the segmented table. Its TableNameAfter is the segmented
 * table's IniTableName, so the two layouts differ only in their names.
 */
namespace Rotor.ProductData.Ini
{
  public class IniRotorWeightUnsegmented : IniRotorWeight
  {
    #region Static Members

    /// <summary>
    /// A single static instance, so the ColumnNames filled while reading the header are shared by
    /// every row object.
    /// </summary>
    public static FlexibleHeaderTableRowInformation TableRowInformation
        = new FlexibleHeaderTableRowInformation()
        {
          TableName = IniTableName,
          TableNameAfter = "[ROTOR_WEIGHT_SEGMENTED]",
          RowRegex = IniRotorWeight.RowRegex,
          HasFixedLength = IniRotorWeight.HasFixedLength,
          HeaderRowRegex = IniRotorWeight.HeaderRowRegex
        };

    #endregion

    #region Public Constants

    public const string IniTableName = "[ROTOR_WEIGHT_UNSEGMENTED]";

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
