using System.Xml.Serialization;
using System.Linq.Expressions;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;
using F=Solrovia.Unison.Abstractions.Extensions.FieldExtension;
using C=Solrovia.Unison.Abstractions;
using I=Solrovia.Unison.Abstractions.Interfaces;
namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// A plain holder combining a node type, an event and the config for it; it is not an entity
    /// and has no change tracking or refresh.
    /// </summary>
    public class TermTemplateDetail
    {
        /// <summary> The node type that props up this term template detail </summary>
        public NodeType NodeType { get; set; }
        /// <summary> The event that props up this term template detail </summary>
        public Event Event { get; set; }
        /// <summary> the config to be applied to the event </summary>
        public TermTemplateConfig Config { get; set; }


    }
}
