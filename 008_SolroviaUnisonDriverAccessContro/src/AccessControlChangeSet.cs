/*
 * Exposes a versioned set of int changes as access control changes, adding a tree path and a
 * mapping checker that only this assembly can set.
 */
using Solrovia.Unison.Driver.Core;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.AccessControl
{
    /// <summary>
    /// Documented in Solrovia.Unison.Driver.AccessControl.dll
    /// </summary>
    public class AccessControlChangeSet :
        ChangeSet<int>,
        IEnumerable<AccessControlChange>
    {
        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public new long Version => base.Version;

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public string TreePath { get; internal set; }

        /// <summary>
        /// Documented in Solrovia.Unison.Driver.AccessControl.dll
        /// </summary>
        public IAccessControlMapChecker MappingChecker { get; internal set; }

        /// <summary>
        /// Internal, so only this assembly builds sets; the changes and version go straight to the
        /// base set.
        /// </summary>
        internal AccessControlChangeSet(IEnumerable<AccessControlChange> changes, long version)
            : base(changes, version)
        {
        }

        /// <inheritdoc />
        public new IEnumerator<AccessControlChange> GetEnumerator()
        {
            // Typed enumeration goes through the base Cast, so a foreach over this set yields
            // AccessControlChange items.
            return base.Cast<AccessControlChange>();
        }

        /// <summary>
        /// The untyped enumerator comes straight from the base set.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return base.GetEnumerator();
        }
    }
}
