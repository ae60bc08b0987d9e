namespace Solrovia.Unison.Driver.IdResolvers.Configurator
{
    /// <summary>
    /// Configures the registration of the schedule id resolver.
    /// </summary>
    internal interface IScheduleIdConfigure : IDriverIdConfigurator<IScheduleIdResolver>
    {
    }

    /// <summary>
    /// Configures the registration of the card profile id resolver.
    /// </summary>
    internal interface ICardProfileIdConfigure : IDriverIdConfigurator<ICardProfileIdResolver>
    {
    }

    /// <summary>
    /// Configures the registration of the access schedule id resolver.
    /// </summary>
    internal interface IAccessScheduleIdConfigure : IDriverIdConfigurator<IAccessScheduleIdResolver>
    {
    }

    /// <summary>
    /// Configures the registration of the access group id resolver.
    /// </summary>
    internal interface IAccessGroupIdConfigure : IDriverIdConfigurator<IAccessGroupIdResolver>
    {
    }
}
