using System.Collections.Generic;

namespace SSMS.Driver.Import
{
    public interface ISsmsImporter
    {
        /// <summary>
        /// ImportWithReturns returns untyped results; callers cast each entry.
        /// </summary>
        void Import();
        List<object> ImportWithReturns();
    }
}
