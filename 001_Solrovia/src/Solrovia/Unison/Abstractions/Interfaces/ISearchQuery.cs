/*
 * Declares a named search query bound to a non-nullable view ID, with its XML data held as a
 * string.
 */
using System;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    public interface ISearchQuery : INamedEntity
    {
        /// <summary>
        /// Refer to Views/ViewID.cs
        /// </summary>
        Guid ViewID { get; set; }
        string XmlData { get; set; }
    }
}
