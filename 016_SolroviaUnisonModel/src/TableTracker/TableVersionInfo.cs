/*
 * An immutable, serializable pair of a table name and a version number with value equality. Two
 * instances are equal when their names match ordinally and their versions are the same.
 */
using System;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.TableTracker
{
    [Serializable]
    public sealed class TableVersionInfo : ITableVersionInfo
    {
        public string TableName { get; }
        public long Version { get; }

        public TableVersionInfo(string tableName, long version)
        {
            TableName = tableName;
            Version = version;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // Objects of any other type, or null, are never equal. Because the class is sealed, no
            // subclass can be involved.
            if (!(obj is TableVersionInfo other))
                return false;

            return Equals(other);
        }

        private bool Equals(TableVersionInfo other)
        {
            return string.Equals(TableName, other.TableName) && Version == other.Version;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null name hashes as 0. The name hash is multiplied by 397 before the version
                // hash is XORed in, and unchecked lets that product wrap instead of throwing.
                return ((TableName?.GetHashCode() ?? 0) * 397) ^ Version.GetHashCode();
            }
        }
    }

}
