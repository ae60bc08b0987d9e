/*
 * One field of a card profile, placed by a start position and a length, with an input format and
 * data bytes.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface ICardProfileField : IDatastoreEntity
    {
        CardProfileFieldType FieldType { get; set; }

        int StartPos { get; set; }

        int FieldLength { get; set; }

        CardProfileFieldInputFormat InputFormat { get; set; }

        byte[] FieldData { get; set; }
    }
}
