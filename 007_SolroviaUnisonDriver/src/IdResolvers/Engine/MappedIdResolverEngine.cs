/*
 * Keeps a two-way map between primary keys and driver ids that cannot be computed, stored as XML
 * in the NodeData row under the root node whose name is the map name. Lookups check the in-memory
 * dictionaries first and then reload from the database. If the key is still missing, ResolveId
 * allocates a new id: it first drops keys that no longer exist, then saves. A failed save returns
 * an empty string, and the engine reloads to pick up another writer's map before deciding whether
 * to retry. The last id issued is stored with the items so that allocation can continue from it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver.IdResolvers.Definition;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.IdResolvers.Engine
{
    internal class MappedIdResolverEngine : IIdResolver, IScheduleIdResolver, IAccessGroupIdResolver, ICardProfileIdResolver, IAccessScheduleIdResolver
    {
        private readonly IUnisonDataContextFactory _dataContextFactory;
        private readonly int _rootNodePk;
        private readonly string _mapName;
        /// <summary>
        /// Supplies the keys that still exist, used to drop stale entries before a new id is
        /// allocated.
        /// </summary>
        private readonly Func<List<int>> _getExistingKeys;

        /// <summary>
        /// Only LoadCache holds this lock; the pruning and allocation steps in CreateNewId run
        /// outside it.
        /// </summary>
        private readonly object _loadLock = new object();
        private readonly ConcurrentDictionary<int, object> _map = new ConcurrentDictionary<int, object>();
        /// <summary>
        /// Kept in step with _map so that ResolvePk is a single lookup. It depends on the id type's
        /// Equals and GetHashCode.
        /// </summary>
        private readonly ConcurrentDictionary<object, int> _invertedMap = new ConcurrentDictionary<object, int>();

        private readonly IMappedResolverDefinition _behaviour;
        /// <summary>
        /// The last id issued. It is passed to AllocateNew and written back as LastId.
        /// </summary>
        private object _lastId;

        /// <summary>
        /// The XML that was last loaded or saved. An empty value means nothing is loaded, so the
        /// next load will parse again.
        /// </summary>
        private string _serialisedString;

        public MappedIdResolverEngine(IUnisonDataContextFactory dataContextFactory, IMappedResolverDefinition definition, int rootNodePk, string mappingName, Func<List<int>> getExistingKeys)
        {
            _dataContextFactory = dataContextFactory;
            _behaviour = definition;
            _rootNodePk = rootNodePk;
            _mapName = mappingName;
            _getExistingKeys = getExistingKeys;

            _serialisedString = string.Empty;
            _lastId = null;
        }

        public void LoadCache()
        {
            lock (_loadLock)
            {
                var hadSerialisationErrors = false;
                using (var context = _dataContextFactory.NewContext())
                {
                    var map = context.NodeDatas.FirstOrDefault(d => d.Node_fk == _rootNodePk && !d.IsDeleted && d.Name == _mapName);

                    // No row, or an empty value, resets all in-memory state. Ids cached earlier
                    // are then gone until they are reloaded or allocated again.
                    if (map == null || string.IsNullOrEmpty(map.Value))
                    {
                        _serialisedString = string.Empty;
                        _lastId = null;
                        _map.Clear();
                        _invertedMap.Clear();
                        return;
                    }

                    // If the stored XML is unchanged, the load is skipped entirely.
                    if (string.Equals(_serialisedString, map.Value))
                    {
                        return;
                    }

                    var ser = new XmlSerializer(typeof(Mapping), new XmlRootAttribute { ElementName = "mapping" });
                    Mapping sBase = null;
                    try
                    {
                        using (var sw = new StringReader(map.Value))
                        {
                            sBase = ser.Deserialize(sw) as Mapping;
                        }
                    }
                    catch (Exception ex)
                    {
                        SupervisorLog.Warning($"Failed to load Mappings <{_mapName}> for Node <{_rootNodePk}> - list will be rebuilt", ex);
                        hadSerialisationErrors = true;
                    }
                    finally
                    {
                        // When parsing throws, or the result is not a Mapping, this falls back to
                        // an empty mapping, so the loop below adds nothing and LastId becomes
                        // null.
                        if (sBase == null)
                        {
                            sBase = new Mapping
                            {
                                LastId = string.Empty,
                                Items = new MapItem[0]
                            };
                        }
                    }

                    // Stored entries are merged into memory. A key already held keeps its current
                    // id, and keys missing from the stored XML are not removed here.
                    foreach (var mapItem in sBase.Items.Where(mapItem => !_map.ContainsKey(mapItem.pk)))
                    {
                        // An id that fails to parse is skipped and marks the map to be rewritten
                        // without it.
                        var id = _behaviour.Deserialize(mapItem.id);
                        if (id == null)
                        {
                            hadSerialisationErrors = true;
                            continue;
                        }

                        _map.TryAdd(mapItem.pk, id);
                        // If two keys share an id, the inverted map keeps the first key added.
                        _invertedMap.TryAdd(id, mapItem.pk);
                    }

                    _lastId = !string.IsNullOrEmpty(sBase.LastId) ? _behaviour.Deserialize(sBase.LastId) : null;
                    _serialisedString = map.Value;
                }

                // After any parse problem, the map is saved again from what was loaded, which
                // drops the unreadable items.
                if (!hadSerialisationErrors)
                {
                    return;
                }

                // A failed save leaves the stored string empty, so the next load parses and saves
                // again.
                var saved = PersistMap();
                _serialisedString = saved;
            }
        }

        /// <summary>
        /// Checks memory, then reloads, then allocates. For example, for key 42 with no stored
        /// entry, CreateNewId saves 42 with a new id, the reload brings it into _map, and the final
        /// lookup returns it. If allocation gives up, TryGetValue leaves id null and null is
        /// returned.
        /// </summary>
        public object ResolveId(int pk)
        {
            if (_map.TryGetValue(pk, out var id))
            {
                return id;
            }

            LoadCache();

            if (_map.TryGetValue(pk, out id))
            {
                return id;
            }

            CreateNewId(pk);

            _map.TryGetValue(pk, out id);

            return id;
        }

        /// <summary>
        /// Never allocates. An id that is empty, or unknown even after a reload, gives null.
        /// </summary>
        public int? ResolvePk(object id)
        {
            if (_behaviour.IsEmptyId(id))
            {
                return null;
            }

            if (_invertedMap.TryGetValue(id, out var pk))
            {
                return pk;
            }

            LoadCache();

            if (_invertedMap.TryGetValue(id, out pk))
            {
                return pk;
            }

            return null;
        }

        private void CreateNewId(int newPk)
        {
            // Contains on the list is a linear scan, so pruning costs about the number of mapped
            // keys times the number of existing keys.
            var currentKeys = _getExistingKeys();
            // Mapped keys that no longer exist are removed from both dictionaries. The pruned map
            // is then saved and reloaded before allocation.
            var mappedKeysToRemove = _map.Keys.Where(k => !currentKeys.Contains(k)).ToList();

            if (mappedKeysToRemove.Any())
            {
                //Remove any of the mapped keys that aren't still valid
                foreach (var mappedKey in mappedKeysToRemove)
                {
                    if (_map.TryRemove(mappedKey, out var mappedId))
                    {
                        _invertedMap.TryRemove(mappedId, out _);
                    }
                }

                //Save the Cleaned Map
                PersistMap();

                //Reload
                LoadCache();
            }

            var saved = false;
            // The loop stops once a save succeeds, or once a reload brings in newPk from another
            // writer.
            while (!saved && !_map.ContainsKey(newPk))
            {
                // A null result from AllocateNew means no id can be issued; the method returns
                // with nothing saved.
                var initialId = _behaviour.AllocateNew(newPk, _lastId, _map.Values);

                if (initialId == null)
                {
                    return;
                }

                var loadedBefore = _serialisedString;
                // PersistMap saves the current map plus the new pair and makes the new id the
                // LastId. Any non-empty return counts as success, and the reload that follows puts
                // the pair into memory.
                saved = (PersistMap(newPk, initialId) != string.Empty);

                //Reload
                LoadCache();

                // Nothing new was stored by another writer, so a retry would fail the same way.
                if (!saved && string.Equals(loadedBefore, _serialisedString))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Serialises the in-memory map, plus the optional new pair, and writes it into the
        /// NodeData row, creating the row if it is missing. It returns the XML that was saved, or
        /// an empty string on any save failure. _lastId in memory is not changed here; the new
        /// value arrives through the next LoadCache.
        /// </summary>
        private string PersistMap(int? newPk = null, object newId = null)
        {
            var ser = new XmlSerializer(typeof(Mapping), new XmlRootAttribute { ElementName = "mapping" });
            var s = _map.Select(kvp => new MapItem { pk = kvp.Key, id = _behaviour.Serialize(kvp.Value) }).ToList();
            var t = _lastId != null ? _behaviour.Serialize(_lastId) : string.Empty;

            if (newPk != null)
            {
                s.Add(new MapItem { pk = newPk.Value, id = _behaviour.Serialize(newId) });
                t = _behaviour.Serialize(newId);
            }

            //Persist Map
            var mapToSave = new Mapping { LastId = t, Items = s.ToArray() };
            var sb = new StringBuilder();
            using (var sw = new StringWriter(sb))
            {
                ser.Serialize(sw, mapToSave);
            }
            var serialisedString = sb.ToString();

            using (var cxt = _dataContextFactory.NewContext())
            {
                // Uses the same row filter as LoadCache, so the save and the load work on the same
                // entry.
                var nodeData = cxt.NodeDatas.FirstOrDefault(d => d.Node_fk == _rootNodePk && !d.IsDeleted && d.Name == _mapName);

                if (nodeData == null)
                {
                    nodeData = new NodeData()
                    {
                        Name = _mapName,
                        Node_fk = _rootNodePk
                    };
                    cxt.NodeDatas.Add(nodeData);
                }

                nodeData.Value = serialisedString;

                try
                {
                    cxt.SaveChanges(false);
                }
                catch (System.Data.Entity.Infrastructure.DbUpdateConcurrencyException)
                {
                    //ignore optimistic locking, do not log however...
                    return string.Empty;
                }
                catch (System.Data.DBConcurrencyException)
                {
                    //ignore optimistic locking, do not log however...
                    return string.Empty;
                }
                catch (Exception ex)
                {
                    SupervisorLog.Warning($"Failed to Create and Save current map for Mappings <{_mapName}> for Node <{_rootNodePk}>", ex);
                    return string.Empty;
                }
            }

            return serialisedString;
        }
    }

    /// <summary>
    /// The stored XML form. With the root named "mapping", LastId becomes an element, Items an
    /// array of entries, and each MapItem writes its pk and id as attributes.
    /// </summary>
    [Serializable]
    public class Mapping
    {
        public string LastId;

        public MapItem[] Items;
    }

    [Serializable]
    public class MapItem
    {
        [XmlAttribute] public int pk;

        [XmlAttribute] public string id;
    }
}
