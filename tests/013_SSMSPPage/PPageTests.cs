/*
 * Drives the SSMS property-page controls directly: the input-command page, the customer-code
 * checks on the card profile map, and the import-result page's progress and failure display.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors;
using Solrovia.Unison.Abstractions.Enums;
using SSMS.PPage.Commands;
using SSMS.PPage.Controls;
using SSMS.Schema.Commands;
using SSMS.Schema.Nodes;
using WELNETEC.Client.PPage;
using WELNETEC.DataAccessLayer;
using Xunit;

namespace Tests.PPage
{
    // WinForms controls: under Mono these tests need a display (run them under xvfb-run).
    public class PPageTests
    {
        /// <summary>
        /// The order matters. The combo joins the page and is filled from the node's command XML,
        /// then bound to CommandToExecute, and only after that does InitPPage attach the details
        /// object the binding writes into.
        /// </summary>
        private static (InputCommandsBase page, ComboBoxEdit combo, InputCommands details) CommandPage(string nodeCommands)
        {
            var page = new InputCommandsBase();
            var combo = new ComboBoxEdit();
            page.Controls.Add(combo);
            page.UpdateCombo(nodeCommands, combo);
            page.BindCommand(combo, c => c.CommandToExecute);
            var details = new InputCommands();
            page.InitPPage(null, details);
            return (page, combo, details);
        }

        [Fact]
        public void ChosenCommandIsStoredAsSsmsCommandDetailXml()
        {
            // Both commands go into one XML string, the same form the page reads node commands
            // from.
            var xml = SsmsCommandDetail.SerializeCommands(new[]
            {
                new SsmsCommandDetail { CommandId = 1, CommandCode = 101, CommandDescription = "Disable" },
                new SsmsCommandDetail { CommandId = 2, CommandCode = 102, CommandDescription = "Enable", TailInfoOption = "T" },
            });
            var (page, combo, details) = CommandPage(xml);

            // Selecting index 1 picks the second command. The binding is expected to write that
            // command, serialized, into details.CommandToExecute.
            combo.SelectedIndex = 1;

            var stored = SsmsCommandDetail.Deserialize(details.CommandToExecute);
            Assert.Equal(102, stored.CommandCode);
            Assert.Equal("Enable", stored.CommandDescription);
            Assert.Equal("T", stored.TailInfoOption);
            // An empty string from ValidatePPage means the page is valid.
            Assert.Equal(string.Empty, page.ValidatePPage());
        }

        [Fact]
        public void EmptyCommandListShowsPlaceholderThatFailsValidation()
        {
            var (page, combo, _) = CommandPage(string.Empty);

            // With no commands, the combo holds exactly one placeholder item, and validation
            // reports the NoCommands resource text.
            Assert.Single(combo.Properties.Items);
            Assert.Equal(SSMS.PPage.Properties.Resources.NoCommands, page.ValidatePPage());
            Assert.False(string.IsNullOrEmpty(page.ValidatePPage()));
        }

        [Fact]
        public void DuplicateOrNegativeCustomerCodeIsRefused()
        {
            var page = new CardProfiles();
            // The tree list is looked up by control name across nested controls. Single fails if
            // the name matches no control or more than one.
            var list = (ListControl)page.Controls.Find("tlMapCardProfiles", true).Single();
            MapCardProfile Row(int code)
            {
                var map = new MapCardProfile { CardProfileName = "P", CustomerCode = code };
                // The row's Tag holds the map object, so changing CustomerCode on that object
                // later is what the validity check is expected to see.
                list.AppendNode(new object[] { map.CardProfileName, map.CustomerCode, "Standard" }, 0, null).Tag = map;
                return map;
            }
            Row(5);
            var second = Row(7);
            Assert.True(page.IsAllCustomerCodesValid);

            // Codes 5 and 5 duplicate each other, so the check fails. Next, -1 fails as a negative
            // code.
            second.CustomerCode = 5;
            Assert.False(page.IsAllCustomerCodesValid);

            second.CustomerCode = -1;
            Assert.False(page.IsAllCustomerCodesValid);
        }

        [Fact]
        public void ImportResultShowsProgressAndThenTheFailureReason()
        {
            var page = new ImportUserAccessResultPPage();
            var history = (ListBoxControl)page.Controls.Find("lbProgressHistory", true).Single();
            var details = new ImportUserAccess { Progress = new List<string> { "Started", "Reading card holders" } };
            // An in-progress call is expected to list every progress line and show the last one as
            // the current step.
            page.InitPPage(null, details, new MethodCall { ResponseStatus = MethodResponseStatus.InProgress });

            Assert.Equal(details.Progress, history.Items.Cast<string>());
            Assert.Equal("Reading card holders", page.Controls.Find("lblCurrent", true).Single().Text);

            // An update carrying an Error status is expected to show its ResponseData as the
            // failure reason.
            page.UpdateCommand(details, new MethodCall { ResponseStatus = MethodResponseStatus.Error, ResponseData = "SSMS refused the login" });

            Assert.Equal("SSMS refused the login", page.Controls.Find("lblFailureReason", true).Single().Text);
        }
    }
}
