/*
 * Icon with its bytes, an integer type and an integer ID.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface IIcon : IDatastoreEntity
    {
        byte[] IconData { get; set; }

        int IconType { get; set; }

        int IconID { get; set; }
    }
}
