/*
 * Versioned card tied to a user through UserPk. Assigning CopyProperties copies the base version
 * fields plus UserPk from another card.
 */
namespace Solrovia.Unison.Driver.AccessControl.Versioning
{
    public class CardVersion : EntityVersion
    {
        public override EntityVersion CopyProperties
        {
            set
            {
                base.CopyProperties = value;

                var input = (CardVersion)value;

                UserPk = input.UserPk;
            }
        }

        public int UserPk { get; set; }
    }
}
