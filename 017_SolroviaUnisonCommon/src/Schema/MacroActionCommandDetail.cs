/*
 * Describes a macro action command: its id, name and icon, plus a set of typed parameters keyed by
 * parameter Id. The string and integer parameter classes report their data type through a fixed
 * DataType value.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Solrovia.Unison.Common.Schema
{
    public class MacroActionCommandDetail
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Bitmap Icon { get; set; }

        private readonly Dictionary<string, IMacroActionCommandParam> _params = new Dictionary<string, IMacroActionCommandParam>();

        public IEnumerable<IMacroActionCommandParam> Params => _params.Values;

        public void AddOrUpdateParam(IMacroActionCommandParam param)
        {
            // Assigning through the indexer replaces any parameter with the same Id, so the last
            // one added wins. A null Id throws ArgumentNullException.
            _params[param.Id] = param;
        }
    }

    public class MacroActionCommandStringParam : IMacroActionCommandParam
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public MacroActionParamDataType DataType => MacroActionParamDataType.String;
    }

    public class MacroActionCommandIntegerParam : IMacroActionCommandParam
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public MacroActionParamDataType DataType => MacroActionParamDataType.Integer;
    }
}
