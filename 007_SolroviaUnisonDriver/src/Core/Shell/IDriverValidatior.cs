/*
 * Validates a driver against an Autofac lifetime scope, returning an IValidationResult.
 */
using Autofac;

namespace Solrovia.Unison.Driver.Core.Shell
{
    interface IDriverValidatior
    {
        IValidationResult Validate(ILifetimeScope lifetimeScope);
    }
}
