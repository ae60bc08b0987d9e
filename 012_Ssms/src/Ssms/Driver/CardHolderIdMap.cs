/*
 * Keeps a sorted map from cardholder id to user pk, loaded from one named text entry of a node
 * data provider and written back to it by Commit. Edits made through this type mark the map dirty,
 * and the parser accepts both the current and the old stored text layout. Reads and edits made
 * through these methods share one private lock object.
 */
using Newtonsoft.Json;
using Solrovia.Unison.Driver.Node;
using SSMS.Schema.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SSMS.Driver
{
    /// <summary>
    /// Map Card Holder Id's to User PKs in Unison.
    /// </summary>
    public class CardHolderIdMap : SortedDictionary<Int32,Int32>
    {
        /// <summary>
        /// Ssms Driver 3.6 and earlier and Unison 5.6 and earlier stored delimiters differently, with
        /// Old Driver ';' the field separator in ssms, and ',' the field separator in unison.
        /// All future versions of ssms driver will use ','
        /// Backwards compatibility means we must keep the OldMajorDelimiter Variant :(
        /// </summary>
        public const char OldMajorDelimiter = ';';
        /// <summary>
        /// Stored text joins pairs with MajorDelimiter and splits key from value with
        /// MinorDelimiter, e.g. "12=40,13=41" maps cardholder 12 to user 40 and cardholder 13 to
        /// user 41.
        /// </summary>
        public const char MajorDelimiter = ',';
        public const char MinorDelimiter = '=';
        private readonly string _nodeDataName;
        private readonly INodeDataProvider _serverData;

        public bool IsDirty { get;internal set; }
        private object _lock = new object();

        public CardHolderIdMap(INodeDataProvider serverDataProvider)
        {
            lock (_lock)
            {
                // If loading throws, the map is emptied and marked dirty, so the next Commit
                // writes an empty map.
                try
                {
                    _nodeDataName = "CardHolderMap";
                    _serverData = serverDataProvider;
                    BuildMappingsFromString(_serverData.Get(_nodeDataName));
                    // Loading goes through UpdateOrAdd, which sets the flag, so it is reset here
                    // to show the map matches what is stored.
                    IsDirty = false;
                }
                catch
                {
                    Clear();
                    IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Gives Add on this type overwrite semantics: an existing cardholder id takes the new user
        /// pk instead of throwing.
        /// </summary>
        public void Add(Int32 cardHolderId, Int32 userPk)
        {
            UpdateOrAdd(cardHolderId, userPk);
        }

        public void UpdateOrAdd(Int32 cardHolderId, Int32 userPk)
        {
            lock (_lock)
            {
                var containsKey = ContainsKey(cardHolderId);

                // Storing an identical pair again changes nothing and leaves IsDirty untouched.
                if (containsKey && this[cardHolderId] == userPk)
                    return;

                if (!containsKey)
                    base.Add(cardHolderId, userPk);
                else
                    this[cardHolderId] = userPk;
                IsDirty = true;
            }
        }

        public new Boolean Remove(Int32 cardHolderId)
        {
            lock (_lock)
            {
                var found = base.Remove(cardHolderId);
                if (found)
                    IsDirty = true;
                return found;
            }
        }

        public Boolean RemoveUserPk(Int32 userPk)
        {
            var cardholders = FindCardholderIds(userPk);
            // The method returns true only when at least one cardholder id was mapped to the user;
            // all such ids are removed.
            if (cardholders.Count == 0) return false;

            lock (_lock)
            {
                cardholders.ForEach(v => base.Remove(v));
                IsDirty = true;
                return IsDirty;
            }
        }

        public new void Clear()
        {
            lock (_lock)
            {
                // Clearing an already empty map does not mark it dirty.
                if (Count > 0)
                {
                    base.Clear();
                    IsDirty = true;
                }
            }
        }

        private void BuildMappingsFromString(string mapping)
        {
            if (String.IsNullOrWhiteSpace(mapping))
                return;
            
            // Any ';' marks the old layout, where each pair was stored user pk first:
            // "40=12;41=13" is rewritten to commas and read as cardholder 12 to user 40 and
            // cardholder 13 to user 41.
            var isOldVersion = mapping.Contains(OldMajorDelimiter);
            if (isOldVersion)
                mapping = mapping.Replace(CardHolderIdMap.OldMajorDelimiter, CardHolderIdMap.MajorDelimiter);

            var maps = mapping.Split(new char[] {CardHolderIdMap.MajorDelimiter});
            foreach (var map in maps)
            {
                if (String.IsNullOrWhiteSpace(map))
                    continue;
                var kvp = map.Split(new char[] {CardHolderIdMap.MinorDelimiter});
                // Pairs without '=' are skipped, pairs whose two parts are not both integers are
                // dropped, and any parts after the second are ignored.
                if (kvp.Length < 2) continue;
                if (Int32.TryParse(kvp[0], out var idKey) && Int32.TryParse(kvp[1], out var idValue))
                {
                    if (isOldVersion)
                        UpdateOrAdd(idValue, idKey);
                    else
                        UpdateOrAdd(idKey, idValue);
                }
            }
        }

        private string SaveMappingsToString()
        {
            lock (_lock)
            {
                // Entries come out in ascending cardholder id order and always in the comma
                // layout; an empty map gives an empty string.
                return String.Join(CardHolderIdMap.MajorDelimiter.ToString(),
                    this.Select(kvp => kvp.Key.ToString("d") + CardHolderIdMap.MinorDelimiter + kvp.Value.ToString("d")));
            }
        }

        public void Commit()
        {
            // The current map is written whatever IsDirty holds, and the flag is not reset here.
            var data = SaveMappingsToString();
            _serverData.Set(_nodeDataName, data);
        }

        public List<int> FindCardholderIds(int userPk)
        {
            lock (_lock)
            {
                // Every entry is scanned because the map is keyed by cardholder id; one user pk
                // can map to several cardholder ids.
                var cardholders = this.Where(kvp => kvp.Value == userPk).Select(kvp => kvp.Key).ToList();
                return cardholders;
            }
        }

        public Int32? FindUser(Int32 cardHolderId)
        {
            lock (_lock)
            {
                // An unknown cardholder id gives null rather than throwing.
                if (!ContainsKey(cardHolderId))
                    return null;

                return this[cardHolderId];
            }
        }

    }
}
