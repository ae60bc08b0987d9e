/*
 * Named card layout: file bytes, file type, and indexes for photo and signature.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface ICardLayout : INamedEntity
    {
        byte[] FileData { get; set; }

        CardLayoutType FileType { get; set; }

        int PhotoIndex { get; set; }

        int SignatureIndex { get; set; }
    }
}
