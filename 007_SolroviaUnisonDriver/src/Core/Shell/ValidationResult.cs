/*
 * Validation result whose Messages list starts empty and is valid exactly when it stays empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Driver.Core.Shell
{
    internal class ValidationResult : IValidationResult
    {
        public bool IsValid => !Messages.Any();

        public IEnumerable<string> Messages { get; set; } = new List<string>();
    }
}
