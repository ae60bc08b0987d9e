/*
 * Clamps DateTime values into the range the SQL Server datetime type accepts, so a value such as
 * DateTime.MinValue can be written to a datetime column.
 */
using System;
using System.Data.SqlTypes;

namespace Solrovia.Unison.Model.Extensions
{
    public static class SqlDataExtensions
    {
        public static DateTime MinSqlDateTime { get { return SqlDateTime.MinValue.Value; } }

        public static DateTime MaxSqlDateTime { get { return SqlDateTime.MaxValue.Value; } }

        public static DateTime QualifyForSql(this DateTime dateTime)
        {
            if (dateTime < MinSqlDateTime)
            {
                return MinSqlDateTime;
            }

            if (dateTime > MaxSqlDateTime)
            {
                return MaxSqlDateTime;
            }

            return dateTime;
        }
    }
}
