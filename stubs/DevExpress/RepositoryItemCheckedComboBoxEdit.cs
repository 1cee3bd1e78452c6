// Stand-in for DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit of the
// DevExpress WinForms controls (see CheckedComboBoxEdit.cs): the settings of the editor.
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemCheckedComboBoxEdit
    {
        /// <summary>
        /// Internal here, while the DevExpress class has a public parameterless constructor.
        /// </summary>
        internal RepositoryItemCheckedComboBoxEdit(CheckedComboBoxEdit owner)
        {
            Items = new CheckedListBoxItemCollection(owner);
            AppearanceDropDown = new AppearanceObject();
            DropDownRows = 7;
            ShowButtons = true;
            ShowPopupCloseButton = true;
            ShowPopupShadow = true;
            PopupSizeable = true;
            SelectAllItemCaption = "(Select All)";
        }

        public CheckedListBoxItemCollection Items { get; private set; }
        public AppearanceObject AppearanceDropDown { get; private set; }
        public ResizeMode PopupResizeMode { get; set; }
        public bool PopupSizeable { get; set; }
        public bool ShowButtons { get; set; }
        public bool ShowPopupCloseButton { get; set; }
        public bool ShowPopupShadow { get; set; }
        public int DropDownRows { get; set; }
        public string SelectAllItemCaption { get; set; }
    }
}
