using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// Keeps names unique among the children of one parent.
    /// </summary>
    interface INodeNameValidator
    {
        /// <summary>
        /// A name scrubbing buddy for supervised authors to prevent duplicate names in same context
        /// </summary>
        event EventHandler<NameUpdatedArgs> OnExistingNameChanged;
        /// <summary>
        /// Must run first with the sibling names already in use.
        /// </summary>
        void InitialiseForParent(IEnumerable<string> existingNames);
        /// <summary>
        /// Returns the name to use, which may differ from proposedName, and records it as taken.
        /// </summary>
        string ValidateAndCaptureName(string proposedName);
    }
}
