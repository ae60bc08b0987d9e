/*
 * Defines the kinds of access control entities and changes, and a pair of settable delegates.
 * Synchronize takes a node context and a sequence of changes; Update takes a node context and a
 * change set; each returns a bool.
 */
using System;
using System.Collections.Generic;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.AccessControl
{
    public enum AccessControlEntityType
    {
        Card,
        User,
        AccessGroup
    }

    public enum AccessControlChangeType
    {
        Removed,
        Added,
        Modified
    }

    public interface IAccessControlChangeHandlerFunctions
    {
        Func<INodeContext, IEnumerable<AccessControlChange>, bool> Synchronize { get; set; }
        Func<INodeContext, AccessControlChangeSet, bool> Update { get; set; }
    }

    /// <summary>
    /// Receives the access control changes for nodes of type TNode.
    /// </summary>
    public interface IAccessControlChangeHandler<TNode> : IUpdateHandler<TNode, AccessControlChange, AccessControlChangeSet>
    {
    }
}
