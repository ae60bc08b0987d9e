/*
 * Numbers eight graphic view features, 0 to 7. Each is an Enable switch for navigation,
 * connections, layers, node visibility, detail or overview graphics, or labels.
 */
namespace Solrovia.Unison.Abstractions.Client
{
    public enum GraphicViewPermission
    {
        EnableNavigation = 0,
        EnableOverviewConnection = 1,
        EnableAlarmDialogConnection = 2,
        EnableChangeLayers = 3,
        EnableShowHideNodes = 4,
        EnableShowDetailGraphics = 5,
        EnableShowOverViewGraphics = 6,
        EnableShowNameAndLabels = 7,
    }
}
