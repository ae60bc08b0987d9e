namespace Solrovia.Unison.Shared.Enums
{
    /// <summary>
    /// The role this HostMachine has in the client server architecture. For client machines
    /// this pertains to both the Enum._AppRole.Personnel and the Enum._App.Configurator which then forms part of the TS_workstation.eTServerElevationWorkstation
    /// and TS_workstation.eTServerProvisionWorkstation portion of the protocol. Remember to check the state of HostMachine.Properties().
    ///
    /// N.B. Refer to the values in tSettings -> Device Servers.
    /// </summary>
    public enum DeviceServerProperties
    {
        /// <summary>
        /// The only member, so a device server has just this one setting key.
        /// </summary>
        SystemInfo = 0,
    }
}
