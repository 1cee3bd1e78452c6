/*
 * Describes the [CLIENT] section, parsed as Name='Value' rows with the IniConfig pattern and
 * ending at [NUMBER_CONSTANTS].
 */
namespace Rotor.ProductData.Ini
{
    public class IniClient : IniConfig
    {
        public override ITableRowInformation GetTableRowInformation => TableRowInformation;

        /// <summary>
        /// IniTableName is a constant, so reading it before its declaration still gives "[CLIENT]".
        /// </summary>
        public new static ITableRowInformation TableRowInformation = new DefaultTableRowInformation()
        {
            TableName = IniTableName,
            TableNameAfter = "[NUMBER_CONSTANTS]",
            RowRegex = IniConfig.TableRowInformation.RowRegex,
            HasFixedLength = false
        };
        public const string IniTableName = "[CLIENT]";

        public override void ExtractFromString(string s)
        {
            ExtractFromString(s, IniTableName);
        }
    }
}
