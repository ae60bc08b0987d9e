/*
 * Queries folders that are not deleted and match one object type and view id, either at the top
 * level or under a given parent, sorted by name.
 */
using System;
using System.Linq;

namespace WELNETEC.DataAccessLayer
{
    public static class FolderTableExtensions
    {
        static public IQueryable<Folder> GetFolders(this DatastoreTable<Folder> pThis, Guid gPluginID, string strTableName, Folder pParent = null)
        {
            // A null parent selects only root folders, those with no parent, not every folder of
            // the type.
            if (pParent == null)
            {
                return (from f in pThis
                        where f.Parent == null
                        && !f.IsDeleted
                        && f.ObjectType == strTableName
                        && f.ViewID == gPluginID
                        orderby f.Name
                        select f);
            }

            return (from f in pThis
                    where f.Parent == pParent
                    && !f.IsDeleted
                    && f.ObjectType == strTableName
                    && f.ViewID == gPluginID
                    orderby f.Name
                    select f);
        }
    }
}
