/*
 * Clamps a DateTime into the range SSMS stores: values before SqlDateTime.MinValue rise to it,
 * values after Constants.SSM_MAX_POSSIBLE_TIME drop to it, others pass unchanged.
 */
using System;
using System.Data.SqlTypes;
using SSMS.Schema;

namespace SSMS.Driver.Protocol
{
    
    public static class SsmsDateTimeExtensions
    {
        public static DateTime QualifyForSsms(this DateTime dateTime)
        {
            if (dateTime < SqlDateTime.MinValue.Value)
            {
                return SqlDateTime.MinValue.Value;
            }
            else if (dateTime > Constants.SSM_MAX_POSSIBLE_TIME)
            {
                return Constants.SSM_MAX_POSSIBLE_TIME;
            }
            return dateTime;
        }
    }
}
