using System;
using System.Collections.Generic;
using System.Linq;
using Rotor.Basics;

namespace Rotor.ProductData.Ini
{
    /// <summary>
    /// One cached product data file: its content and every table read from it once.
    /// </summary>
    public class IniDataCacheElement
    {
        /// <summary>
        /// The constructor leaves this at default(DateTime); only the holder of the element sets
        /// it.
        /// </summary>
        public DateTime LastAccess { get; set; }
        public string IniFileName { get; private set; }
        public string IniFileContent { get; private set; }

        public IReadOnlyList<IniNumberConstant> NumberConstants { get; private set; }
        public IReadOnlyList<IniType> Types { get; private set; }
        public IReadOnlyList<IniFactory> Factories { get; private set; }
        public IReadOnlyList<IniInst> Insts { get; private set; }
        public IReadOnlyList<IniDrive> Drives { get; private set; }
        public IReadOnlyList<IniForm> Forms { get; private set; }
        public IReadOnlyList<IniSize> Sizes { get; private set; }
        public IReadOnlyList<IniCasingDimensions> CasingDimensions { get; private set; }
        public IReadOnlyList<IniPurge> Purges { get; private set; }
        public IReadOnlyList<IniRotorPrice> RotorPricesUnsegmented { get; private set; }
        public IReadOnlyList<IniRotorPrice> RotorPricesSegmented { get; private set; }
        public IReadOnlyList<IniRotorWeight> RotorWeightsUnsegmented { get; private set; }
        public IReadOnlyList<IniRotorWeight> RotorWeightsSegmented { get; private set; }

        /// <summary>
        /// Reads the file (decrypting .ide files) and parses every table of it.
        /// </summary>
        public IniDataCacheElement(string fileName)
        {
            IniFileName = fileName;
            // The content is read once and every table below parses the same string, so one read
            // serves all thirteen tables.
            IniFileContent = RotorUtils.ReadIniContent(fileName);

            // Each table is bounded by its own header and the header named as TableNameAfter. The
            // file must keep those headers in that order, because a moved or renamed next header
            // gives an empty list, not an error.
            NumberConstants = IniDataCacheElementStatic.ReadIniData<IniNumberConstant, IniNumberConstant>(IniFileContent, IniNumberConstant.TableRowInformation);
            Types = IniDataCacheElementStatic.ReadIniData<IniType, IniType>(IniFileContent, IniType.TableRowInformation);
            Factories = IniDataCacheElementStatic.ReadIniData<IniFactory, IniFactory>(IniFileContent, IniFactory.TableRowInformation);
            Insts = IniDataCacheElementStatic.ReadIniData<IniInst, IniInst>(IniFileContent, IniInst.TableRowInformation);
            Drives = IniDataCacheElementStatic.ReadIniData<IniDrive, IniDrive>(IniFileContent, IniDrive.TableRowInformation);
            Forms = IniDataCacheElementStatic.ReadIniData<IniForm, IniForm>(IniFileContent, IniForm.TableRowInformation);
            Sizes = IniDataCacheElementStatic.ReadIniData<IniSize, IniSize>(IniFileContent, IniSize.TableRowInformation);
            CasingDimensions = IniDataCacheElementStatic.ReadIniData<IniCasingDimensions, IniCasingDimensions>(IniFileContent, IniCasingDimensions.TableRowInformation);
            Purges = IniDataCacheElementStatic.ReadIniData<IniPurge, IniPurge>(IniFileContent, IniPurge.TableRowInformation);
            // TRow is the concrete class that carries the table's layout. TOut is the shared base,
            // so the segmented and unsegmented lists have one element type.
            RotorPricesUnsegmented = IniDataCacheElementStatic.ReadIniData<IniRotorPriceUnsegmented, IniRotorPrice>(IniFileContent, IniRotorPriceUnsegmented.TableRowInformation);
            RotorPricesSegmented = IniDataCacheElementStatic.ReadIniData<IniRotorPriceSegmented, IniRotorPrice>(IniFileContent, IniRotorPriceSegmented.TableRowInformation);
            RotorWeightsUnsegmented = IniDataCacheElementStatic.ReadIniData<IniRotorWeightUnsegmented, IniRotorWeight>(IniFileContent, IniRotorWeightUnsegmented.TableRowInformation);
            RotorWeightsSegmented = IniDataCacheElementStatic.ReadIniData<IniRotorWeightSegmented, IniRotorWeight>(IniFileContent, IniRotorWeightSegmented.TableRowInformation);
        }
    }

    public static class IniDataCacheElementStatic
    {
        /// <summary>
        /// Cuts the section between TableName and TableNameAfter out of the content, skips its
        /// header and makes one row per match of the row pattern (fixed-length tables are cut
        /// into rows of RowLength first). A missing section, or one not followed by
        /// TableNameAfter, gives an empty list.
        /// </summary>
        public static List<TOut> ReadIniData<TRow, TOut>(string content, ITableRowInformation information)
            where TRow : TOut, new()
            where TOut : IniTableRow
        {
            var rows = new List<TOut>();

            // This is the first ordinal occurrence of the header, so an earlier copy of the same
            // text, anywhere in the file, is taken as the table start.
            int start = content.IndexOf(information.TableName, StringComparison.Ordinal);
            if (start < 0)
            {
                return rows;
            }
            start += information.TableName.Length;

            // The search starts after the header, so the end header only counts when it follows
            // this table.
            int end = content.IndexOf(information.TableNameAfter, start, StringComparison.Ordinal);
            if (end < 0)
            {
                return rows;
            }

            string section = content.Substring(start, end - start);
            int firstDataRowIndex = information.GetFirstDataRowIndex(section);
            // A first-row index at or past the section's end leaves no data and gives no rows.
            string data = firstDataRowIndex < section.Length ? section.Substring(firstDataRowIndex) : string.Empty;

            IEnumerable<string> rowTexts;
            if (information.HasFixedLength)
            {
                // RowLength must be positive. Integer division drops a trailing partial row: 250
                // characters with RowLength 80 give 3 rows, and the last 10 characters are
                // ignored. Chunks that fail the pattern are dropped without notice.
                rowTexts = Enumerable.Range(0, data.Length / information.RowLength)
                    .Select(i => data.Substring(i * information.RowLength, information.RowLength))
                    .Where(r => information.RowRegex.IsMatch(r));
            }
            else
            {
                // Every non-overlapping match is a row, and the text between matches is skipped.
                rowTexts = information.RowRegex.Matches(data).Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value);
            }

            foreach (var rowText in rowTexts)
            {
                var row = new TRow();
                // If ExtractFromString throws, the exception leaves the cache element's
                // constructor, so one bad row fails the whole file.
                row.ExtractFromString(rowText);
                rows.Add(row);
            }

            return rows;
        }
    }
}
