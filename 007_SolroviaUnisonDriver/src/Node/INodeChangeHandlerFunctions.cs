using System;

namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// An internal interface used to define node change handling request without
    /// defining an entire handler through member functions in a class.
    /// </summary>
    /// <remarks>
    /// This 'inline' definition captures the provided actions as the driver does
    /// not need to directly access them as accessors.   It is expected that the
    /// driver will always call the method respsonsible for a supplied request.
    /// </remarks>
    public interface INodeChangeHandlerFunctions
    {
        /// <summary>
        /// Supplies a method to do whole of domain concept state synchronization which is called
        /// once by the driver when the triggering node type dependencies are activated or brought online.
        /// </summary>
        Func<INodeContext, INodeSnapshot, bool> Synchronize { get; set; }
        /// <summary>
        /// Supplies a method to deal with changes in the domain concept that arise while installed or 
        /// online in the driver instance.   This method is called after a call to the synchronisation
        /// method has been made by the driver instance during lifetime management.
        /// </summary>
        Func<INodeContext, NodeChangeSet, bool> Update { get; set; }
    }
}
