/*
 * Maps SQL Server release names to major.minor numbers as floats, so a version can be compared
 * with < or >=. For example, 10.5 falls between v2008 and v2012.
 */
namespace WELNETEC.SqlUpdate
{
    public static class SqlServerVersion
    {
        public const float v2019 = 15.0f;
        public const float v2017 = 14.0f;
        public const float v2012 = 11.0f;
        public const float v2008R2 = 10.5f;
        public const float v2008 = 10.0f;
        public const float v2005 = 09.0f;
    }
}
