// Stand-in for DevExpress.Utils.AppearanceObject of the DevExpress WinForms controls (see
// CheckedComboBoxEdit.cs): the look of the drop-down.
using System.Drawing;

namespace DevExpress.Utils
{
    public class AppearanceObject
    {
        public Font Font { get; set; }
    }
}
