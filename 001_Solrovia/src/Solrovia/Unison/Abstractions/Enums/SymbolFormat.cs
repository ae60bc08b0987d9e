/*
 * Numbers symbol formats: XAML 0, Bitmap 1.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum SymbolFormat
    {
        XAML = 0,
        Bitmap = 1
    }
}
