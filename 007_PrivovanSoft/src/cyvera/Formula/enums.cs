/*
 * Enumerates comparison conditions, calculation result codes and value kinds used in formula
 * evaluation.
 */
namespace cyvera.Formula
{
	enum XLSCompCond
	{
		xlsCompNone = 0,
		xlsCompLT = 1,
		xlsCompLE = 2,
		xlsCompEQ = 3,
		xlsCompGE = 4,
		xlsCompGT = 5,
		xlsCompNE = 6
	}
	/// <summary>
	/// Ok is 1, so a zero-initialized CalcRetCode reads as xlsErrorNull, not as success.
	/// </summary>
	enum CalcRetCode
	{
		ErrorNotSupported = -100,
		ErrorCircumRef = -101,
		ErrorOther = -102,
		Ok = 1,
		xlsErrorNull = 0x00,
		xlsErrorDIV0 = 0x07,
		xlsErrorValue = 0x0F,
		xlsErrorRef = 0x17,
		xlsErrorName = 0x1D,
		xlsErrorNum = 0x24,
		xlsErrorNA = 0x2A
	}

	enum CalcValueType
	{
		xlAnyValue = 0,
		xlSingleValue = 1,
		xlNumberValue = 2,
		xlDateValue = 3,
		xlStringValue = 4,
		xlBooleanValue = 5,
		xlRangeValue = 6
	}
}
