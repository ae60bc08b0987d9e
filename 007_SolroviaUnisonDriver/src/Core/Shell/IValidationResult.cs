/*
 * Carries a validity flag plus any messages from a driver validation.
 */
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Core.Shell
{
    interface IValidationResult
    {
        bool IsValid { get; }
        IEnumerable<string> Messages { get; }
    }
}
