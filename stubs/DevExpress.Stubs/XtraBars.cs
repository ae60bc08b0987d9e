// Stand-in for DevExpress.XtraBars (a commercial library no registry here serves): bar button
// items whose links stand in a tool strip or a popup menu, built on WinForms ToolStrip items.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
    }

    /// <summary>An item shown by one tool strip button per link; Enabled applies to every link.</summary>
    public class BarItem : Component
    {
        private readonly List<ToolStripItem> _links = new List<ToolStripItem>();
        private bool _enabled = true;
        private string _caption;

        public event ItemClickEventHandler ItemClick;

        public string Caption
        {
            get => _caption;
            set { _caption = value; foreach (var l in _links) l.Text = value; }
        }

        public bool Enabled
        {
            get => _enabled;
            set { _enabled = value; foreach (var l in _links) l.Enabled = value; }
        }

        internal ToolStripItem CreateLink()
        {
            var link = new ToolStripButton(_caption) { Enabled = _enabled };
            link.Click += (s, e) => ItemClick?.Invoke(this, new ItemClickEventArgs());
            _links.Add(link);
            return link;
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarItemLinkCollection
    {
        private readonly ToolStripItemCollection _items;

        public BarItemLinkCollection(ToolStripItemCollection items) { _items = items; }

        public void Add(BarItem item) => _items.Add(item.CreateLink());
    }

    /// <summary>A context menu whose links are bar items.</summary>
    public class PopupMenu : Component, ISupportInitialize
    {
        public PopupMenu()
        {
            ItemLinks = new BarItemLinkCollection(Menu.Items);
        }

        public ContextMenuStrip Menu { get; } = new ContextMenuStrip();
        public BarItemLinkCollection ItemLinks { get; }

        public void BeginInit() { }

        public void EndInit() { }
    }
}
