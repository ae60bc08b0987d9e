using System.Collections.Generic;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.Loading
{
    /// <summary>
    /// Represents an implementation of a node loader that knows how to convert the result of
    /// a stored procedure LoadNodes into the appropriate UnisonNode object to represent the source.
    /// </summary>
    interface IUnisonNodeCreator
    {
        /// <summary>
        /// Builds one UnisonNode from the rows loaded for a single node: its params, relations and
        /// references.
        /// </summary>
        UnisonNode CreateNode(Model.Entities.Node theNode, List<NodeParam> theNodeParams, List<NodeRelation> theNodeRelations,
                              List<NodeReference> theNodeReferences);
    }
}
