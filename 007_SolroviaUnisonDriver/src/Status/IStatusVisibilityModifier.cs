/*
 * Hides or unhides one status on a node, chosen either by an expression over a bool or int member
 * of T or by its PropertyInfo.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.Status
{
    public interface IStatusVisibilityModifier
    {
        void Hide<T>(Expression<Func<T, bool>> targetStatus);
        void Hide<T>(Expression<Func<T, int>> targetStatus);
        void Unhide<T>(Expression<Func<T, bool>> targetStatus);
        void Unhide<T>(Expression<Func<T, int>> targetStatus);
        void Hide(PropertyInfo targetStatus);
        void Unhide(PropertyInfo targetStatus);
    }
}
