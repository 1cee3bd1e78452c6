/*
 * Describes one DXF source item by file name, block name and optional stream, plus a tag-to-value
 * text map that is created on demand.
 */
using System.Collections.Generic;
using System.IO;

namespace VeltaVex.Reporting.Dxf.Models
{
    public class DxfItemModel
    {
        public string DxfFileName { get; }

        public string BlockName { get; }

        public Stream DxfFileStream { get; }

        public IDictionary<string, string> Texts { get; set; }

        public DxfItemModel(string dxfFileName, string blockName, Stream dxfFileStream)
        {
            this.DxfFileName = dxfFileName;
            this.BlockName = blockName;
            this.DxfFileStream = dxfFileStream;
        }

        public void SetText(string textTag, string textValue)
        {
            // Texts is created on first use, so it stays null for items that never get text.
            if (this.Texts == null) this.Texts = new Dictionary<string, string>();
            // An existing tag is overwritten rather than added twice, so setting "A" to "1" then
            // to "2" leaves one entry holding "2".
            if (this.Texts.ContainsKey(textTag)) this.Texts[textTag] = textValue;
            else this.Texts.Add(textTag, textValue);
        }
    }
}
