// Stand-in for DevExpress.XtraEditors.CheckedComboBoxEdit of the DevExpress WinForms controls, a
// commercial control library that no registry serves. A small working editor on Windows Forms:
// a text field showing the checked values and a drop-down of check boxes. Only the members
// Calterex.Selection uses are here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class CheckedComboBoxEdit : Control
    {
        private const string Separator = ", ";
        private readonly TextBox text = new TextBox();
        private readonly Button dropButton = new Button();
        private readonly RepositoryItemCheckedComboBoxEdit properties;
        private object editValue = "";

        public event EventHandler EditValueChanged;

        public CheckedComboBoxEdit()
        {
            properties = new RepositoryItemCheckedComboBoxEdit(this);
            text.ReadOnly = true;
            text.Dock = DockStyle.Fill;
            dropButton.Text = "▼";
            dropButton.Width = 20;
            dropButton.Dock = DockStyle.Right;
            dropButton.Click += (s, e) => ShowPopup();
            text.Click += (s, e) => ShowPopup();
            Controls.Add(text);
            Controls.Add(dropButton);
            Height = text.PreferredHeight;
        }

        public RepositoryItemCheckedComboBoxEdit Properties { get { return properties; } }

        /// <summary>
        /// The checked values joined by ", "; setting it checks the items whose value it names.
        /// </summary>
        public object EditValue
        {
            get { return editValue; }
            set { SetEditValue(value); }
        }

        public void SetEditValue(object value)
        {
            ChangeByEditor(() => CheckNamed(value));
        }

        private void CheckNamed(object value)
        {
            string[] parts = (value == null ? "" : value.ToString()).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            HashSet<string> names = new HashSet<string>();
            foreach (string part in parts) names.Add(part.Trim());
            properties.Items.Update(() =>
            {
                for (int i = 0; i < properties.Items.Count; i++)
                    properties.Items[i].CheckState = names.Contains(ValueText(properties.Items[i].Value)) ? CheckState.Checked : CheckState.Unchecked;
            });
        }

        public void CheckAll()
        {
            ChangeByEditor(() => properties.Items.Update(() =>
            {
                for (int i = 0; i < properties.Items.Count; i++) properties.Items[i].CheckState = CheckState.Checked;
            }));
        }

        /// <summary>
        /// Runs a change made through the editor (its value, check all, the drop-down) and raises
        /// EditValueChanged when the value changed. Checks set on the items by code only update
        /// the value.
        /// </summary>
        private void ChangeByEditor(Action change)
        {
            object oldValue = editValue;
            change();
            if (!Equals(oldValue, editValue)) EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called by the items after any change of their checks.
        /// </summary>
        internal void SyncEditValue()
        {
            List<string> names = new List<string>();
            foreach (object value in properties.Items.GetCheckedValues()) names.Add(ValueText(value));
            editValue = string.Join(Separator, names);
            text.Text = (string)editValue;
        }

        private static string ValueText(object value)
        {
            return value == null ? "" : value.ToString().Trim();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            text.Font = Font;
            Height = text.PreferredHeight;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            dropButton.Enabled = Enabled;
        }

        /// <summary>
        /// Shows the drop-down: one check box per item, headed by the select-all line.
        /// </summary>
        public void ShowPopup()
        {
            if (!Enabled || properties.Items.Count == 0) return;
            CheckedListBox list = new CheckedListBox();
            list.CheckOnClick = true;
            list.IntegralHeight = false;
            if (properties.AppearanceDropDown.Font != null) list.Font = properties.AppearanceDropDown.Font;
            bool selectAll = !string.IsNullOrEmpty(properties.SelectAllItemCaption);
            if (selectAll) list.Items.Add(properties.SelectAllItemCaption, properties.Items.GetCheckedValues().Count == properties.Items.Count);
            for (int i = 0; i < properties.Items.Count; i++)
                list.Items.Add(ValueText(properties.Items[i].Value), properties.Items[i].CheckState == CheckState.Checked);
            int rows = Math.Min(Math.Max(properties.DropDownRows, 1), list.Items.Count);
            list.Size = new Size(Width, rows * list.ItemHeight + 4);
            list.ItemCheck += (s, e) => ChangeByEditor(() =>
            {
                bool check = e.NewValue == CheckState.Checked;
                if (selectAll && e.Index == 0)
                {
                    properties.Items.Update(() =>
                    {
                        for (int i = 0; i < properties.Items.Count; i++) properties.Items[i].CheckState = e.NewValue;
                    });
                    BeginInvoke((Action)(() => { for (int i = 1; i < list.Items.Count; i++) list.SetItemChecked(i, check); }));
                }
                else
                    properties.Items[e.Index - (selectAll ? 1 : 0)].CheckState = e.NewValue;
            });
            ToolStripDropDown popup = new ToolStripDropDown();
            popup.Margin = Padding.Empty;
            popup.Padding = Padding.Empty;
            popup.DropShadowEnabled = properties.ShowPopupShadow;
            popup.Items.Add(new ToolStripControlHost(list) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = list.Size });
            popup.Show(this, new Point(0, Height));
        }
    }
}
