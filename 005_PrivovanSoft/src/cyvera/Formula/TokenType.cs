/*
 * Token kinds produced by the formula lexer, stored in a byte. LT_NONE is 0 and is also the
 * default. Operator tokens run from LT_PLUS (7) to LT_PERCENT (20); LT_3DRANGE (21) comes after
 * them even though LT_RANGE is 11, so a range check over the operators must not include 21.
 */
namespace cyvera.Formula
{
	/*
	 * Describes primarily word types
	 * 
	 */
	
	public enum TokenType : byte
	{
		LT_NONE			=   0,
		LT_IDENT        =   1,
		LT_NUMBER       =   2,
		LT_STRING       =   3,
		LT_LBR          =   4,
		LT_RBR          =   5,
		LT_LISTSEP      =   6,
		LT_PLUS         =   7,
		LT_MINUS        =   8,
		LT_MUL          =   9,
		LT_DIV          =   10,
		LT_RANGE        =   11,
		LT_CONCAT       =   12,
		LT_EQ           =   13,
		LT_NE           =   14,
		LT_GT           =   15,
		LT_LT           =   16,
		LT_GE           =   17,
		LT_LE           =   18,
		LT_POWER		=	19,
		LT_PERCENT      =	20,
		LT_3DRANGE		=	21
	}
}
