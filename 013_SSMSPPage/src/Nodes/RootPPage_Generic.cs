/*
 * Property page for the SsmsServer root node, with no added behaviour.
 */
using Solrovia.Unison.Client.PropertyPage;
using SSMS.Schema.Nodes;

namespace SSMS.PPage.Nodes
{
    public class RootPPage_Generic : NodePPage<SsmsServer>
    {
        public RootPPage_Generic() { }
    }
 
}
