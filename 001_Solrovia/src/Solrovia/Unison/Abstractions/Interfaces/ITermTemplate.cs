namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Named set of term defaults applied during provisioning.
    /// </summary>
    public interface ITermTemplate : INamedEntity
    {
        /// <summary>
        /// Indicates whether this is the default template. Only one template should be marked default.
        /// When provisioning a device with Unison Config, the default template is applied to any Inputs not listed under ConfigDeviceInfo.InputsConfig list.
        /// </summary>
        bool IsDefault { get; set; }
    }
}
