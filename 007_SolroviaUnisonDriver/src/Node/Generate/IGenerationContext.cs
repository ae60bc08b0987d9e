namespace Solrovia.Unison.Driver.Node.Generate
{
    /// <summary>
    /// The context a generator function is executed within
    /// </summary>
    public interface IGenerationContext
    {
        /// <summary>
        /// Builder instance that is used to stage nodes for changes or creation during a event
        /// generate operation for each generator function
        /// </summary>
        IStagedNode Stage { get; }
        /// <summary>
        /// Confirms progress of the task with a percentage value.
        /// </summary>
        /// <param name="percentage">Percentage value</param>
        void ConfirmProgress(int percentage);
    }
}
