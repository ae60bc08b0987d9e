/*
 * Declares the fluent section that adds schedule levels, each given as an int value with a name
 * and a Color, optionally marked as default.
 */
using System.Drawing;

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    public interface IScheduleLevelWriter : IScheduleSchemaWriter
    {
        IScheduleLevelWriter Level(int value, string name, Color color);

        IScheduleLevelWriter Level(int value, string name, Color color, bool isDefault);
    }
}
