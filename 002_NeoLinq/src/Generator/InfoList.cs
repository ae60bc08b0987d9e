/*
 * Adds a lookup to a list of info objects that reports whether any item's SqlName exactly equals a
 * given name.
 */
using System.Collections.Generic;

namespace NeoLinq.Generator
{
    public class InfoList<T> : List<T> where T : BaseInfo
    {
        public bool ContainsSql(string strSqlName)
        {
            foreach (T t in this)
            {
                // The comparison uses string ==, which is ordinal and case-sensitive.
                if (t.SqlName == strSqlName)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
