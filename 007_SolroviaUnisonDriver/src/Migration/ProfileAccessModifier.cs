using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Migration
{
    /// <summary>
    /// Handed to the profile access migration hook for changes to the driver type's profile
    /// permissions, in the data store of the given factory.
    /// </summary>
    public class ProfileAccessModifier
    {
        private readonly IUnisonDataContextFactory _dbFactory;
        private readonly DriverSchema _schema;

        internal ProfileAccessModifier(IUnisonDataContextFactory dbFactory, DriverSchema schema)
        {
            _dbFactory = dbFactory;
            _schema = schema;
        }
    }
}
