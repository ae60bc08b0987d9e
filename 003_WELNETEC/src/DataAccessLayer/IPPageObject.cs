/*
 * An object whose parameters are described by IParamDescObject descriptors and read or written by
 * descriptor ID. Every member except GetPk and ReportLink takes a WELNETEC4Main instance, and
 * GetPk returns the object's primary key.
 */
using System.Collections.Generic;
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
    public interface IPPageObject
    {
        IEnumerable<IParamDescObject> GetParamDescs(WELNETEC4Main pDB);
        IEnumerable<ParamData> GetParams(WELNETEC4Main pDB);
        void SetParam(WELNETEC4Main pDB, int iDescID, string strValue);
        PPageData<T> GetPropertyPageData<T>(WELNETEC4Main pDB) where T : struct;
        string GetPPageURL(WELNETEC4Main pDB);
        bool HasPPageData(WELNETEC4Main pDB);
        int GetPk();
        PPageReportLink ReportLink { get; }
    }
}
