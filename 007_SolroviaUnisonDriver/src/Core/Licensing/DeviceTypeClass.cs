namespace Solrovia.Unison.Driver.Core.Licensing
{
    /// <summary>
    /// Indicates where the device type is being used - globally or in the devices contributing to a license or outside it.
    /// </summary>
    public enum DeviceTypeClass
    {
        /// <summary>
        /// An indication that the cost of the device maybe shared by all drivers e.g. a reverse alarm or muster controller device
        /// </summary>
        Global,
        /// <summary>
        /// An indication that the device type class doesn't count towards driver count, instead its counted usually by 
        /// virtue of other devices like hardware or special server/driver installation  that provides a device that enables 
        /// this device event
        /// </summary>
        System,
        /// <summary>
        /// An indication that the device type class counts toward the driver license count
        /// </summary>
        Normal
    }
}
