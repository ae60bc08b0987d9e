/*
 * Callbacks for an incoming method call and for a call's response, which carries the call's key, a
 * status, response text and a cookie.
 */
using Solrovia.Unison.Abstractions.Enums;

namespace WELNETEC.DataAccessLayer
{
    public delegate void MethodCallHandler(MethodCallData pMethodCallData);

    public delegate void MethodCallResponseHandler(int iMethodCallPK, MethodResponseStatus eStatus, string strResponse, string strCookie);
}
