/*
 * Fill patterns stored in a byte, numbered from 0 to 18.
 */
namespace cyvera {
	public enum XlPattern : byte {
		xlPatternNone,
		xlPatternSolid = 1,
		/// <summary>
		/// xlPatternSolid and xlPatternAutomatic share the value 1. Converting 1 back to a name can
		/// give either one, and a switch statement cannot have a case label for both.
		/// </summary>
		xlPatternAutomatic = 1,
		xlPatternGray50 = 2,
		xlPatternGray75 = 3,
		xlPatternGray25 = 4,
		xlPatternHorizontal = 5,
		xlPatternVertical = 6,
		xlPatternDown = 7,
		xlPatternUp = 8,
		xlPatternChecker = 9,
		xlPatternSemiGray75 = 10,
		xlPatternLightHorizontal = 11,
		xlPatternLightVertical = 12,
		xlPatternLightDown = 13,
		xlPatternLightUp = 14,
		xlPatternGrid = 15,
		xlPatternCrissCross = 16,
		xlPatternGray16 = 17,
		xlPatternGray8 = 18,
	}
}
