/*
 * Carries one row change of type T with its version and creation version, deriving ChangeType from
 * a raw change code and a deleted flag.
 */
namespace Solrovia.Unison.Driver.Core
{
    public class Change<T>
    {
        public Change() { }

        internal Change(T changeData, string changeType, bool isDeleted, long version, long createVersion = 0)
        {
            ChangeType = GetChangeType(changeType, isDeleted);
            ChangeData = changeData;
            ChangeVersion = version;
            CreateVersion = createVersion;
        }
        /// <summary>
        /// The deleted flag wins over the code; "I" gives Added and any other code, null included,
        /// gives Updated.
        /// </summary>
        private ChangeType GetChangeType(string change, bool isDeleted)
        {
            if (isDeleted)
            {
                return ChangeType.Deleted;
            }
            if (change == "I")
            {
                return ChangeType.Added;
            }
            return ChangeType.Updated;
        }

        public ChangeType ChangeType { get; internal set; }
        internal T ChangeData { get; set; }
        internal long ChangeVersion { get; set; }
        internal long CreateVersion { get; set; }
    }
}
