using QUARIRIA.XMLSchemaLibrary;
using SSMS.Schema.Nodes;
using System.Collections.Generic;
using System.Linq;

namespace SSMS.Driver
{
    /// <summary>
    /// Maps Event Catecory type to XML_AlarmDef[] statuses. Driver Constructor
    /// initialises event translations for reader doors, exit request buttons, 
    /// system alarms, power monitoring, battery, zone and lockdown alarms.
    /// Used to determine a default (on start sending initial state from SSMS) and
    /// on firing event to do event translation from the SSMS events to unison event types.
    /// </summary>
    internal class DeviceEventMapping
    {
        /// <summary>
        /// Entries for a node type are kept in the order added; lookups return the first match, so
        /// earlier entries win on duplicate names or codes.
        /// </summary>
        private Dictionary<SSMNodeType, List<XML_AlarmDef>> _deviceStatusMap =
            new Dictionary<SSMNodeType, List<XML_AlarmDef>>();

        public DeviceEventMapping()
        {
        }

        internal bool ContainsKey(SSMNodeType nodeType)
        {
            return _deviceStatusMap.ContainsKey(nodeType);
        }

        /// <summary>
        /// Repeated calls for the same node type append to its list and do not replace it.
        /// </summary>
        public void Add(SSMNodeType nodeType, XML_AlarmDef[] alarmList)
        {
            if (!_deviceStatusMap.ContainsKey(nodeType))
                _deviceStatusMap[nodeType] = new List<XML_AlarmDef>();

            _deviceStatusMap[nodeType].AddRange(alarmList);
        }

        /// <summary>
        /// Attempt to find translations for event node types
        /// </summary>
        internal bool TryGetValue(SSMNodeType nodeType, out List<XML_AlarmDef> alarms)
        {
            if (_deviceStatusMap.TryGetValue(nodeType, out alarms))
                return true;

            return false;
        }

        /// <summary>
        /// Get SSMS Event Code From an Event Name
        /// </summary>
        /// <returns>positive integer representing approximate SSMS event or -1 if no match found</returns>
        internal int GetAlarmCodeFromName(SSMNodeType nodeType, string eventName)
        {
            // Returns -1 when the node type is unknown, has no entries, or no description matches
            // exactly, with case counted.
            if (!TryGetValue(nodeType, out List<XML_AlarmDef> value))
                return -1;

            if (value.Count == 0) return -1;

            var returnValue = value.Where(a => a.AlarmDescription == eventName).FirstOrDefault()?.AlarmCode;
            return returnValue == null ? -1 : returnValue.Value;
        }

        /// <summary>
        /// Returns null in the same cases where the name lookup would return -1.
        /// </summary>
        internal string GetAlarmNameFromCode(SSMNodeType nodeType, int responseMnemonic)
        {
            if (!TryGetValue(nodeType, out List<XML_AlarmDef> value))
                return null;

            if (value.Count == 0) return null;

            var returnValue = value.Where(a => a.AlarmCode == responseMnemonic).FirstOrDefault();
            return returnValue?.AlarmDescription;
        }
    }
}
