/*
 * Named device type resource: checksum string, file bytes and integer flags.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IDeviceTypeResource : INamedEntity
    {
        string Checksum { get; set; }

        byte[] FileData { get; set; }

        int Flags { get; set; }
    }
}
