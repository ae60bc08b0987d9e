/*
 * Reads and updates term states. One query links them to graphic object actions through the node
 * of their term, and one call marks a given instance for update.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Solrovia.Unison.Data.Extensions;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    public class TermStateRepository : FullRepositoryBase<Term_State>, ITermStateRepository
    {
        public TermStateRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true, int devicePk = 0)
            : base(dbContext, allowProxyCreation, devicePk)
        {
        }

        /// <summary>
        /// Joining on node means a term state appears once per matching undeleted action, so
        /// several actions on one node in the view yield duplicates; the query runs only when
        /// enumerated.
        /// </summary>
        public IEnumerable<Term_State> GetTermStateForGraphicObjectActions(int graphicViewPk)
        {
            return from ts in Query().NotDeleted()
                join g in UnisonDataContext.GraphicObjectActions on ts.Term.NodeFk equals g.NodeFk
                where g.GraphicObject.GraphicViewFk == graphicViewPk && !g.IsDeleted && !ts.Term.IsDeleted
                select ts;
        }

        /// <summary>
        /// Attaches the given instance as modified; nothing is written until the context saves.
        /// </summary>
        public void UpdateExistingTermState(Term_State termState)
        {
            Update(UnisonDataContext.Set<Term_State>(), termState);
        }
    }
}
