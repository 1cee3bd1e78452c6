using System.Text.RegularExpressions;

namespace Rotor.ProductData.Ini
{
    /// <summary>
    /// Describes where a table's rows sit in the data and how each row is recognised: by name, the
    /// name that follows it, a row pattern and an optional fixed length.
    /// </summary>
    public interface ITableRowInformation
    {
        /// <summary>
        /// Gets the name of the table.
        /// </summary>
        /// <value>
        /// The name of the table.
        /// </value>
        string TableName { get; }
        /// <summary>
        /// Gets the name of the table after.
        /// </summary>
        /// <value>
        /// The name of the table after.
        /// </value>
        string TableNameAfter { get; }
        /// <summary>
        /// Gets the row regex.
        /// </summary>
        /// <value>
        /// The row regex.
        /// </value>
        Regex RowRegex { get; }
        /// <summary>
        /// Gets a value indicating whether this instance has fixed length.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has fixed length; otherwise, <c>false</c>.
        /// </value>
        bool HasFixedLength { get; }
        /// <summary>
        /// Gets the length of the row.
        /// </summary>
        /// <value>
        /// The length of the row.
        /// </value>
        int RowLength { get; }

        /// <summary>
        /// Gets the first index of the data row 
        /// </summary>
        /// <param name="iniData">The ini data, if null the ini data from the ini container is used</param>
        int GetFirstDataRowIndex(string iniData = null);
    }
}
