using System;
using System.Globalization;

namespace Solrovia.Unison.Driver.Core
{
    /// <summary>
    /// Server-wide details the supervisor needs about a running driver.
    /// </summary>
    interface ISupervisorContextInfo
    {
        /// <summary>
        /// Key of the server the driver runs on.
        /// </summary>
        int ServerPk { get; }
        /// <summary>
        /// The name of the driver running in the context 
        /// </summary>
        string DriverName { get; }
        /// <summary>
        /// A unique identifier for the driver - used by supervisor to check for license counts etc.
        /// </summary>
        Guid DriverTypeId { get; }
        /// <summary>
        /// String signifying the regionalisation culture - used when user formatting is required for display of values
        /// </summary>
        CultureInfo Culture { get; }
        /// <summary>
        /// Connection to the database instance for use in sql operations
        /// </summary>
        string UnisonConnectionString { get; }
    }
}
