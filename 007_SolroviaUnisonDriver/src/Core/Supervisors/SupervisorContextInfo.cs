using System;
using System.Globalization;
using Solrovia.Unison.Common.Schema;

namespace Solrovia.Unison.Driver.Core.Supervisors
{
    internal class SupervisorContextInfo : ISupervisorContextInfo
    {
        /// <summary>
        /// Pk of the server the driver launcher is running on
        /// </summary>
        public int ServerPk { get; set; }

        /// <summary>
        /// Driver type Id
        /// </summary>
        public Guid DriverTypeId { get; set; }

        /// <summary>
        /// Driver name
        /// </summary>
        public string DriverName { get; set; }

        /// <summary>
        /// Culture, in case unison has been given one on the command line.
        /// </summary>
        public CultureInfo Culture { get; set; }

        /// <summary>
        /// Unison database connection string
        /// </summary>
        public string UnisonConnectionString { get; set; }


        public SupervisorContextInfo(ICommandLineArguments args, IDriverInfo driverId)
        {
            ServerPk = args.ServerPk;
            DriverTypeId = driverId.Id;
            DriverName = driverId.Name;
            Culture = args.RequestedCulture;
            UnisonConnectionString = args.MainDbConnectionString;
        }

        public SupervisorContextInfo(ISupervisorContextInfo sourceInfo)
        {
            ServerPk = sourceInfo.ServerPk;
            // Every field is copied into new objects, so the copy holds nothing shared with the
            // source, for use across app domains.
            DriverTypeId = new Guid(sourceInfo.DriverTypeId.ToByteArray());
            DriverName = string.Copy(sourceInfo.DriverName);
            // Throws if the source Culture is null.
            Culture = new CultureInfo(sourceInfo.Culture.Name);
            UnisonConnectionString = string.Copy(sourceInfo.UnisonConnectionString);
        }

    }
}
