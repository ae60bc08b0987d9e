/*
 * Versioned record of a node's membership in an access group. Assigning CopyProperties copies the
 * base version fields, then NodePk, GroupPk and TreePath, and needs an AccessGroupMemberVersion as
 * input.
 */
namespace Solrovia.Unison.Driver.AccessControl.Versioning
{
    public class AccessGroupMemberVersion : EntityVersion
    {
        public override EntityVersion CopyProperties
        {
            set
            {
                base.CopyProperties = value;

                var input = (AccessGroupMemberVersion)value;

                NodePk = input.NodePk;
                GroupPk = input.GroupPk;
                TreePath = input.TreePath;
            }
        }

        public int NodePk { get; set; }

        public int GroupPk { get; set; }

        public string TreePath { get; set; }
    }
}
