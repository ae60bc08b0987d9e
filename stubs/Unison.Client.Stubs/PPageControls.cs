// Stand-in for the Unison client program's WELNETEC.Client.PPage controls: a user control with bar
// items (in a tool strip and a popup menu) and the list control that property pages show rows in.
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using WELNETEC.CommonResources.Interfaces;

namespace WELNETEC.Client.PPage
{
    public enum BarButtonItemType { AddButton, RemoveButton }

    public class BaseBarControl : UserControl
    {
        protected PopupMenu pmMenu = new PopupMenu();
        private readonly ToolStrip _bar = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden, Visible = false };

        public BaseBarControl()
        {
            Controls.Add(_bar);
        }

        protected IClientService Client { get; private set; }

        /// <summary>True when the control's items stand in the main menu (here: the tool strip at its top).</summary>
        protected bool IsMainMenuUsed { get; private set; }

        /// <summary>Creates the bar items and links them into the main menu and the popup menu.</summary>
        protected void Initialize(IClientService pClient, bool bPrinting, bool bUseMainMenu, bool bUseLocalMenu)
        {
            Client = pClient;
            IsMainMenuUsed = bUseMainMenu;
            OnCreateBarItems();
            if (IsMainMenuUsed && !bPrinting)
            {
                OnAppendMenuItemLinks(new BarItemLinkCollection(_bar.Items));
                _bar.Visible = true;
            }
            OnAppendPopupItemLinks(pmMenu.ItemLinks);
        }

        protected virtual void OnCreateBarItems() { }

        protected virtual void OnAppendMenuItemLinks(BarItemLinkCollection pLinks) { }

        protected virtual void OnAppendPopupItemLinks(BarItemLinkCollection pLinks) { }

        protected BarButtonItem CreateBarButtonItem(BarButtonItemType type)
        {
            return new BarButtonItem { Caption = type == BarButtonItemType.AddButton ? "Add" : "Remove" };
        }
    }

    /// <summary>The client's list of rows: a TreeList with the client's view settings.</summary>
    public class ListControl : TreeList
    {
        private PopupMenu _popupMenu;

        public PopupMenu PopupMenu
        {
            get => _popupMenu;
            set { _popupMenu = value; ContextMenuStrip = value?.Menu; }
        }

        public bool ShowHorzLines { get => OptionsView.ShowHorzLines; set => OptionsView.ShowHorzLines = value; }
        public bool ShowVertLines { get => OptionsView.ShowVertLines; set => OptionsView.ShowVertLines = value; }
        public bool ShowIndicator { get => RowHeadersVisible; set => RowHeadersVisible = value; }
        public bool UseMultiSelection { get => OptionsSelection.MultiSelect; set => OptionsSelection.MultiSelect = value; }
        public bool UseAutoWidth
        {
            get => AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill;
            set => AutoSizeColumnsMode = value ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
        }
        public ImageList StateImageList { get; set; }
        public ImageList SelectImageList { get; set; }
    }
}
