/*
 * Snapshot of a card profile with its fields, passed to handlers; setters are internal, so only
 * this assembly fills it in.
 */
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.CardProfiles
{
    /// <summary>
    /// Represents a card profile
    /// </summary>
    public class CardProfileInfo
    {
        public int Pk { get; internal set; }

        public string Name { get; internal set; }

        public IEnumerable<CardProfileFieldInfo> Fields { get; internal set; }

        public bool IsDeleted { get; internal set; }
    }
}
