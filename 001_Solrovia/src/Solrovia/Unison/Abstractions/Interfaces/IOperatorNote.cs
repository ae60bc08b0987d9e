using System;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Free-text note; Flags is a plain int, so its bits carry no typed meaning at this level.
    /// </summary>
    public interface IOperatorNote : IDatastoreEntity
    {
        /// <summary>
        /// The raw text blob representing the contents of the note
        /// </summary>
        string Text { get; set; }

        int Flags { get; set; }

        DateTime CreateDate { get; set; }
    }
}
