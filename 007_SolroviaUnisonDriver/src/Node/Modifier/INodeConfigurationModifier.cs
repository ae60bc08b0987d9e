/*
 * Extends INodeModifier<T> with setters for int, string, bool and DateTime members of T chosen by
 * expression, an object setter, and CopyFrom for a whole T; each returns the modifier so calls
 * chain.
 */
using System;
using System.Data.SqlClient;
using System.Linq.Expressions;

namespace Solrovia.Unison.Driver.Node.Modifier
{
    public interface INodeConfigurationModifier <T> : INodeModifier<T>
    {
        INodeConfigurationModifier <T> Set(Expression<Func<T, int>> prop, int value);
        INodeConfigurationModifier <T> Set(Expression<Func<T, string>> prop, string value);
        INodeConfigurationModifier <T> Set(Expression<Func<T, bool>> prop, bool value);
        INodeConfigurationModifier <T> Set(Expression<Func<T, DateTime>> prop, DateTime value);
        INodeConfigurationModifier <T> SetObject(Expression<Func<T, object>> prop, object value);
        INodeConfigurationModifier <T> CopyFrom(T configuration);
    }
}
