/*
 * Describes a manual macro type by id, name and icon, with an ordered list of named manual
 * instances kept unique by instance id.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    internal class MacroManualType : IMacroManualTypeDecoration
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public Bitmap Icon { get; set; }

        public IEnumerable<MacroConditionInstanceDetail> ManualInstances { get { return _instances; } }

        private readonly List<MacroConditionInstanceDetail> _instances = new List<MacroConditionInstanceDetail>();


        /// <summary>
        /// Adds the instance if its id is new; otherwise only the existing entry's name is replaced
        /// and it keeps its position. For example, adding ("a", "One") then ("a", "Two") leaves one
        /// entry a named Two.
        /// </summary>
        public void AddManualInstance(string id, string name)
        {
            var instanceDetail = _instances.FirstOrDefault(i => i.Id == id);

            if (instanceDetail == null)
            {
                instanceDetail = new MacroConditionInstanceDetail { Id = id };
                _instances.Add(instanceDetail);
            }

            instanceDetail.Name = name;
        }
    }
}
