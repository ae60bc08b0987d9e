using System;

namespace Solrovia.Unison.Driver.Node.Generate
{
    /// <summary>
    /// Interface to decribe the reporting of an error during the driver generate portion of it's processing
    /// These errors are recieved as a results of failing to construct the appropreate device configuration
    /// values.    The reason is said to be a function of 'missing configuration' because the UnisonDriver
    /// has not confirmed all the dependencies of the driver configured values, or the driver has thrown an exception.
    /// 
    /// A generate failure may apply to the entire generation operation, or a specific node
    /// </summary>
    public interface IGenerateFailure
    {
        /// <summary>
        /// Database instance for node involved if any.
        /// </summary>
        int? NodePk { get; }
        /// <summary>
        /// Information about the exception thrown (if any)
        /// </summary>
        Exception Exception { get; }
        /// <summary>
        /// Information about the configuration or generate problem
        /// </summary>
        string Message { get; }
        
    }
}
