using System.Collections.Generic;
using QUARIRIA.XMLSchemaLibrary;

namespace SSMS.Driver.Import
{
    /// <summary>
    /// Common entry point for the import steps; each implementation uses one of the two methods.
    /// </summary>
    public interface ISsmsImporter
    {
        void Import();
        List<object> ImportWithReturns();
    }
}
