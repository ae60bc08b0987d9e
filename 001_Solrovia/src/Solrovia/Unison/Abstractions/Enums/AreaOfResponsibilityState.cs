/*
 * Numbers three area of responsibility states: hidden 0, visible 1, responsible 2.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum AreaOfResponsibilityState
    {
        Hidden = 0,
        Visible = 1,
        Responsible = 2
    }
}
