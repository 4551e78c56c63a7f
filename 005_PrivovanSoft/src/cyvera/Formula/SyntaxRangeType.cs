/*
 * Reference shapes; each ERR value equals its plain counterpart plus 4, for example RANGE2D 2
 * becomes RANGE2DERR 6.
 */
namespace cyvera.Formula {
	public enum SyntaxRangeType
	{
		REF2D			= 0,
		REF3D			= 1,
		RANGE2D			= 2,
		RANGE3D			= 3,
		REF2DERR		= 4,
		REF3DERR		= 5,
		RANGE2DERR		= 6,
		RANGE3DERR		= 7
	}
}
