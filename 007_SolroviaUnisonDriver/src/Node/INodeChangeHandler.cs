namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// A node changes based handler interface.   Node change handling is a form of a node graph handler, the TNodeType constraint cannot be
    /// applied directly to the interface (least the driver authors whole domain concept need conform to an unsupported type) however.
    /// The intent is that the UpdateHandler should treat the UnisonNode trees in this way in addition to their other abilties.     The driver will only call the Synchronize or Update method for any nodes that are complietly
    /// below any unbroken chain of types to the root node being managed by the driver.    When subsequent devices are added to satisfy
    /// the link between a root of the driver and the device (such as an area and a static hookup) then the handler will be called accordingly when the
    /// connection is established.
    ///
    /// </summary>
    /// <typeparam name="TNodeType">Type of node the component is compatible with</typeparam>
    public interface INodeChangeHandler<TNodeType> : IHandler<TNodeType>
    {
        /// <summary>
        /// Method to be called when the node type dependencies are activated by the driver.   This method is not
        /// called again on this instance until the driver is restarted.
        /// </summary>
        /// <param name="nc">Context for this node instance and the driving node being monitored</param>
        /// <param name="ns">Snapshot of the nodegraph being managed by this nucleus</param>
        /// <returns>Success or failure to do whole concept synchroniration - failure will eventually lead to a restart of the composition of handlers</returns>
        bool Synchronize(INodeContext nc, INodeSnapshot ns);

        /// <summary>
        /// Method to be called when a change in the node types / relations occurs that touches a node being managed by this driver
        /// </summary>
        /// <param name="nc">Context for this node instance and the driving node being monitored</param>
        /// <param name="cs">The change captured by the driver that has resulted in a call to this method</param>
        /// <returns>Success (true) or failure state</returns>
        bool Update(INodeContext nc, NodeChangeSet cs);
    }
}
