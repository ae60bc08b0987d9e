/*
 * Numbers four map view features, 0 to 3, that a permission can enable.
 */
namespace Solrovia.Unison.Abstractions.Client
{
    public enum MapViewSettingPermission
    {
        EnableOverviewMap = 0,
        EnableAlarmMatrix = 1,
        EnableMapCategoryFilter = 2,
        EnableMapAoRSwitch = 3,
    }
}
