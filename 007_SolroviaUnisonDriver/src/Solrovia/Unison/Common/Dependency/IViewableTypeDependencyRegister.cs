namespace Solrovia.Unison.Common.Dependency
{
    /// <summary>
    /// A received for registration of types, with a logical object that
    /// can be viewed to see what types have been registered.
    /// </summary>
    public interface IViewableTypeDependencyRegister : ITypeDependencyRegister
    {
        /// <summary>
        /// What has been registered so far.
        /// </summary>
        IRegisteredTypes CurrentRegistrations { get; }
    }
}
