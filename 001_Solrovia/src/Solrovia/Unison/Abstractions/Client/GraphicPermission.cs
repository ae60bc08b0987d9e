/*
 * Holds a single graphic permission, ShowGraphicNode, with the value 0.
 */
namespace Solrovia.Unison.Abstractions.Client
{
	public enum GraphicPermission
	{
		ShowGraphicNode = 0
	}
}
