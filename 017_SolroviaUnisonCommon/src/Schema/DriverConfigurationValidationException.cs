using System;

namespace Solrovia.Unison.Common.Schema
{
    /// <summary>
    /// Indicates an error with the configuration of a driver
    /// </summary>
    public class DriverConfigurationValidationException : Exception
    {
        /// <summary>
        /// Initialises a new instance of a DriverConfigurationValidationException
        /// </summary>
        internal DriverConfigurationValidationException(String msg) : base(msg)
        { }
    }
}
