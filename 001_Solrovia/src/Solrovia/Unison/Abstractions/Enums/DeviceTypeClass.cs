/*
 * Numbers three device type classes: global, system and normal.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum DeviceTypeClass
    {
        Global = 0,
        System = 1,
        Normal = 2
    }
}
