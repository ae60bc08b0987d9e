/*
 * Edits a list of card profile mappings shown as rows of a tree list, each row's Tag holding the
 * MapCardProfile it shows. Initialize loads profiles, profile fields and card formats from the
 * client database and fills the combo editors and rows. Edits flow from CellValueChanged back into
 * the tagged objects, and Save serializes those objects into node data. Bar buttons add a default
 * row or delete the selected rows after confirmation. OnDirty fires on every user edit, while
 * IgnoreDirty silences it during the initial load.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using WELNETEC.Client.PPage;
using WELNETEC.DataAccessLayer;
using SSMS.Schema.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Solrovia.Unison.Abstractions.Enums;
using SSMS.PPage.Properties;

namespace SSMS.PPage.Controls
{
    public partial class CardProfiles : WELNETEC.Client.PPage.BaseBarControl
    {
        private const int DEFAULT_CUSTOMER_CODE = 999999;
        private const string STANDARD = "Standard";

        /// <summary>
        /// Never null once Initialize has run, because a null argument is replaced by an empty
        /// list.
        /// </summary>
        private List<CardFormat> _ssmCardFormats;
        public int Count => tlMapCardProfiles.Nodes.Count;

        /// <summary>
        /// False as soon as a tagged row repeats an earlier customer code or has a negative one.
        /// Rows without a MapCardProfile tag are skipped, and an empty list is valid. For codes 5,
        /// 999999, 5 the check fails on the third row, so two rows added with the default code and
        /// left unedited make this false.
        /// </summary>
        public bool IsAllCustomerCodesValid
        {
            get
            {
               var customerCodes = new HashSet<int>();
               foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node in tlMapCardProfiles.Nodes)
               {
                   if (node.Tag is MapCardProfile pField)
                   { 
                       if (customerCodes.Contains(pField.CustomerCode)) return false;
                       if (pField.CustomerCode < 0) return false;
                       customerCodes.Add(pField.CustomerCode);
                   }
               }
               return true;
            }
        }

        private BarButtonItem AddItem { get; set; }
        private BarButtonItem RemoveItem { get; set; }
        /// <summary>
        /// True while Initialize fills the rows, so the cell-change handlers return early and the
        /// load does not raise OnDirty.
        /// </summary>
        private bool IgnoreDirty { get; set; }

        public CardProfiles()
        {
            InitializeComponent();
        }

        private bool _canAdd;
        /// <summary>
        /// Gathers the rows chosen for removal, and is emptied when the user cancels the
        /// confirmation.
        /// </summary>
        private List<MapCardProfile> m_pDeleted;

        /// <summary>
        /// The fields read by OnCreateBarItems and the edit handlers are set before the base
        /// Initialize call. Entries of pFields whose CardProfilePk matches no database profile are
        /// removed from the caller's list. The loop walks a copy, so removing entries while
        /// iterating is allowed.
        /// </summary>
        public void Initialize(WELNETEC.CommonResources.Interfaces.IClientService pClient, List<MapCardProfile> pFields, bool bPrinting,
            bool canAdd, List<CardFormat> ssmCardFormats)
        {
            _canAdd = canAdd;
            _ssmCardFormats = ssmCardFormats ?? new List<CardFormat>();

            Initialize(pClient, bPrinting, true, false);
            m_pDeleted = new List<MapCardProfile>();
            localCardProfileFields = Client.MainDB.CardProfileFields.ToList();
            profiles = Client.MainDB.CardProfiles.Select(m => new Tuple<int, string>(m.Pk, m.Name)).ToList();
            IgnoreDirty = true;
            foreach (var tpl in profiles)
            {
                ricbeCardProfileName.Items.Add(tpl.Item2);
            }
            foreach (var dd in _ssmCardFormats)
            {
                // Combo text is the format name alone, or "A (B)" for name A and description B;
                // CellValueChanged matches either form.
                ricbeCardFormatName.Items.Add(dd.Name + (string.IsNullOrEmpty(dd.Description) ? string.Empty : " (" + dd.Description + ")"));
            }
            foreach (var pField in pFields.ToList())
            {
                var prof = profiles.FirstOrDefault(m => m.Item1 == pField.CardProfilePk);
                if (prof == null)
                {
                    pFields.Remove(pField);
                    continue;
                }
                pField.CardProfileName = prof.Item2;
            }
            // The rows are appended inside an unbound load, and finally ends that load and clears
            // IgnoreDirty even if AddMember throws.
            tlMapCardProfiles.BeginUnboundLoad();
            try
            {
                foreach (var pField in pFields)
                {
                    AddMember(pField);
                }
            }
            finally
            {
                tlMapCardProfiles.EndUnboundLoad();
                IgnoreDirty = false;
            }
            foreach (DevExpress.XtraTreeList.Columns.TreeListColumn t in tlMapCardProfiles.Columns)
            {
                t.OptionsFilter.AllowFilter = false;
            }
        }

        /// <summary>
        /// Stores the tagged rows in display order under the key "AllMapCardProfiles"; the cell
        /// texts are not read, only the objects that CellValueChanged keeps up to date.
        /// </summary>
        public void Save(WELNETEC4Main pMainDB, Node node)
        {
            var lst = new List<MapCardProfile>();
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node1 in tlMapCardProfiles.Nodes)
            {
                if (node1.Tag is MapCardProfile)
                {
                    var fld = node1.Tag as MapCardProfile;
                    lst.Add(fld);
                }
            }
            var txt = MapCardProfile.SerializeList(lst);
            pMainDB.Nodes.SetNodeData(node, "AllMapCardProfiles", txt);
        }

        public event Action OnDirty;

        private void SetDirty()
        {
            OnDirty?.Invoke();
        }
        protected override void OnCreateBarItems()
        {
            AddItem = CreateBarButtonItem(BarButtonItemType.AddButton);
            AddItem.ItemClick += AddItem_ItemClick;
            AddItem.Enabled = _canAdd;
            RemoveItem = CreateBarButtonItem(BarButtonItemType.RemoveButton);
            RemoveItem.ItemClick += RemoveItem_ItemClick;
            // Stays disabled until tlMapCardProfiles_SelectionChanged finds a valid selection.
            RemoveItem.Enabled = false;
        }
        protected override void OnAppendMenuItemLinks(BarItemLinkCollection pLinks)
        {
            pLinks.Add(AddItem);
            pLinks.Add(RemoveItem);
        }

        protected override void OnAppendPopupItemLinks(BarItemLinkCollection pLinks)
        {
            // Adds the popup entries only when IsMainMenuUsed is set.
            if (IsMainMenuUsed)
            {
                pLinks.Add(AddItem);
                pLinks.Add(RemoveItem);
            }
        }
        private void RemoveItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            var lst = new List<MapCardProfile>();
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node1 in tlMapCardProfiles.Selection)
            {
                var fld = node1.Tag as MapCardProfile;
                if (fld != null)
                {
                    lst.Add(fld);
                    m_pDeleted.Add(fld);
                }
            }

            // Tests the accumulated list rather than this click's selection.
            if (!m_pDeleted.Any()) return;
            if (Client.ShowMessageBox(string.Format(Resources.CardProfiles_Confirm_Deletion,
                    string.Join(", ", lst.Select(f => string.Format("{0} - {1}", f.CardProfileName, f.CustomerCode)))),
                    Resources.CardProfiles_Confirm_Deletion_Caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) != DialogResult.OK)
            {
                m_pDeleted.Clear();
                return;
            };

            tlMapCardProfiles.BeginUnboundLoad();
            try
            {
                tlMapCardProfiles.DeleteSelectedNodes();
            }
            finally
            {
                tlMapCardProfiles.EndUnboundLoad();
            }
            SetDirty();
        }

        /// <summary>
        /// Does nothing when the database has no profiles. The new row takes the first profile,
        /// customer code 999999, and the "Standard" card format value, or 0 if no format is named
        /// "Standard". It then becomes the only selected row.
        /// </summary>
        private void AddItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (profiles.Count == 0)
            {
                return;
            }
            var pField = new MapCardProfile
            {
                CardProfileName = profiles.First().Item2,
                CardProfilePk = profiles.First().Item1,
                CustomerCode = DEFAULT_CUSTOMER_CODE,
                CardFormatName = STANDARD,
                CardFormat = _ssmCardFormats.FirstOrDefault(cf => cf.Name == STANDARD)?.Value ?? 0
            };
            var newNode = AddMember(pField);
            tlMapCardProfiles.Selection.Clear();
            newNode.Selected = true;
            SetDirty();
        }

        private DevExpress.XtraTreeList.Nodes.TreeListNode AddMember(MapCardProfile pField)
        {
            // Appends a root-level node whose cell values follow the column order: name, customer
            // code, format text.
            var node = tlMapCardProfiles.AppendNode(new object[] {pField.CardProfileName, pField.CustomerCode, pField.CardFormatName}, 0, (DevExpress.XtraTreeList.Nodes.TreeListNode)null);
            node.Tag = pField;
            var profilePk = profiles.First(m => m.Item2 == pField.CardProfileName).Item1;
            return node;
        }
        private void tlMapCardProfiles_SelectionChanged(object sender, EventArgs e)
        {
            // Remove is enabled only for a non-empty selection in which every node carries a
            // MapCardProfile.
            if (IsMainMenuUsed)
            {
                bool bFound = true;
                foreach (DevExpress.XtraTreeList.Nodes.TreeListNode node1 in tlMapCardProfiles.Selection)
                {
                    if (!(node1.Tag is MapCardProfile))
                    {
                        bFound = false;
                        break;
                    }
                }
                RemoveItem.Enabled = tlMapCardProfiles.Selection.Count > 0 & bFound;
            }
        }

        /// <summary>
        /// Pk and name pairs in database order. Name lookups take the first match, so two profiles
        /// with the same name resolve to the earlier Pk.
        /// </summary>
        List<Tuple<int, string>> profiles;

        /// <summary>
        /// Searches the field list cached in Initialize, so it reflects the database as it stood
        /// when the control was loaded.
        /// </summary>
        private CardProfileField GetSystemNumberField(int cardProfilePk)
        {
            var query = localCardProfileFields.Where(m => m.CardProfile_fk == cardProfilePk);
            // Returns null when the profile has no fields or none of type SystemNumber.
            return query.Count() > 0 ? query.FirstOrDefault(m => m.FieldType == CardProfileFieldType.SystemNumber) : null;
        }

        List<CardProfileField> localCardProfileFields;

        private void tlMapCardProfiles_CellValueChanged(object sender, DevExpress.XtraTreeList.CellValueChangedEventArgs e)
        {
            if (IgnoreDirty) return;

            var pField = e.Node.Tag as MapCardProfile;
            if (pField == null) return;
            if (e.Column == colName)
            {
                pField.CardProfileName = e.Value.ToString();
                // After a profile change, the customer code cell is rewritten from the model
                // value.
                pField.CardProfilePk = profiles.First(m => m.Item2 == pField.CardProfileName).Item1;
                (sender as WELNETEC.Client.PPage.ListControl).SetRowCellValue(e.Node, colCustomerCode, pField.CustomerCode);
            }
            else if (e.Column == colCustomerCode)
            {
                var value = 0;
                // A value that does not parse as an int shows a warning and restores the stored
                // code, without raising OnDirty.
                if (!int.TryParse(e.Value.ToString(), out value))
                {
                    Client.ShowWarning(Properties.Resources.CustomerCode_WholeNumber , String.Empty);
                    (sender as WELNETEC.Client.PPage.ListControl).SetRowCellValue(e.Node, e.Column, pField.CustomerCode);
                    return;
                }
                pField.CustomerCode = value;
            }
            else if (e.Column == colCardFormat)
            {
                pField.CardFormatName = e.Value.ToString();
                // The combo text is "Name (Description)", so the format is matched on the whole
                // text or on the bare name; format value 0 is used when no format matches.
                var formatText = e.Value.ToString();
                pField.CardFormat = _ssmCardFormats
                    .Where(cf => formatText == cf.Name || formatText == cf.Name + (string.IsNullOrEmpty(cf.Description) ? string.Empty : " (" + cf.Description + ")"))
                    .FirstOrDefault()
                    ?.Value ?? 0;
            }
            SetDirty();
        }


        /// <summary>
        /// Raises OnDirty while a cell is still being edited, before the value is committed.
        /// </summary>
        private void tlMapCardProfiles_CellValueChanging(object sender, DevExpress.XtraTreeList.CellValueChangedEventArgs e)
        {
            if (IgnoreDirty) return;
            SetDirty();

        }

        private void repositoryItemTextEdit1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Char 8 is backspace. Any other key that is not a digit is swallowed, so the
            // six-character customer code editor only ever receives digits.
            if ((e.KeyChar != 8) && (!char.IsDigit(e.KeyChar)))
            {
                e.Handled = true;
            }
        }
    }
}
