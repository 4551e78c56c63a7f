/*
 * Enumerates lexer tokens and states, and the syntax node and reference kinds used to parse
 * formulas.
 */
namespace cyvera.Formula
{
	enum TokenType : byte
	{
		LT_NONE = 0, 
		LT_IDENT = 1, 
		LT_NUMBER = 2,
		LT_STRING = 3,
		LT_LBR = 4, 
		LT_RBR = 5, 
		LT_LISTSEP = 6,
		LT_PLUS = 7,
		LT_MINUS = 8,
		LT_MUL = 9,
		LT_DIV = 10,
		LT_RANGE = 11,
		LT_CONCAT = 12,
		LT_EQ = 13,
		LT_NE = 14,
		LT_GT = 15,
		LT_LT = 16,
		LT_GE = 17,
		LT_LE = 18,
		LT_POWER = 19,
		LT_PERCENT = 20
		, LT_3DRANGE = 21
	}

	enum LexerState
	{
		ST_NONE = 0, 
		ST_IDENT = 1, 
		ST_STRING = 2, 
		ST_NUM = 3, 
		ST_RANGE = 4, 
		ST_3DRANGE = 5,
		ST_NAME3D = 6
	}
}

namespace cyvera.Formula
{
	/// <summary>
	/// Each ERR kind is its base kind plus four: REF2D 0 -&gt; REF2DERR 4, RANGE3D 3 -&gt;
	/// RANGE3DERR 7.
	/// </summary>
	enum SyntaxRangeType
	{
		REF2D = 0,
		REF3D = 1,
		RANGE2D = 2,
		RANGE3D = 3,
        REF2DERR = 4,
        REF3DERR = 5,
        RANGE2DERR = 6,
        RANGE3DERR = 7
	}

	/// <summary>
	/// Values fall in bands: 0-6 for operands and groups, 1000-1017 for operators, and 2000-2002
	/// for functions and names.
	/// </summary>
	enum SyntaxItemType
	{
		SA_NONE = 0,
		SA_RANGE = 1,
		SA_NUMBER = 2,
		SA_STRING = 3,
		SA_EXPRLIST = 4,
		SA_GROUP = 5,
		SA_BOOL = 6,

		SA_UNARMINUS = 1000,
		SA_UNARPLUS = 1001,
		SA_MUL = 1002,
		SA_DIV = 1003,
		SA_ADD = 1004,
		SA_SUB = 1005,
		SA_CONCAT = 1006,
		SA_EQ = 1007,
		SA_NE = 1008,
		SA_GT = 1009,
		SA_LT = 1010,
		SA_GE = 1011,
		SA_LE = 1012,
		SA_POWER = 1013,
		SA_PERCENT = 1014,
		SA_MISSINGARG = 1015,
		SA_ISECT = 1016,
		SA_LIST = 1017,
		
		SA_FUNC = 2000,
		SA_MEMFUNC = 2001,
		SA_NAME = 2002
	}
}
