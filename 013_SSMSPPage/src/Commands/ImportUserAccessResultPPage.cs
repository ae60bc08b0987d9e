/*
 * Shows the progress and outcome of the import user access command on two tab pages whose headers
 * are hidden, so the Next and Previous buttons are the only way to switch between them. Page setup
 * and every command update follow the same path: the progress history is rebuilt from the command
 * details, then the command status decides whether the running labels give way to the final state.
 * Paging moves an index through the page array, and the buttons are shown or hidden to match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WELNETEC.Client.PPage;
using Solrovia.Unison.Client.PropertyPage;
using Solrovia.Unison.Client.PropertyPage.Controls;
using LabelControl = DevExpress.XtraEditors.LabelControl;
using XtraTabControl = DevExpress.XtraTab.XtraTabControl;
using XtraTabPage = DevExpress.XtraTab.XtraTabPage;
using Solrovia.Unison.Abstractions.Enums;
using SSMS.Schema.Commands;
using SSMS.PPage.Properties;

namespace SSMS.PPage.Commands;

/// <summary>
/// Provides UI to show the results of the ImportUserAccess command.
/// </summary>
public class ImportUserAccessResultPPage : ImportUserAccessResultBase
{
    /// <summary>
    /// Index into _pages; it starts at 0 (the run sheet) and changes by one on each Next or
    /// Previous.
    /// </summary>
    private int _currentPage;
    private IContainer components = null;
    private XtraTabControl tcInitialise;
    private XtraTabPage tpRunSheet;
    private XtraTabPage tpGenerateResults;
    private GenerateDetails genDetails;
    private LabelControl lblCurrent;
    private LabelControl lblCurrentLabel;
    private DevExpress.XtraEditors.ListBoxControl lbProgressHistory;
    private LabelControl lblFailureReason;
    private LabelControl lblFailureHeader;

    /// <summary>
    /// Order matches the tab order: run sheet first, then generate results. AtEnd uses the array
    /// length to find the last page.
    /// </summary>
    private readonly XtraTabPage[] _pages = new XtraTabPage[2];

    /// <summary>
    /// Constructs a new instance of the <see cref="ImportUserAccessResultPPage"/>.
    /// </summary>
    public ImportUserAccessResultPPage()
    {
        InitializeComponent();
        lblCurrent.Text = string.Empty;
        tcInitialise.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
        // Keeps the visible page in step with _currentPage, which starts at 0.
        tcInitialise.SelectedTabPage = tpRunSheet;

        _pages[0] = tpRunSheet;
        _pages[1] = tpGenerateResults;
    }

    protected override void OnInitPPage()
    {
        // genDetails gets the client before the first refresh and completion check.
        genDetails.Initialize(Client);
        UpdateRunDetails();
        CheckIfComplete();
    }

    protected override void OnCommandUpdated()
    {
        UpdateRunDetails();
        CheckIfComplete();
    }

    private void UpdateRunDetails()
    {
        // With no progress entries, the list and current label keep whatever they showed before.
        if (CommandDetails.Progress == null || CommandDetails.Progress.Count == 0)
        {
            return;
        }

        lbProgressHistory.SuspendLayout();

        lbProgressHistory.Items.Clear();
        // The list is rebuilt whole on each update. For example, with three entries it shows all
        // three, scrolls to index 2 and puts the third entry in the current label.
        lbProgressHistory.Items.AddRange(CommandDetails.Progress.Select(p => (object)p).ToArray());
        lbProgressHistory.MakeItemVisible(CommandDetails.Progress.Count - 1);

        lblCurrent.Text = CommandDetails.Progress.Last();

        lbProgressHistory.ResumeLayout(true);
    }

    private void CheckIfComplete()
    {
        // None and InProgress mean the command is still running; any other status is treated as
        // finished and hides the current-step labels.
        var status = Command.Status();

        // We have not yet finished
        if (status == MethodResponseStatus.None || status == MethodResponseStatus.InProgress)
        {
            return;
        }

        // On Error, the response data replaces the current-step labels as the failure reason,
        // under a header.
        if (status == MethodResponseStatus.Error)
        {
            lblCurrent.Visible = false;
            lblCurrentLabel.Visible = false;
            lblFailureReason.Text = Command.ResponseData;
            lblFailureHeader.Visible = true;
            lblFailureReason.Visible = true;
        }
        else
        {
            lblCurrent.Visible = false;
            lblCurrentLabel.Visible = false;
        }
    }

    protected override void OnNextPage()
    {
        _currentPage++;
        ActivateCurrentPage();
    }

    protected override void OnPreviousPage()
    {
        _currentPage--;
        ActivateCurrentPage();
    }

    private void ActivateCurrentPage()
    {
        tcInitialise.SelectedTabPage = _pages[_currentPage];
        // For example, Next from page 0 gives page 1, which shows Previous and hides Next.
        PreviousButtonState = AtStart() ? ButtonState.Invisible : ButtonState.Visible;
        NextButtonState = AtEnd() ? ButtonState.Invisible : ButtonState.Visible;
    }

    private bool AtStart()
    {
        return _currentPage == 0;
    }

    private bool AtEnd()
    {
        return _currentPage == _pages.Length - 1;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        // Container components are released first, then the base class disposes the rest.
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportUserAccessResultPPage));
        tcInitialise = new XtraTabControl();
        tpRunSheet = new XtraTabPage();
        lblCurrent = new LabelControl();
        lblCurrentLabel = new LabelControl();
        lbProgressHistory = new DevExpress.XtraEditors.ListBoxControl();
        lblFailureReason = new LabelControl();
        lblFailureHeader = new LabelControl();
        tpGenerateResults = new XtraTabPage();
        genDetails = new GenerateDetails();
        ((System.ComponentModel.ISupportInitialize)pmMenu).BeginInit();
        ((System.ComponentModel.ISupportInitialize)tcInitialise).BeginInit();
        tcInitialise.SuspendLayout();
        tpRunSheet.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)lbProgressHistory).BeginInit();
        tpGenerateResults.SuspendLayout();
        SuspendLayout();
        //
        // tcInitialise
        //
        resources.ApplyResources(tcInitialise, "tcInitialise");
        tcInitialise.Name = "tcInitialise";
        tcInitialise.SelectedTabPage = tpRunSheet;
        tcInitialise.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] { tpRunSheet, tpGenerateResults });
        //
        // tpRunSheet
        //
        tpRunSheet.Controls.Add(lblCurrent);
        tpRunSheet.Controls.Add(lblCurrentLabel);
        tpRunSheet.Controls.Add(lbProgressHistory);
        tpRunSheet.Controls.Add(lblFailureReason);
        tpRunSheet.Controls.Add(lblFailureHeader);
        tpRunSheet.Name = "tpRunSheet";
        resources.ApplyResources(tpRunSheet, "tpRunSheet");

        //
        // lblCurrent
        //
        resources.ApplyResources(lblCurrent, "lblCurrent");
        lblCurrent.Name = "lblCurrent";
        //
        // lblCurrentLabel
        //
        resources.ApplyResources(lblCurrentLabel, "lblCurrentLabel");
        lblCurrentLabel.Appearance.Font = (System.Drawing.Font)resources.GetObject("lblCurrentLabel.Appearance.Font");
        lblCurrentLabel.Name = "lblCurrentLabel";
        //
        // lbProgressHistory
        //
        resources.ApplyResources(lbProgressHistory, "lbProgressHistory");
        lbProgressHistory.Name = "lbProgressHistory";
        //
        // lblFailureReason
        //
        resources.ApplyResources(lblFailureReason, "lblFailureReason");
        lblFailureReason.Name = "lblFailureReason";
        //
        // lblFailureHeader
        //
        resources.ApplyResources(lblFailureHeader, "lblFailureHeader");
        lblFailureHeader.Appearance.Font = (System.Drawing.Font)resources.GetObject("lblFailureHeader.Appearance.Font");
        lblFailureHeader.Appearance.Image = Resources.Warning;
        lblFailureHeader.Appearance.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        lblFailureHeader.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
        lblFailureHeader.Name = "lblFailureHeader";
        //
        // tpGenerateResults
        //
        tpGenerateResults.Controls.Add(genDetails);
        tpGenerateResults.Name = "tpGenerateResults";
        resources.ApplyResources(tpGenerateResults, "tpGenerateResults");

        //
        // genDetails
        //
        resources.ApplyResources(genDetails, "genDetails");
        genDetails.Name = "genDetails";

        //
        // $this
        //
        resources.ApplyResources(this, "$this");
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        Controls.Add(tcInitialise);
        Name = "InitialiseControllerResultPPage";

        Controls.SetChildIndex(tcInitialise, 0);
        ((System.ComponentModel.ISupportInitialize)pmMenu).EndInit();
        ((System.ComponentModel.ISupportInitialize)tcInitialise).EndInit();
        tcInitialise.ResumeLayout(false);
        tpRunSheet.ResumeLayout(false);
        tpRunSheet.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)lbProgressHistory).EndInit();
        tpGenerateResults.ResumeLayout(false);
        ResumeLayout(false);
    }
}
