/*
 * Numbers the three card layout formats, DevExpress 0, PDF 1 and EMF 2.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum CardLayoutType
    {
        DevExpress = 0,
        PDF = 1,
        EMF = 2,
    }
}
