/*
 * Maps event global type keys to the symbol and priority of a node status, and serializes these
 * rows as XML attributes inside a settings root. The table keeps its rows and a list of known
 * event types given through AddEventGlobalEnumType. Its indexer returns the rows for one key, or,
 * for key -1, builds default rows for event types that have no row yet. A comparer orders rows by
 * descending priority.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace WELNETEC
{
    public class EventGlobalTypeData
    {
        public int Key { get; set; }

        public string Desc { get; set; }
    }

    public class NodeStatusRowData
    {
        [XmlAttribute("key")]
        [Description("Key")]
        public int Key { get; set; }

        [XmlAttribute("eventglobaltype")]
        [Description("Event Global Type")]
        public string EventGlobalType { get; set; }

        [XmlAttribute("symbolid")]
        [Description("Symbol ID")]
        public int SymbolID { get; set; }

        [XmlAttribute("priority")]
        [Description("Priority")]
        public int Priority { get; set; }

        /// <summary>
        /// The SymbolID and Priority of 1 here match the values the table indexer gives to the
        /// default rows it builds.
        /// </summary>
        public NodeStatusRowData()
        {
            Key = 0;
            EventGlobalType = "";
            SymbolID = 1;
            Priority = 1;
        }
    }

    public class SortNodeStatusRowDataTable : IComparer<NodeStatusRowData>
    {
        public int Compare(NodeStatusRowData loh, NodeStatusRowData roh)
        {
            if(loh.Priority == roh.Priority)
            {
                return 0;
            }

            // Compare(row with 1, row with 3) returns 1, so the priority 3 row sorts ahead of it,
            // and equal priorities return 0.
            return loh.Priority < roh.Priority ? 1 : -1;
        }
    }

    public class NodeStatusRowDataTable
    {
        [XmlArray("NodeStatusItems")]
        [XmlArrayItem("NodeStatus")]
        public List<NodeStatusRowData> Rows { get; set; }

        public NodeStatusRowDataTable()
        {
            Rows = new List<NodeStatusRowData>();
            EventGlobalEnumList = new List<EventGlobalTypeData>();
        }

        /// <summary>
        /// Set only by AddEventGlobalEnumType and not written to XML, so after deserialization it
        /// stays the empty list from the constructor until that call.
        /// </summary>
        [XmlIgnore]
        private List<EventGlobalTypeData> EventGlobalEnumList { get; set; }

        public void AddEventGlobalEnumType(Func<List<EventGlobalTypeData>> func)
        {
            // Key -1 is the default entry the indexer relies on. It is added to the list that func
            // returns, and it is kept only if func hands back the same list instance on each of
            // its calls.
            if(func.Invoke()?.FirstOrDefault(x => x.Key == -1) == null)
            {
                func.Invoke().Add(new EventGlobalTypeData { Key = -1, Desc = "Default" });
            }

            EventGlobalEnumList = func();
        }

        [XmlIgnore]
        public List<NodeStatusRowData> this[int key]
        {
            get
            {
                ///key == -1 return Eg: default value.
                if(key != -1)
                {
                    // Any key other than -1 returns the matching rows, or an empty list when none
                    // match.
                    return Rows.Where(x => x.Key == key)?.ToList();
                }

                if(EventGlobalEnumList == null || EventGlobalEnumList.Count() <= 0)
                {
                    return null;
                }

                // Defaults are built only when a row with key -1 exists. With event keys -1, 1, 2,
                // 3 and rows keyed -1 and 2, keys 1 and 3 get new rows with priority 1 and symbol
                // 1, in event list order. In other cases the result is null.
                if(Rows.FirstOrDefault(x => x.Key == key) != null)
                {
                    var allKeysExceptDefault = 
                         EventGlobalEnumList.Where(x => x.Key != -1).Select(x => x.Key).
                         Except(Rows.Where(x => x.Key != key).Select(x => x.Key));

                    if(allKeysExceptDefault != null && allKeysExceptDefault.Count() > 0)
                    {
                        var ret = new List<NodeStatusRowData>();
                        EventGlobalEnumList.ForEach(x => 
                        { 
                            allKeysExceptDefault.ToList().ForEach(y => 
                            {
                                if(y == x.Key)
                                {
                                    ret.Add( new NodeStatusRowData { Key = x.Key, EventGlobalType = x.Desc, Priority = 1, SymbolID = 1 });
                                }
                            }); 
                        });

                        return ret;
                    }
                }

                return null;
            }
        }
    }

    [Serializable]
    [XmlRoot("NodeStatusSettings", Namespace = "http://www.vendor.example", IsNullable = true)]
    public class NodeStatusRowDataSettings
    {
        [XmlElement("NodeStatusRowDataTable")]
        public NodeStatusRowDataTable Items { get; set; }

        public NodeStatusRowDataSettings() 
        {
            Items = new NodeStatusRowDataTable();
        }
    }
}
