/*
 * Describes the [BASE] section, whose rows are Name='Value' pairs parsed with the shared IniConfig
 * pattern; the section ends where the [CLIENT] section begins.
 */
namespace Rotor.ProductData.Ini
{
    public class IniBase : IniConfig
    {
        public const string IniTableName = "[BASE]";

        /// <summary>
        /// IniClient.IniTableName is a constant, so no static initialization order matters here.
        /// </summary>
        public new static ITableRowInformation TableRowInformation = new DefaultTableRowInformation()
        {
            TableName = IniTableName,
            TableNameAfter = IniClient.IniTableName,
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
