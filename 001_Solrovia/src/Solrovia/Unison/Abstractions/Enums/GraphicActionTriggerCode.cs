/*
 * Mouse triggers for graphic actions, numbered implicitly MouseDown 0, MouseUp 1, MouseClick 2.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum GraphicActionTriggerCode
    {
        MouseDown,
        MouseUp,
        MouseClick,
    }
}
