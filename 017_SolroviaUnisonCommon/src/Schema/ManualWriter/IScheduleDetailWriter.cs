/*
 * Declares the fluent section that sets int, string or Bitmap members of ScheduleDetail, each
 * returning the writer. The inherited Details and Levels properties allow switching sections.
 */
using System;
using System.Drawing;
using System.Linq.Expressions;
using Solrovia.Unison.Common.Schema.Decoration;

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    public interface IScheduleDetailWriter : IScheduleSchemaWriter
    {
        IScheduleDetailWriter Detail(
            Expression<Func<ScheduleDetail, int>> prop, int value);

        IScheduleDetailWriter Detail(
            Expression<Func<ScheduleDetail, string>> prop, string value);

        IScheduleDetailWriter Detail(
            Expression<Func<ScheduleDetail, Bitmap>> prop, Bitmap value);
    }
}
