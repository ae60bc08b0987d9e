namespace SSMS.PPage.Controls
{
    partial class CardProfiles
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CardProfiles));
            this.tlMapCardProfiles = new WELNETEC.Client.PPage.ListControl();
            this.colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.ricbeCardProfileName = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.colCustomerCode = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.colCardFormat = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.ricbeCardFormatName = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.riCustomerCode = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
            ((System.ComponentModel.ISupportInitialize)(this.pmMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tlMapCardProfiles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricbeCardProfileName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricbeCardFormatName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riCustomerCode)).BeginInit();
            this.SuspendLayout();
            // 
            // tlMapCardProfiles
            // 
            this.tlMapCardProfiles.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.colName,
            this.colCustomerCode,
            this.colCardFormat});
            resources.ApplyResources(this.tlMapCardProfiles, "tlMapCardProfiles");
            this.tlMapCardProfiles.Name = "tlMapCardProfiles";
            this.tlMapCardProfiles.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.tlMapCardProfiles.OptionsSelection.MultiSelect = true;
            this.tlMapCardProfiles.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
            this.tlMapCardProfiles.OptionsView.ShowHorzLines = false;
            this.tlMapCardProfiles.OptionsView.ShowRoot = false;
            this.tlMapCardProfiles.OptionsView.ShowVertLines = false;
            this.tlMapCardProfiles.PopupMenu = this.pmMenu;
            this.tlMapCardProfiles.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.ricbeCardProfileName,
            this.ricbeCardFormatName,
            this.riCustomerCode,
            this.repositoryItemTextEdit1});
            this.tlMapCardProfiles.SelectImageList = null;
            this.tlMapCardProfiles.ShowHorzLines = false;
            this.tlMapCardProfiles.ShowIndicator = true;
            this.tlMapCardProfiles.ShowVertLines = false;
            this.tlMapCardProfiles.StateImageList = null;
            this.tlMapCardProfiles.UseAutoWidth = true;
            this.tlMapCardProfiles.UseMultiSelection = true;
            this.tlMapCardProfiles.SelectionChanged += new System.EventHandler(this.tlMapCardProfiles_SelectionChanged);
            this.tlMapCardProfiles.CellValueChanging += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.tlMapCardProfiles_CellValueChanging);
            this.tlMapCardProfiles.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.tlMapCardProfiles_CellValueChanged);
            // 
            // colName
            // 
            this.colName.AppearanceCell.Options.UseTextOptions = true;
            this.colName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.colName.AppearanceHeader.Options.UseTextOptions = true;
            this.colName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            resources.ApplyResources(this.colName, "colName");
            this.colName.ColumnEdit = this.ricbeCardProfileName;
            this.colName.FieldName = "CardProfileName";
            this.colName.Name = "colName";
            this.colName.OptionsColumn.AllowMove = false;
            this.colName.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.colName.OptionsColumn.AllowSort = false;
            this.colName.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // ricbeCardProfileName
            // 
            this.ricbeCardProfileName.Appearance.Options.UseTextOptions = true;
            this.ricbeCardProfileName.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.ricbeCardProfileName.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ricbeCardProfileName.Buttons"))))});
            this.ricbeCardProfileName.Name = "ricbeCardProfileName";
            this.ricbeCardProfileName.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // colCustomerCode
            // 
            resources.ApplyResources(this.colCustomerCode, "colCustomerCode");
            this.colCustomerCode.ColumnEdit = this.repositoryItemTextEdit1;
            this.colCustomerCode.FieldName = "CustomerCode";
            this.colCustomerCode.Format.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.colCustomerCode.Name = "colCustomerCode";
            this.colCustomerCode.OptionsColumn.AllowMove = false;
            this.colCustomerCode.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.colCustomerCode.OptionsColumn.AllowSort = false;
            this.colCustomerCode.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // repositoryItemTextEdit1
            // 
            resources.ApplyResources(this.repositoryItemTextEdit1, "repositoryItemTextEdit1");
            this.repositoryItemTextEdit1.MaxLength = 6;
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            this.repositoryItemTextEdit1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.repositoryItemTextEdit1_KeyPress);
            // 
            // colCardFormat
            // 
            resources.ApplyResources(this.colCardFormat, "colCardFormat");
            this.colCardFormat.ColumnEdit = this.ricbeCardFormatName;
            this.colCardFormat.FieldName = "CardFormat";
            this.colCardFormat.Name = "colCardFormat";
            this.colCardFormat.OptionsColumn.AllowMove = false;
            this.colCardFormat.OptionsColumn.AllowMoveToCustomizationForm = false;
            this.colCardFormat.OptionsColumn.AllowSort = false;
            this.colCardFormat.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // ricbeCardFormatName
            // 
            this.ricbeCardFormatName.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ricbeCardFormatName.Buttons"))))});
            this.ricbeCardFormatName.Name = "ricbeCardFormatName";
            this.ricbeCardFormatName.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // riCustomerCode
            // 
            this.riCustomerCode.Appearance.Options.UseTextOptions = true;
            this.riCustomerCode.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            resources.ApplyResources(this.riCustomerCode, "riCustomerCode");
            this.riCustomerCode.MaskSettings.Set("mask", "d");
            this.riCustomerCode.MaxLength = 6;
            this.riCustomerCode.MaxValue = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.riCustomerCode.Name = "riCustomerCode";
            // 
            // CardProfiles
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlMapCardProfiles);
            this.Name = "CardProfiles";
            this.Controls.SetChildIndex(this.tlMapCardProfiles, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pmMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tlMapCardProfiles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricbeCardProfileName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricbeCardFormatName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riCustomerCode)).EndInit();
            this.ResumeLayout(false);

        }

        private WELNETEC.Client.PPage.ListControl tlMapCardProfiles;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colCustomerCode;
        private DevExpress.XtraTreeList.Columns.TreeListColumn colCardFormat;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox ricbeCardProfileName;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox ricbeCardFormatName;
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit riCustomerCode;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
    }
}
