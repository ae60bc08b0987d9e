using System;
using System.Reflection;
using Autofac;
using Solrovia.Unison.Common.Schema;

namespace Solrovia.Unison.Driver.Core.Shell
{
    /// <summary>
    /// Prints "id|name|version" to standard output with no trailing newline, for a caller that
    /// parses it.
    /// </summary>
    internal class InfoShell : IShellBehaviour
    {
        public void HandleFailedValidation(IValidationResult validationResult)
        {
        }

        public bool RunShell(ILifetimeScope container)
        {
            var idResolver = container.Resolve<IDriverInfo>();
            Console.Write($"{idResolver.Id}|{idResolver.Name}|{Assembly.GetEntryAssembly().GetName().Version}");
            return true;
        }
    }
}
