/*
 * Declares the fluent section that attaches a display name, and optionally a Bitmap icon, to a
 * value of the current status's type.
 */
using System.Drawing;

namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    public interface IStatusLabelSchemaWriter<T, TStatusType> : IStatusSchemaWriter<T, TStatusType>
    {
        IStatusLabelSchemaWriter<T, TStatusType> Label(TStatusType value, string name);

        IStatusLabelSchemaWriter<T, TStatusType> Label(TStatusType value, string name, Bitmap icon);
    }
}
