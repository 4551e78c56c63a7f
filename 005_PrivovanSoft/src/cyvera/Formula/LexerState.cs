/*
 * States of the formula lexer; ST_NONE (0) is the default starting state.
 */
namespace cyvera.Formula
{
	public enum LexerState 
	{
		ST_NONE			= 0,
		ST_IDENT        = 1,
		ST_STRING       = 2,
		ST_NUM          = 3,
		ST_RANGE        = 4,
		ST_3DRANGE		= 5,
		ST_NAME3D		= 6
	}
}
