/*
 * Versioned link between a user and an access group. Assigning CopyProperties copies the base
 * version fields, then UserPk and GroupPk, from another link.
 */
namespace Solrovia.Unison.Driver.AccessControl.Versioning
{
    public class AccessGroupUserVersion : EntityVersion
    {
        public override EntityVersion CopyProperties
        {
            set
            {
                base.CopyProperties = value;

                var input = (AccessGroupUserVersion)value;

                UserPk = input.UserPk;
                GroupPk = input.GroupPk;
            }
        }

        public int UserPk { get; set; }

        public int GroupPk { get; set; }
    }
}
