using System;
namespace cyvera.Formula {
	public enum SyntaxItemType  
	{
		/// <summary>
		/// Values fall into bands: operands below 1000, operators in the 1000s, function calls and
		/// names in the 2000s. A range check is enough to classify an item.
		/// </summary>
		SA_NONE			= 0,	   
		
		SA_RANGE		= 1,	
		//data type flags
		SA_NUMBER		= 2,	
		SA_STRING		= 3,	
		/// <summary>
		/// EXPRLIST and GROUP fall in the operand band even though they hold several items.
		/// </summary>
		SA_EXPRLIST		= 4,	//_huge_ (adr) *Operands
		SA_GROUP		= 5,	//[...]
		SA_BOOL			= 6,	//bool value expr;	L1

	//---------------------------------------------
	//n - ary operators

		//unary operators
		SA_UNARMINUS	= 1000,
		SA_UNARPLUS		= 1001, 

		//binary operators
		SA_MUL			= 1002,		
		SA_DIV			= 1003,
		SA_ADD			= 1004,
		SA_SUB			= 1005,
		SA_CONCAT		= 1006,		//string concatenation       
		//Boolean operators
		SA_EQ			= 1007,		//equation                   
		SA_NE			= 1008,		//un - equation                  
		SA_GT			= 1009,
		SA_LT			= 1010,
		SA_GE			= 1011,		//greater - equation             
		SA_LE			= 1012,		//less - equation              
		// n - ary operators
   		SA_POWER		= 1013,		
		SA_PERCENT		= 1014,		
		SA_MISSINGARG	= 1015,		
		SA_ISECT		= 1016,		
		SA_LIST			= 1017,		

	//---------------------------------------------
	//function call
		SA_FUNC				= 2000,    //_huge_ (adr) (arglist) is call of the function func
		SA_MEMFUNC			= 2001,    //_huge_(*Operand) (*ExprList) is call of the function func
		SA_NAME				= 2002       //refer to name
	}
}
