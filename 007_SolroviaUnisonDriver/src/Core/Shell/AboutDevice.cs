/*
 * Shows an about-and-options dialog: product details from the entry assembly, a language picker, a
 * setup link, and a hidden debug group for choosing a device server and SQL logging. The
 * constructor fills the language list from the supported languages and the server list from a data
 * context, keeping a parallel list of server keys. When the form is shown, it fills in the
 * assembly texts and raises the language event once. Callers subscribe to OnSetup and
 * OnLangChanged, and read the current selections through ServerPK, LogSql and Language.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Driver.Properties;

namespace Solrovia.Unison.Driver.Core.Shell
{
    class AboutDevice : Form
    {
        /// <summary>
        /// Holds the server keys in the same order as the names added to cbServer, so a combo index
        /// maps straight to a key.
        /// </summary>
        private List<int> _serverPkList = new List<int>();

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel;
        private Label labelProductTitle;
        private Label labelVersion;
        private Label labelCopyright;
        private Label labelCompanyName;
        private TextBox textBoxDescription;
        private Button okButton;
        private LinkLabel lblRunSetup;
        private ComboBox cbLanguage;
        private Label lServer;
        private GroupBox gbDebug;
        private CheckBox chbLogSql;
        private ComboBox cbServer;

        public int ServerPK
        {
            get
            {
                // Happens when no non-deleted server exists, because the constructor then leaves
                // the combo unselected.
                if (this.cbServer.SelectedIndex == -1)
                    throw new Exception("No Device Server selected");

                return _serverPkList[this.cbServer.SelectedIndex];
            }
        }

        public bool LogSql
        {
            get { return chbLogSql.Checked; }
        }

        public string Language
        {
            // Safe to cast because the constructor only adds UnisonLanguage items to this combo.
            get { return ((UnisonLanguage)cbLanguage.SelectedItem).LanguageCode; }
        }
  
        public event Action OnSetup;
        public event Action<string> OnLangChanged;

        public AboutDevice(IUnisonDataContextFactory dataContextFactory)
        {
            InitializeComponent();

            // Initialize the language combobox
            cbLanguage.Items.Clear();
            // The current culture picks the initial language; if no supported language matches it,
            // the first entry is used instead.
            string cur = Thread.CurrentThread.CurrentCulture.Name;
            foreach (UnisonLanguage lang in UnisonLanguage.SupportedLanguages)
            {
                int i = cbLanguage.Items.Add(lang);
                // Setting SelectedIndex here fires SelectedIndexChanged, but no handler can be
                // subscribed before the constructor returns, so the event is raised again from
                // AboutDevice_Shown.
                if (lang.IsSameLanguageCode(cur))
                    cbLanguage.SelectedIndex = i;
            }
            //Select if not already
            if (cbLanguage.SelectedItem == null)
                cbLanguage.SelectedIndex = 0;

            // Initialize the server combobox
            cbServer.Items.Clear();
            using (IUnisonDataContext ctx = dataContextFactory.NewContext())
            {
                // Puts the default server first and then sorts by node name; for example, a
                // default "Zeta" comes before a non-default "Alpha", so index 0 is the default.
                var servers = from ds in ctx.DeviceServers
                              where !ds.IsDeleted
                              orderby ds.IsDefault descending, ds.Node.Name 
                              select new { Pk = ds.Pk, Name = ds.Node.Name };

                foreach (var server in servers.ToList())
                {
                    _serverPkList.Add(server.Pk);
                    cbServer.Items.Add(server.Name);
                }
            }

            if (cbServer.Items.Count > 0)
                cbServer.SelectedIndex = 0;

            // Hides the server and SQL logging controls, but ServerPK and LogSql still read their
            // values.
            gbDebug.Visible = false;
            okButton.Text = Resources.Button_Ok;
        }

        private void AboutDevice_Shown(object sender, EventArgs e)
        {
            // Set the title of the form.
            Assembly assembly = Assembly.GetEntryAssembly();
            // The form's resource title acts as a format string, with {0} for the product and {1}
            // for the title.
            Text = String.Format(Text, assembly.AssemblyProduct(), assembly.AssemblyTitle());

            // Initialize all of the text displayed on the About Box.
            labelProductTitle.Text = assembly.AssemblyTitle();
            labelVersion.Text = String.Format("Version {0}", assembly.AssemblyVersion());
            labelCopyright.Text = assembly.AssemblyCopyright();
            labelCompanyName.Text = assembly.AssemblyCompany();
            textBoxDescription.Text = assembly.AssemblyDescription();

            // Execute event
            cbLanguage_SelectedIndexChanged(this, EventArgs.Empty);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Overrides the Cancel result set on this button in InitializeComponent, so closing
            // through the button reports OK.
            DialogResult = DialogResult.OK;
        }

        private void lblRunSetup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (OnSetup == null)
                return;

            // Blocks input while setup runs. Because every exception is caught, the form is
            // enabled again after both success and failure.
            Enabled = false;
            try
            {
                OnSetup();
                MessageBox.Show(Resources.AboutDlg_SetupCompleted, "Setup", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Install Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            Enabled = true;
        }

        private void cbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (OnLangChanged == null)
                return;

            try
            {
                // Any exception from a subscriber is shown in a message box instead of propagating
                // to the combo or the Shown handler.
                OnLangChanged(this.Language);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to build schema successfully." + Environment.NewLine + ex.Message, "Schema Build Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and texts come from the form's resource file through ApplyResources, and the
        /// event handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AboutDevice));
            this.tableLayoutPanel = new TableLayoutPanel();
            this.labelProductTitle = new Label();
            this.labelVersion = new Label();
            this.labelCopyright = new Label();
            this.labelCompanyName = new Label();
            this.textBoxDescription = new TextBox();
            this.okButton = new Button();
            this.lblRunSetup = new LinkLabel();
            this.cbLanguage = new ComboBox();
            this.lServer = new Label();
            this.gbDebug = new GroupBox();
            this.cbServer = new ComboBox();
            this.chbLogSql = new CheckBox();
            this.tableLayoutPanel.SuspendLayout();
            this.gbDebug.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.BackColor = Color.Transparent;
            this.tableLayoutPanel.Controls.Add(this.labelProductTitle, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.labelVersion, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.labelCopyright, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.labelCompanyName, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.textBoxDescription, 0, 4);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // labelProductTitle
            // 
            this.tableLayoutPanel.SetColumnSpan(this.labelProductTitle, 2);
            resources.ApplyResources(this.labelProductTitle, "labelProductTitle");
            this.labelProductTitle.Name = "labelProductTitle";
            // 
            // labelVersion
            // 
            this.tableLayoutPanel.SetColumnSpan(this.labelVersion, 2);
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.Name = "labelVersion";
            // 
            // labelCopyright
            // 
            resources.ApplyResources(this.labelCopyright, "labelCopyright");
            this.tableLayoutPanel.SetColumnSpan(this.labelCopyright, 2);
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.UseCompatibleTextRendering = true;
            // 
            // labelCompanyName
            // 
            this.tableLayoutPanel.SetColumnSpan(this.labelCompanyName, 2);
            resources.ApplyResources(this.labelCompanyName, "labelCompanyName");
            this.labelCompanyName.Name = "labelCompanyName";
            // 
            // textBoxDescription
            // 
            this.textBoxDescription.BackColor = Color.White;
            this.tableLayoutPanel.SetColumnSpan(this.textBoxDescription, 2);
            resources.ApplyResources(this.textBoxDescription, "textBoxDescription");
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.ReadOnly = true;
            this.textBoxDescription.TabStop = false;
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.DialogResult = DialogResult.Cancel;
            this.okButton.Name = "okButton";
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // lblRunSetup
            // 
            resources.ApplyResources(this.lblRunSetup, "lblRunSetup");
            this.lblRunSetup.BackColor = Color.Transparent;
            this.lblRunSetup.Name = "lblRunSetup";
            this.lblRunSetup.TabStop = true;
            this.lblRunSetup.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lblRunSetup_LinkClicked);
            // 
            // cbLanguage
            // 
            resources.ApplyResources(this.cbLanguage, "cbLanguage");
            this.cbLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbLanguage.FormattingEnabled = true;
            this.cbLanguage.Name = "cbLanguage";
            this.cbLanguage.SelectedIndexChanged += new EventHandler(this.cbLanguage_SelectedIndexChanged);
            // 
            // lServer
            // 
            resources.ApplyResources(this.lServer, "lServer");
            this.lServer.BackColor = Color.Transparent;
            this.lServer.Name = "lServer";
            // 
            // gbDebug
            // 
            this.gbDebug.BackColor = Color.Transparent;
            this.gbDebug.Controls.Add(this.cbServer);
            this.gbDebug.Controls.Add(this.chbLogSql);
            this.gbDebug.Controls.Add(this.lServer);
            resources.ApplyResources(this.gbDebug, "gbDebug");
            this.gbDebug.Name = "gbDebug";
            this.gbDebug.TabStop = false;
            // 
            // cbServer
            // 
            this.cbServer.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbServer.FormattingEnabled = true;
            resources.ApplyResources(this.cbServer, "cbServer");
            this.cbServer.Name = "cbServer";
            // 
            // chbLogSql
            // 
            resources.ApplyResources(this.chbLogSql, "chbLogSql");
            this.chbLogSql.Name = "chbLogSql";
            this.chbLogSql.UseVisualStyleBackColor = true;
            // 
            // AboutDevice
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackgroundImage = Resources.welcome;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.gbDebug);
            this.Controls.Add(this.cbLanguage);
            this.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.lblRunSetup);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutDevice";
            this.TopMost = true;
            this.Shown += new EventHandler(this.AboutDevice_Shown);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.gbDebug.ResumeLayout(false);
            this.gbDebug.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
