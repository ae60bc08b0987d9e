using System;
using System.Linq.Expressions;

namespace Solrovia.Unison.Driver.Command
{
    /// <summary>
    /// This interface provides a means for a command handler to influence how the
    /// command is used in Unison.  This could include changing parameters to percolated commands, suppressing the command
    /// from being persisted by call or Unison operator (such as used in the godown command when a devices parent area is being godowned)
    /// entirely.
    /// 
    /// </summary>
    public interface ICommandModifier
    {
        /// <summary>
        /// MethodCallPk for command being modified
        /// </summary>
        int MethodCallPk { get; }
        /// <summary>
        /// Set command paramters as a whole.  This object is serialised and passed to driver along with the command when persisted
        /// </summary>
        /// <param name="commandDetails"></param>
        ICommandModifier SetCommandDetails(object commandDetails);
        /// <summary>
        /// Set a specific parameter with an integer value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prop"></param>
        /// <param name="value"></param>
        ICommandModifier Set<T>(Expression<Func<T, int>> prop, int value);
        /// <summary>
        /// Set a specific parameter with a string value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prop"></param>
        /// <param name="value"></param>
        ICommandModifier Set<T>(Expression<Func<T, string>> prop, string value);
        /// <summary>
        /// Set a specific parameter with a boolean value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prop"></param>
        /// <param name="value"></param>
        ICommandModifier Set<T>(Expression<Func<T, bool>> prop, bool value);
        /// <summary>
        /// Set a specific parameter with a DateTime value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prop"></param>
        /// <param name="value"></param>
        ICommandModifier Set<T>(Expression<Func<T, System.DateTime>> prop, System.DateTime value);
        /// <summary>
        /// Set a specific parameter with an object value (This value will be serialised into a string when persisted)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prop"></param>
        /// <param name="value"></param>
        ICommandModifier SetObject<T>(Expression<Func<T, object>> prop, object value);

        /// <summary>
        /// Complete the changes to the command as done through modifier functions - call this at the end of your overriden command handling method
        /// </summary>
        void Commit();
    }
}
