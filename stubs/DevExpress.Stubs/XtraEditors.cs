// Stand-in for DevExpress.XtraEditors (a commercial library no registry here serves): the label,
// list box and combo box editors and the repository items (in-place editors of TreeList columns)
// that SSMS.PPage uses, built on WinForms Label, ListBox and ComboBox.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum ImageAlignToText { None, LeftCenter }

    public class LabelControl : Label
    {
        private ImageAlignToText _imageAlignToText;

        public LabelControl()
        {
            Appearance.Changed += (s, e) => ApplyAppearance();
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public ImageAlignToText ImageAlignToText { get => _imageAlignToText; set { _imageAlignToText = value; ApplyAppearance(); } }

        private void ApplyAppearance()
        {
            if (Appearance.Font != null) Font = Appearance.Font;
            Image = Appearance.Image;
            ImageAlign = Appearance.ImageAlign;
            // The image stands left of the text: the text starts after it.
            if (Image != null && _imageAlignToText == ImageAlignToText.LeftCenter)
            {
                TextAlign = ContentAlignment.MiddleLeft;
                Padding = new Padding(Image.Width + 4, 0, 0, 0);
            }
        }
    }

    public class ListBoxControl : ListBox, ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }

        public void MakeItemVisible(int index)
        {
            if (index >= 0 && index < Items.Count) TopIndex = index;
        }
    }

    /// <summary>A drop-down list whose items are those of Properties.Items.</summary>
    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit()
        {
            // This is always a fixed list here, ignoring TextEditStyle; in DevExpress the Standard
            // style allows typed text.
            DropDownStyle = ComboBoxStyle.DropDownList;
            Properties.Items.Changed += (s, e) =>
            {
                Items.Clear();
                foreach (var item in Properties.Items) Items.Add(item);
            };
            SelectedIndexChanged += (s, e) => EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public RepositoryItemComboBox Properties { get; } = new RepositoryItemComboBox();

        public event EventHandler EditValueChanged;

        /// <summary>The selected item; setting a value that is no item clears the selection.</summary>
        public object EditValue
        {
            get => SelectedItem;
            // In DevExpress, EditValue keeps any value, but here a value not among the items
            // clears it.
            set => SelectedIndex = value == null ? -1 : Items.IndexOf(value);
        }
    }

    /// <summary>Items of a combo box; Changed is raised once per change, or once at EndUpdate.</summary>
    public class ComboBoxItemCollection : Collection<object>
    {
        private int _updating;
        private bool _changed;

        public event EventHandler Changed;

        public void BeginUpdate() => _updating++;

        public void EndUpdate()
        {
            if (--_updating == 0 && _changed) OnChanged();
        }

        private void OnChanged()
        {
            _changed = _updating > 0;
            if (!_changed) Changed?.Invoke(this, EventArgs.Empty);
        }

        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); OnChanged(); }
        protected override void SetItem(int index, object item) { base.SetItem(index, item); OnChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); OnChanged(); }
        protected override void ClearItems() { base.ClearItems(); OnChanged(); }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Combo, DropDown, Ellipsis }

    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public class EditorButton
    {
        /// <summary>
        /// The kind is ignored and no button is drawn, unlike DevExpress.
        /// </summary>
        public EditorButton(ButtonPredefines kind) { }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        public void AddRange(EditorButton[] buttons)
        {
            foreach (var b in buttons) Add(b);
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Settings of an in-place editor that a TreeList column edits its cells with.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public int MaxLength { get; set; }

        public void BeginInit() { }

        public void EndInit() { }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public event KeyPressEventHandler KeyPress;

        internal void OnKeyPress(object sender, KeyPressEventArgs e) => KeyPress?.Invoke(sender, e);
    }

    public class RepositoryItemComboBox : RepositoryItem
    {
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get; set; }
    }

    public class MaskSettings
    {
        private readonly System.Collections.Generic.Dictionary<string, object> _values = new System.Collections.Generic.Dictionary<string, object>();

        public void Set(string name, object value) => _values[name] = value;
    }

    public class RepositoryItemSpinEdit : RepositoryItem
    {
        public MaskSettings MaskSettings { get; } = new MaskSettings();
        public decimal MaxValue { get; set; }
    }

    public class RepositoryItemCollection : Collection<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items)
        {
            foreach (var i in items) Add(i);
        }
    }
}
