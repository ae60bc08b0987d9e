/*
 * Numbers six reserved node types, 0 to 5, from Root to the graphic template folders.
 */
namespace WELNETEC.Devices.Reserved
{
	public enum ReservedNodeType
	{
		Root = 0,
		LevelTimeTableFolder = 1,
		AccessTimeTableFolder = 2,
		AccessTimeTable = 3,
		GraphicTemplateRootFolder = 4,
		GraphicTemplateNodeFolder = 5,
	}
}
