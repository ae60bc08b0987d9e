/*
 * Lookup helpers for Event rows, added as extension methods on the Event table. Single-event
 * lookups go through the context's GetCachedEvent, keyed by a device type and a numeric event id;
 * the enum overloads turn the enum into that number with Tools.GetEnumValue. The query methods
 * return IQueryable sequences filtered by device type or by event flag bits, which run only when
 * enumerated. The last method passes its arguments straight to a stored procedure.
 */
using System;
using System.Linq;
using Solrovia.Unison.Abstractions.Enums;
using WELNETEC.Devices.Reserved;
using WELNETEC.Support;

namespace WELNETEC.DataAccessLayer
{
    public static class EventTableExtensions
    {
        /// <summary>
        /// Reserved events are looked up under the device type that GetReservedDeviceType returns,
        /// not under a caller-supplied one.
        /// </summary>
        static public Event GetReservedEvent(this DatastoreTable<Event> pTable, ReservedEvent eEventID)
        {
            WELNETEC4Main pDB = pTable.Context;
            Event pEvent = pDB.GetCachedEvent(pDB.GetReservedDeviceType(), Tools.GetEnumValue(eEventID));

            return pEvent;
        }

        /// <summary>
        /// Converts the enum with Tools.GetEnumValue and calls the int overload.
        /// </summary>
        static public Event GetEventByID(this DatastoreTable<Event> pTable, DeviceType pDeviceType, Enum eEventID)
        {
            return GetEventByID(pTable, pDeviceType, Tools.GetEnumValue(eEventID));
        }

        static public Event GetEventByID(this DatastoreTable<Event> pTable, DeviceType pDeviceType, int iEventID)
        {
            WELNETEC4Main pDB = pTable.Context;
            Event pEvent = pDB.GetCachedEvent(pDeviceType, iEventID);

            return pEvent;
        }

        /// <summary>
        /// Compares the DeviceType reference inside the query; nothing runs until the result is
        /// enumerated.
        /// </summary>
        static public IQueryable<Event> GetEventsByDeviceType(this DatastoreTable<Event> pTable, DeviceType pDeviceType)
        {
            return 
                from e in pTable
                where e.DeviceType == pDeviceType
                select e;
        }

        /// <summary>
        /// Matches every event with the BlockMode bit set, whatever other flag bits it has.
        /// </summary>
        static public IQueryable<Event> GetBlockModeEvents(this DatastoreTable<Event> pTable)
        {
            return
                from e in pTable
                where (e.EventFlags & EventFlags.BlockMode) != 0
                select e;
        }

        static public IQueryable<Event> GetZoneModeEvents(this DatastoreTable<Event> pTable)
        {
            return
                from e in pTable
                where (e.EventFlags & EventFlags.ZoneDisarmedMode) != 0
                select e;
        }

        /// <summary>
        /// Calls SpSetNodeEventValue with the same arguments and returns its int result unchanged.
        /// </summary>
        static public int LowLevelSpSetNodeEventValue(this DatastoreTable<Event> pTable, int iNodePK, int iEventPK, int iValue, string strText, DateTime dtSourceDate, bool bBlocked, bool bTestMode, int? iModePrio, int iDefaultValue, string strCookie)
        {
            WELNETEC4Main pDB = pTable.Context;

            return pDB.SpSetNodeEventValue(iNodePK, iEventPK, iValue, strText, dtSourceDate, bBlocked, bTestMode, iModePrio, iDefaultValue, strCookie);
        }
    }
}
