/*
 * Returns the SsmsActivity attributes declared on the property PropertyHelper.FindProperty
 * resolves from a property-selecting lambda, or an empty sequence when it has none.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Solrovia.Unison.Common;
using SSMS.Schema.Statuses;

namespace SSMS.Driver
{
    public static class SsmsStatusExtensions
    {
        public static IEnumerable<SsmsActivity> GetMnemoicMappings<T>(Expression<Func<T, object>> property) where T : class
        {
            return PropertyHelper.FindProperty(property).GetCustomAttributes<SsmsActivity>();
        }
    }
}
