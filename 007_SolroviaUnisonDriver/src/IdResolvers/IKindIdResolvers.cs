namespace Solrovia.Unison.Driver.IdResolvers
{
    /// <summary>
    /// Resolves schedule ids; registered as its own service so drivers can define schedule ids
    /// apart from the other kinds.
    /// </summary>
    public interface IScheduleIdResolver : IIdResolver
    {
    }

    /// <summary>
    /// Resolves card profile ids.
    /// </summary>
    public interface ICardProfileIdResolver : IIdResolver
    {
    }

    /// <summary>
    /// Resolves access schedule ids (by default the schedule ids, passed through).
    /// </summary>
    public interface IAccessScheduleIdResolver : IIdResolver
    {
    }

    /// <summary>
    /// Resolves access group ids.
    /// </summary>
    public interface IAccessGroupIdResolver : IIdResolver
    {
    }
}
