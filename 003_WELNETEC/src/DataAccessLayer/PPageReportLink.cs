/*
 * Wraps an IPPageObject passed at construction and returns it from GetOwner; the value is stored
 * as given, null included, and no member replaces it.
 */
using System.Windows.Forms;
using Solrovia.Unison.Common;
using NeoLinq.Backends;
using Solrovia.Unison.Abstractions;
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
    public class PPageReportLink
    {
        private IPPageObject Owner { get; set; } = null;

        public PPageReportLink(IPPageObject pOwner)
        {
            Owner = pOwner;
        }

        public IPPageObject GetOwner()
        {
            return Owner;
        }
    }
}
