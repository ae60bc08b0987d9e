/*
 * An action tied to a Method and to one node or a list of nodes, with flags, a delay in seconds, a
 * name and a confirmation setting. SupportFlags tests the flags, and parameter data comes through
 * IPPageObject.
 */
using System.Collections.Generic;
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
    public interface IMethodAction : IPPageObject
    {
        ActionFlags ActionFlags { get; set; }
        int DelaySeconds { get; set; }
        string Name { get; set; }
        Node Node { get; set; }
        List<Node> Nodes { get; set; }
        Method Method { get; set; }
        bool SupportFlags(ActionFlags eFlags);
        bool RequireConfirmation { get; set; }
    }
}
