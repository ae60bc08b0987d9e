namespace Solrovia.Unison.Driver.Node.Generate
{
    /// <summary>
    /// Interface to allow a pre-generation operation to report an failure that prevents it from
    /// creating the changes it has been charged to do by defining:
    /// @li The process failed in a specific way
    /// @li The description of the failure
    /// 
    /// This message will be forwarded to the generator that requested the pre-generation
    /// operation as a part of it's work, as an alternative to the action taken on an exception
    /// </summary>
    
    public interface IGenerationErrorReporter
    {
        /// <summary>
        /// Reports a failure that may carry a node Pk and an exception.
        /// </summary>
        void ReportError(IGenerateFailure failure);

        /// <summary>
        /// Reports a failure described by message text only.
        /// </summary>
        void ReportError(string message);
    }
}
