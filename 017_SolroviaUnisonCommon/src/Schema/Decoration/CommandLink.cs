/*
 * Describes a link between a command type and a node type. The link has an optional visibility
 * condition made of a property, a comparator and an integer to compare against. The generic
 * subclass fixes both types from its type arguments, so it can be built without arguments.
 */
using System;
using System.Reflection;
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public class CommandLink : ICommandLinkDecoration
    {
        private readonly Type _commandType;
        private readonly Type _nodeType;

        public CommandLink(Type commandType, Type nodeType)
        {
            _commandType = commandType;
            _nodeType = nodeType;
        }

        public Type CommandType { get { return _commandType; } }

        public Type NodeType { get { return _nodeType; } }

        /// <summary>
        /// A link counts as conditional once Event is set; Comparor and ComparedValue are not
        /// checked.
        /// </summary>
        public bool HasVisibilityConditions
        {
            get { return Event != null; }
        }

        public PropertyInfo Event { get; set; }

        public TermComparator Comparor { get; set; }

        public int ComparedValue { get; set; }
    }

    public class CommandLink<TCommandType, TNodeType> : CommandLink
    {
        public CommandLink() : base(typeof(TCommandType), typeof(TNodeType))
        { }
    }
}
