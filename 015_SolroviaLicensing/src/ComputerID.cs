using System.Runtime.Serialization;

namespace Solrovia.Licensing
{
    /// <summary>
    /// Contains the server's signature for this license
    /// </summary>
    [DataContract]
    public class ComputerID
    {
        /// <summary>
        /// Compared by exact string equality against the machine fingerprint, so it must match the
        /// Base64 hash form produced by GetComputerSignature.
        /// </summary>
        [DataMember] public string SignatureString { get; set; }
        [DataMember] public string Comment { get; set; }
    }
}
