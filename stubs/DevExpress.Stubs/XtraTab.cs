// Stand-in for DevExpress.XtraTab (a commercial library no registry here serves): a tab control
// that shows its selected page, with a row of tab buttons unless ShowTabHeader is False.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraTab
{
    public class XtraTabPage : Panel
    {
        public XtraTabPage()
        {
            Dock = DockStyle.Fill;
        }
    }

    public class XtraTabPageCollection : Collection<XtraTabPage>
    {
        private readonly XtraTabControl _owner;

        internal XtraTabPageCollection(XtraTabControl owner) { _owner = owner; }

        public void AddRange(XtraTabPage[] pages)
        {
            foreach (var p in pages) Add(p);
        }

        protected override void InsertItem(int index, XtraTabPage item)
        {
            base.InsertItem(index, item);
            _owner.PageAdded(item);
        }
    }

    public class XtraTabControl : Panel, ISupportInitialize
    {
        private readonly FlowLayoutPanel _header = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        private XtraTabPage _selected;
        private DefaultBoolean _showTabHeader;

        public XtraTabControl()
        {
            TabPages = new XtraTabPageCollection(this);
            Controls.Add(_header);
        }

        public XtraTabPageCollection TabPages { get; }

        public DefaultBoolean ShowTabHeader
        {
            get => _showTabHeader;
            set { _showTabHeader = value; _header.Visible = value != DefaultBoolean.False; }
        }

        public XtraTabPage SelectedTabPage
        {
            get => _selected;
            set
            {
                _selected = value;
                foreach (var p in TabPages) p.Visible = p == value;
            }
        }

        internal void PageAdded(XtraTabPage page)
        {
            var button = new Button { Text = page.Text, AutoSize = true };
            button.Click += (s, e) => SelectedTabPage = page;
            _header.Controls.Add(button);
            page.TextChanged += (s, e) => button.Text = page.Text;
            Controls.Add(page);
            page.BringToFront();
            page.Visible = page == _selected;
        }

        public void BeginInit() { }

        public void EndInit() { }
    }
}
