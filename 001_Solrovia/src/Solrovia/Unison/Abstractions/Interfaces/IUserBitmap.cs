namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Photo and signature stored as raw bytes, and either may be empty.
    /// </summary>
    public interface IUserBitmap : IDatastoreEntity
    {
        /// <summary>
        /// Refer to Enums.PhotoSignatureFormat
        /// </summary>
        byte[] Photo { get; set; }

        /// <summary>
        /// Refer to Enums.PhotoSignatureFormat
        /// </summary>
        byte[] Signature { get; set; }
    }
}
