/*
 * Base for versioned entities, holding Pk, create and update versions and a deleted flag.
 * CopyProperties is write-only: assigning an instance copies those four values, and subclasses add
 * their own fields.
 */
namespace Solrovia.Unison.Driver.AccessControl.Versioning
{
    public abstract class EntityVersion
    {
        public virtual EntityVersion CopyProperties
        {
            set
            {
                Pk = value.Pk;
                CreateVersion = value.CreateVersion;
                UpdateVersion = value.UpdateVersion;
                IsDeleted = value.IsDeleted;
            }
        }

        public int Pk { get; set; }

        public long CreateVersion { get; set; }

        public long UpdateVersion { get; set; }

        public bool IsDeleted { get; set; }
    }
}
