/*
 * Repository for card profiles that loads each profile with its fields. A profile counts as
 * changed when the profile or any one field has a version above fromVersion, optionally capped at
 * toVersion inclusive.
 */
using System.Data.Entity;
using System.Linq;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    public class CardProfileRepository : QueryRepositoryBase<CardProfile>, ICardProfileRepository
    {
        public CardProfileRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true) : base(dbContext, allowProxyCreation)
        {
        }

        public override IQueryable<CardProfile> ChangesSince(long fromVersion)
        {
            return Query().Where(cp => cp.Version > fromVersion || cp.CardProfileFields.Any(field => field.Version > fromVersion));
        }

        public override IQueryable<CardProfile> ChangesSince(long fromVersion, long toVersion)
        {
            // With fromVersion 3 and toVersion 7, a profile at version 2 that has one field at
            // version 7 is returned.
            return Query().Where(cp => (cp.Version > fromVersion && cp.Version <= toVersion) ||
                                       cp.CardProfileFields.Any(field => field.Version > fromVersion && field.Version <= toVersion));
        }

        public override IQueryable<CardProfile> Query()
        {
            return base.Query()
                       .Include(profile => profile.CardProfileFields);
        }
    }
}
