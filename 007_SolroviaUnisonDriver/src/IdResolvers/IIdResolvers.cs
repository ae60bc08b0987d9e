namespace Solrovia.Unison.Driver.IdResolvers
{
    /// <summary>
    /// A collection of Id resolvers being made available by the driver instance for use via dependency injection
    /// </summary>
    public interface IIdResolvers
    {
        /// <summary>
        /// Each property resolves Ids for one kind of object and is configured through the matching
        /// registration on IDriverBehaviourWriter.
        /// </summary>
        IAccessGroupIdResolver AccessGroup { get; }
        IScheduleIdResolver Schedule { get; }
        IAccessScheduleIdResolver AccessSchedule { get; }
        ICardProfileIdResolver CardProfile { get; }
    }
}
