/*
 * Note with the operator name, date and text.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;

    public interface INote : IDatastoreEntity
    {
        string OperatorName { get; set; }

        DateTime NoteDate { get; set; }

        string NoteText { get; set; }
    }
}
