/*
 * Handles a failed validation result and runs the shell against an Autofac container.
 */
using Autofac;

namespace Solrovia.Unison.Driver.Core.Shell
{
    interface IShellBehaviour
    {
        void HandleFailedValidation(IValidationResult validationResult);
        bool RunShell(ILifetimeScope container);
    }
}
