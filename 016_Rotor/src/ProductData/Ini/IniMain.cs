namespace Rotor.ProductData.Ini
{
    public class IniMain : IniConfig
    {
        public const string IniTableName = "[MAIN]";

        /// <summary>
        /// The section is read from [MAIN] up to the [BASE] header; it holds the data's own
        /// entries such as its validity date CDat.
        /// </summary>
        public new static ITableRowInformation TableRowInformation = new DefaultTableRowInformation()
        {
            TableName = IniTableName,
            TableNameAfter = IniBase.IniTableName,
            RowRegex = IniConfig.TableRowInformation.RowRegex,
            HasFixedLength = false
        };

        public override ITableRowInformation GetTableRowInformation => TableRowInformation;

        public override void ExtractFromString(string s)
        {
            ExtractFromString(s, IniTableName);
        }
    }
}
