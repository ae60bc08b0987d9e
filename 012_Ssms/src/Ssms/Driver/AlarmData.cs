/*
 * Holds a set of alarm ids and converts it to and from a string through the shared serialization
 * helpers, so it can be stored as text.
 */
using System.Collections.Generic;

namespace SSMS.Driver
{
    public class AlarmData
    {
        public HashSet<int> AlarmIds { get; set; }

        public AlarmData()
        {
        }

        public AlarmData(HashSet<int> alarmIds)
        {
            AlarmIds = alarmIds;
        }

        public AlarmData(int alarmId)
        {
            // The single-id constructor builds a new set, while the set constructor keeps the
            // caller's set as given.
            AlarmIds = new HashSet<int>();
            AlarmIds.Add(alarmId);
        }

        public override string ToString()
        {
            return WELNETEC.Support.SerializationTools.SerializeObject(this);
        }

        public static AlarmData FromString(string data)
        {
            return WELNETEC.Support.SerializationTools.DeserializeString<AlarmData>(data);
        }

    }
}
