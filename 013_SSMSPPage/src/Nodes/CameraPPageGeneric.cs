/*
 * Declares an empty property page for Camera nodes; all its behaviour comes from
 * NodePPage<Camera>.
 */
using System.Linq.Expressions;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Solrovia.Unison.Client.PropertyPage;
using SSMS.PPage.Properties;
using SSMS.Schema.Nodes;

namespace SSMS.PPage.Nodes;

public class CameraPPageGeneric : NodePPage<Camera>
{
}
