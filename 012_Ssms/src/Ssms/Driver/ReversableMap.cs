using Solrovia.Unison.Driver.Node;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SSMS.Driver
{
    public class NullContext : IReversableMapContext
    {
        /// <summary>
        /// Returns an empty string, so entries using this context are saved without a third field.
        /// </summary>
        public string Serialise()
        {
            return string.Empty;
        }

        public void Deserialise(string data)
        {
            //no op on deserialise required.
        }
    }


    /// <summary>
    /// Map from unison to ssms bidirectionally. Updates persist once Commit() is called.
    /// </summary>
    public class ReversableMap<TKey, TValue, TContext>
        where TKey : struct
        where TValue : struct
        where TContext : IReversableMapContext, new()
    {
        /// <summary>
        /// Converters work with invariant culture so stored strings read back the same on any
        /// machine locale.
        /// </summary>
        private static TypeConverter KeyConverter = TypeDescriptor.GetConverter(typeof(TKey));
        private static TypeConverter ValueConverter = TypeDescriptor.GetConverter(typeof(TValue));

        public bool IsDirty { get; private set; }
        private readonly string _nodeDataName;
        private readonly INodeDataProvider _serverData;
        private Dictionary<TKey, TValue> _map;
        private Dictionary<TValue, TKey> _reverse;
        private Dictionary<TKey, TContext> _contexts;

        private const char MajorDelimiter = ';';
        private const char MinorDelimiter = '=';

        public ReversableMap(INodeDataProvider serverDataProvider, string nodeDataLookupName)
        {
            _serverData = serverDataProvider;
            _nodeDataName = nodeDataLookupName;

            // Corrupt or missing data leaves the map empty but not dirty, so the stored value
            // stays as is until some change is made.
            try
            {
                BuildMappingsFromString(_serverData.Get(_nodeDataName));
            }
            catch
            {
                _map = new Dictionary<TKey, TValue>();
                _reverse = new Dictionary<TValue, TKey>();
                _contexts = new Dictionary<TKey, TContext>();
            }
            IsDirty = false;
        }

        public TValue? Find(TKey key)
        {
            TValue result;

            return (_map.TryGetValue(key, out result)) ? result : (TValue?)null;
        }

        public TKey? FindReverse(TValue mappedValue)
        {
            TKey result;

            return (_reverse.TryGetValue(mappedValue, out result)) ? result : (TKey?)null;
        }

        public bool TryGetContext(TKey key, out TContext context)
        {
            return _contexts.TryGetValue(key, out context);
        }

        /// <summary>
        /// Create or update a map of TKey to TValue.   If key already exists we remove the old values from the reverse map also to maintain consistency
        /// Updates only persist once Commit() is called.
        /// </summary>
        public void UpdateOrCreateMap(TKey key, TValue newMappedValue)
        {
            TValue currentMapped;
            if (_map.TryGetValue(key, out currentMapped))
            {
                //Key already exists - if no new mapping is required then no update is needed.
                if (EqualityComparer<TValue>.Default.Equals(currentMapped, newMappedValue))
                    return;
                // The old value is dropped from the reverse map first so it no longer points back
                // at this key.
                _reverse.Remove(currentMapped);
            }

            TKey currentKey;
            // Keeps the map one-to-one: if another key owns the new value, that key loses its
            // mapping. For example, with 1->10 and 2->20, mapping 1->20 leaves only 1->20. Any
            // context for the evicted key is kept.
            if (_reverse.TryGetValue(newMappedValue, out currentKey)) //given value already mapped to another key
                _map.Remove(currentKey); // kick out the old key

            _map[key] = newMappedValue;
            _reverse[newMappedValue] = key;
            IsDirty = true;
        }

        /// <summary>
        /// Updates only persist once Commit() is called.
        /// </summary>
        public void DeleteMap(TKey key)
        {
            TValue newMappedValue;
            if (!_map.TryGetValue(key, out newMappedValue))
                return;
            // Context for the key is not removed here and is still saved with no matching map
            // entry skipped, since saving only walks _map.
            _map.Remove(key);
            _reverse.Remove(newMappedValue);
            IsDirty = true;
        }

        /// <summary>
        /// Create or update a map of TKey to TValue AND a special context detail (optional).  This context
        /// is stored as a serialised version and will be deserialised when the map is reinitialised.
        /// Updates only persist once Commit() is called.
        /// </summary>
        public void UpdateOrCreateMap(TKey key, TValue newMappedValue, TContext context)
        {
            UpdateOrCreateMap(key, newMappedValue);
            MapContext(key, context);
        }

        /// <summary>
        /// Change the context of a given key.  
        /// Updates only persist once Commit() is called.
        /// </summary>
        public void MapContext(TKey key, TContext context)
        {
            if (context == null)
            {
                DeleteContext(key);
                return;
            }

            TContext currentContext;
            // Uses the context's own Equals; without an override, only the same instance counts as
            // unchanged.
            if (_contexts.TryGetValue(key, out currentContext) && currentContext.Equals(context))
                return;// no change detected.

            _contexts[key] = context;
            IsDirty = true;
        }

        public void DeleteContext(TKey key)
        {
            // Removing a missing context keeps the current dirty state rather than clearing it.
            IsDirty = _contexts.Remove(key) || IsDirty;
        }

        public void Commit()
        {
            if (!IsDirty)
                return;

            var data = SaveMappingsToString();
            _serverData.Set(_nodeDataName, data);
            IsDirty = false;
        }

        private string SaveMappingsToString()
        {
            var data = _map.Select((kvp) =>
            {
                if (!_contexts.ContainsKey(kvp.Key))
                    return string.Format("{0}{1}{2}",
                        KeyConverter.ConvertToInvariantString(kvp.Key),
                        MinorDelimiter,
                        ValueConverter.ConvertToInvariantString(kvp.Value)
                        );

                // Entries with a context are saved as key=value=context, e.g. "4=17=abc"; context
                // text must not contain ';' or '=' or it will not read back intact.
                return string.Format("{0}{1}{2}{1}{3}",
                    KeyConverter.ConvertToInvariantString(kvp.Key),
                    MinorDelimiter,
                    ValueConverter.ConvertToInvariantString(kvp.Value),
                    _contexts[kvp.Key].Serialise());
            }
            );

            return String.Join(MajorDelimiter.ToString(), data);
        }

        private void BuildMappingsFromString(string mapping)
        {
            _map = new Dictionary<TKey, TValue>();
            _contexts = new Dictionary<TKey, TContext>();
            // Split on ';' only; a null stored string throws here and the constructor falls back
            // to empty maps.
            var maps = mapping.Split(new char[] { MajorDelimiter });
            foreach (var map in maps)
            {
                var kvp = map.Split(new char[] { MinorDelimiter });
                if (kvp.Length < 2) continue;

                TKey newkey = (TKey)KeyConverter.ConvertFromInvariantString(kvp[0]);
                TValue newvalue = (TValue)ValueConverter.ConvertFromInvariantString(kvp[1]);

                // A duplicate key throws and sends the whole load to the constructor's empty
                // fallback.
                _map.Add(newkey, (TValue)(newvalue));

                if (kvp.Length > 2 && !string.IsNullOrWhiteSpace(kvp[2]))
                {
                    var context = new TContext();
                    context.Deserialise(kvp[2]);
                    _contexts.Add(newkey, context);
                }
            }
            // Also throws if two keys share a value, with the same empty fallback.
            _reverse = _map.ToDictionary(kvp => kvp.Value, kvp => kvp.Key);
        }
    }
}
