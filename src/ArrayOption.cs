/// <summary>
/// Bit values for list display options, with composite members formed as sums of single bits. For
/// example, Default (990) is 2+4+8+16+64+128+256+512, combining ShowListLabel through
/// ElementsInBoxes but leaving out ShowListSize and ToolsAlignRight. DefaultNoTools and
/// ListNoToolsCollapse share the value 198.
/// </summary>
public enum ArrayOption
{
	None = 0,
	ShowListSize = 1,
	ShowListLabel = 2,
	ListIsCollapsable = 4,
	ShowElementLabels = 8,
	ShowTools = 16,
	ToolsAlignRight = 32,
	ShowNewButton = 64,
	WrapInBox = 128,
	ElementsExpandable = 256,
	ElementsInBoxes = 512,
	ExtraTools = 1024,
	Default = 990,
	DefaultExtraTools = 2014,
	DefaultNoTools = 198,
	DefaultDrawer = 984,
	NoCollapse = 986,
	NoBox = 862,
	NoBoxNoTitle = 856,
	SingleList = 246,
	SingleListLabels = 254,
	SingleListBasic = 50,
	SingleListBasicCollapse = 54,
	SingleListBox = 178,
	SingleListNoCollapse = 242,
	SingleListDrawer = 240,
	SingleListFixed = 142,
	ListNoTools = 194,
	ListNoToolsCollapse = 198
}
