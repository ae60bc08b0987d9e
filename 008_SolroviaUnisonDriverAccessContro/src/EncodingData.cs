using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.AccessControl
{
    /// <summary>
    /// Documented in Solrovia.Unison.Driver.AccessControl.dll
    /// </summary>
    public class EncodingData
    {
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        internal EncodingData(
            Card unisonCard,
            User unisonUser,
            bool autoEject
        )
        {
            // Set once at construction and read-only afterwards; it can only be built inside this
            // assembly.
            UnisonCard = unisonCard;
            UnisonUser = unisonUser;
            AutoEject = autoEject;
        }

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public Card UnisonCard { get; }

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public User UnisonUser { get; }

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public bool AutoEject { get;  }
     }
}
