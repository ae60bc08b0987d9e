using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Driver.Node
{
    /// <summary>
    /// Arguments of INodeNameValidator.OnExistingNameChanged: an existing sibling's name and the
    /// name it is to take instead.
    /// </summary>
    internal class NameUpdatedArgs : EventArgs
    {
        public string OriginalName { get; set; }
        public string NewName { get; set; }
    }

    /// <summary>
    /// Keeps names unique (ignoring case) among the children of one parent: a proposed name already
    /// taken gets the first free suffix " (2)", " (3)", ... and stays within the 512 characters of
    /// a node name.
    /// </summary>
    internal class NodeNameValidator : INodeNameValidator
    {
        private const int MaxNameLength = 512;
        private readonly HashSet<string> _names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public event EventHandler<NameUpdatedArgs> OnExistingNameChanged;

        public void InitialiseForParent(IEnumerable<string> existingNames)
        {
            _names.Clear();
            foreach (var name in existingNames)
            {
                _names.Add(name);
            }
        }

        public string ValidateAndCaptureName(string proposedName)
        {
            var name = proposedName ?? string.Empty;
            if (name.Length > MaxNameLength) name = name.Substring(0, MaxNameLength);

            var candidate = name;
            for (var index = 2; _names.Contains(candidate); index++)
            {
                var suffix = " (" + index + ")";
                candidate = (name.Length + suffix.Length > MaxNameLength ? name.Substring(0, MaxNameLength - suffix.Length) : name) + suffix;
            }

            _names.Add(candidate);
            return candidate;
        }
    }
}
