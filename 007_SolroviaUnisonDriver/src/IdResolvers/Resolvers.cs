/*
 * Gathers the four per-entity id resolvers behind one IIdResolvers object. Each resolver is
 * supplied at construction and exposed through a get-only property.
 */
using Solrovia.Unison.Driver.IdResolvers.Definition;

namespace Solrovia.Unison.Driver.IdResolvers
{
    internal class Resolvers : IIdResolvers
    {
        public Resolvers(IAccessGroupIdResolver accessGroup, IScheduleIdResolver schedule, IAccessScheduleIdResolver accessSchedule, ICardProfileIdResolver cardProfile)
        {
            AccessGroup = accessGroup;
            Schedule = schedule;
            AccessSchedule = accessSchedule;
            CardProfile = cardProfile;
        }

        public IAccessGroupIdResolver AccessGroup { get; }
        public IScheduleIdResolver Schedule { get; }
        public IAccessScheduleIdResolver AccessSchedule { get; }
        public ICardProfileIdResolver CardProfile { get; }
    }
}
