/*
 * Supplies the reserved driver's fixed identity: a constant Guid and the name "Reserved", rebuilt
 * on each read but never changing.
 */
using Solrovia.Unison.Common.Schema;
using System;

namespace Solrovia.Unison.Common.Reserved
{
    public class ReservedInformation : IDriverInfo
    {
        public Guid Id
        {
            get { return new Guid("34C2B880-677A-48ED-B3D0-EB715ED50C07"); }
        }

        public string Name
        {
            get { return "Reserved"; }
        }
    }
}
