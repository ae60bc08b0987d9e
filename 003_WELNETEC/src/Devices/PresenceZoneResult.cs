/*
 * Holds the presence zones entered and exited; the sets drop duplicates, and AnyChange is true
 * when either set is non-empty.
 */
using WELNETEC.DataAccessLayer;

using System;
using System.Collections.Generic;

namespace WELNETEC.Devices
{
    public class PresenceZoneResult
    {
        public PresenceZoneResult()
        {
            EnterZones = new HashSet<PresenceZone>();
            ExitZones = new HashSet<PresenceZone>();
        }
        public HashSet<PresenceZone> EnterZones { get; set; }
        public HashSet<PresenceZone> ExitZones { get; set; }

        public Boolean AnyChange => EnterZones.Count > 0 || ExitZones.Count > 0;
    }
}
