/*
 * Plain holder pairing a node key with a reflected property description.
 */
using System.Reflection;

namespace Solrovia.Unison.Driver.Node.Generate.Reporting
{
    internal class DirtyProperty : IDirtyProperty
    {
        public int NodePk { get; set; }

        public PropertyInfo PropertyInfo { get; set; }
    }
}
