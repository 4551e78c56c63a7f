namespace cyvera.Formula {
	/// <summary>
	/// Declares which kind of argument a function parameter accepts. AnyValue is 0 and is the least
	/// restrictive.
	/// </summary>
	public enum CalcValueType 
	{
		xlAnyValue		= 0,	//the parametr can be any value
		xlSingleValue	= 1,	//the parametr can be only opd value
		xlNumberValue	= 2,	//the parametr can be only xlsNumber value
		xlDateValue		= 3,	//the parametr can be only xlsNumber value and it can be checked if --> IsDateDouble
		xlStringValue	= 4,	//the parametr can be only xlsString value
		xlBooleanValue	= 5,	//the parametr can be only xlsBoolean value
		xlRangeValue	= 6		//the parametr can be only xlsRange value
	}
}
