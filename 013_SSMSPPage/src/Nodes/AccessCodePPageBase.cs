/*
 * Declares an empty property page for AccessCode nodes; all its behaviour comes from
 * NodePPage<AccessCode>.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList.Nodes;
using Solrovia.Unison.Client.PropertyPage;
using SSMS.PPage.Properties;
using SSMS.Schema;
using SSMS.Schema.Nodes;

namespace SSMS.PPage.Nodes;

public class AccessCodePPageBase : NodePPage<AccessCode>
{
}
