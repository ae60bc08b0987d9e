using System;

namespace Solrovia.Unison.Driver.Node.Generate
{
    /// <summary>
    /// High level interface describing the processing of a requested generation of node configuration
    /// This interface provides optional report response callbacks and error handling behaviour. Also staging functions
    /// to define custom pre-generation processing patterns.
    /// </summary>
    public interface IGenerator
    {
        /// <summary>
        /// Custom processing step that needds to be done prior to generating configuration.
        /// Use this step to prime the generator state processing prior to generation.
        /// </summary>
        IGenerator Stage(Action<IGenerationContext> preparer);

        /// <summary>
        /// Custom processing step that needds to be done prior to generating configuration,
        /// with the ability to report errors encountered while preparing.
        /// </summary>        
        IGenerator Stage(Action<IGenerationContext, IGenerationErrorReporter> preparer);

        /// <summary>
        /// A callback to be made at the end of a generation operation with the report
        /// of the changes made.
        /// </summary>
        IGenerator GenerateComplete(Action<IGenerateReport> action);

        /// <summary>
        /// A callback to be made at the end of a generation operation with the report
        /// of the changes made, with the ability to report errors.
        /// </summary>
        IGenerator GenerateComplete(Action<IGenerateReport, IGenerationErrorReporter> action);

        /// <summary>
        /// A callback to be made when a generation operation succeeds.
        /// </summary>
        [Obsolete("Use GenerateComplete instead")]
        IGenerator GenerateSuccess(Action action);

        /// <summary>
        /// A callback to be made when a generation operation fails.
        /// </summary>
        [Obsolete("Use GenerateComplete instead")]
        IGenerator GenerateFailure(Action action);

        /// <summary>
        /// Commit a generation operation by building a new configuration based on the constructed staging data
        /// and then executing an update operation on the configuration data.
        /// </summary>
        void Commit();
    }
}
