namespace Solrovia.Unison.Shared.Enums
{
    public enum HostMachineProperties
    {
        /// <summary>
        /// When enabled, the client asks the server for it's client level debugging / logging info and uses that
        /// instead. N.B. Only applicable for non Device Servers.
        /// </summary>
        UseGlobalSettings = 0,

        /// <summary>
        /// When this machine's DebugLevel is not 0, this setting can be used to selectively send logs to remote servers.
        /// for instance: you may want to send service logging to 125, but keep personnel logging at the host
        /// to conserve network.
        /// 0 to disable, or the port number (255 would use SOLROVIA standard 9255)
        /// </summary>
        SendClientLogsTo = 1,
        /// <summary>
        /// Per-machine debug level; SendClientLogsTo only acts when this is not 0.
        /// </summary>
        ClientDebugLevel = 2,
        /// <summary>
        /// Controls whether debug output is written to a local file.
        /// </summary>
        DebugToFile = 3,
    }
}
