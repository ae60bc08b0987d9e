/*
 * Contract for SSMS import stages, with or without returned results.
 */
using System.Collections.Generic;

namespace SSMS.Driver.Import
{
    public interface ISsmsImporter
    {
        void Import();
        List<object> ImportWithReturns();
    }
}
