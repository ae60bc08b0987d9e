/*
 * Checks that the lifetime scope has registrations for the schema builder, driver info and
 * behaviour builder services. It adds one message for each missing registration.
 */
using Autofac;
using Solrovia.Unison.Common.Schema;

namespace Solrovia.Unison.Driver.Core.Shell
{
    internal class DriverValidator : IDriverValidatior
    {
        public IValidationResult Validate(ILifetimeScope lifetimeScope)
        {
            var result = new ValidationResult();
            const string strTypeMissing = "Please register a type of ";
            // The cast relies on ValidationResult creating Messages as a List<string>. Any other
            // collection type would leave messages null.
            var messages = (result.Messages as System.Collections.Generic.List<string>);
            if (!lifetimeScope.IsRegistered<IDriverSchemaBuilder>())
            {
                messages.Add(strTypeMissing + ", " + nameof(IDriverSchemaBuilder));
            }

            if (!lifetimeScope.IsRegistered<IDriverInfo>())
            {
                messages.Add(strTypeMissing + ", IDriverSchemaInformation");
            }

            if (!lifetimeScope.IsRegistered<IDriverBehaviourBuilder>())
            {
                messages.Add(strTypeMissing + ", " + nameof(IDriverBehaviourBuilder));
            }

            // Valid only if all three registrations were found.
            return result;
        }
    }
}
