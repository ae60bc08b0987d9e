/*
 * Keeps an ordered list of command links in which each pair of command type and node type appears
 * at most once. Add rejects duplicates with an exception. The GetOrDefault methods return the
 * stored link for a pair, creating and storing one when none exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public class CommandLinkRepository: IEnumerable<CommandLink>
    {
        private readonly List<CommandLink> _commandHooks = new List<CommandLink>();

        public void Add(CommandLink link)
        {
            // A null link is ignored silently rather than rejected.
            if (link == null)
                return;

            // Pairs are compared by type identity; a second link for the same pair throws
            // ArgumentException naming both types.
            if (_commandHooks.Any(c => c.CommandType == link.CommandType && c.NodeType == link.NodeType))
                throw new ArgumentException(string.Format("Repository already contains Command Link for Command {0} for Type {1}", link.CommandType.Name, link.NodeType.Name));

            _commandHooks.Add(link);
        }

        /// <summary>
        /// Always returns the typed generic link. A plain CommandLink already stored for the pair
        /// is replaced as below, so callers get typed access.
        /// </summary>
        public CommandLink<TCommandType, TNodeType> GetOrDefault<TCommandType, TNodeType>()
        {
            var found = _commandHooks.FirstOrDefault(c => c.CommandType == typeof(TCommandType) && c.NodeType == typeof(TNodeType));
            var link = found as CommandLink<TCommandType, TNodeType>;

            if (link != null)
                return link;

            link = new CommandLink<TCommandType, TNodeType>();
            if (found == null)
            {
                _commandHooks.Add(link);
                return link;
            }

            // A plain link added for this pair gives its place and its condition to the typed one.
            link.Event = found.Event;
            link.Comparor = found.Comparor;
            link.ComparedValue = found.ComparedValue;
            // Replacing at the same index keeps enumeration order unchanged. IndexOf finds the old
            // link by reference, since CommandLink does not override Equals.
            _commandHooks[_commandHooks.IndexOf(found)] = link;

            return link;
        }

        /// <summary>
        /// Unlike the generic overload, an existing plain CommandLink is returned as it is.
        /// </summary>
        public CommandLink GetOrDefault(Type commandType, Type nodeType)
        {
            var link = _commandHooks.FirstOrDefault(c => c.CommandType == commandType && c.NodeType == nodeType);

            if (link != null)
                return link;

            // Builds CommandLink<commandType, nodeType> by reflection, so a link created here has
            // the same runtime type as one from the generic overload.
            link = Activator.CreateInstance(typeof(CommandLink<,>).MakeGenericType(commandType, nodeType)) as CommandLink;
            _commandHooks.Add(link);

            return link;
        }

        #region IEnumerable implementation

        public IEnumerator<CommandLink> GetEnumerator()
        {
            return _commandHooks.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _commandHooks.GetEnumerator();
        }
        #endregion
    }
}
