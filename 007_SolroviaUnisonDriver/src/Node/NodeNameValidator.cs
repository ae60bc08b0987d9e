using System;
using System.Collections.Generic;
using System.Linq;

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
    /// Keeps names unique (ignoring case) among the children of one parent. A captured name takes
    /// precedence over an existing one: the existing sibling is given a free name (reported through
    /// OnExistingNameChanged). A name already captured gets the first free suffix " (2)", " (3)",
    /// ... instead. Names stay within the 512 characters of a node name.
    /// </summary>
    internal class NodeNameValidator : INodeNameValidator
    {
        private const int MaxNameLength = 512;
        private readonly HashSet<string> _existingNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _capturedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public event EventHandler<NameUpdatedArgs> OnExistingNameChanged;

        public void InitialiseForParent(IEnumerable<string> existingNames)
        {
            _existingNames.Clear();
            _capturedNames.Clear();
            _existingNames.UnionWith(existingNames);
        }

        public string ValidateAndCaptureName(string proposedName)
        {
            var name = proposedName ?? string.Empty;
            if (name.Length > MaxNameLength) name = name.Substring(0, MaxNameLength);

            if (_capturedNames.Contains(name))
            {
                name = FreeName(name);
            }
            else if (_existingNames.Contains(name))
            {
                var original = _existingNames.First(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
                var renamed = FreeName(original);
                _existingNames.Remove(original);
                _existingNames.Add(renamed);
                OnExistingNameChanged?.Invoke(this, new NameUpdatedArgs { OriginalName = original, NewName = renamed });
            }

            _capturedNames.Add(name);
            return name;
        }

        private string FreeName(string name)
        {
            var candidate = name;
            for (var index = 2; _existingNames.Contains(candidate) || _capturedNames.Contains(candidate); index++)
            {
                var suffix = " (" + index + ")";
                candidate = (name.Length + suffix.Length > MaxNameLength ? name.Substring(0, MaxNameLength - suffix.Length) : name) + suffix;
            }
            return candidate;
        }
    }
}
