namespace Solrovia.Unison.Driver.Lifetime
{
    /// <summary>
    /// Interface for accessing node activator from node lifetime subscriber.
    /// </summary>
    interface IManualNodeActivator
    {
        /// <summary>
        /// method to be called in order to deactivate any activated node.
        /// </summary>
        /// <param name="nodePk">Node Pk that needs to be deactivated</param>
        void DeactivateNode(int nodePk);

        /// <summary>
        /// Method to be called in order to activate any deactivated node.
        /// </summary>
        /// <param name="nodePk">Node Pk that needs to be activated</param>
        /// <param name="minNodeVersion">Minimum Node version that need to be applied.</param>
        void ActivateNode(int nodePk, long? minNodeVersion);
    }
}
