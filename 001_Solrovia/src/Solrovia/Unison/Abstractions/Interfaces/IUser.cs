using Solrovia.Unison.Abstractions.Enums;
using System;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Person record; UserID and PinCode act as keys apart from the database key.
    /// </summary>
    public interface IUser : INamedEntity
    {
        /// <summary>
        /// Used by most Personnel Applications as the artificial key (not the database key)
        /// </summary>
        string UserID { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }

        /// <summary>
        /// Sometimes a cause for confusion, this should really be 
        /// viewed as a second primary key. It is required to be unique.
        /// You will notice that the primary key is not required to be unique,
        /// a heap structure is used.
        /// </summary>
        string PinCode { get; set; }

        /// <summary>
        /// ValidFrom and ValidUntil bound the period during which the person's access is valid.
        /// </summary>
        DateTime ValidFrom { get; set; }
        DateTime ValidUntil { get; set; }
        UserAccessFlags AccessFlags { get; set; }
        /// <summary>
        /// Only when true may the person be removed automatically.
        /// </summary>
        bool AllowAutomaticDeletion { get; set; }
    }
}
