/*
 * Evaluates built-in spreadsheet functions for the formula engine. Calculate takes a function
 * node, picks a handler by the node's IntValue and returns a CalcRetCode, with the computed value
 * in an out parameter. Handlers read their arguments 1-based from the node and fetch them through
 * the shared CalculationEngine, which resolves, converts, compares and turns dates into numbers.
 * Aggregates walk CalcRange values sheet by sheet, then row by row and column by column. The
 * financial handlers share compound-growth helpers, and the rounding handlers share floor and
 * ceiling helpers that tolerate tiny binary errors before rounding.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace cyvera.Formula
{
	/// <summary>
	/// Implements the functions for computing the formulas.
	/// </summary>
	internal class CalcFunction
	{
		/// <summary>
		/// The engine that resolves syntax items to values, converts between value kinds, compares
		/// values and turns DateTime values into numbers. The handlers below depend on it for all
		/// argument access.
		/// </summary>
		private CalculationEngine engine;

		public CalcFunction(CalculationEngine engine)
		{
			this.engine = engine;
		}

		/// <summary>
		/// Calculates the function.
		/// </summary>
		/// <param name="item">Indicates the syntax item with the function.</param>
		/// <param name="sheet">Indicates the sheet index.</param>
		/// <param name="column">Indicates the column index.</param>
		/// <param name="row">Indicates the row index.</param>
		/// <param name="result">Is the result of the calculation.</param>
		/// <returns>The result code of the calculation.</returns>
		public CalcRetCode Calculate(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			// The node's IntValue selects the handler. A handler receives the whole node and reads
			// its arguments 1-based from it. The sheet, column and row of the cell being computed
			// are passed through so the engine can resolve relative references.
			switch (item.IntValue)
			{
				case 0:
					return Count(item, sheet, column, row, out result);

				case 1:
					return If(item, sheet, column, row, out result);

				case 4:
					return Sum(item, sheet, column, row, out result);

				case 5:
					return Average(item, sheet, column, row, out result);

				case 6:
					return Min(item, sheet, column, row, out result);

				case 7:
					return Max(item, sheet, column, row, out result);

				case 11:
					return Npv(item, sheet, column, row, out result);

				case 12:
					return StDev(item, sheet, column, row, out result);

				case 27:
					return Round(item, sheet, column, row, out result);

				case 28:
					return Lookup(item, sheet, column, row, out result);

				case 29:
					return Index(item, sheet, column, row, out result);

				case 30:
					return Rept(item, sheet, column, row, out result);

				case 31:
					return Mid(item, sheet, column, row, out result);

				case 33:
					return Value(item, sheet, column, row, out result);

				case 36:
					return And(item, sheet, column, row, out result);

				case 37:
					return Or(item, sheet, column, row, out result);

				case 39:
					return Mod(item, sheet, column, row, out result);

				case 41:
					return DSum(item, sheet, column, row, out result);

				case 46:
					return Var(item, sheet, column, row, out result);

				case 56:
					return Pv(item, sheet, column, row, out result);

				case 57:
					return Fv(item, sheet, column, row, out result);

				case 59:
					return Pmt(item, sheet, column, row, out result);

				case 64:
					return Match(item, sheet, column, row, out result);

				case 65:
					return Date(item, sheet, column, row, out result);

				case 109:
					return Log(item, sheet, column, row, out result);

				case 118:
					return Trim(item, sheet, column, row, out result);

				case 124:
					return Find(item, sheet, column, row, out result);

				case 128:
					return IsNumber(item, sheet, column, row, out result);

				case 167:
					return IPmt(item, sheet, column, row, out result);

				case 168:
					return PPmt(item, sheet, column, row, out result);

				case 169:
					return CountA(item, sheet, column, row, out result);

				case 193:
					return StDevP(item, sheet, column, row, out result);

				case 194:
					return VarP(item, sheet, column, row, out result);

				case 197:
					return Trunc(item, sheet, column, row, out result);

				case 212:
					return RoundUp(item, sheet, column, row, out result);

				case 213:
					return RoundDown(item, sheet, column, row, out result);

				case 285:
					return Floor(item, sheet, column, row, out result);

				case 288:
					return Ceiling(item, sheet, column, row, out result);

				// These codes share Constant, which switches on IntValue again, so a code added
				// here also needs a case there or it yields ErrorNotSupported.
				case 10:
				case 19:
				case 34:
				case 35:
				case 63:
				case 74:
				case 221:
					return Constant(item, sheet, column, row, out result);

				// These codes share SingleArgument, which rejects any argument count other than
				// one and then switches on IntValue again to choose the operation.
				case 2:
				case 3:
				case 15:
				case 16:
				case 17:
				case 18:
				case 20:
				case 21:
				case 22:
				case 23:
				case 24:
				case 25:
				case 26:
				case 32:
				case 38:
				case 98:
				case 99:
				case 112:
				case 113:
				case 114:
				case 129:
				case 296:
				case 342:
				case 343:
					return SingleArgument(item, sheet, column, row, out result);

				// Both codes go to TableLookup, which reads IntValue itself: 102 searches down the
				// first column and 101 searches across the first row.
				case 101:
				case 102:
					return TableLookup(item, sheet, column, row, out result);

				case 183:
					return Product(item, sheet, column, row, out result);

				case 228:
					return SumProduct(item, sheet, column, row, out result);

				case 321:
					return SumSq(item, sheet, column, row, out result);

				case 336:
					return Concatenate(item, sheet, column, row, out result);

				case 344:
					return Subtotal(item, sheet, column, row, out result);

				case 345:
					return SumIf(item, sheet, column, row, out result);

				case 346:
					return CountIf(item, sheet, column, row, out result);

				// Any code without a case leaves result null and reports ErrorNotSupported instead
				// of throwing.
				default:
					result = null;
					return CalcRetCode.ErrorNotSupported;
			}
		}

		/// <summary>
		/// Adds every numeric argument and every numeric cell of range arguments. The first failing
		/// argument or cell aborts the whole sum with that error code.
		/// </summary>
		private CalcRetCode Sum(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			object value;
			double sum = 0;
			CalcRetCode ret;

			// A call with no arguments is an NA error, not a sum of zero.
			if (item.Count == 0)
				return CalcRetCode.xlsErrorNA;

			for (int i = 1; i <= item.Count; i++)
			{
				// xlAnyValue lets a reference come back as a CalcRange, so ranges and single
				// values are told apart by the cast below.
				ret = engine.GetValueItem(sheet, item[i], column, row, out value, CalcValueType.xlAnyValue);
				if (ret != CalcRetCode.Ok)
					return ret;

				CalcRange range = value as CalcRange;
				if (range == null)
				{
					// ValueAsNumber yields null for values with no numeric form; those are skipped
					// rather than treated as errors.
					value = engine.ValueAsNumber(value);
					if (value != null)
						sum += Convert.ToDouble(value);
				}
				else
				{
					// CutRange(j) gives a one-sheet view, which is why the inner GetValue always
					// uses sheet index 0.
					for (int j = 0; j < range.SheetsCount; j++)
					{
						CalcRange sheetRange = range.CutRange(j);
						for (int k = 0; k < sheetRange.RowsCount; k++)
						{
							for (int l = 0; l < sheetRange.ColumnsCount; l++)
							{
								ret = sheetRange.GetValue(k, l, 0, out value);
								if (ret == CalcRetCode.Ok)
								{
									value = engine.ValueAsNumber(value);
									if (value != null)
										sum += Convert.ToDouble(value);
								}
								else
									return ret;
							}
						}
					}
				}
			}

			result = sum;
			return CalcRetCode.Ok;
		}

		/// <summary>
		/// Multiplies every numeric argument and cell. An NA error is returned when there are no
		/// arguments at all. If no numeric value is seen, result stays null even though the code is
		/// Ok.
		/// </summary>
		private CalcRetCode Product(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			object value;
			// The product starts at 1 so the first number found becomes the product; hasValue
			// tells this start value apart from a real product of 1.
			double product = 1;
			CalcRetCode ret;
			CalcRange range;
			int i, j, k, l;
			bool hasValue = false;

			if (item.Count == 0)
				return CalcRetCode.xlsErrorNA;

			for (i = 1; i <= item.Count; i++)
			{
				ret = engine.GetValueItem(sheet, item[i], column, row, out value, CalcValueType.xlAnyValue);
				if (ret != CalcRetCode.Ok)
					return ret;

				range = value as CalcRange;
				if (range == null)
				{
					value = engine.ValueAsNumber(value);
					if (value != null)
					{
						hasValue = true;
						product *= Convert.ToDouble(value);
					}
				}
				else
				{
					// Unlike Sum, this walks the multi-sheet range directly and passes the sheet
					// index j to GetValue instead of cutting out one sheet at a time.
					for (j = 0; j < range.SheetsCount; j++)
					{
						for (k = 0; k < range.RowsCount; k++)
						{
							for (l = 0; l < range.ColumnsCount; l++)
							{
								ret = range.GetValue(k, l, j, out value);
								if (ret == CalcRetCode.Ok)
								{
									value = engine.ValueAsNumber(value);
									if (value != null)
									{
										hasValue = true;
										product *= Convert.ToDouble(value);
									}
								}
								else
									return ret;
							}
						}
					}
				}
			}

			// With no numeric input result is left null, so callers see an empty result rather
			// than 1.
			if (hasValue)
				result = product;

			return CalcRetCode.Ok;
		}

		// (1 + rate) ^ periods
		private double PowerOfRate(double rate, double periods)
		{
			// Computes (1 + rate) ^ periods. Rates at or below -1 always take the Pow branch
			// because their magnitude exceeds 0.5, so Math.Log never sees a base of zero or less.
			// Example: rate 0.1 and periods 2 go to Exp(2 * ln 1.1) = 1.21.
			if (Math.Abs(rate) > 0.5)
				return Math.Pow(rate + 1.0, periods);

			return Math.Exp(periods * Math.Log(rate + 1.0));
		}

		// (1 + rate) ^ periods - 1
		private double PowerOfRateMinusOne(double rate, double periods)
		{
			// Computes (1 + rate) ^ periods - 1. For rate -1 or below, Math.Log would be
			// undefined, so Pow is used instead. Example: rate 0.1 and periods 2 give 0.21.
			if (rate <= -1)
				return Math.Pow(rate + 1.0, periods) - 1.0;

			return Math.Exp(periods * Math.Log(rate + 1.0)) - 1.0;
		}

		/// <summary>
		/// Growth of one unit over the periods; a thin wrapper kept so the financial formulas read
		/// in terms of factors.
		/// </summary>
		private double FutureValueFactor(double rate, double periods)
		{
			return PowerOfRate(rate, periods);
		}

		/// <summary>
		/// Future value of one unit paid each period, ((1 + r) ^ n - 1) / r. Rate zero returns n,
		/// the limit of that expression, to avoid dividing by zero. Example: r = 0.1 and n = 2 give
		/// 0.21 / 0.1 = 2.1.
		/// </summary>
		private double AnnuityFactor(double rate, double periods)
		{
			if (rate == 0)
				return periods;
			else
				return PowerOfRateMinusOne(rate, periods) / rate;
		}

		// PV(rate; nper; pmt; fv; type)
		private CalcRetCode Pv(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			// Takes three to five arguments: rate, number of periods, payment, then optional
			// future value and type.
			result = null;

			// Fewer than three arguments is an NA error; counts above five are not rejected, and
			// arguments after the fifth are never read.
			if (item.Count < 3)
				return CalcRetCode.xlsErrorNA;

			CalcRetCode ret;
			object value;

			ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			// The direct cast relies on GetValueItem with xlNumberValue handing back a boxed
			// double.
			double rate = (double)value;

			ret = engine.GetValueItem(sheet, item[2], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			double nper = (double)value;

			ret = engine.GetValueItem(sheet, item[3], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			double payment = (double)value;

			// A missing future value counts as 0.
			double fv = 0;
			if (item.Count >= 4)
			{
				ret = engine.GetValueItem(sheet, item[4], column, row, out value, CalcValueType.xlNumberValue);
				if (ret != CalcRetCode.Ok)
					return ret;
				fv = (double)value;
			}

			double type = 0;
			if (item.Count >= 5)
			{
				ret = engine.GetValueItem(sheet, item[5], column, row, out value, CalcValueType.xlNumberValue);
				if (ret != CalcRetCode.Ok)
					return ret;
				// Type is rounded to the nearest whole number, so 0.4 counts as 0 and 0.6 as 1;
				// any other result is a Value error below.
				type = Math.Round((double)value);
			}

			if (type != 0 && type != 1)
				return CalcRetCode.xlsErrorValue;

			// Example: rate 0.1, nper 2, payment -100, fv 0 and type 0 give factor 1.21 and
			// annuity 2.1, so the result is (0 + 100 * 2.1) / 1.21, about 173.55.
			double factor = FutureValueFactor(rate, nper);
			double annuity = AnnuityFactor(rate, nper);

			// Only a zero growth factor, such as rate -1 with positive periods, is caught here,
			// because the division below is by the factor.
			if (factor == 0)
				return CalcRetCode.xlsErrorDIV0;

			// A type of 1 scales the payment by (1 + rate), which moves each payment to the start
			// of its period.
			result = (-fv - payment * (1 + rate * type) * annuity) / factor;

			return CalcRetCode.Ok;
		}

		// FV(rate; nper; pmt; pv; type)
		private CalcRetCode Fv(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			CalcRetCode ret;
			object value = null;

			// Fewer than three arguments is an NA error; a missing present value counts as 0.
			if (item.Count < 3)
				return CalcRetCode.xlsErrorNA;

			ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;

			double rate;
			try
			{
				rate = Convert.ToDouble(value);
			}
			catch
			{
				return CalcRetCode.ErrorOther;
			}

			ret = engine.GetValueItem(sheet, item[2], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			double nper;
			try
			{
				nper = Convert.ToDouble(value);
			}
			catch
			{
				return CalcRetCode.ErrorOther;
			}

			ret = engine.GetValueItem(sheet, item[3], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			double payment;
			try
			{
				payment = Convert.ToDouble(value);
			}
			catch
			{
				return CalcRetCode.ErrorOther;
			}

			double pv = 0;
			if (item.Count > 3)
			{
				ret = engine.GetValueItem(sheet, item[4], column, row, out value, CalcValueType.xlNumberValue);
				if (ret != CalcRetCode.Ok)
					return ret;
				try
				{
					pv = Convert.ToDouble(value);
				}
				catch
				{
					return CalcRetCode.ErrorOther;
				}
			}

			// Type is read only when exactly five arguments are given, and any non-zero integer is
			// treated as 1.
			int type = 0;
			if (item.Count == 5)
			{
				ret = engine.GetValueItem(sheet, item[5], column, row, out value, CalcValueType.xlNumberValue);
				if (ret != CalcRetCode.Ok)
					return ret;
				try
				{
					type = Convert.ToInt32(value);
					if (type != 0)
						type = 1;
				}
				catch
				{
					return CalcRetCode.ErrorOther;
				}
			}

			double factor = FutureValueFactor(rate, nper);
			double annuity = AnnuityFactor(rate, nper);

			// Example: rate 0.1, nper 2, payment -100 and pv 0 give -(0 * 1.21 + -100 * 2.1) =
			// 210.
			result = -(pv * factor + payment * (1 + rate * type) * annuity);

			return CalcRetCode.Ok;
		}

		// NPV(rate; value1; value2; ...)
		private CalcRetCode Npv(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			// Discounts the values after the rate, in order, one period each. Ranges contribute
			// their numeric cells sheet by sheet, row by row.
			result = null;
			object value;
			CalcRetCode ret;
			double discount;
			double npv = 0;

			// At least the rate and one value are required.
			if (item.Count < 2)
				return CalcRetCode.xlsErrorNA;

			ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			double rate = (double)value;
			// A rate of exactly -1 would make the discount factor 1 / 0, so it is reported as a
			// division error.
			if (rate == -1)
				return CalcRetCode.xlsErrorDIV0;

			discount = 1;
			// Example: rate 0.1 gives factor 1 / 1.1; values 110 and 121 become 110 / 1.1 + 121 /
			// 1.21 = 100 + 100 = 200.
			double factor = 1 / (1 + rate);

			int count = item.Count;
			for (int i = 2; i <= count; i++)
			{
				ret = engine.GetValueItem(sheet, item[i], column, row, out value, CalcValueType.xlAnyValue);
				if (ret != CalcRetCode.Ok)
					return ret;

				CalcRange range = value as CalcRange;
				if (range == null)
				{
					value = engine.ValueAsNumber(value);
					if (value != null)
					{
						// The discount is advanced before adding, so the first value is already
						// discounted by one period. Non-numeric values are skipped without using
						// up a period.
						discount *= factor;
						npv += Convert.ToDouble(value) * discount;
					}
				}
				else
				{
					for (int j = 0; j < range.SheetsCount; j++)
					{
						CalcRange sheetRange = range.CutRange(j);
						for (int k = 0; k < sheetRange.RowsCount; k++)
						{
							for (int l = 0; l < sheetRange.ColumnsCount; l++)
							{
								ret = sheetRange.GetValue(k, l, 0, out value);
								if (ret == CalcRetCode.Ok)
								{
									value = engine.ValueAsNumber(value);
									if (value != null)
									{
										discount *= factor;
										npv += Convert.ToDouble(value) * discount;
									}
								}
								else
									return ret;
							}
						}
					}
				}
			}

			result = npv;
			return CalcRetCode.Ok;
		}

		// PPMT(rate; per; nper; pv; fv; type)
		private CalcRetCode PPmt(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			// Principal part of one payment: the whole payment minus its interest part. Takes four
			// to six arguments: rate, period, nper, pv, then optional fv and type.
			CalcRetCode ret = CalcRetCode.Ok;
			result = null;

			// Counts outside four to six are an NA error before any argument is evaluated.
			if (item.Count < 4 || item.Count > 6)
				return CalcRetCode.xlsErrorNA;

			object value = null;
			ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;

			double rate, per, nper, pv, fv;

			try
			{
				rate = Convert.ToDouble(value);
			}
			catch
			{
				return CalcRetCode.ErrorOther;
			}
			ret = engine.GetValueItem(sheet, item[2], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			try
			{
				per = Convert.ToDouble(value);
			}
			catch
			{
				return CalcRetCode.ErrorOther;
			}
			ret = engine.GetValueItem(sheet, item[3], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			try
			{
				nper = Convert.ToDouble(value);
			}
			catch
			{
				return CalcRetCode.ErrorOther;
			}
			ret = engine.GetValueItem(sheet, item[4], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			try
			{
				pv = Convert.ToDouble(value);
			}
			catch
			{
				return CalcRetCode.ErrorOther;
			}
			fv = 0;
			if (item.Count >= 5)
			{
				ret = engine.GetValueItem(sheet, item[5], column, row, out value, CalcValueType.xlNumberValue);
				if (ret != CalcRetCode.Ok)
					return ret;
				try
				{
					fv = Convert.ToDouble(value);
				}
				catch
				{
					return CalcRetCode.ErrorOther;
				}
			}
			int type = 0;
			if (item.Count >= 6)
			{
				ret = engine.GetValueItem(sheet, item[6], column, row, out value, CalcValueType.xlNumberValue);
				if (ret != CalcRetCode.Ok)
					return ret;
				try
				{
					type = Convert.ToInt32(value);
					if (type != 0)
						type = 1;
				}
				catch
				{
					return CalcRetCode.ErrorOther;
				}
			}

			// The period must lie in [1, nper + 1), so with nper 12 any period from 1 up to but
			// not including 13 is accepted, fractions included.
			if (per < 1 || per >= (nper + 1))
				return CalcRetCode.xlsErrorValue;

			try
			{
				// Example: rate 0.1, nper 2, pv 1000, period 1: payment is about -576.19 and
				// interest is -100, so the principal part is about -476.19.
				double payment = CalcPayment(rate, nper, pv, fv, type);
				double interest = CalcInterestPayment(rate, per, nper, pv, fv, type);

				result = payment - interest;
			}
			catch (DivideByZeroException)
			{
				ret = CalcRetCode.xlsErrorDIV0;
			}
			catch (Exception)
			{
				ret = CalcRetCode.ErrorOther;
			}

			return ret;
		}

		// PMT(rate; nper; pv; fv; type)
		private CalcRetCode Pmt(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			// Payment per period for a loan or savings plan. Takes three to five arguments: rate,
			// nper, pv, then optional fv and type, with type reduced to 0 or 1.
			CalcRetCode ret = CalcRetCode.Ok;
			result = null;

			// Counts outside three to five are an NA error.
			if (item.Count < 3 || item.Count > 5)
				return CalcRetCode.xlsErrorNA;

			object value = null;
			ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			double rate, nper, pv, fv;
			try
			{
				rate = Convert.ToDouble(value);
			}
			catch
			{
				return CalcRetCode.ErrorOther;
			}
			ret = engine.GetValueItem(sheet, item[2], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			try
			{
				nper = Convert.ToDouble(value);
			}
			catch
			{
				return CalcRetCode.ErrorOther;
			}
			ret = engine.GetValueItem(sheet, item[3], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			try
			{
				pv = Convert.ToDouble(value);
			}
			catch
			{
				return CalcRetCode.ErrorOther;
			}
			fv = 0;
			if (item.Count >= 4)
			{
				ret = engine.GetValueItem(sheet, item[4], column, row, out value, CalcValueType.xlNumberValue);
				if (ret != CalcRetCode.Ok)
					return ret;
				try
				{
					fv = Convert.ToDouble(value);
				}
				catch
				{
					return CalcRetCode.ErrorOther;
				}
			}
			int type = 0;
			if (item.Count >= 5)
			{
				ret = engine.GetValueItem(sheet, item[5], column, row, out value, CalcValueType.xlNumberValue);
				if (ret != CalcRetCode.Ok)
					return ret;
				try
				{
					type = Convert.ToInt32(value);
					if (type != 0)
						type = 1;
				}
				catch
				{
					return CalcRetCode.ErrorOther;
				}
			}

			try
			{
				// Any exception thrown inside CalcPayment is turned into an error code rather than
				// escaping to the engine.
				result = CalcPayment(rate, nper, pv, fv, type);
			}
			catch (DivideByZeroException)
			{
				ret = CalcRetCode.xlsErrorDIV0;
			}
			catch (Exception)
			{
				ret = CalcRetCode.ErrorOther;
			}

			return ret;
		}

		// IPMT(rate; per; nper; pv; fv; type)
		private CalcRetCode IPmt(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			// Interest part of one payment. Same arguments and checks as PPmt, but only the
			// interest is computed.
			CalcRetCode ret = CalcRetCode.Ok;
			result = null;

			if (item.Count < 4 || item.Count > 6)
				return CalcRetCode.xlsErrorNA;

			object value = null;
			ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;

			double rate, per, nper, pv, fv;

			try
			{
				rate = Convert.ToDouble(value);
			}
			catch
			{
				return CalcRetCode.ErrorOther;
			}
			ret = engine.GetValueItem(sheet, item[2], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			try
			{
				per = Convert.ToDouble(value);
			}
			catch
			{
				return CalcRetCode.ErrorOther;
			}
			ret = engine.GetValueItem(sheet, item[3], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			try
			{
				nper = Convert.ToDouble(value);
			}
			catch
			{
				return CalcRetCode.ErrorOther;
			}
			ret = engine.GetValueItem(sheet, item[4], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			try
			{
				pv = Convert.ToDouble(value);
			}
			catch
			{
				return CalcRetCode.ErrorOther;
			}
			fv = 0;
			if (item.Count >= 5)
			{
				ret = engine.GetValueItem(sheet, item[5], column, row, out value, CalcValueType.xlNumberValue);
				if (ret != CalcRetCode.Ok)
					return ret;
				try
				{
					fv = Convert.ToDouble(value);
				}
				catch
				{
					return CalcRetCode.ErrorOther;
				}
			}
			int type = 0;
			if (item.Count >= 6)
			{
				ret = engine.GetValueItem(sheet, item[6], column, row, out value, CalcValueType.xlNumberValue);
				if (ret != CalcRetCode.Ok)
					return ret;
				try
				{
					type = Convert.ToInt32(value);
					if (type != 0)
						type = 1;
				}
				catch
				{
					return CalcRetCode.ErrorOther;
				}
			}

			// The same period window as PPmt: from 1 up to but not including nper + 1.
			if (per < 1 || per >= (nper + 1))
				return CalcRetCode.xlsErrorValue;

			try
			{
				// Example: rate 0.1, nper 2, pv 1000, period 2 gives about -52.38 (see
				// CalcInterestPayment).
				double interest = CalcInterestPayment(rate, per, nper, pv, fv, type);
				result = interest;
			}
			catch (DivideByZeroException)
			{
				ret = CalcRetCode.xlsErrorDIV0;
			}
			catch (Exception)
			{
				ret = CalcRetCode.ErrorOther;
			}

			return ret;
		}

		/// <summary>
		/// Payment that brings pv to fv over nper periods. Example: rate 0.1, nper 2, pv 1000, fv 0
		/// and type 0 give (-1000 * 1.21 - 0) / 2.1, about -576.19.
		/// </summary>
		private double CalcPayment(double rate, double nper, double pv, double fv, int type)
		{
			double factor = FutureValueFactor(rate, nper);
			double annuity = AnnuityFactor(rate, nper);
			return (-pv * factor - fv) / ((1 + rate * type) * annuity);
		}

		/// <summary>
		/// Interest included in the payment of a given period. Example: rate 0.1, nper 2, pv 1000,
		/// period 2: payment is -576.19, so interest is -(1000 * 1.1 * 0.1 + -576.19 * 0.1), about
		/// -52.38.
		/// </summary>
		private double CalcInterestPayment(double rate, double per, double nper, double pv, double fv, int type)
		{
			double interest;
			// With payments at the start of each period, the first payment falls before any
			// interest has built up, so its interest is zero.
			if (type == 1 && per < 2)
			{
				interest = 0;
			}
			else
			{
				// The payment is computed as if made at period end (type 0); the start-of-period
				// case is adjusted by the division below.
				double payment = CalcPayment(rate, nper, pv, fv, 0);
				interest = -(pv * PowerOfRate(rate, per - 1) * rate + payment * PowerOfRateMinusOne(rate, per - 1));
			}
			// Start-of-period payments earn one period less of interest, hence the division by (1
			// + rate).
			if (type == 1)
				interest /= 1 + rate;
			return interest;
		}

		/// <summary>
		/// Joins the string forms of all arguments in order. An NA error is returned when there are
		/// no arguments.
		/// </summary>
		private CalcRetCode Concatenate(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			object value;
			string text = string.Empty;
			CalcRetCode ret = CalcRetCode.Ok;

			if (item.Count == 0)
				return CalcRetCode.xlsErrorNA;

			for (int i = 1; i <= item.Count; i++)
			{
				// A failed argument stops the loop, but the text joined so far is still stored in
				// result alongside the error code.
				ret = engine.GetValueItem(sheet, item[i], column, row, out value, CalcValueType.xlStringValue);
				if (ret != CalcRetCode.Ok)
					break;
				text += (string)value;
			}

			result = text;
			return ret;
		}

		/// <summary>
		/// Sums the squares of every numeric argument and cell, aborting on the first error with
		/// result null. Example: 3 and a range holding 4 give 9 + 16 = 25.
		/// </summary>
		private CalcRetCode SumSq(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			object value;
			double sum = 0;
			CalcRetCode ret;

			if (item.Count == 0)
				return CalcRetCode.xlsErrorNA;

			for (int i = 1; i <= item.Count; i++)
			{
				ret = engine.GetValueItem(sheet, item[i], column, row, out value, CalcValueType.xlAnyValue);
				if (ret != CalcRetCode.Ok)
				{
					result = null;
					return ret;
				}

				CalcRange range = value as CalcRange;
				if (range == null)
				{
					value = engine.ValueAsNumber(value);
					if (value != null)
					{
						double number = Convert.ToDouble(value);
						sum += number * number;
					}
				}
				else
				{
					for (int j = 0; j < range.SheetsCount; j++)
					{
						CalcRange sheetRange = range.CutRange(j);
						for (int k = 0; k < sheetRange.RowsCount; k++)
						{
							for (int l = 0; l < sheetRange.ColumnsCount; l++)
							{
								ret = sheetRange.GetValue(k, l, 0, out value);
								if (ret == CalcRetCode.Ok)
								{
									value = engine.ValueAsNumber(value);
									if (value != null)
									{
										double number = Convert.ToDouble(value);
										sum += number * number;
									}
								}
								else
								{
									result = null;
									return ret;
								}
							}
						}
					}
				}
			}

			result = sum;
			return CalcRetCode.Ok;
		}

		/// <summary>
		/// Splits a criteria value into a comparison and an operand. Non-string criteria are
		/// returned unchanged with an equality condition. Strings may begin with =, &gt;, &gt;=,
		/// &lt;, &lt;= or &lt;&gt;; the prefix is removed and the rest becomes the operand.
		/// </summary>
		private CalcRetCode ParseCriteria(object criteria, out XLSCompCond condition, out object operand)
		{
			condition = XLSCompCond.xlsCompEQ;
			operand = criteria;
			string text = string.Empty;

			if (CalculationEngine.ValueIsString(criteria))
			{
				text = criteria as string;
				// An empty string keeps the equality condition and still goes through the numeric
				// conversion below.
				if (text.Length > 0)
				{
					switch (text[0])
					{
						case '=':
							condition = XLSCompCond.xlsCompEQ;
							text = text.Substring(1, text.Length - 1);
							break;

						case '>':
							// The two-character form is checked before the one-character form, so
							// ">=5" gives GE with "5", not GT with "=5".
							if (text.Length > 1 && text[1] == '=')
							{
								condition = XLSCompCond.xlsCompGE;
								text = text.Substring(2, text.Length - 2);
							}
							else
							{
								condition = XLSCompCond.xlsCompGT;
								text = text.Substring(1, text.Length - 1);
							}
							break;

						// "<" may start "<=", "<>" or stand alone; "<>" alone leaves an empty
						// operand with the NE condition.
						case '<':
							if (text.Length > 1 && text[1] == '=')
							{
								condition = XLSCompCond.xlsCompLE;
								text = text.Substring(2, text.Length - 2);
							}
							else if (text.Length > 1 && text[1] == '>')
							{
								condition = XLSCompCond.xlsCompNE;
								text = text.Substring(2, text.Length - 2);
							}
							else
							{
								condition = XLSCompCond.xlsCompLT;
								text = text.Substring(1, text.Length - 1);
							}
							break;
					}
				}

				// The remainder is turned into a number when the engine can convert it, so ">=5"
				// compares numerically; otherwise it stays text. Example: ">abc" keeps "abc" as
				// the operand.
				object converted = text;
				CalcRetCode ret = engine.ConvertValue(ref converted, CalcValueType.xlNumberValue);
				operand = ret == CalcRetCode.Ok ? converted : text;
			}

			// The return code is always Ok, so callers ignore it.
			return CalcRetCode.Ok;
		}

		/// <summary>
		/// Adds the cells of a sum range whose matching cells in a criteria range meet the
		/// criteria. Two arguments sum the criteria range itself; a third supplies a separate sum
		/// range.
		/// </summary>
		private CalcRetCode SumIf(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			CalcRetCode ret;
			bool match;
			int compare;
			CalcRange range, sumRange;
			int i, j;
			object sumValue;
			double sum = 0;

			// Only two or three arguments are accepted; other counts are an NA error.
			if (item.Count != 2 && item.Count != 3)
				return CalcRetCode.xlsErrorNA;

			int rows, columns;
			object value;
			ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlRangeValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			// The first argument must resolve to a range; a single value is a Value error.
			range = value as CalcRange;
			if (range == null)
				return CalcRetCode.xlsErrorValue;

			if (item.Count == 3)
			{
				ret = engine.GetValueItem(sheet, item[3], column, row, out value, CalcValueType.xlRangeValue);
				if (ret != CalcRetCode.Ok)
					return ret;
				sumRange = value as CalcRange;
				if (sumRange == null)
					return CalcRetCode.xlsErrorValue;
			}
			else
			{
				sumRange = range;
			}

			// The criteria is fetched as one value, so a range reference here is reduced by the
			// engine rather than used as a list of criteria.
			ret = engine.GetValueItem(sheet, item[2], column, row, out value, CalcValueType.xlSingleValue);
			if (ret != CalcRetCode.Ok)
				return ret;

			XLSCompCond condition;
			object operand;
			ParseCriteria(value, out condition, out operand);

			// Only the overlap of the two ranges is scanned. Example: a criteria range of 5 rows
			// and a sum range of 3 rows scan 3 rows; the extra criteria rows are ignored.
			rows = range.RowsCount;
			columns = range.ColumnsCount;
			if (rows > sumRange.RowsCount)
				rows = sumRange.RowsCount;
			if (columns > sumRange.ColumnsCount)
				columns = sumRange.ColumnsCount;

			for (i = 0; i < rows; i++)
			{
				for (j = 0; j < columns; j++)
				{
					object cell;
					// Only sheet 0 of each range is read.
					ret = range.GetValue(i, j, 0, out cell);
					// A criteria cell that cannot be read or converted is skipped rather than
					// failing the whole sum.
					if (ret == CalcRetCode.Ok)
						ret = engine.ConvertValue(ref cell, CalcValueType.xlSingleValue);
					if (ret == CalcRetCode.Ok)
					{
						ret = sumRange.GetValue(i, j, 0, out sumValue);
						if (ret == CalcRetCode.Ok)
							ret = engine.ConvertValue(ref sumValue, CalcValueType.xlSingleValue);
						// Empty sum cells, and sum cells that fail to read or convert, add
						// nothing.
						if (ret == CalcRetCode.Ok && sumValue != null)
						{
							match = true;
							// A condition whose underlying value is zero skips the comparison, so
							// every cell counts as matching.
							if (condition != 0)
							{
								try
								{
									// The engine's comparison returns the sign of cell versus
									// operand; the switch turns that sign into a match for the
									// parsed condition.
									compare = engine.CompareObjects(cell, operand);
									switch (condition)
									{
										case XLSCompCond.xlsCompEQ:
											match = compare == 0;
											break;
										case XLSCompCond.xlsCompNE:
											match = compare != 0;
											break;
										case XLSCompCond.xlsCompLT:
											match = compare < 0;
											break;
										case XLSCompCond.xlsCompGT:
											match = compare > 0;
											break;
										case XLSCompCond.xlsCompGE:
											match = compare >= 0;
											break;
										case XLSCompCond.xlsCompLE:
											match = compare <= 0;
											break;
									}
								}
								catch
								{
									// A comparison that throws, for example between kinds the
									// engine cannot compare, counts as no match instead of an
									// error.
									match = false;
								}
							}
							if (match)
							{
								// A matching sum cell with no numeric form adds nothing.
								sumValue = engine.ValueAsNumber(sumValue);
								if (sumValue != null)
									sum += Convert.ToDouble(sumValue);
							}
						}
					}
				}
			}

			result = sum;
			return CalcRetCode.Ok;
		}

		/// <summary>
		/// Counts the cells of one range that meet a criteria, using the same parsing and
		/// comparison rules as SumIf. Exactly two arguments are required.
		/// </summary>
		private CalcRetCode CountIf(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			CalcRetCode ret;
			bool match;
			int compare;
			CalcRange range;
			int i, j;
			double count = 0;

			if (item.Count != 2)
				return CalcRetCode.xlsErrorNA;

			object value;
			ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlRangeValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			range = value as CalcRange;
			if (range == null)
				return CalcRetCode.xlsErrorValue;

			ret = engine.GetValueItem(sheet, item[2], column, row, out value, CalcValueType.xlSingleValue);
			if (ret != CalcRetCode.Ok)
				return ret;

			XLSCompCond condition;
			object operand;
			ParseCriteria(value, out condition, out operand);

			// Only sheet 0 of the range is scanned, and cells that fail to read or convert are not
			// counted.
			for (i = 0; i < range.RowsCount; i++)
			{
				for (j = 0; j < range.ColumnsCount; j++)
				{
					object cell;
					ret = range.GetValue(i, j, 0, out cell);
					if (ret == CalcRetCode.Ok)
						ret = engine.ConvertValue(ref cell, CalcValueType.xlSingleValue);
					if (ret == CalcRetCode.Ok)
					{
						match = true;
						if (condition != 0)
						{
							try
							{
								compare = engine.CompareObjects(cell, operand);
								switch (condition)
								{
									case XLSCompCond.xlsCompEQ:
										match = compare == 0;
										break;
									case XLSCompCond.xlsCompNE:
										match = compare != 0;
										break;
									case XLSCompCond.xlsCompLT:
										match = compare < 0;
										break;
									case XLSCompCond.xlsCompGT:
										match = compare > 0;
										break;
									case XLSCompCond.xlsCompGE:
										match = compare >= 0;
										break;
									case XLSCompCond.xlsCompLE:
										match = compare <= 0;
										break;
								}
							}
							catch
							{
								match = false;
							}
						}
						if (match)
							count++;
					}
				}
			}

			// The count is held in a double, so this function returns a boxed double while Count
			// and CountA return a uint.
			result = count;
			return CalcRetCode.Ok;
		}

		/// <summary>
		/// Counts arguments and range cells that the engine classifies as numbers. Arguments that
		/// fail to evaluate are skipped rather than reported.
		/// </summary>
		private CalcRetCode Count(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			uint count = 0;

			if (item.Count == 0)
				return CalcRetCode.xlsErrorNA;

			for (int i = 1; i <= item.Count; i++)
			{
				int j, k, l;
				CalcRange range, sheetRange;
				object value;
				// An argument that fails to evaluate adds nothing and the loop goes on with the
				// next one.
				if (engine.GetValueItem(sheet, item[i], column, row, out value, CalcValueType.xlAnyValue) == CalcRetCode.Ok)
				{
					range = value as CalcRange;
					if (range == null)
					{
						// Only values the engine classifies as numbers are counted. Example: 1,
						// "x" and a range holding 2 and an empty cell count 2.
						if (engine.ValueIsNumber(value))
							count++;
					}
					else
					{
						for (j = 0; j < range.SheetsCount; j++)
						{
							sheetRange = range.CutRange(j);
							for (k = 0; k < sheetRange.RowsCount; k++)
							{
								for (l = 0; l < sheetRange.ColumnsCount; l++)
								{
									if (sheetRange.GetValue(k, l, 0, out value) == CalcRetCode.Ok && engine.ValueIsNumber(value))
										count++;
								}
							}
						}
					}
				}
			}

			// result is a boxed uint, so callers that expect a double must convert.
			result = count;
			return CalcRetCode.Ok;
		}

		/// <summary>
		/// Counts every non-empty argument and cell, whatever its kind. Failed arguments and failed
		/// cell reads are skipped.
		/// </summary>
		private CalcRetCode CountA(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			uint count = 0;

			if (item.Count == 0)
				return CalcRetCode.xlsErrorNA;

			for (int i = 1; i <= item.Count; i++)
			{
				int j, k, l;
				CalcRange range, sheetRange;
				object value;
				if (engine.GetValueItem(sheet, item[i], column, row, out value, CalcValueType.xlAnyValue) == CalcRetCode.Ok)
				{
					range = value as CalcRange;
					if (range == null)
					{
						// Any non-null value counts, including text and booleans; only null counts
						// as empty.
						if (value != null)
							count++;
					}
					else
					{
						for (j = 0; j < range.SheetsCount; j++)
						{
							sheetRange = range.CutRange(j);
							for (k = 0; k < sheetRange.RowsCount; k++)
							{
								for (l = 0; l < sheetRange.ColumnsCount; l++)
								{
									if (sheetRange.GetValue(k, l, 0, out value) == CalcRetCode.Ok && value != null)
										count++;
								}
							}
						}
					}
				}
			}

			result = count;
			return CalcRetCode.Ok;
		}

		/// <summary>
		/// Arithmetic mean of the numeric arguments and cells. Failed arguments and non-numeric
		/// values are left out of both the sum and the count.
		/// </summary>
		private CalcRetCode Average(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			object value;
			double sum = 0;
			uint count = 0;

			if (item.Count == 0)
				return CalcRetCode.xlsErrorNA;

			for (int i = 1; i <= item.Count; i++)
			{
				if (engine.GetValueItem(sheet, item[i], column, row, out value, CalcValueType.xlAnyValue) == CalcRetCode.Ok)
				{
					CalcRange range = value as CalcRange;
					if (range == null)
					{
						// Only values the engine classifies as numbers are both summed and
						// counted, so text cells do not lower the average.
						if (engine.ValueIsNumber(value))
						{
							value = engine.ValueAsNumber(value);
							sum += Convert.ToDouble(value);
							count++;
						}
					}
					else
					{
						for (int j = 0; j < range.SheetsCount; j++)
						{
							CalcRange sheetRange = range.CutRange(j);
							for (int k = 0; k < sheetRange.RowsCount; k++)
							{
								for (int l = 0; l < sheetRange.ColumnsCount; l++)
								{
									if (sheetRange.GetValue(k, l, 0, out value) == CalcRetCode.Ok && engine.ValueIsNumber(value))
									{
										value = engine.ValueAsNumber(value);
										sum += Convert.ToDouble(value);
										count++;
									}
								}
							}
						}
					}
				}
			}

			try
			{
				// With nothing numeric the mean is undefined, so a division error is returned.
				// Example: 2, "x" and 4 give 6 / 2 = 3.
				if (count == 0)
					return CalcRetCode.xlsErrorDIV0;
				result = sum / count;
			}
			catch
			{
				return CalcRetCode.xlsErrorValue;
			}

			return CalcRetCode.Ok;
		}

		/// <summary>
		/// Sample standard deviation: not the variance, divided by n - 1.
		/// </summary>
		private CalcRetCode StDev(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			return Deviation(false, false, item, sheet, column, row, out result);
		}

		/// <summary>
		/// Population standard deviation: divided by n.
		/// </summary>
		private CalcRetCode StDevP(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			return Deviation(false, true, item, sheet, column, row, out result);
		}

		/// <summary>
		/// Sample variance: no square root, divided by n - 1.
		/// </summary>
		private CalcRetCode Var(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			return Deviation(true, false, item, sheet, column, row, out result);
		}

		/// <summary>
		/// Population variance: no square root, divided by n.
		/// </summary>
		private CalcRetCode VarP(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			return Deviation(true, true, item, sheet, column, row, out result);
		}

		/// <summary>
		/// Shared worker for the four spread functions. It keeps a running mean and sum of squared
		/// deviations in one pass, then divides by n or n - 1 and takes the square root unless
		/// variance is asked for.
		/// </summary>
		private CalcRetCode Deviation(bool variance, bool population, SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			int count;
			double newMean;
			object value;
			double number;
			CalcRetCode ret = CalcRetCode.Ok;
			double mean = 0;
			newMean = 0;
			double squares = 0;
			count = 0;

			if (item.Count == 0)
				return CalcRetCode.xlsErrorNA;

			double delta;
			CalcRange range;
			for (int i = 1; i <= item.Count; i++)
			{
				ret = engine.GetValueItem(sheet, item[i], column, row, out value, CalcValueType.xlAnyValue);
				if (ret == CalcRetCode.Ok)
				{
					range = value as CalcRange;
					if (range == null)
					{
						if (engine.ValueIsNumber(value))
						{
							value = engine.ValueAsNumber(value);
							number = Convert.ToDouble(value);
							// Running update: the new mean weights the old mean by count / (count
							// + 1). The squared-deviation sum then grows by count * delta² + (x -
							// newMean)². Example: 2 then 4 give mean 3 and squares 2.
							newMean = mean * ((double)count / (count + 1)) + number / (count + 1);
							delta = newMean - mean;
							squares = squares + count * delta * delta + (number - newMean) * (number - newMean);
							mean = newMean;
							count++;
						}
					}
					else
					{
						// As in Product, the multi-sheet range is walked with the sheet index
						// passed to GetValue rather than via CutRange.
						for (int j = 0; j < range.SheetsCount; j++)
						{
							for (int k = 0; k < range.RowsCount; k++)
							{
								for (int l = 0; l < range.ColumnsCount; l++)
								{
									ret = range.GetValue(k, l, j, out value);
									if (ret == CalcRetCode.Ok && engine.ValueIsNumber(value))
									{
										value = engine.ValueAsNumber(value);
										number = Convert.ToDouble(value);
										newMean = mean * ((double)count / (count + 1)) + number / (count + 1);
										delta = newMean - mean;
										squares = squares + count * delta * delta + (number - newMean) * (number - newMean);
										mean = newMean;
										count++;
									}
								}
							}
						}
					}
				}
			}

			if (ret == CalcRetCode.Ok)
			{
				// A population needs at least one value and a sample at least two, because the
				// divisor is n or n - 1.
				if ((count < 1 && population) || (count < 2 && !population))
					return CalcRetCode.xlsErrorDIV0;

				// Example: values 2 and 4 give squares 2, so the sample variance is 2 / 1 = 2 and
				// the population variance is 2 / 2 = 1.
				if (variance)
					result = squares / (count - (!population ? 1 : 0));
				else
					result = Math.Sqrt(squares / (count - (!population ? 1 : 0)));
			}

			return ret;
		}

		/// <summary>
		/// Largest value among the arguments and range cells that convert to numbers. Failed
		/// arguments and cells that do not convert are skipped.
		/// </summary>
		private CalcRetCode Max(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			CalcRetCode ret;
			// max starts at 0 and found marks whether a real value has replaced it. With no
			// convertible values the result is 0 with an Ok code.
			double max = 0;
			bool found = false;

			if (item.Count == 0)
				return CalcRetCode.xlsErrorNA;

			for (int i = 1; i <= item.Count; i++)
			{
				int j, k, l;
				CalcRange range, sheetRange;
				object value;
				ret = engine.GetValueItem(sheet, item[i], column, row, out value, CalcValueType.xlAnyValue);
				if (ret == CalcRetCode.Ok)
				{
					range = value as CalcRange;
					if (range == null)
					{
						// Single values go through ConvertValue rather than ValueIsNumber, so a
						// value is included whenever the engine can convert it to a number.
						ret = engine.ConvertValue(ref value, CalcValueType.xlNumberValue);
						if (ret == CalcRetCode.Ok)
						{
							double number = Convert.ToDouble(value);
							// The first number is always taken, so all-negative inputs such as -5
							// and -3 give -3 rather than the starting 0.
							if (!found || max < number)
							{
								max = number;
								found = true;
							}
						}
					}
					else
					{
						for (j = 0; j < range.SheetsCount; j++)
						{
							sheetRange = range.CutRange(j);
							for (k = 0; k < sheetRange.RowsCount; k++)
							{
								for (l = 0; l < sheetRange.ColumnsCount; l++)
								{
									ret = sheetRange.GetValue(k, l, 0, out value);
									if (ret == CalcRetCode.Ok)
										ret = engine.ConvertValue(ref value, CalcValueType.xlNumberValue);
									if (ret == CalcRetCode.Ok)
									{
										double number = Convert.ToDouble(value);
										if (!found || max < number)
										{
											max = number;
											found = true;
										}
									}
								}
							}
						}
					}
				}
			}

			result = max;
			return CalcRetCode.Ok;
		}

		/// <summary>
		/// Smallest value among the convertible arguments and cells; it mirrors Max, and returns 0
		/// when nothing converts.
		/// </summary>
		private CalcRetCode Min(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			CalcRetCode ret;
			double min = 0;
			bool found = false;

			if (item.Count == 0)
				return CalcRetCode.xlsErrorNA;

			for (int i = 1; i <= item.Count; i++)
			{
				int j, k, l;
				CalcRange range, sheetRange;
				object value;
				ret = engine.GetValueItem(sheet, item[i], column, row, out value, CalcValueType.xlAnyValue);
				if (ret == CalcRetCode.Ok)
				{
					range = value as CalcRange;
					if (range == null)
					{
						ret = engine.ConvertValue(ref value, CalcValueType.xlNumberValue);
						if (ret == CalcRetCode.Ok)
						{
							double number = Convert.ToDouble(value);
							if (!found || min > number)
							{
								min = number;
								found = true;
							}
						}
					}
					else
					{
						for (j = 0; j < range.SheetsCount; j++)
						{
							sheetRange = range.CutRange(j);
							for (k = 0; k < sheetRange.RowsCount; k++)
							{
								for (l = 0; l < sheetRange.ColumnsCount; l++)
								{
									ret = sheetRange.GetValue(k, l, 0, out value);
									if (ret == CalcRetCode.Ok)
										ret = engine.ConvertValue(ref value, CalcValueType.xlNumberValue);
									if (ret == CalcRetCode.Ok)
									{
										double number = Convert.ToDouble(value);
										if (!found || min > number)
										{
											min = number;
											found = true;
										}
									}
								}
							}
						}
					}
				}
			}

			result = min;
			return CalcRetCode.Ok;
		}

		/// <summary>
		/// Logical AND over all arguments and cells that convert to booleans. Null values and
		/// values that do not convert are ignored. If none remain, the result is a Value error.
		/// </summary>
		private CalcRetCode And(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			object value;
			bool all = true;
			bool found = false;

			if (item.Count == 0)
				return CalcRetCode.xlsErrorNA;

			for (int i = 1; i <= item.Count; i++)
			{
				// Failed or empty arguments are skipped without affecting the result.
				if (engine.GetValueItem(sheet, item[i], column, row, out value, CalcValueType.xlAnyValue) == CalcRetCode.Ok && value != null)
				{
					CalcRange range = value as CalcRange;
					if (range == null)
					{
						if (engine.ConvertValue(ref value, CalcValueType.xlBooleanValue) == CalcRetCode.Ok)
						{
							all = all && (bool)value;
							found = true;
						}
					}
					else
					{
						for (int j = 0; j < range.SheetsCount; j++)
						{
							CalcRange sheetRange = range.CutRange(j);
							for (int k = 0; k < sheetRange.RowsCount; k++)
							{
								for (int l = 0; l < sheetRange.ColumnsCount; l++)
								{
									if (sheetRange.GetValue(k, l, 0, out value) == CalcRetCode.Ok && value != null && engine.ConvertValue(ref value, CalcValueType.xlBooleanValue) == CalcRetCode.Ok)
									{
										all = all && (bool)value;
										found = true;
									}
								}
							}
						}
					}
					// Once any converted value is false the answer cannot change, so the remaining
					// arguments are not evaluated.
					if (found && !all)
						break;
				}
			}

			// found guards against reporting true when no argument held a usable value.
			if (found)
			{
				result = all;
				return CalcRetCode.Ok;
			}

			result = null;
			return CalcRetCode.xlsErrorValue;
		}

		/// <summary>
		/// Logical OR over all arguments and cells that convert to booleans, with the same skipping
		/// rules as And. If no usable value exists, the result is a Value error.
		/// </summary>
		private CalcRetCode Or(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			object value;
			bool any = false;
			bool found = false;

			if (item.Count == 0)
				return CalcRetCode.xlsErrorNA;

			for (int i = 1; i <= item.Count; i++)
			{
				if (engine.GetValueItem(sheet, item[i], column, row, out value, CalcValueType.xlAnyValue) == CalcRetCode.Ok && value != null)
				{
					CalcRange range = value as CalcRange;
					if (range == null)
					{
						if (engine.ConvertValue(ref value, CalcValueType.xlBooleanValue) == CalcRetCode.Ok)
						{
							any = any || (bool)value;
							found = true;
						}
					}
					else
					{
						for (int j = 0; j < range.SheetsCount; j++)
						{
							CalcRange sheetRange = range.CutRange(j);
							for (int k = 0; k < sheetRange.RowsCount; k++)
							{
								for (int l = 0; l < sheetRange.ColumnsCount; l++)
								{
									if (sheetRange.GetValue(k, l, 0, out value) == CalcRetCode.Ok && value != null && engine.ConvertValue(ref value, CalcValueType.xlBooleanValue) == CalcRetCode.Ok)
									{
										any = any || (bool)value;
										found = true;
									}
								}
							}
						}
					}
					// Once any value is true the answer is fixed, so later arguments are not
					// evaluated.
					if (found && any)
						break;
				}
			}

			if (found)
			{
				result = any;
				return CalcRetCode.Ok;
			}

			result = null;
			return CalcRetCode.xlsErrorValue;
		}

		/// <summary>
		/// Picks the second or third argument by the boolean value of the first. Only the chosen
		/// branch is evaluated.
		/// </summary>
		private CalcRetCode If(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			// Two or three arguments are accepted; other counts are a Value error.
			if (item.Count < 2 || item.Count > 3)
				return CalcRetCode.xlsErrorValue;

			object condition;
			// If the condition cannot be turned into a boolean, that error code is returned and no
			// branch is evaluated.
			CalcRetCode ret = engine.GetValueItem(sheet, item[1], column, row, out condition, CalcValueType.xlBooleanValue);
			if (ret == CalcRetCode.Ok)
			{
				if ((bool)condition)
				{
					// An argument left empty in the formula yields 0 instead of being evaluated.
					if (item[2].ItemType == SyntaxItemType.SA_MISSINGARG)
						result = 0;
					else
						ret = engine.GetValueItem(sheet, item[2], column, row, out result, CalcValueType.xlAnyValue);
				}
				else if (item.Count > 2)
				{
					if (item[3].ItemType == SyntaxItemType.SA_MISSINGARG)
						result = 0;
					else
						ret = engine.GetValueItem(sheet, item[3], column, row, out result, CalcValueType.xlAnyValue);
				}
				else
				{
					// With only two arguments and a false condition, the result is the boolean
					// false.
					result = false;
				}
			}
			return ret;
		}

		/// <summary>
		/// Remainder of the first argument divided by the second. Exactly two arguments are
		/// required.
		/// </summary>
		private CalcRetCode Mod(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			if (item.Count != 2)
				return CalcRetCode.xlsErrorValue;

			CalcRetCode ret;
			double divisor;
			object first = null;
			object second = null;

			ret = engine.GetValueItem(sheet, item[1], column, row, out first, CalcValueType.xlNumberValue);
			if (ret == CalcRetCode.Ok)
				ret = engine.GetValueItem(sheet, item[2], column, row, out second, CalcValueType.xlNumberValue);
			if (ret == CalcRetCode.Ok)
			{
				double number = Convert.ToDouble(first);
				divisor = Convert.ToDouble(second);
				try
				{
					// A zero divisor throws so that the shared catch below reports a division
					// error.
					if (divisor == 0)
						throw new Exception(t.ani(-1437945831));
					// The C# % operator gives the remainder the sign of the dividend. Example: -7
					// and 3 give -1.
					result = number % divisor;
				}
				catch
				{
					result = null;
					return CalcRetCode.xlsErrorDIV0;
				}
			}
			return ret;
		}

		/// <summary>
		/// Cuts a number toward zero at a number of decimal places, which defaults to 0. One or two
		/// arguments are accepted.
		/// </summary>
		private CalcRetCode Trunc(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			if (item.Count > 2 || item.Count < 1)
				return CalcRetCode.xlsErrorValue;

			object first = null;
			object second = null;
			CalcRetCode ret = engine.GetValueItem(sheet, item[1], column, row, out first, CalcValueType.xlNumberValue);
			if (ret == CalcRetCode.Ok)
			{
				// With one argument the digit count is set to 0, so Trunc(2.7) gives 2 and
				// Trunc(-2.7) gives -2.
				if (item.Count == 2)
					ret = engine.GetValueItem(sheet, item[2], column, row, out second, CalcValueType.xlNumberValue);
				else
					second = 0;
			}
			if (ret == CalcRetCode.Ok)
			{
				double number = Convert.ToDouble(first);
				double digits = Convert.ToDouble(second);
				try
				{
					result = TruncateDigits(number, digits);
				}
				catch
				{
					result = null;
					return CalcRetCode.ErrorOther;
				}
			}
			return ret;
		}

		/// <summary>
		/// Converts the single argument to a number through the engine. An empty value gives a null
		/// result with an Ok code.
		/// </summary>
		private CalcRetCode Value(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			if (item.Count != 1)
				return CalcRetCode.xlsErrorValue;

			object value = null;
			CalcRetCode ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
			if (ret == CalcRetCode.Ok)
			{
				// A null value after conversion is passed on as an empty result rather than 0.
				if (value == null)
				{
					result = null;
				}
				else
				{
					try
					{
						double number = Convert.ToDouble(value);
						result = number;
					}
					catch
					{
						result = null;
						return CalcRetCode.ErrorOther;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Returns whether the single argument is a number. An empty value returns false.
		/// </summary>
		private CalcRetCode IsNumber(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			if (item.Count != 1)
				return CalcRetCode.xlsErrorValue;

			object value = null;
			CalcRetCode ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlSingleValue);
			if (ret == CalcRetCode.Ok)
			{
				// A null value is checked first because it is not a number, and this returns
				// before asking the engine.
				if (value == null)
				{
					result = false;
					return ret;
				}
				result = engine.ValueIsNumber(value);
			}
			return ret;
		}

		/// <summary>
		/// Logarithm of the first argument to the base given by the second, which defaults to 10.
		/// </summary>
		private CalcRetCode Log(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			if (item.Count < 1 || item.Count > 2)
				return CalcRetCode.xlsErrorValue;

			CalcRetCode ret;
			double logBase, number;
			object value = null;

			ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			try
			{
				number = Convert.ToDouble(value);
			}
			catch
			{
				result = null;
				return CalcRetCode.ErrorOther;
			}

			if (item.Count == 2)
			{
				object baseValue = null;
				ret = engine.GetValueItem(sheet, item[2], column, row, out baseValue, CalcValueType.xlNumberValue);
				if (ret != CalcRetCode.Ok)
					return ret;
				try
				{
					logBase = Convert.ToDouble(baseValue);
				}
				catch
				{
					result = null;
					return CalcRetCode.ErrorOther;
				}
			}
			else
			{
				// With one argument the base is 10, so Log(1000) gives 3.
				logBase = 10;
			}

			try
			{
				result = Math.Log(number, logBase);
			}
			catch
			{
				result = null;
				return CalcRetCode.xlsErrorNum;
			}
			return ret;
		}

		/// <summary>
		/// Removes leading and trailing white space, then replaces a search string inside the text
		/// until none remains.
		/// </summary>
		private CalcRetCode Trim(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			if (item.Count != 1)
				return CalcRetCode.xlsErrorValue;

			object value = null;
			CalcRetCode ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlStringValue);
			if (ret == CalcRetCode.Ok)
			{
				if (value == null)
				{
					result = null;
				}
				else
				{
					string text = (string)value;
					// string.Trim removes white space at both ends before the inner replacement
					// runs.
					text = text.Trim();
					// The loop keeps calling Replace while IndexOf still finds the search string,
					// so the text ends with no occurrence of it.
					while (text.IndexOf(t.ani(-1438075677)) >= 0)
						text = text.Replace(t.ani(-1438075677), t.ani(-1438071785));
					result = text;
				}
			}
			return ret;
		}

		/// <summary>
		/// Substring by a 1-based start and a length, clipped to the end of the text. Exactly three
		/// arguments are required.
		/// </summary>
		private CalcRetCode Mid(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			if (item.Count != 3)
				return CalcRetCode.xlsErrorValue;

			CalcRetCode ret;
			string text;
			int start, length;
			object value = null;

			ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlStringValue);
			text = string.Empty;
			// An empty text value becomes the empty string so the length checks below still apply.
			if (ret == CalcRetCode.Ok)
			{
				if (value == null)
					text = string.Empty;
				else
					text = (string)value;
			}

			start = 0;
			length = 0;
			if (ret == CalcRetCode.Ok)
			{
				ret = engine.GetValueItem(sheet, item[2], column, row, out value, CalcValueType.xlNumberValue);
				if (ret != CalcRetCode.Ok)
					return ret;
				try
				{
					start = Convert.ToInt32(value);
				}
				catch
				{
					return CalcRetCode.xlsErrorValue;
				}
			}
			if (ret == CalcRetCode.Ok)
			{
				ret = engine.GetValueItem(sheet, item[3], column, row, out value, CalcValueType.xlNumberValue);
				if (ret != CalcRetCode.Ok)
					return ret;
				try
				{
					length = Convert.ToInt32(value);
				}
				catch
				{
					return CalcRetCode.xlsErrorValue;
				}
			}
			if (ret == CalcRetCode.Ok)
			{
				// A start below 1 or a negative length is a Value error.
				if (start < 1)
					return CalcRetCode.xlsErrorValue;
				if (length < 0)
					return CalcRetCode.xlsErrorValue;

				// A zero length, or a start past the end of the text, gives an empty string rather
				// than an error.
				if (length == 0 || start > text.Length)
				{
					result = string.Empty;
				}
				else
				{
					// Example: "Hello" with start 2 and length 10: 2 + 10 - 1 = 11 exceeds 5, so
					// length becomes 4 and the result is "ello".
					if (start + length - 1 > text.Length)
						length = text.Length - start + 1;
					result = text.Substring(start - 1, length);
				}
			}
			return ret;
		}

		/// <summary>
		/// 1-based position of one text inside another, searching from an optional 1-based start
		/// that defaults to 1.
		/// </summary>
		private CalcRetCode Find(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			if (item.Count < 2 || item.Count > 3)
				return CalcRetCode.xlsErrorValue;

			CalcRetCode ret;
			object value = null;
			int start;
			string findText = string.Empty;
			string withinText = string.Empty;
			start = 1;

			// Empty arguments are kept as empty strings rather than null.
			ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlStringValue);
			if (ret == CalcRetCode.Ok && value != null)
				findText = (string)value;

			if (ret == CalcRetCode.Ok)
			{
				ret = engine.GetValueItem(sheet, item[2], column, row, out value, CalcValueType.xlStringValue);
				if (ret == CalcRetCode.Ok && value != null)
					withinText = (string)value;
			}

			if (ret == CalcRetCode.Ok && item.Count == 3)
			{
				ret = engine.GetValueItem(sheet, item[3], column, row, out value, CalcValueType.xlNumberValue);
				if (ret != CalcRetCode.Ok)
					return ret;
				try
				{
					start = Convert.ToInt32(value);
				}
				catch
				{
					return CalcRetCode.xlsErrorValue;
				}
			}

			int position;
			if (ret == CalcRetCode.Ok)
			{
				if (start < 1)
					return CalcRetCode.xlsErrorValue;
				// The start is checked against the searched text before the empty-search case, so
				// an empty searched text always gives a Value error.
				if (start > withinText.Length)
					return CalcRetCode.xlsErrorValue;

				// An empty search text returns 1 whatever the start.
				if (findText == string.Empty)
				{
					result = 1;
				}
				else
				{
					// IndexOf works 0-based, so the start is shifted down and the found index
					// shifted up. Example: "lo" in "Hello" from 1 is found at 3 and returns 4.
					position = withinText.IndexOf(findText, start - 1);
					// Text that is not found is a Value error.
					if (position < 0)
						return CalcRetCode.xlsErrorValue;
					result = position + 1;
				}
			}
			return ret;
		}

		/// <summary>
		/// Rounds half away from zero to a number of decimal places. Exactly two arguments are
		/// required.
		/// </summary>
		private CalcRetCode Round(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			if (item.Count != 2)
				return CalcRetCode.xlsErrorValue;

			object first = null;
			object second = null;
			CalcRetCode ret = engine.GetValueItem(sheet, item[1], column, row, out first, CalcValueType.xlNumberValue);
			if (ret == CalcRetCode.Ok)
				ret = engine.GetValueItem(sheet, item[2], column, row, out second, CalcValueType.xlNumberValue);
			if (ret == CalcRetCode.Ok)
			{
				double number = Convert.ToDouble(first);
				double digits = Convert.ToDouble(second);
				try
				{
					// Example: 2.345 at 2 digits gives 2.35, and 1234 at -2 digits gives 1200 (see
					// RoundDigits).
					result = RoundDigits(number, digits);
				}
				catch
				{
					result = null;
					return CalcRetCode.ErrorOther;
				}
			}
			return ret;
		}

		/// <summary>
		/// Rounds away from zero to a number of decimal places. Example: 3.141 at 2 digits gives
		/// 3.15, and -3.141 gives -3.15.
		/// </summary>
		private CalcRetCode RoundUp(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			if (item.Count != 2)
				return CalcRetCode.xlsErrorValue;

			object first = null;
			object second = null;
			CalcRetCode ret = engine.GetValueItem(sheet, item[1], column, row, out first, CalcValueType.xlNumberValue);
			if (ret == CalcRetCode.Ok)
				ret = engine.GetValueItem(sheet, item[2], column, row, out second, CalcValueType.xlNumberValue);
			if (ret == CalcRetCode.Ok)
			{
				double number = Convert.ToDouble(first);
				double digits = Convert.ToDouble(second);
				try
				{
					result = RoundUpDigits(number, digits);
				}
				catch
				{
					result = null;
					return CalcRetCode.ErrorOther;
				}
			}
			return ret;
		}

		/// <summary>
		/// Rounds toward zero to a number of decimal places, exactly like Trunc with two arguments.
		/// </summary>
		private CalcRetCode RoundDown(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			if (item.Count != 2)
				return CalcRetCode.xlsErrorValue;

			object first = null;
			object second = null;
			CalcRetCode ret = engine.GetValueItem(sheet, item[1], column, row, out first, CalcValueType.xlNumberValue);
			if (ret == CalcRetCode.Ok)
				ret = engine.GetValueItem(sheet, item[2], column, row, out second, CalcValueType.xlNumberValue);
			if (ret == CalcRetCode.Ok)
			{
				double number = Convert.ToDouble(first);
				double digits = Convert.ToDouble(second);
				try
				{
					result = RoundDownDigits(number, digits);
				}
				catch
				{
					result = null;
					return CalcRetCode.ErrorOther;
				}
			}
			return ret;
		}

		// FLOOR(number; significance)
		private CalcRetCode Floor(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			// Rounds a number toward zero to a multiple of the significance. The number and the
			// significance must have the same sign unless the number is 0.
			result = null;
			if (item.Count != 2)
				return CalcRetCode.xlsErrorValue;

			double significance;
			CalcRetCode ret;
			double number;
			double floor;
			object first = null;
			object second = null;

			ret = engine.GetValueItem(sheet, item[1], column, row, out first, CalcValueType.xlNumberValue);
			if (ret == CalcRetCode.Ok)
				ret = engine.GetValueItem(sheet, item[2], column, row, out second, CalcValueType.xlNumberValue);
			if (ret == CalcRetCode.Ok)
			{
				number = Convert.ToDouble(first);
				significance = Convert.ToDouble(second);
				// Zero returns 0 before the significance is checked, so Floor(0, 0) is 0 and not a
				// division error.
				if (number == 0)
				{
					result = 0;
				}
				else
				{
					if (significance == 0)
						return CalcRetCode.xlsErrorDIV0;
					// Opposite signs are a Value error. Example: Floor(5, -2) fails, while
					// Floor(-5, -2) gives -4.
					if (number > 0 && significance < 0 || number < 0 && significance > 0)
						return CalcRetCode.xlsErrorValue;

					try
					{
						// The quotient is floored with a small tolerance so that values such as
						// 2.9999999999999996 count as 3. Example: Floor(7, 2) gives 3.5, floored
						// to 3, times 2 is 6.
						floor = ApproxFloor(number / significance);
						// A zero quotient is left as 0 instead of being multiplied, so the result
						// is never a negative zero.
						if (floor != 0)
							floor = floor * significance;
						result = floor;
					}
					catch
					{
						result = null;
						return CalcRetCode.xlsErrorValue;
					}
				}
			}
			return ret;
		}

		// CEILING(number; significance)
		private CalcRetCode Ceiling(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			// Rounds a number away from zero to a multiple of the significance, with the same sign
			// and zero rules as Floor.
			result = null;
			if (item.Count != 2)
				return CalcRetCode.xlsErrorValue;

			double significance;
			CalcRetCode ret;
			double number;
			double ceiling;
			object first = null;
			object second = null;

			ret = engine.GetValueItem(sheet, item[1], column, row, out first, CalcValueType.xlNumberValue);
			if (ret == CalcRetCode.Ok)
				ret = engine.GetValueItem(sheet, item[2], column, row, out second, CalcValueType.xlNumberValue);
			if (ret == CalcRetCode.Ok)
			{
				number = Convert.ToDouble(first);
				significance = Convert.ToDouble(second);
				if (number == 0)
				{
					result = 0;
				}
				else
				{
					if (significance == 0)
						return CalcRetCode.xlsErrorDIV0;
					if (number > 0 && significance < 0 || number < 0 && significance > 0)
						return CalcRetCode.xlsErrorValue;

					try
					{
						// Example: Ceiling(7, 2) gives 3.5, raised to 4, times 2 is 8; Ceiling(-7,
						// -2) gives -8.
						ceiling = ApproxCeiling(number / significance);
						if (ceiling != 0)
							ceiling = ceiling * significance;
						result = ceiling;
					}
					catch
					{
						result = null;
						return CalcRetCode.xlsErrorValue;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Repeats the text of the first argument a whole number of times given by the second.
		/// </summary>
		private CalcRetCode Rept(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			if (item.Count != 2)
				return CalcRetCode.xlsErrorValue;

			CalcRetCode ret;
			int i;
			StringBuilder builder;
			object first = null;
			object second = null;

			ret = engine.GetValueItem(sheet, item[1], column, row, out first, CalcValueType.xlStringValue);
			if (ret == CalcRetCode.Ok)
				ret = engine.GetValueItem(sheet, item[2], column, row, out second, CalcValueType.xlNumberValue);
			if (ret == CalcRetCode.Ok)
			{
				// The text argument is turned to a string with ToString after conversion to the
				// string kind.
				string s = first.ToString();
				double times = Convert.ToDouble(second);

				// Text in a cell holds at most 32767 characters.
				const long maxLength = 32767;

				// The repeat count is floored, so 3.9 repeats three times; zero or negative counts
				// give an empty string.
				int count = Convert.ToInt32(Math.Floor(times));
				// The product is formed in long so a large count cannot overflow int before it is
				// compared with the limit. Example: a 10-character text repeated 4000 times is
				// rejected.
				if (count > 0 && (long)s.Length * count > maxLength)
					return CalcRetCode.xlsErrorValue;

				builder = new StringBuilder();
				// An empty text skips the loop, giving an empty result whatever the count.
				if (s.Length > 0)
				{
					for (i = 0; i < count; i++)
						builder.Append(s);
				}

				result = builder.ToString();
			}
			return ret;
		}

		/// <summary>
		/// Handles functions with no arguments that return a fixed or generated value. The node's
		/// IntValue picks the value and its argument list is ignored.
		/// </summary>
		private CalcRetCode Constant(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;

			// Each case gives one value: an NA error, π, true, false, a random number, or a date
			// converted by the engine.
			switch (item.IntValue)
			{
				case 10:
					return CalcRetCode.xlsErrorNA;

				case 19:
					result = Math.PI;
					break;

				case 34:
					result = true;
					break;

				case 35:
					result = false;
					break;

				// NextDouble gives a value in [0, 1), and a new Random is made on every call.
				case 63:
					Random random = new Random();
					result = random.NextDouble();
					break;

				// DateTime.Now keeps the time of day, while the case below uses DateTime.Today,
				// which is midnight of the current date. Both become numbers through the engine.
				case 74:
					result = engine.ValueAsNumber(DateTime.Now);
					break;

				case 221:
					result = engine.ValueAsNumber(DateTime.Today);
					break;

				default:
					return CalcRetCode.ErrorNotSupported;
			}

			return CalcRetCode.Ok;
		}

		/// <summary>
		/// Handles the functions that take exactly one argument. The node's IntValue picks the
		/// operation and the value kind the argument is fetched as.
		/// </summary>
		private CalcRetCode SingleArgument(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			CalcRetCode ret = CalcRetCode.Ok;
			result = null;

			// Every operation here requires exactly one argument; other counts are a Value error
			// before the switch.
			if (item.Count != 1)
				return CalcRetCode.xlsErrorValue;

			object value;

			switch (item.IntValue)
			{
				// True only when fetching the argument fails with the NA code. Other error codes
				// pass through unchanged, and a successful fetch gives false.
				case 2:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlSingleValue);
					if (ret == CalcRetCode.Ok)
						result = false;
					else if (ret == CalcRetCode.xlsErrorNA)
					{
						result = true;
						ret = CalcRetCode.Ok;
					}
					break;

				// True when fetching the argument fails with any error code, false otherwise; the
				// error itself is swallowed and Ok returned.
				case 3:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlSingleValue);
					if (ret == CalcRetCode.Ok)
						result = false;
					else
					{
						result = true;
						ret = CalcRetCode.Ok;
					}
					break;

				case 15:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
					if (ret == CalcRetCode.Ok)
						result = Math.Sin(Convert.ToDouble(value));
					break;

				case 16:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
					if (ret == CalcRetCode.Ok)
						result = Math.Cos(Convert.ToDouble(value));
					break;

				case 17:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
					if (ret == CalcRetCode.Ok)
						result = Math.Tan(Convert.ToDouble(value));
					break;

				case 18:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
					if (ret == CalcRetCode.Ok)
						result = Math.Atan(Convert.ToDouble(value));
					break;

				case 20:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
					if (ret == CalcRetCode.Ok)
						result = Math.Sqrt(Convert.ToDouble(value));
					break;

				case 21:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
					if (ret == CalcRetCode.Ok)
						result = Math.Exp(Convert.ToDouble(value));
					break;

				case 22:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
					if (ret == CalcRetCode.Ok)
						result = Math.Log(Convert.ToDouble(value));
					break;

				case 23:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
					if (ret == CalcRetCode.Ok)
						result = Math.Log(Convert.ToDouble(value), 10);
					break;

				case 24:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
					if (ret == CalcRetCode.Ok)
						result = Math.Abs(Convert.ToDouble(value));
					break;

				case 25:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
					if (ret == CalcRetCode.Ok)
						result = Math.Floor(Convert.ToDouble(value));
					break;

				case 26:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
					if (ret == CalcRetCode.Ok)
						result = Math.Sign(Convert.ToDouble(value));
					// Math.Sign returns an int, so this result is a boxed integer -1, 0 or 1
					// rather than a double.
					break;

				case 32:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlStringValue);
					// The result is an int holding the number of UTF-16 characters in the string.
					if (ret == CalcRetCode.Ok)
						result = ((string)value).Length;
					break;

				case 38:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlBooleanValue);
					if (ret == CalcRetCode.Ok)
						result = !((bool)value);
					break;

				case 98:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
					if (ret == CalcRetCode.Ok)
						result = Math.Asin(Convert.ToDouble(value));
					break;

				case 99:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
					if (ret == CalcRetCode.Ok)
						result = Math.Acos(Convert.ToDouble(value));
					break;

				case 112:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlStringValue);
					if (ret == CalcRetCode.Ok)
						result = ((string)value).ToLower();
					// ToLower and ToUpper follow the current culture.
					break;

				case 113:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlStringValue);
					if (ret == CalcRetCode.Ok)
						result = ((string)value).ToUpper();
					break;

				case 114:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlStringValue);
					if (ret == CalcRetCode.Ok)
						result = ProperCase((string)value);
					break;

				case 129:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlSingleValue);
					// True only when the argument evaluates to an empty value.
					if (ret == CalcRetCode.Ok)
						result = (value == null);
					break;

				// Passes the argument to InverseNormal. A probability outside (0, 1) makes it
				// throw, and that is reported as a Num error. This case returns directly instead
				// of breaking.
				case 296:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlSingleValue);
					if (ret == CalcRetCode.Ok)
					{
						try
						{
							result = InverseNormal(Convert.ToDouble(value));
							return CalcRetCode.Ok;
						}
						catch
						{
							return CalcRetCode.xlsErrorNum;
						}
					}
					return ret;

				case 342:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
					// Multiplies by π / 180, so 180 becomes π; the case below multiplies by 180 /
					// π for the opposite direction.
					if (ret == CalcRetCode.Ok)
						result = Convert.ToDouble(value) * Math.PI / 180;
					break;

				case 343:
					ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
					if (ret == CalcRetCode.Ok)
						result = Convert.ToDouble(value) * 180 / Math.PI;
					break;

				default:
					return CalcRetCode.ErrorNotSupported;
			}

			return ret;
		}

		/// <summary>
		/// Looks up a key in the first column or first row of a table and returns the cell at the
		/// given index in the matching row or column. An optional fourth argument chooses
		/// approximate matching, which defaults to true.
		/// </summary>
		private CalcRetCode TableLookup(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			CalcRetCode ret;
			CalcRange range;
			int i, j, k, l;
			object value;
			int index;

			// Code 102 searches down the first column and uses the index as a column; otherwise
			// the first row is searched and the index picks a row.
			bool vertical = (item.IntValue == 102);

			ret = CalcRetCode.Ok;
			result = null;

			// Arguments are evaluated out of order: the match mode first, then the key, the index
			// and finally the table.
			if (item.Count == 4)
			{
				ret = engine.GetValueItem(sheet, item[4], column, row, out value, CalcValueType.xlBooleanValue);
			}
			else if (item.Count == 3)
			{
				value = true;
			}
			else
				return CalcRetCode.xlsErrorValue;

			if (ret != CalcRetCode.Ok)
				return ret;

			// The direct cast relies on the engine returning a boxed bool for xlBooleanValue.
			bool approximate = (bool)value;

			object lookupValue;
			ret = engine.GetValueItem(sheet, item[1], column, row, out lookupValue, CalcValueType.xlSingleValue);
			if (ret != CalcRetCode.Ok)
				return ret;

			ret = engine.GetValueItem(sheet, item[3], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			index = 0;
			try
			{
				index = Convert.ToInt32(value);
			}
			catch
			{
				return CalcRetCode.xlsErrorValue;
			}

			ret = engine.GetValueItem(sheet, item[2], column, row, out value, CalcValueType.xlRangeValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			range = value as CalcRange;
			if (range == null)
				return CalcRetCode.xlsErrorValue;

			// The index is 1-based and must fit the table. Example: a table of 3 columns accepts
			// column indexes 1 to 3 only.
			if (vertical)
			{
				if (range.ColumnsCount < index || index < 1)
					return CalcRetCode.xlsErrorValue;
			}
			else
			{
				if (range.RowsCount < index || index < 1)
					return CalcRetCode.xlsErrorValue;
			}

			object cell = null;

			if (vertical)
			{
				// The scan runs over every sheet of the range in order, remembering the last key
				// that compared below the lookup value.
				int lastSheet = -1;
				int lastRow = -1;
				for (i = 0; i < range.SheetsCount; i++)
				{
					for (j = 0; j < range.RowsCount; j++)
					{
						ret = range.GetValue(j, 0, i, out cell);
						if (ret == CalcRetCode.Ok)
						{
							// An exact match returns at once, in both modes.
							int compare = engine.CompareObjects(cell, lookupValue);
							if (compare == 0)
								return range.GetValue(j, index - 1, i, out result);
							// In approximate mode the keys are taken to be ascending. Example:
							// keys 10, 20, 30 and lookup 25 remember 20, then 30 compares above,
							// so the row of 20 is used.
							if (approximate)
							{
								if (compare < 0)
								{
									lastSheet = i;
									lastRow = j;
								}
								else if (lastSheet >= 0)
								{
									return range.GetValue(lastRow, index - 1, lastSheet, out result);
								}
							}
						}
					}
				}
				// If every key compared below the lookup value, the last one is used.
				if (approximate && lastSheet >= 0 && lastRow >= 0)
					return range.GetValue(lastRow, index - 1, lastSheet, out result);
			}
			else
			{
				int lastSheet = -1;
				int lastColumn = -1;
				for (k = 0; k < range.SheetsCount; k++)
				{
					for (l = 0; l < range.ColumnsCount; l++)
					{
						ret = range.GetValue(0, l, k, out cell);
						if (ret == CalcRetCode.Ok)
						{
							int compare = engine.CompareObjects(cell, lookupValue);
							if (compare == 0)
								return range.GetValue(index - 1, l, k, out result);
							if (approximate)
							{
								if (compare < 0)
								{
									lastSheet = k;
									lastColumn = l;
								}
								else if (lastSheet >= 0)
								{
									return range.GetValue(index - 1, lastColumn, lastSheet, out result);
								}
							}
						}
					}
				}
				if (approximate && lastSheet >= 0 && lastColumn >= 0)
					return range.GetValue(index - 1, lastColumn, lastSheet, out result);
			}
			// When nothing matches, result stays null and the code of the last cell read is
			// returned.
			return ret;
		}

		/// <summary>
		/// Finds the last key not above the lookup value in a range, then returns the cell at the
		/// same position in a result range. The result range is either given as a third argument or
		/// taken from the search range itself.
		/// </summary>
		private CalcRetCode Lookup(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			CalcRetCode ret = CalcRetCode.Ok;
			result = null;
			if (item.Count < 2 || item.Count > 3)
				return CalcRetCode.xlsErrorValue;

			object lookupValue;
			object value;
			ret = engine.GetValueItem(sheet, item[1], column, row, out lookupValue, CalcValueType.xlSingleValue);
			if (ret != CalcRetCode.Ok)
				return ret;

			ret = engine.GetValueItem(sheet, item[2], column, row, out value, CalcValueType.xlRangeValue);
			if (ret != CalcRetCode.Ok)
				return ret;
			CalcRange range = value as CalcRange;
			if (range == null)
				return CalcRetCode.xlsErrorValue;

			// A range with at least as many rows as columns is searched down its first column; a
			// wider range is searched across its first row.
			bool searchVertical = (range.RowsCount >= range.ColumnsCount);

			bool hasResultRange = true;
			CalcRange resultRange;

			if (item.Count == 3)
			{
				ret = engine.GetValueItem(sheet, item[3], column, row, out value, CalcValueType.xlRangeValue);
				if (ret != CalcRetCode.Ok)
					return ret;
				resultRange = value as CalcRange;
				if (resultRange == null)
					return CalcRetCode.xlsErrorValue;
			}
			else
			{
				// Without a third argument the search range is reused, and the answer comes from
				// its last column or last row.
				resultRange = range;
				hasResultRange = false;
			}

			// The result range's own shape decides whether the found position is used as a row or
			// as a column.
			bool resultVertical = resultRange.RowsCount >= resultRange.ColumnsCount;
			object cell = null;
			bool stop = false;

			if (searchVertical)
			{
				int found = -1;
				for (int i = 0; i < range.RowsCount; i++)
				{
					ret = range.GetValue(i, 0, 0, out cell);
					if (ret == CalcRetCode.Ok)
					{
						// Keys are taken to be ascending: an exact match stops the scan, a smaller
						// key is remembered, and the first larger key after one is remembered also
						// stops it.
						int compare = engine.CompareObjects(cell, lookupValue);
						if (compare == 0)
						{
							stop = true;
							found = i;
						}
						else if (compare < 0)
						{
							found = i;
						}
						else if (found >= 0)
						{
							stop = true;
						}
					}
					else
						return ret;
					if (stop)
						break;
				}
				// Example: a 3 × 2 range with the match in row 1 and no result range returns the
				// cell at row 1 of the last column, column 1.
				if (found >= 0)
				{
					int offset = 0;
					if (resultVertical)
					{
						if (!hasResultRange)
							offset = range.ColumnsCount - 1;
						return resultRange.GetValue(found, offset, 0, out result);
					}
					else
					{
						if (!hasResultRange)
							offset = range.RowsCount - 1;
						return resultRange.GetValue(offset, found, 0, out result);
					}
				}
			}
			else
			{
				// Row-wise search over the first row, with the same remember-and-stop rules.
				int found = -1;
				for (int j = 0; j < range.ColumnsCount; j++)
				{
					ret = range.GetValue(0, j, 0, out cell);
					if (ret == CalcRetCode.Ok)
					{
						int compare = engine.CompareObjects(cell, lookupValue);
						if (compare == 0)
						{
							stop = true;
							found = j;
						}
						else if (compare < 0)
						{
							found = j;
						}
						else if (found >= 0)
						{
							stop = true;
						}
					}
					else
						return ret;
					if (stop)
						break;
				}
				if (found >= 0)
				{
					int offset = 0;
					if (resultVertical)
					{
						if (!hasResultRange)
							offset = range.ColumnsCount - 1;
						return resultRange.GetValue(found, offset, 0, out result);
					}
					else
					{
						if (!hasResultRange)
							offset = range.RowsCount - 1;
						return resultRange.GetValue(offset, found, 0, out result);
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Returns the 1-based position of a key in a single row or column. The optional match type
		/// defaults to 1.
		/// </summary>
		private CalcRetCode Match(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			CalcRetCode ret = CalcRetCode.Ok;
			result = null;
			int matchType;
			CalcRange range;
			int i, j;
			object value;

			// The match type is read first; a count other than two or three arguments is a Value
			// error.
			if (item.Count == 3)
			{
				ret = engine.GetValueItem(sheet, item[3], column, row, out value, CalcValueType.xlNumberValue);
			}
			else if (item.Count == 2)
			{
				value = 1;
			}
			else
				return CalcRetCode.xlsErrorValue;

			if (ret != CalcRetCode.Ok)
				return ret;

			matchType = 1;
			try
			{
				matchType = Convert.ToInt32(value);
			}
			catch
			{
				return CalcRetCode.xlsErrorValue;
			}

			object lookupValue;
			ret = engine.GetValueItem(sheet, item[1], column, row, out lookupValue, CalcValueType.xlSingleValue);
			if (ret != CalcRetCode.Ok)
				return ret;

			ret = engine.GetValueItem(sheet, item[2], column, row, out value, CalcValueType.xlRangeValue);
			if (ret != CalcRetCode.Ok)
				return ret;

			range = value as CalcRange;
			if (range == null)
				return CalcRetCode.xlsErrorValue;

			object cell = null;
			// Only a single row with more than one column is searched across; every other shape is
			// searched down its first column.
			if (range.RowsCount == 1 && range.ColumnsCount > 1)
			{
				int found = -1;
				for (i = 0; i < range.ColumnsCount; i++)
				{
					ret = range.GetValue(0, i, 0, out cell);
					if (ret == CalcRetCode.Ok)
					{
						int compare = engine.CompareObjects(cell, lookupValue);
						if (compare == 0)
						{
							// An exact match wins in every mode and returns its 1-based position
							// at once.
							result = i + 1;
							return CalcRetCode.Ok;
						}

						// Match type 0 wants an exact match only. Otherwise position follows the
						// last key whose comparison sign is the negation of matchType, and the scan
						// stops at the first key after that run.
						if (matchType != 0)
						{
							if (Math.Sign(compare) == -matchType)
							{
								found = i;
							}
							else if (found >= 0)
							{
								result = found + 1;
								return CalcRetCode.Ok;
							}
						}
					}
				}

				// If the scan ended while still in the run of remembered keys, the last of them is
				// the answer. Example: type 1, keys 10, 20, 30, lookup 25 gives 2.
				if (matchType != 0 && found >= 0)
				{
					result = found + 1;
					return CalcRetCode.Ok;
				}
			}
			else
			{
				// Same scan down the first column. Example: type -1, keys 30, 20, 10, lookup 25
				// remembers 30, stops at 20 and returns 1.
				int found = -1;
				for (j = 0; j < range.RowsCount; j++)
				{
					ret = range.GetValue(j, 0, 0, out cell);
					if (ret == CalcRetCode.Ok)
					{
						int compare = engine.CompareObjects(cell, lookupValue);
						if (compare == 0)
						{
							result = j + 1;
							return CalcRetCode.Ok;
						}

						if (matchType != 0)
						{
							if (Math.Sign(compare) == -matchType)
							{
								found = j;
							}
							else if (found >= 0)
							{
								result = found + 1;
								return CalcRetCode.Ok;
							}
						}
					}
				}
				if (matchType != 0 && found >= 0)
				{
					result = found + 1;
					return CalcRetCode.Ok;
				}
			}
			// When nothing is found, result stays null and the code of the last cell read is
			// returned.
			return ret;
		}

		/// <summary>
		/// Builds a date from year, month and day and returns it in the engine's numeric date form.
		/// Exactly three arguments are required.
		/// </summary>
		private CalcRetCode Date(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			int i;
			int[] vals = new int[3];
			CalcRetCode ret = CalcRetCode.Ok;
			result = null;

			if (item.Count != 3)
				return CalcRetCode.xlsErrorValue;

			for (i = 0; i < 3; i++)
			{
				object value;
				ret = engine.GetValueItem(sheet, item[i + 1], column, row, out value, CalcValueType.xlNumberValue);
				if (ret != CalcRetCode.Ok)
					return ret;
				try
				{
					// Each part is converted to an int, so fractional parts are rounded by
					// Convert.ToInt32.
					vals[i] = Convert.ToInt32(value);
				}
				catch
				{
					return CalcRetCode.xlsErrorValue;
				}
			}

			try
			{
				// The DateTime constructor throws for parts out of range, such as month 13 or day
				// 31 in April, and that becomes a Value error.
				result = engine.ValueAsNumber(new DateTime(vals[0], vals[1], vals[2]));
			}
			catch
			{
				return CalcRetCode.xlsErrorValue;
			}
			return ret;
		}

		/// <summary>
		/// Applies one of several aggregates, chosen by the first argument, to the remaining
		/// arguments.
		/// </summary>
		private CalcRetCode Subtotal(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			SyntaxItem arguments;

			result = null;
			CalcRetCode ret = CalcRetCode.Ok;
			if (item.Count < 2)
				return CalcRetCode.xlsErrorValue;

			object value;
			int function;
			ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;

			try
			{
				// Function numbers 1 to 11 are handled; any other number gives ErrorNotSupported.
				function = Convert.ToInt32(value);
			}
			catch
			{
				return CalcRetCode.xlsErrorValue;
			}

			// The chosen aggregate receives the clone after DeleteChild(0), never item itself.
			arguments = item.Clone();
			arguments.DeleteChild(0);

			switch (function)
			{
				case 1:
					return Average(arguments, sheet, column, row, out result);
				case 2:
					return Count(arguments, sheet, column, row, out result);
				case 3:
					return CountA(arguments, sheet, column, row, out result);
				case 4:
					return Max(arguments, sheet, column, row, out result);
				case 5:
					return Min(arguments, sheet, column, row, out result);
				case 6:
					return Product(arguments, sheet, column, row, out result);
				case 7:
					return StDev(arguments, sheet, column, row, out result);
				case 8:
					return StDevP(arguments, sheet, column, row, out result);
				case 9:
					return Sum(arguments, sheet, column, row, out result);
				case 10:
					return Var(arguments, sheet, column, row, out result);
				case 11:
					return VarP(arguments, sheet, column, row, out result);
				default:
					return CalcRetCode.ErrorNotSupported;
			}
		}

		/// <summary>
		/// Multiplies matching cells of equally shaped single-sheet ranges and adds up the
		/// products.
		/// </summary>
		private CalcRetCode SumProduct(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			CalcRetCode ret = CalcRetCode.Ok;
			result = null;

			int i;
			CalcRange[] ranges;
			object value;
			double product;
			int j, k, l;
			double sum = 0;

			if (item.Count < 1)
				return CalcRetCode.xlsErrorValue;

			// One slot per argument; argument i is stored at index i - 1.
			ranges = new CalcRange[item.Count];

			for (i = 1; i <= item.Count; i++)
			{
				ret = engine.GetValueItem(sheet, item[i], column, row, out value, CalcValueType.xlAnyValue);
				if (ret != CalcRetCode.Ok)
					break;

				ranges[i - 1] = value as CalcRange;
				// Every argument must be a range; a single value is a Value error.
				if (ranges[i - 1] == null)
				{
					ret = CalcRetCode.xlsErrorValue;
					break;
				}

				// Ranges spanning several sheets are rejected.
				if (ranges[i - 1].SheetsCount != 1)
				{
					ret = CalcRetCode.xlsErrorValue;
					break;
				}

				// Each range is compared with the one before it, so all ranges end up with the
				// same rows and columns.
				if (i > 1)
				{
					if (ranges[i - 2].RowsCount != ranges[i - 1].RowsCount ||
						ranges[i - 2].ColumnsCount != ranges[i - 1].ColumnsCount)
					{
						ret = CalcRetCode.xlsErrorValue;
						break;
					}
				}
			}

			if (ret == CalcRetCode.Ok)
			{
				for (k = 0; k < ranges[0].RowsCount; k++)
				{
					for (l = 0; l < ranges[0].ColumnsCount; l++)
					{
						// Example: ranges {1, 2} and {3, 4} give 1 * 3 + 2 * 4 = 11.
						product = 0;
						for (j = 0; j < item.Count; j++)
						{
							ret = ranges[j].GetValue(k, l, 0, out value);
							if (ret != CalcRetCode.Ok)
								break;

							// Empty or non-numeric cells count as 0, so they zero out that
							// position's product.
							value = engine.ValueAsNumber(value);
							if (value == null)
								value = 0;

							if (j == 0)
								product = Convert.ToDouble(value);
							else
								product *= Convert.ToDouble(value);

							// Once the product is 0 the remaining ranges cannot change it, so
							// their cells at this position are not read.
							if (product == 0)
								break;
						}
						if (ret != CalcRetCode.Ok)
							break;

						sum += product;
					}
					if (ret != CalcRetCode.Ok)
						break;
				}
			}

			if (ret == CalcRetCode.Ok)
				result = sum;

			return ret;
		}

		/// <summary>
		/// Adds the chosen field of the rows that DInfo accepts. Argument parsing and the row
		/// filter are delegated to DInfo.
		/// </summary>
		private CalcRetCode DSum(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			result = null;
			CalcRetCode ret;
			int i;
			object value;
			DInfo info;
			double sum = 0;

			info = new DInfo(engine);
			// SetArgs must succeed before RowsCount, CheckRow or GetValue are used; its error code
			// is returned as is.
			ret = info.SetArgs(item, sheet, column, row);
			if (ret != CalcRetCode.Ok)
				return ret;

			for (i = 0; i < info.RowsCount; i++)
			{
				// Only rows that pass CheckRow contribute to the sum.
				if (info.CheckRow(i))
				{
					ret = info.GetValue(i, out value);
					if (ret == CalcRetCode.Ok)
						ret = engine.ConvertValue(ref value, CalcValueType.xlSingleValue);
					// Field values that fail to read or convert, are empty, or have no numeric
					// form add nothing.
					if (ret == CalcRetCode.Ok && value != null)
					{
						value = engine.ValueAsNumber(value);
						if (value != null)
							sum += Convert.ToDouble(value);
					}
				}
			}

			result = sum;
			return CalcRetCode.Ok;
		}

		/// <summary>
		/// Returns the cell at a 1-based row and column of a range. Only the three-argument form is
		/// handled.
		/// </summary>
		private CalcRetCode Index(SyntaxItem item, int sheet, int column, int row, out object result)
		{
			object value;
			CalcRetCode ret = CalcRetCode.Ok;
			result = null;

			// Any other argument count is reported as unsupported rather than as a Value error.
			if (item.Count != 3)
				return CalcRetCode.ErrorNotSupported;

			ret = engine.GetValueItem(sheet, item[2], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;

			int rowIndex = 1;
			try
			{
				rowIndex = Convert.ToInt32(value);
			}
			catch
			{
				return CalcRetCode.xlsErrorValue;
			}

			ret = engine.GetValueItem(sheet, item[3], column, row, out value, CalcValueType.xlNumberValue);
			if (ret != CalcRetCode.Ok)
				return ret;

			int columnIndex = 1;
			try
			{
				columnIndex = Convert.ToInt32(value);
				// A column index of 0 is treated as 1, so Index(range, 2, 0) reads the first
				// column of the second row.
				if (columnIndex == 0)
					columnIndex = 1;
			}
			catch
			{
				return CalcRetCode.xlsErrorValue;
			}

			ret = engine.GetValueItem(sheet, item[1], column, row, out value, CalcValueType.xlRangeValue);
			if (ret != CalcRetCode.Ok)
				return ret;

			CalcRange range = value as CalcRange;
			if (range == null)
				return CalcRetCode.xlsErrorValue;

			// Indexes are shifted to 0-based; the range's GetValue decides what out-of-range
			// positions return.
			ret = range.GetValue(rowIndex - 1, columnIndex - 1, 0, out result);
			return ret;
		}

		// Inverse of the standard normal cumulative distribution.
		private double InverseNormal(double probability)
		{
			// Probabilities of 0, 1 or outside that range throw, which SingleArgument turns into a
			// Num error.
			if (probability <= 0 || probability >= 1)
				throw new Exception(t.ani(-1437720219));

			double r;
			// The lower tail uses a rational function of sqrt(-2 ln p), which gives a negative
			// result for small p.
			if (probability < 0.02425)
			{
				r = Math.Sqrt(-2.0 * Math.Log(probability));
				return (((((-0.00778489400243029 * r + -0.322396458041136) * r + -2.40075827716184) * r + -2.54973253934373) * r + 4.37466414146497) * r + 2.93816398269878)
					/ ((((0.00778469570904146 * r + 0.32246712907004) * r + 2.445134137143) * r + 3.75440866190742) * r + 1);
			}
			// The central band uses a rational function of p - 0.5, so p = 0.5 gives exactly 0.
			if (probability <= 0.97575)
			{
				r = probability - 0.5;
				double p;
				p = r * r;
				return (((((-39.6968302866538 * p + 220.946098424521) * p + -275.928510446969) * p + 138.357751867269)
					* p + -30.6647980661472) * p + 2.50662827745924) * r / (((((-54.4760987982241 * p + 161.585836858041) * p
					+ -155.698979859887) * p + 66.8013118877197) * p + -13.2806815528857) * p + 1);
			}
			// The upper tail reuses the lower-tail formula on 1 - p and negates it, which makes
			// the result symmetric about p = 0.5.
			r = Math.Sqrt(-2.0 * Math.Log(1 - probability));
			return -(((((-0.00778489400243029 * r + -0.322396458041136) * r + -2.40075827716184) * r + -2.54973253934373) * r + 4.37466414146497) * r + 2.93816398269878)
				/ ((((0.00778469570904146 * r + 0.32246712907004) * r + 2.445134137143) * r + 3.75440866190742) * r + 1);
		}

		// Number of digits in the integer part.
		private int DigitCount(double value)
		{
			// Digits before the decimal point, carrying the value's sign. Example: 123.4 gives 3,
			// -50 gives -2 and 0.7 gives 0.
			if (value < 0)
				return -DigitCount(-value);

			if (value < 1)
				return 0;

			if (value < 10)
				return 1;

			return (int)Math.Floor(Math.Log(value, 10)) + 1;
		}

		/// <summary>
		/// Allowed rounding error for a value of this size, about 5e-15 relative to its magnitude.
		/// Example: a 3-digit value gets 5e-15 * 1000 / 10 = 5e-13. Values with 16 or more digits
		/// get 0.
		/// </summary>
		private double Tolerance(double value)
		{
			int digits = DigitCount(value);
			if ((digits - 1) < 15)
				return 5E-15 * Math.Pow(10, digits) / 10;

			return 0;
		}

		/// <summary>
		/// Fractional part carrying the value's sign. Example: 2.25 gives 0.25 and -2.25 gives
		/// -0.25.
		/// </summary>
		private double Fraction(double value)
		{
			if (value >= 0)
				return value - Math.Floor(value);

			return -(-value - Math.Floor(-value));
		}

		/// <summary>
		/// Floor that forgives tiny binary error near a whole number. Example: 2.9999999999999996
		/// becomes 3 and -2.0000000000000004 becomes -2.
		/// </summary>
		private double ApproxFloor(double value)
		{
			double fraction;
			double floor;

			// Magnitudes of 1e15 and above are returned unchanged.
			if (Math.Abs(value) >= 1E+15)
				return value;

			if (value >= 0)
			{
				floor = Math.Floor(value);
				// A positive value within Tolerance of the next whole number is raised to it.
				if (Fraction(value) > 1 - Tolerance(value))
					floor++;
			}
			else
			{
				floor = Math.Floor(value);
				// A negative value whose fraction is within Tolerance of a whole number is floored
				// to that whole number rather than to the next one down.
				if (-value > 0.5)
				{
					fraction = Fraction(-value);
					if (fraction > 0 && fraction <= Tolerance(-value))
						floor++;
				}
			}

			// Turns a negative zero into 0.
			if (Math.Abs(floor) < 0.5)
				floor = 0;

			return floor;
		}

		/// <summary>
		/// Ceiling that forgives tiny binary error near a whole number. Example: 3.0000000000000004
		/// becomes 3 rather than 4.
		/// </summary>
		private double ApproxCeiling(double value)
		{
			double fraction;
			double ceiling;

			if (Math.Abs(value) >= 1E+15)
				return value;
			if (value >= 0)
			{
				ceiling = Math.Ceiling(value);
				// A positive value whose fraction is within Tolerance of a whole number is lowered
				// back to it.
				if (value > 0.5)
				{
					fraction = Fraction(value);
					if (fraction > 0 && fraction <= Tolerance(value))
						ceiling--;
				}
			}
			else
			{
				ceiling = Math.Ceiling(value);
				if (value < 0.5 && Fraction(-value) > 1 - Tolerance(-value))
					ceiling--;
			}
			// Turns a negative zero into 0.
			if (Math.Abs(ceiling) < 0.5)
				ceiling = 0;
			return ceiling;
		}

		/// <summary>
		/// Drops the fraction toward zero by applying the tolerant floor to the magnitude and
		/// restoring the sign. Example: -2.7 gives -2.
		/// </summary>
		private double TruncateToZero(double value)
		{
			if (value >= 0)
				return ApproxFloor(value);
			else
				return -ApproxFloor(-value);
		}

		/// <summary>
		/// Truncates at a digit count that is rounded to an int first. Example: 3.789 at 2 digits
		/// scales to 378.9, truncates to 378 and returns 3.78; 1234 at -2 gives 1200.
		/// </summary>
		private double TruncateDigits(double value, double digits)
		{
			int count = (int)Math.Round(digits);
			double scale;
			if (count >= 0)
			{
				scale = Math.Pow(10, count);
				return TruncateToZero(value * scale) / scale;
			}
			else
			{
				scale = Math.Pow(10, -count);
				return TruncateToZero(value / scale) * scale;
			}
		}

		/// <summary>
		/// Halves round away from zero. Example: 2.5 gives 3 and -2.5 gives -3.
		/// </summary>
		private double RoundHalfAwayFromZero(double value)
		{
			if (value >= 0)
				return ApproxFloor(value + 0.5);
			else
				return -ApproxFloor(-value + 0.5);
		}

		/// <summary>
		/// Any fraction pushes the value away from zero. Example: 1.2 gives 2 and -1.2 gives -2.
		/// </summary>
		private double RoundAwayFromZero(double value)
		{
			if (value < 0)
				return ApproxFloor(value);
			else
				return ApproxCeiling(value);
		}

		/// <summary>
		/// Rounds at a digit count that is rounded to an int. Positive counts scale up before
		/// rounding; negative counts scale down. Example: 2.345 at 2 digits becomes 234.5, then
		/// 235, then 2.35.
		/// </summary>
		private double RoundDigits(double value, double digits)
		{
			int count = (int)Math.Round(digits);
			double scale;
			if (count >= 0)
			{
				scale = Math.Pow(10, count);
				return RoundHalfAwayFromZero(value * scale) / scale;
			}
			else
			{
				scale = Math.Pow(10, -count);
				return RoundHalfAwayFromZero(value / scale) * scale;
			}
		}

		/// <summary>
		/// Rounds away from zero at a digit count. Example: 3.141 at 2 digits becomes 314.1, then
		/// 315, then 3.15.
		/// </summary>
		private double RoundUpDigits(double value, double digits)
		{
			int count = (int)Math.Round(digits);
			double scale;
			if (count >= 0)
			{
				scale = Math.Pow(10, count);
				return RoundAwayFromZero(value * scale) / scale;
			}
			else
			{
				scale = Math.Pow(10, -count);
				return RoundAwayFromZero(value / scale) * scale;
			}
		}

		/// <summary>
		/// Rounding toward zero is the same operation as truncation.
		/// </summary>
		private double RoundDownDigits(double value, double digits)
		{
			return TruncateDigits(value, digits);
		}

		/// <summary>
		/// Lower-cases the text, then upper-cases each letter that follows a non-letter or starts
		/// the text. Example: "hELLO wORLD-x" gives "Hello World-X", and "2nd" gives "2Nd".
		/// </summary>
		private string ProperCase(string text)
		{
			int i, length;

			// The whole text is lowered first so that letters inside a word end up lower case.
			StringBuilder sb = new StringBuilder(text.ToLower());
			length = sb.Length;
			bool inWord = false;

			for (i = 0; i < length; i++)
			{
				if (char.IsLetter(sb[i]))
				{
					if (!inWord)
					{
						sb[i] = char.ToUpper(sb[i]);
						inWord = true;
					}
				}
				else
				{
					inWord = false;
				}
			}

			return sb.ToString();
		}
	}
}
