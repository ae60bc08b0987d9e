/*
 * Versioned user whose UpdateData and UpdateBitmaps both raise UpdateVersion to the given version
 * and never lower it, so 7 then 5 leaves 7.
 */
using System;

namespace Solrovia.Unison.Driver.AccessControl.Versioning
{
    public class UserVersion : EntityVersion
    {
        public void UpdateData(long version)
        {
            UpdateVersion = Math.Max(UpdateVersion, version);
        }

        public void UpdateBitmaps(long version)
        {
            UpdateVersion = Math.Max(UpdateVersion, version);
        }
    }
}
