using System;

namespace Solrovia.Unison.Driver.Node.Generate.Reporting
{
    /// <summary>
    /// A failure of a generate run; a null NodePk means the whole run rather than one node.
    /// </summary>
    internal class GenerateFailure : IGenerateFailure
    {
        public int? NodePk { get; set; }

        public Exception Exception { get; set; }

        /// <summary>
        /// The messages of the exception and its inner exceptions, outermost first.
        /// </summary>
        protected string FullErrorMessage
        {
            get
            {
                var message = string.Empty;
                for (var e = Exception; e != null; e = e.InnerException)
                {
                    message += (message.Length == 0 ? string.Empty : " -> ") + e.Message;
                }
                return message;
            }
        }

        public virtual string Message => NodePk.HasValue
            ? "GenerateFailure for node #" + NodePk.Value + ": " + FullErrorMessage
            : "GenerateFailure: " + FullErrorMessage;
    }

    /// <summary>
    /// A configuration class whose node type could not be resolved.
    /// </summary>
    internal class NodeTypeProcessFailure : GenerateFailure, INodeTypeGenerateFailure
    {
        public Type ConfigurationClass { get; set; }

        public override string Message => "NodeTypeProcessFailure for " + ConfigurationClass?.FullName + ": " + FullErrorMessage;
    }

    /// <summary>
    /// A relation that could not be written; IsCore marks a failure of the relation pass as a
    /// whole.
    /// </summary>
    internal class RelationProcessFailure : GenerateFailure, IRelationGenerateFailure
    {
        public bool IsCore { get; set; }
        public string SourceTypeName { get; set; }
        public string SourceParamName { get; set; }
        public string SourceNodeName { get; set; }
        public string SerialisedTargetValue { get; set; }

        public override string Message => IsCore
            ? "RelationProcessFailure: " + FullErrorMessage
            : $"RelationProcessFailure for node '{SourceNodeName}' ({SourceTypeName}.{SourceParamName} = '{SerialisedTargetValue}'): " + FullErrorMessage;
    }

    internal class ReferenceProcessFailure : GenerateFailure
    {
        public override string Message => "ReferenceProcessFailure: " + FullErrorMessage;
    }

    internal class StatusSetupFailure : GenerateFailure
    {
        public override string Message => "StatusSetupFailure for node #" + NodePk + ": " + FullErrorMessage;
    }
}
