/*
 * A segmented object that also has an optional folder and a nullable folder key.
 */
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    public interface IFolderObject : ISegmentedObject
    {
        Folder Folder { get; set; }
        int? Folder_fk { get; set; }
    }
}
