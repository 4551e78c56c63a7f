/*
 * Evaluates the built-in worksheet functions of a formula engine, one handler per function, picked
 * by Calculate from the numeric function ID in a SyntaxItem. Each handler reads its arguments as
 * the 1-based children item[1] through item[Count] and evaluates them through the shared
 * CalculationEngine, asking for a value type. It returns a CalcRetCode and puts any result in the
 * out parameter Value. Range arguments come back as CalcRange objects and are walked by sheet, row
 * and column; whether an error inside a range aborts the call, is skipped or is counted differs
 * from handler to handler. The financial handlers share compound-interest helpers, and the
 * rounding, floor and ceiling handlers share a tolerant floor and ceiling (Round, RoundUp) whose
 * slack is set by EPS and FIG. The only state is the engine reference given to the constructor.
 */
using System;
using System.Text;

namespace cyvera.Formula
{
    /// <summary>
    /// Keeps no state between calls apart from the engine reference. The sheet, row and column
    /// passed to each handler are only handed back to the engine when an argument is evaluated, so
    /// that references inside arguments resolve relative to the current cell.
    /// </summary>
    public class CalcFunction
    {
        /// <summary>
        /// Base tolerance for the rounding helpers. GetRoundingInaccuracy scales it by the
        /// magnitude of the value, so a fraction within about 5e-15 per unit of leading magnitude
        /// counts as a whole number.
        /// </summary>
        const double EPS = 5E-15;

        // Define how many figures are exactly calculated
        const int FIG = 15;

        /// <summary>
        /// The engine every handler calls back into to evaluate argument subtrees, coerce values
        /// (ValueAsNumber, ConvertValue), test types (ValueIsNumber) and order cells
        /// (CompareObjects). It is set once by the constructor and never replaced.
        /// </summary>
        CalculationEngine calc;
        /// <summary>
        /// Precondition: Calc must be non-null, because every handler dereferences the stored
        /// engine as soon as it evaluates its first argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CalcFunction(CalculationEngine Calc)
        {
            this.calc = Calc;
        }

        /// <summary>
        /// Entry point. It routes on the function ID in item.IntValue to one handler and returns
        /// that handler's code unchanged. Handlers receive the same item, so FnSingleArg,
        /// FnConstant and FnTableLookup switch on IntValue a second time. An ID added here without
        /// a matching inner case ends up as ErrorNotSupported there. Unknown IDs return
        /// ErrorNotSupported with Value null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CalcRetCode Calculate(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            int Fn = item.IntValue;
            switch (Fn)
            {
                case 0:
                    return FnCount(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 1:
                    return FnIf(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 2:
                // IDs 2 and 3 go to FnSingleArg, whose cases for them inspect the argument's error
                // code instead of passing it on, so an error argument still yields a boolean
                // result.
                case 3:
                    return FnSingleArg(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 4:
                    return FnSum(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 5:
                    return FnAverage(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 6:
                    return FnMin(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 7:
                    return FnMax(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 10:
                    // ID 10 is routed to FnConstant, whose case for it returns xlsErrorNA rather
                    // than producing a value.
                    return FnConstant(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 11:
                    return FnNpv(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 12:
                    return FnStDev(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 15:
                case 16:
                case 17:
                case 18:
                    return FnSingleArg(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 19:
                    return FnConstant(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                case 26:
                    return FnSingleArg(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 27:
                    return FnRound(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 28:
                    return FnLookup(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 29:
                    return FnIndex(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 30:
                    return FnRept(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 31:
                    return FnMid(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 32:
                    return FnSingleArg(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 33:
                    return FnValue(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 34:
                case 35:
                    return FnConstant(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 36:
                    return FnAnd(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 37:
                    return FnOr(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 38:
                    return FnSingleArg(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 39:
                    return FnMod(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 41:
                    return FnDSum(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 46:
                    return FnVar(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 56:
                    return FnPv(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 57:
                    return FnFv(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 59:
                    return FnPmt(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 63:
                    return FnConstant(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 64:
                    return FnMatch(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 65:
                    return FnDate(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 74:
                    return FnConstant(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 98:
                case 99:
                    return FnSingleArg(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 101:
                case 102:
                    // IDs 101 and 102 share one handler. FnTableLookup checks for 102 to search
                    // down the first column; any other ID searches across the first row.
                    return FnTableLookup(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 109:
                    return FnLog(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 112:
                case 113:
                case 114:
                    return FnSingleArg(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 118:
                    return FnTrim(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 124:
                    return FnFind(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 128:
                    return FnIsNumber(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 129:
                    return FnSingleArg(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 167:
                    return FnIpmt(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 168:
                    return FnPpmt(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 169:
                    return FnCountA(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 183:
                    return FnProduct(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 193:
                    return FnStDevP(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 194:
                    return FnVarP(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 197:
                    return FnTrunc(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 212:
                    return FnRoundUp(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 213:
                    return FnRoundDown(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 221:
                    return FnConstant(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 228:
                    return FnSumProduct(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 285:
                    return FnFloor(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 288:
                    return FnCeiling(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 296:
                    return FnSingleArg(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 321:
                    return FnSumSq(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 336:
                    return FnConcatenate(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 342:
                case 343:
                    return FnSingleArg(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 344:
                    // ID 344 takes a numeric selector as its first argument and forwards the
                    // remaining arguments to one of the aggregate handlers such as FnSum or
                    // FnAverage.
                    return FnSubtotal(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 345:
                    return FnSumIf(item, CurSheetIndex, CurRow, CurCol, out Value);
                case 346:
                    return FnCountIf(item, CurSheetIndex, CurRow, CurCol, out Value);

                // Any ID without a case lands here, so adding a function needs both a case here
                // and, for the shared handlers, a case in their inner switch.
                default:
                    Value = null;
                    return CalcRetCode.ErrorNotSupported;
            }
        }

        /// <summary>
        /// Sums every argument. A scalar is coerced with ValueAsNumber and skipped when that yields
        /// null. A range is sliced per sheet with CutRange, and each cell is coerced the same way.
        /// Any failing argument evaluation or cell read aborts with that code and a null Value, so
        /// a single error cell makes the whole sum fail. Example: 2 plus a range holding 3 and 4
        /// gives 9.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnSum(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            double val = 0;     // By definition
            object obj;
            CalcRetCode ret;
            CalcRange rng;
            Value = null;

            // With no arguments at all the result is N/A, not 0.
            if (item.Count == 0)
                return CalcRetCode.xlsErrorNA;
            for (int i = 1; i <= item.Count; i++)
            {
                // xlAnyValue keeps a range reference intact so the loop below can walk its cells
                // instead of receiving one collapsed value.
                ret = calc.Formula_calculate(CurSheetIndex, item[i],
                    CurRow, CurCol, out obj, CalcValueType.xlAnyValue);
                if (ret != CalcRetCode.Ok)
                    return ret;
                rng = obj as CalcRange;
                if (rng == null)
                {
                    obj = calc.ValueAsNumber(obj);
                    if (obj == null) continue;
                    val += Convert.ToDouble(obj);
                    continue;
                }

                // Each per-sheet slice from CutRange is then read at sheet index 0, and rows are
                // walked before columns inside each slice.
                for (int sheet = 0; sheet < rng.SheetsCount; sheet++)
                {
                    CalcRange sr = rng.CutRange(sheet);
                    for (int row = 0; row < sr.RowsCount; row++)
                    {
                        for (int col = 0; col < sr.ColumnsCount; col++)
                        {
                            ret = sr.GetValue(row, col, 0, out obj);
                            if (ret == CalcRetCode.Ok)
                            {
                                obj = calc.ValueAsNumber(obj);
                                if (obj != null)
                                    val += Convert.ToDouble(obj);
                            }
                            else return ret;
                        }
                    }
                }
            }
            Value = val;
            return CalcRetCode.Ok;
        }

        /// <summary>
        /// Multiplies the numeric values of all arguments. Unlike FnSum, it reads range cells by
        /// passing the sheet index straight to GetValue instead of cutting one slice per sheet.
        /// GotValue records whether any number was seen. If none was, the method returns Ok with
        /// Value left null rather than 1. Example: 2, 3 and a range holding 4 give 24.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnProduct(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            object obj = null;
            double val = 1.0;
            bool GotValue = false;
            CalcRetCode ret = CalcRetCode.Ok;
            CalcRange rng;
            Value = null;

            if (item.Count == 0)
                return CalcRetCode.xlsErrorNA;
            for (int i = 1; i <= item.Count; i++)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[i],
                    CurRow, CurCol, out obj, CalcValueType.xlAnyValue);
                if (ret != CalcRetCode.Ok)
                    return ret;
                rng = obj as CalcRange;
                if (rng == null)
                {
                    obj = calc.ValueAsNumber(obj);
                    if (obj == null) continue;
                    val *= Convert.ToDouble(obj);
                    GotValue = true;
                    continue;
                }

                for (int sheet = 0; sheet < rng.SheetsCount; sheet++)
                {
                    for (int row = 0; row < rng.RowsCount; row++)
                    {
                        for (int col = 0; col < rng.ColumnsCount; col++)
                        {
                            ret = rng.GetValue(row, col, sheet, out obj);
                            if (ret == CalcRetCode.Ok)
                            {
                                obj = calc.ValueAsNumber(obj);
                                if (obj != null)
                                {
                                    GotValue = true;
                                    val *= Convert.ToDouble(obj);
                                }
                            }
                            else return ret;
                        }
                    }
                }
            }
            // Value is assigned only after at least one factor was found, so a product over
            // nothing but empty cells is null, not the starting 1.0.
            if (GotValue) Value = val;
            return CalcRetCode.Ok;
        }

        /// <summary>
        /// Computes (1 + ir)^p. For |ir| above 0.5 it calls Math.Pow directly; for smaller rates it
        /// uses Exp(p * Log(1 + ir)). Example: ir 0.1 and p 2 give 1.21; ir 0 gives exactly 1 for
        /// any p.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        double EvalCI(double ir, double p)
        {
            if (Math.Abs(ir) > 0.5)
                return Math.Pow(ir + 1.0, p);
            return Math.Exp(p * Math.Log(ir + 1.0));
        }
        /// <summary>
        /// Computes (1 + ir)^p - 1, the growth beyond the starting amount. While 1 + ir is
        /// positive, Log is defined and the Exp/Log form is used. Otherwise Math.Pow takes over,
        /// which gives NaN for a negative base unless p is a whole number. Example: ir 0.1 and p 2
        /// give 0.21.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        double EvalCompoundedIntFactor(double ir, double p)
        {
            if (ir > -1) return Math.Exp(p * Math.Log(ir + 1.0)) - 1.0;
            return Math.Pow(ir + 1.0, p) - 1.0;
        }
        /// <summary>
        /// Growth factor (1 + ir)^p used by the present value, future value and payment formulas.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        double CompoundedIntFactor(double ir, double p)
        {
            return EvalCI(ir, p);
        }
        /// <summary>
        /// Returns ((1 + ir)^p - 1) / ir, the factor that turns a level payment per period into its
        /// accumulated value after p periods. At ir 0 the quotient would be 0/0, so the limit p is
        /// returned. Example: ir 0.1 and p 2 give 0.21 / 0.1 = 2.1; ir 0 and p 5 give 5.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        double CompoundedIntIntFactor(double ir, double p)
        {
            if (ir == 0.0) return p;
            return EvalCompoundedIntFactor(ir, p) / ir;
        }

        /// <summary>
        /// Needs three to five arguments: the rate (rent), the period count, the amount per period
        /// held in the variable pv, then optional fv and type. It returns -(fv + pv * (1 + rent *
        /// type) * iif) / cif. Example: rent 0.1, nper 2, pv -100, fv 0 and type 0 give cif 1.21,
        /// iif 2.1 and -(-210) / 1.21 = 173.55.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnPv(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            object obj;
            Value = null;
            double rent, nper, pv, fv = 0.0;

            if (item.Count < 3)
                return CalcRetCode.xlsErrorNA;

            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok) return ret;
            // The direct cast requires the engine to return a boxed double for xlNumberValue; any
            // other boxed type throws InvalidCastException here instead of yielding an error code.
            rent = (double)obj;

            ret = calc.Formula_calculate(CurSheetIndex, item[2],
                CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok) return ret;
            nper = (double)obj;

            ret = calc.Formula_calculate(CurSheetIndex, item[3],
                CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok) return ret;
            pv = (double)obj;


            // The fourth and fifth arguments are optional and keep their defaults of 0 when
            // absent.
            if (item.Count >= 4)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[4],
                    CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                if (ret != CalcRetCode.Ok) return ret;
                fv = (double)obj;
            }

            int type = 0;
            if (item.Count >= 5)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[5],
                    CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                if (ret != CalcRetCode.Ok) return ret;
                // Math.Round uses banker's rounding, so 0.4 becomes 0, 0.5 becomes 0 and 1.5
                // becomes 2; the range check below then sees only whole numbers.
                type = (int)Math.Round((double)obj);
            }

            // Types other than 0 and 1 are rejected here with a value error, whereas FnFv and the
            // payment handlers map any nonzero type to 1.
            if (type != 0 && type != 1) return CalcRetCode.xlsErrorValue;
            double cif = CompoundedIntFactor(rent, nper);
            double iif = CompoundedIntIntFactor(rent, nper);
            // The formula below divides by cif, so a zero growth factor is mapped to DIV/0 first.
            // Since cif is (1 + rent)^nper, this happens for rent -1 with a positive period count.
            if (cif == 0) return CalcRetCode.xlsErrorDIV0;
            Value = -(fv + pv * (1 + rent * type) * iif) / cif;
            return CalcRetCode.Ok;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnFv(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            object obj = null;
            if (item.Count < 3)
                return CalcRetCode.xlsErrorNA;

            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok) return ret;
            double rent;
            try { rent = Convert.ToDouble(obj); }
            catch { return CalcRetCode.ErrorOther; }

            ret = calc.Formula_calculate(CurSheetIndex, item[2],
                CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok) return ret;
            double nper;
            try { nper = Convert.ToDouble(obj); }
            catch { return CalcRetCode.ErrorOther; }

            ret = calc.Formula_calculate(CurSheetIndex, item[3],
                CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok) return ret;
            double pmt;
            try { pmt = Convert.ToDouble(obj); }
            catch { return CalcRetCode.ErrorOther; }


            double pv = 0;
            // pv is read when there are at least four arguments. The type argument is read only
            // when the count is exactly 5, so with six or more arguments it stays 0 and the extra
            // arguments are never evaluated.
            if (item.Count > 3)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[4],
                    CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                if (ret != CalcRetCode.Ok) return ret;
                try { pv = Convert.ToDouble(obj); }
                catch { return CalcRetCode.ErrorOther; }
            }
            int type = 0;
            if (item.Count == 5)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[5],
    CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                if (ret != CalcRetCode.Ok) return ret;
                try
                {
                    type = Convert.ToInt32(obj);
                    // Any nonzero type is treated as 1, meaning payment at the start of each
                    // period, which multiplies the payment term by (1 + rent).
                    if (type != 0) type = 1;
                }
                catch { return CalcRetCode.ErrorOther; }
            }

            // No zero check is needed because nothing divides by cif or iif. At rent 0, cif is 1
            // and iif is nper, giving -(pv + pmt * nper).
            double cif = CompoundedIntFactor(rent, nper);
            double iif = CompoundedIntIntFactor(rent, nper);

            Value = -(pv * cif + pmt * (1 + rent * type) * iif);
            return CalcRetCode.Ok;
        }

        /// <summary>
        /// Net present value. The first argument is the rate, and each later numeric value, scalar
        /// or range cell, is discounted by one period more than the numeric value before it. Values
        /// that ValueAsNumber maps to null are skipped and do not use up a period. Example: rate
        /// 0.1 with 110 and 121 gives 110 / 1.1 + 121 / 1.21 = 200.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnNpv(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            double sum = 0;     // By definition
            object obj;
            CalcRetCode ret;
            CalcRange rng;
            Value = null;

            if (item.Count < 2)
                return CalcRetCode.xlsErrorNA;

            ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok)
                return ret;
            // Direct unboxing cast: the engine must return a boxed double for xlNumberValue here.
            double rate = (double)obj;
            // At rate -1 the discount multiplier 1 / (1 + rate) would divide by zero.
            if (rate == -1.0)
                return CalcRetCode.xlsErrorDIV0;

            // base_ starts at 1 and is multiplied before each use, so the first value is already
            // discounted by one full period rather than taken at face value.
            double base_ = 1;
            double base_multiplier = 1 / (1 + rate);
            // The order of values sets the period numbering: arguments from left to right, and
            // inside a range by sheet, then row, then column.
            for (int i = 2; i <= item.Count; i++)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[i],
                    CurRow, CurCol, out obj, CalcValueType.xlAnyValue);
                if (ret != CalcRetCode.Ok)
                    return ret;
                rng = obj as CalcRange;
                if (rng == null)
                {
                    obj = calc.ValueAsNumber(obj);
                    if (obj == null) continue;
                    base_ *= base_multiplier;
                    sum += Convert.ToDouble(obj) * base_;
                    continue;
                }

                for (int sheet = 0; sheet < rng.SheetsCount; sheet++)
                {
                    CalcRange sr = rng.CutRange(sheet);
                    for (int row = 0; row < sr.RowsCount; row++)
                    {
                        for (int col = 0; col < sr.ColumnsCount; col++)
                        {
                            ret = sr.GetValue(row, col, 0, out obj);
                            if (ret == CalcRetCode.Ok)
                            {
                                obj = calc.ValueAsNumber(obj);
                                if (obj != null)
                                {
                                    base_ *= base_multiplier;
                                    sum += Convert.ToDouble(obj) * base_;
                                }
                            }
                            else return ret;
                        }
                    }
                }
            }
            Value = sum;
            return CalcRetCode.Ok;
        }

        /// <summary>
        /// Principal part of one payment: the whole payment from CalcPmt minus its interest part
        /// from CalcIpmt. The variables keep their own naming: vv is the period, length the period
        /// count, vf the present value and pmt the optional future value. Example: rate 0.1, period
        /// 1, 2 periods and present value 1000 give -576.19 - (-100) = -476.19.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnPpmt(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            CalcRetCode ret = CalcRetCode.Ok;
            Value = null;
            // PPMT ( rate , per , nper , pv , fv , type ) 
            if (item.Count < 4 || item.Count > 6) return CalcRetCode.xlsErrorNA;

            // Calculate rate 
            object r = null;
            ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out r, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok) return ret;
            double rate;
            try { rate = Convert.ToDouble(r); }
            catch { return CalcRetCode.ErrorOther; }

            ret = calc.Formula_calculate(CurSheetIndex, item[2],
                CurRow, CurCol, out r, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok) return ret;
            double vv;
            try { vv = Convert.ToDouble(r); }
            catch { return CalcRetCode.ErrorOther; }

            ret = calc.Formula_calculate(CurSheetIndex, item[3],
                CurRow, CurCol, out r, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok) return ret;
            double length;
            try { length = Convert.ToDouble(r); }
            catch { return CalcRetCode.ErrorOther; }

            ret = calc.Formula_calculate(CurSheetIndex, item[4],
                CurRow, CurCol, out r, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok) return ret;
            double vf;
            try { vf = Convert.ToDouble(r); }
            catch { return CalcRetCode.ErrorOther; }

            double pmt = 0;
            if (item.Count >= 5)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[5],
                    CurRow, CurCol, out r, CalcValueType.xlNumberValue);
                if (ret != CalcRetCode.Ok) return ret;
                try { pmt = Convert.ToDouble(r); }
                catch { return CalcRetCode.ErrorOther; }
            }

            int type = 0;
            if (item.Count >= 6)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[6],
                    CurRow, CurCol, out r, CalcValueType.xlNumberValue);
                if (ret != CalcRetCode.Ok) return ret;
                try
                {
                    type = Convert.ToInt32(r);
                    if (type != 0) type = 1;
                }
                catch { return CalcRetCode.ErrorOther; }
            }

            // The period must lie in [1, length + 1). With 2 periods, 1 and 2.5 pass, while 0.5
            // and 3 give a value error. Fractional periods are allowed and reach CalcIpmt
            // unchanged.
            if (vv < 1.0 || vv >= (length + 1))
                return CalcRetCode.xlsErrorValue;

            // Exceptions from the helpers become result codes: DivideByZeroException becomes DIV/0
            // and anything else becomes ErrorOther. In both cases Value stays null.
            try
            {
                // CalcPmt expects rate, period count, present value, future value and type in that
                // order, which is why length, vf and pmt are passed here.
                double f1 = CalcPmt(rate, length, vf, pmt, type);
                double f0 = CalcIpmt(rate, vv, length, vf, pmt, type);
                Value = f1 - f0;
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
        /// Level payment per period. It reads rate, nper and pv, then optional fv and type, and
        /// hands them to CalcPmt. Three to five arguments are accepted; any other count gives N/A.
        /// Example: rate 0.1, nper 2 and pv 1000 give -576.19, with the sign opposite to pv.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnPmt(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            CalcRetCode ret = CalcRetCode.Ok;
            Value = null;
            // PMT ( rate , nper , pv , fv , type ) 
            if (item.Count < 3 || item.Count > 5) return CalcRetCode.xlsErrorNA;

            object r = null;
            ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out r, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok) return ret;
            double rate;
            try { rate = Convert.ToDouble(r); }
            catch { return CalcRetCode.ErrorOther; }

            ret = calc.Formula_calculate(CurSheetIndex, item[2],
                CurRow, CurCol, out r, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok) return ret;
            double nper;
            try { nper = Convert.ToDouble(r); }
            catch { return CalcRetCode.ErrorOther; }

            ret = calc.Formula_calculate(CurSheetIndex, item[3],
                CurRow, CurCol, out r, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok) return ret;
            double pv;
            try { pv = Convert.ToDouble(r); }
            catch { return CalcRetCode.ErrorOther; }

            double fv = 0;
            if (item.Count >= 4)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[4],
                    CurRow, CurCol, out r, CalcValueType.xlNumberValue);
                if (ret != CalcRetCode.Ok) return ret;
                try { fv = Convert.ToDouble(r); }
                catch { return CalcRetCode.ErrorOther; }
            }

            int type = 0;
            if (item.Count >= 5)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[5],
                    CurRow, CurCol, out r, CalcValueType.xlNumberValue);
                if (ret != CalcRetCode.Ok) return ret;
                try
                {
                    type = Convert.ToInt32(r);
                    if (type != 0) type = 1;
                }
                catch { return CalcRetCode.ErrorOther; }
            }

            // CalcPmt's exceptions are mapped here the same way as in FnPpmt and FnIpmt:
            // DivideByZeroException to DIV/0 and any other exception to ErrorOther.
            try
            {
                Value = CalcPmt(rate, nper, pv, fv, type);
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
        /// Interest part of the payment in period per. It reads rate, per, nper and pv, then
        /// optional fv and type, checks that per lies in [1, nper + 1) and delegates to CalcIpmt.
        /// Example: rate 0.1, nper 2 and pv 1000 give -100 for period 1 and about -52.38 for period
        /// 2.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnIpmt(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            CalcRetCode ret = CalcRetCode.Ok;
            Value = null;
            // IPMT ( rate , per , nper , pv , fv , type ) 
            if (item.Count < 4 || item.Count > 6) return CalcRetCode.xlsErrorNA;

            object r = null;
            ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out r, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok) return ret;
            double rate;
            try { rate = Convert.ToDouble(r); }
            catch { return CalcRetCode.ErrorOther; }

            ret = calc.Formula_calculate(CurSheetIndex, item[2],
                CurRow, CurCol, out r, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok) return ret;
            double per;
            try { per = Convert.ToDouble(r); }
            catch { return CalcRetCode.ErrorOther; }

            ret = calc.Formula_calculate(CurSheetIndex, item[3],
                CurRow, CurCol, out r, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok) return ret;
            double nper;
            try { nper = Convert.ToDouble(r); }
            catch { return CalcRetCode.ErrorOther; }

            ret = calc.Formula_calculate(CurSheetIndex, item[4],
                CurRow, CurCol, out r, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok) return ret;
            double pv;
            try { pv = Convert.ToDouble(r); }
            catch { return CalcRetCode.ErrorOther; }

            double fv = 0;
            if (item.Count >= 5)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[5],
                    CurRow, CurCol, out r, CalcValueType.xlNumberValue);
                if (ret != CalcRetCode.Ok) return ret;
                try { fv = Convert.ToDouble(r); }
                catch { return CalcRetCode.ErrorOther; }
            }

            int type = 0;
            if (item.Count >= 6)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[6],
                    CurRow, CurCol, out r, CalcValueType.xlNumberValue);
                if (ret != CalcRetCode.Ok) return ret;
                try
                {
                    type = Convert.ToInt32(r);
                    if (type != 0) type = 1;
                }
                catch { return CalcRetCode.ErrorOther; }
            }

            // Same period window as FnPpmt: per below 1 or at least nper + 1 is a value error, so
            // with nper 2 the value 3 is rejected but 2.9 passes.
            if (per < 1.0 || per >= (nper + 1))
                return CalcRetCode.xlsErrorValue;

            try
            {
                double ipmt = CalcIpmt(rate, per, nper, pv, fv, type);
                Value = ipmt;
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
        /// Solves pv * cif + pmt * (1 + rate * type) * iif + fv = 0 for pmt. At rate 0, cif is 1
        /// and iif is nper, so the payment is (-pv - fv) / nper. Example: rate 0.1, nper 2, pv
        /// 1000, fv 0 and type 0 give -1210 / 2.1 = -576.19.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        double CalcPmt(double rate, double nper, double pv, double fv, int type)
        {
            double cif = CompoundedIntFactor(rate, nper);
            double iif = CompoundedIntIntFactor(rate, nper);
            return (-pv * cif - fv) / ((1 + rate * type) * iif);
        }

        /// <summary>
        /// Interest in period per. With payments at the start (type 1) the first period earns no
        /// interest, so the result is 0. Otherwise it takes the end-of-period payment from CalcPmt
        /// and computes the interest on the balance left after per - 1 periods: -(pv * (1 +
        /// rate)^(per - 1) * rate + pmt * ((1 + rate)^(per - 1) - 1)). Example: rate 0.1, per 2,
        /// nper 2, pv 1000 and pmt -576.19 give -(110 - 57.62) = -52.38.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        double CalcIpmt(double rate, double per, double nper, double pv, double fv, int type)
        {
            double ipmt;
            if (type == 1 && per < 2.0)
            {
                ipmt = 0.0;
            }
            else
            {
                // Type 0 is forced in this call. Type 1 is applied afterwards by dividing by 1 +
                // rate, which moves the interest back by one period.
                double pmt = CalcPmt(rate, nper, pv, fv, 0);
                ipmt = -(pv * EvalCI(rate, per - 1) * rate + pmt * EvalCompoundedIntFactor(rate, per - 1));
            }
            if (type == 1)
                ipmt /= 1 + rate;
            return ipmt;
        }

        /// <summary>
        /// Joins the text of every argument in order. On the first failing argument the loop stops,
        /// Value holds the text built so far, and the failing code is returned. A null string adds
        /// nothing, because C# string concatenation treats null as empty. Example: "ab" and "c"
        /// give "abc".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnConcatenate(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            object obj;
            string text = "";
            CalcRetCode ret = CalcRetCode.Ok;
            if (item.Count == 0)
                return CalcRetCode.xlsErrorNA;
            for (int i = 1; i <= item.Count; i++)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[i],
                    CurRow, CurCol, out obj, CalcValueType.xlStringValue);
                if (ret != CalcRetCode.Ok)
                    break;
                text += (string)obj;
            }
            Value = text;
            return ret;
        }

        /// <summary>
        /// Sum of squares over scalars and range cells. Each value is coerced with ValueAsNumber
        /// and skipped when null. Any failing argument or cell read aborts with that code and a
        /// null Value. Example: 3 plus a range holding -4 gives 9 + 16 = 25.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnSumSq(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            double val = 0;
            object obj;
            CalcRetCode ret;
            CalcRange rng;
            Value = null;

            if (item.Count == 0)
                return CalcRetCode.xlsErrorNA;
            for (int i = 1; i <= item.Count; i++)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[i],
                    CurRow, CurCol, out obj, CalcValueType.xlAnyValue);
                if (ret != CalcRetCode.Ok)
                {
                    Value = null;
                    return ret;
                }
                rng = obj as CalcRange;
                if (rng == null)
                {
                    obj = calc.ValueAsNumber(obj);
                    if (obj == null) continue;
                    double d = Convert.ToDouble(obj);
                    val += d * d;
                    continue;
                }

                for (int sheet = 0; sheet < rng.SheetsCount; sheet++)
                {
                    CalcRange sr = rng.CutRange(sheet);
                    for (int row = 0; row < sr.RowsCount; row++)
                    {
                        for (int col = 0; col < sr.ColumnsCount; col++)
                        {
                            ret = sr.GetValue(row, col, 0, out obj);
                            if (ret == CalcRetCode.Ok)
                            {
                                obj = calc.ValueAsNumber(obj);
                                if (obj != null)
                                {
                                    double d = Convert.ToDouble(obj);
                                    val += d * d;
                                }
                            }
                            else
                            {
                                Value = null;
                                return ret;
                            }
                        }
                    }
                }
            }
            Value = val;
            return CalcRetCode.Ok;
        }

        /// <summary>
        /// Splits a criteria value into a comparison operator and an operand. A value that is not a
        /// string compares for equality against itself as is. For a string, a leading &lt;=,
        /// &lt;&gt;, &lt;, =, &gt;= or &gt; is stripped, and the rest becomes a number when
        /// ConvertValue accepts it, otherwise it stays text. Both exits return Ok. Example:
        /// "&lt;&gt;x" gives NotEqual with operand "x".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode ParseCriteria(object criteria, out CriteriaOperator op, out object operand)
        {
            op = CriteriaOperator.Equal;
            operand = criteria;
            string s = string.Empty;
            if (!CalculationEngine.ValueIsString(criteria))
                return CalcRetCode.Ok;

            s = criteria as string;
            if (s.Length > 0)
            {
                switch (s[0])
                {
                    case '<':
                        // The two-character operators are tested before the single '<'; otherwise
                        // "<=5" would parse as Less with the operand "=5".
                        if (s.Length > 1 && s[1] == '=')
                        {
                            op = CriteriaOperator.LessOrEqual;
                            s = s.Substring(2, s.Length - 2);
                        }
                        else if (s.Length > 1 && s[1] == '>')
                        {
                            op = CriteriaOperator.NotEqual;
                            s = s.Substring(2, s.Length - 2);
                        }
                        else
                        {
                            op = CriteriaOperator.Less;
                            s = s.Substring(1, s.Length - 1);
                        }
                        break;
                    case '=':
                        op = CriteriaOperator.Equal;
                        s = s.Substring(1, s.Length - 1);
                        break;
                    case '>':
                        if (s.Length > 1 && s[1] == '=')
                        {
                            op = CriteriaOperator.GreaterOrEqual;
                            s = s.Substring(2, s.Length - 2);
                        }
                        else
                        {
                            op = CriteriaOperator.Greater;
                            s = s.Substring(1, s.Length - 1);
                        }
                        break;
                }
            }

            // The remainder, possibly empty, is offered to ConvertValue. If conversion fails, the
            // stripped text, not the original criteria, becomes the operand.
            object num = s;
            CalcRetCode ret = calc.ConvertValue(ref num, CalcValueType.xlNumberValue);
            operand = ret == CalcRetCode.Ok ? num : s;
            return CalcRetCode.Ok;
        }

        /// <summary>
        /// Sums cells of the sum range whose matching cell in the criteria range meets the
        /// criterion. The criteria range is the first argument, the criterion the second, and the
        /// optional sum range the third; without it the criteria range itself is summed. Only sheet
        /// 0 is visited. A cell matches Greater when CompareObjects(cell, operand) is positive,
        /// Less when it is negative, and so on.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnSumIf(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            object obj;
            double sum = 0;
            if (item.Count != 2 && item.Count != 3)
                return CalcRetCode.xlsErrorNA;

            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out obj, CalcValueType.xlRangeValue);
            if (ret != CalcRetCode.Ok) return ret;
            CalcRange range = obj as CalcRange;
            if (range == null)
                return CalcRetCode.xlsErrorValue;

            CalcRange sumRange;
            if (item.Count == 3)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[3],
                    CurRow, CurCol, out obj, CalcValueType.xlRangeValue);
                if (ret != CalcRetCode.Ok) return ret;
                sumRange = obj as CalcRange;
                if (sumRange == null)
                    return CalcRetCode.xlsErrorValue;
            }
            else
            {
                sumRange = range;
            }

            ret = calc.Formula_calculate(CurSheetIndex, item[2],
                CurRow, CurCol, out obj, CalcValueType.xlSingleValue);
            if (ret != CalcRetCode.Ok) return ret;
            CriteriaOperator op;
            object operand;
            // The return code of ParseCriteria is not checked because it only ever returns Ok.
            ParseCriteria(obj, out op, out operand);

            // Clamping to the smaller size keeps both GetValue calls in bounds. For example, a 3x2
            // criteria range paired with a 2x4 sum range visits only the top-left 2x2 block.
            int rows = range.RowsCount;
            int cols = range.ColumnsCount;
            if (rows > sumRange.RowsCount) rows = sumRange.RowsCount;
            if (cols > sumRange.ColumnsCount) cols = sumRange.ColumnsCount;

            object cell, sumCell;
            for (int row = 0; row < rows; row++)
            {
                for (int col = 0; col < cols; col++)
                {
                    // Criteria cells that fail to read or to convert to a single value are skipped
                    // without failing the whole sum.
                    ret = range.GetValue(row, col, 0, out cell);
                    if (ret == CalcRetCode.Ok)
                        ret = calc.ConvertValue(ref cell, CalcValueType.xlSingleValue);
                    if (ret != CalcRetCode.Ok)
                        continue;

                    ret = sumRange.GetValue(row, col, 0, out sumCell);
                    if (ret == CalcRetCode.Ok)
                        ret = calc.ConvertValue(ref sumCell, CalcValueType.xlSingleValue);
                    // Empty or unreadable sum cells are skipped before any comparison is made, so
                    // they never reach the criterion test.
                    if (ret != CalcRetCode.Ok || sumCell == null)
                        continue;

                    bool match = true;
                    // ParseCriteria always sets an operator, so this comparison runs for every
                    // cell. An exception from CompareObjects counts as no match instead of
                    // propagating.
                    if (op != CriteriaOperator.None)
                    {
                        try
                        {
                            int cmp = calc.CompareObjects(cell, operand);
                            switch (op)
                            {
                                case CriteriaOperator.Equal:
                                    match = cmp == 0;
                                    break;
                                case CriteriaOperator.NotEqual:
                                    match = cmp != 0;
                                    break;
                                case CriteriaOperator.Less:
                                    match = cmp < 0;
                                    break;
                                case CriteriaOperator.Greater:
                                    match = cmp > 0;
                                    break;
                                case CriteriaOperator.GreaterOrEqual:
                                    match = cmp >= 0;
                                    break;
                                case CriteriaOperator.LessOrEqual:
                                    match = cmp <= 0;
                                    break;
                            }
                        }
                        catch
                        {
                            match = false;
                        }
                    }
                    if (match)
                    {
                        // A matching sum cell that ValueAsNumber maps to null adds nothing.
                        sumCell = calc.ValueAsNumber(sumCell);
                        if (sumCell != null)
                            sum += Convert.ToDouble(sumCell);
                    }
                }
            }
            Value = sum;
            return CalcRetCode.Ok;
        }

        /// <summary>
        /// Counts cells of a range (sheet 0 only) that meet a criterion parsed by ParseCriteria,
        /// using the same mapping from comparison sign to operator as FnSumIf. Exactly two
        /// arguments are required. Cells that fail to read or convert, and cells where
        /// CompareObjects throws, are not counted. The count is boxed as a double, not an integer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnCountIf(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            object obj;
            double count = 0;
            if (item.Count != 2)
                return CalcRetCode.xlsErrorNA;

            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out obj, CalcValueType.xlRangeValue);
            if (ret != CalcRetCode.Ok) return ret;
            CalcRange range = obj as CalcRange;
            if (range == null)
                return CalcRetCode.xlsErrorValue;

            ret = calc.Formula_calculate(CurSheetIndex, item[2],
                CurRow, CurCol, out obj, CalcValueType.xlSingleValue);
            if (ret != CalcRetCode.Ok) return ret;
            CriteriaOperator op;
            object operand;
            ParseCriteria(obj, out op, out operand);

            object cell;
            for (int row = 0; row < range.RowsCount; row++)
            {
                for (int col = 0; col < range.ColumnsCount; col++)
                {
                    ret = range.GetValue(row, col, 0, out cell);
                    if (ret == CalcRetCode.Ok)
                        ret = calc.ConvertValue(ref cell, CalcValueType.xlSingleValue);
                    if (ret != CalcRetCode.Ok)
                        continue;

                    bool match = true;
                    if (op != CriteriaOperator.None)
                    {
                        try
                        {
                            int cmp = calc.CompareObjects(cell, operand);
                            switch (op)
                            {
                                case CriteriaOperator.Equal:
                                    match = cmp == 0;
                                    break;
                                case CriteriaOperator.NotEqual:
                                    match = cmp != 0;
                                    break;
                                case CriteriaOperator.Less:
                                    match = cmp < 0;
                                    break;
                                case CriteriaOperator.Greater:
                                    match = cmp > 0;
                                    break;
                                case CriteriaOperator.GreaterOrEqual:
                                    match = cmp >= 0;
                                    break;
                                case CriteriaOperator.LessOrEqual:
                                    match = cmp <= 0;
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
            Value = count;
            return CalcRetCode.Ok;
        }

        /// <summary>
        /// Counts values that ValueIsNumber accepts, both scalar arguments and range cells that
        /// read successfully. Unlike FnSum, arguments and cells that fail are skipped, so error
        /// cells do not stop the count. For example, if the second of three arguments fails to
        /// evaluate, the first and third are still counted. The result is boxed as a uint.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnCount(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            uint count = 0;
            object obj;
            CalcRetCode ret;
            CalcRange rng;
            Value = null;

            if (item.Count == 0)
                return CalcRetCode.xlsErrorNA;
            for (int i = 1; i <= item.Count; i++)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[i],
                    CurRow, CurCol, out obj, CalcValueType.xlAnyValue);
                if (ret != CalcRetCode.Ok)
                    continue;
                rng = obj as CalcRange;
                if (rng == null)
                {
                    if (calc.ValueIsNumber(obj))
                        count++;
                    continue;
                }

                for (int sheet = 0; sheet < rng.SheetsCount; sheet++)
                {
                    CalcRange sr = rng.CutRange(sheet);
                    for (int row = 0; row < sr.RowsCount; row++)
                    {
                        for (int col = 0; col < sr.ColumnsCount; col++)
                        {
                            ret = sr.GetValue(row, col, 0, out obj);
                            if (ret == CalcRetCode.Ok && calc.ValueIsNumber(obj))
                                count++;
                        }
                    }
                }
            }
            Value = count;
            return CalcRetCode.Ok;
        }

        /// <summary>
        /// Counts non-empty values: any scalar or range cell that evaluates or reads without error
        /// and is not null adds one, whatever its type. Failed evaluations and reads are skipped.
        /// The result is boxed as a uint.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnCountA(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            uint count = 0;
            object obj;
            CalcRetCode ret;
            CalcRange rng;
            Value = null;

            if (item.Count == 0)
                return CalcRetCode.xlsErrorNA;
            for (int i = 1; i <= item.Count; i++)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[i],
                    CurRow, CurCol, out obj, CalcValueType.xlAnyValue);
                if (ret != CalcRetCode.Ok)
                    continue;
                rng = obj as CalcRange;
                if (rng == null)
                {
                    if (obj != null)
                        count++;
                    continue;
                }

                for (int sheet = 0; sheet < rng.SheetsCount; sheet++)
                {
                    CalcRange sr = rng.CutRange(sheet);
                    for (int row = 0; row < sr.RowsCount; row++)
                    {
                        for (int col = 0; col < sr.ColumnsCount; col++)
                        {
                            ret = sr.GetValue(row, col, 0, out obj);
                            if (ret == CalcRetCode.Ok && obj != null)
                                count++;
                        }
                    }
                }
            }
            Value = count;
            return CalcRetCode.Ok;
        }

        /// <summary>
        /// Arithmetic mean of the values ValueIsNumber accepts, from scalars and range cells alike.
        /// Everything else, including failed arguments and failed reads, is left out of both the
        /// sum and the count. Example: 2, 4 and a range holding 9 give 15 / 3 = 5.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnAverage(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            object obj;
            double sum = 0;
            uint count = 0;
            if (item.Count == 0)
                return CalcRetCode.xlsErrorNA;

            CalcRetCode ret;
            for (int i = 1; i <= item.Count; i++)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[i],
                    CurRow, CurCol, out obj, CalcValueType.xlAnyValue);
                if (ret != CalcRetCode.Ok)
                    continue;
                CalcRange rng = obj as CalcRange;
                if (rng == null)
                {
                    if (calc.ValueIsNumber(obj))
                    {
                        obj = calc.ValueAsNumber(obj);
                        sum += Convert.ToDouble(obj);
                        count++;
                    }
                    continue;
                }

                for (int sheet = 0; sheet < rng.SheetsCount; sheet++)
                {
                    CalcRange sr = rng.CutRange(sheet);
                    for (int row = 0; row < sr.RowsCount; row++)
                    {
                        for (int col = 0; col < sr.ColumnsCount; col++)
                        {
                            ret = sr.GetValue(row, col, 0, out obj);
                            if (ret == CalcRetCode.Ok && calc.ValueIsNumber(obj))
                            {
                                obj = calc.ValueAsNumber(obj);
                                sum += Convert.ToDouble(obj);
                                count++;
                            }
                        }
                    }
                }
            }

            // The zero check must come first because dividing a double by zero gives Infinity or
            // NaN rather than an error code. With no values counted, the result is DIV/0.
            try
            {
                if (count == 0)
                    return CalcRetCode.xlsErrorDIV0;
                Value = sum / count;
            }
            catch
            {
                return CalcRetCode.xlsErrorValue;
            }
            return CalcRetCode.Ok;
        }

        /// <summary>
        /// Sample standard deviation: StdDevVar with variance false and population false, dividing
        /// by n - 1 before taking the square root.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnStDev(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            return StdDevVar(false, false, item, CurSheetIndex, CurRow, CurCol, out Value);
        }

        /// <summary>
        /// Population standard deviation, dividing by n instead of n - 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnStDevP(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            return StdDevVar(false, true, item, CurSheetIndex, CurRow, CurCol, out Value);
        }

        /// <summary>
        /// Sample variance, the square of what FnStDev gives for the same arguments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnVar(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            return StdDevVar(true, false, item, CurSheetIndex, CurRow, CurCol, out Value);
        }

        /// <summary>
        /// Population variance, the sum of squared deviations divided by n.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnVarP(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            return StdDevVar(true, true, item, CurSheetIndex, CurRow, CurCol, out Value);
        }

        /// <summary>
        /// Shared code for the four spread functions. It keeps a running mean and a running sum of
        /// squared deviations (sumSq) and updates both once per numeric value, so the data is read
        /// in a single pass. Values that fail evaluation or are not numbers are skipped. The final
        /// divisor is n for population and n - 1 for a sample.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode StdDevVar(bool variance, bool population, SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            object obj;
            CalcRetCode ret = CalcRetCode.Ok;
            double mean = 0;
            double newMean = 0;
            double sumSq = 0;
            int n = 0;
            Value = null;

            if (item.Count == 0)
                return CalcRetCode.xlsErrorNA;
            for (int i = 1; i <= item.Count; i++)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[i],
                    CurRow, CurCol, out obj, CalcValueType.xlAnyValue);
                if (ret != CalcRetCode.Ok)
                    continue;
                CalcRange rng = obj as CalcRange;
                double x, delta;
                if (rng == null)
                {
                    if (!calc.ValueIsNumber(obj))
                        continue;
                    obj = calc.ValueAsNumber(obj);
                    x = Convert.ToDouble(obj);
                    // Incremental update. newMean folds x into the mean of n values, and sumSq
                    // grows by n * delta^2 for the shift of the old values plus the squared
                    // distance of the new value. Example: after 2 (mean 2, sumSq 0), adding 4
                    // gives newMean 3, delta 1 and sumSq 0 + 1 + 1 = 2, so the sample variance is
                    // 2 and the population variance is 1.
                    newMean = mean * ((double)n / (double)(n + 1)) + x / (n + 1);
                    delta = newMean - mean;
                    sumSq = sumSq + n * delta * delta + (x - newMean) * (x - newMean);
                    mean = newMean;
                    n++;
                    continue;
                }

                for (int sheet = 0; sheet < rng.SheetsCount; sheet++)
                {
                    for (int row = 0; row < rng.RowsCount; row++)
                    {
                        for (int col = 0; col < rng.ColumnsCount; col++)
                        {
                            // Here the sheet index goes straight to GetValue rather than through a
                            // CutRange slice, the same pattern as FnProduct.
                            ret = rng.GetValue(row, col, sheet, out obj);
                            if (ret != CalcRetCode.Ok)
                                continue;
                            if (calc.ValueIsNumber(obj))
                            {
                                obj = calc.ValueAsNumber(obj);
                                x = Convert.ToDouble(obj);
                                newMean = mean * ((double)n / (double)(n + 1)) + x / (n + 1);
                                delta = newMean - mean;
                                sumSq = sumSq + n * delta * delta + (x - newMean) * (x - newMean);
                                mean = newMean;
                                n++;
                            }
                        }
                    }
                }
            }

            if (ret == CalcRetCode.Ok)
            {
                // n counts only accepted values. A population needs one value, which gives sumSq 0
                // and a result of 0; a sample needs two, since its divisor is n - 1.
                if ((n < 1 && population) || (n < 2 && !population))
                    return CalcRetCode.xlsErrorDIV0;
                if (variance)
                    Value = sumSq / (n - (population ? 0 : 1));
                else
                    Value = Math.Sqrt(sumSq / (n - (population ? 0 : 1)));
            }
            return ret;
        }

        /// <summary>
        /// Largest value among scalars and range cells that ConvertValue turns into numbers; failed
        /// evaluations and conversions are skipped. GotValue makes the first accepted value the
        /// starting maximum, so all-negative input works: -5 and -2 give -2. If nothing is
        /// accepted, max keeps its initial 0, which is returned with Ok.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnMax(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            double max = 0;
            bool GotValue = false;
            object obj;
            CalcRetCode ret;
            CalcRange rng;
            Value = null;

            if (item.Count == 0)
                return CalcRetCode.xlsErrorNA;
            for (int i = 1; i <= item.Count; i++)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[i],
                    CurRow, CurCol, out obj, CalcValueType.xlAnyValue);
                if (ret != CalcRetCode.Ok)
                    continue;
                rng = obj as CalcRange;
                if (rng == null)
                {
                    // Scalars are converted in place with ConvertValue to a number; a non-Ok
                    // result drops the value rather than aborting.
                    ret = calc.ConvertValue(ref obj, CalcValueType.xlNumberValue);
                    if (ret != CalcRetCode.Ok)
                        continue;
                    double d = Convert.ToDouble(obj);
                    if (!GotValue || max < d)
                    {
                        max = d;
                        GotValue = true;
                    }
                    continue;
                }

                for (int sheet = 0; sheet < rng.SheetsCount; sheet++)
                {
                    CalcRange sr = rng.CutRange(sheet);
                    for (int row = 0; row < sr.RowsCount; row++)
                    {
                        for (int col = 0; col < sr.ColumnsCount; col++)
                        {
                            ret = sr.GetValue(row, col, 0, out obj);
                            // The conversion runs only after a successful read, and the same ret
                            // then decides whether the cell takes part.
                            if (ret == CalcRetCode.Ok)
                                ret = calc.ConvertValue(ref obj, CalcValueType.xlNumberValue);
                            if (ret == CalcRetCode.Ok)
                            {
                                double d = Convert.ToDouble(obj);
                                if (!GotValue || max < d)
                                {
                                    max = d;
                                    GotValue = true;
                                }
                            }
                        }
                    }
                }
            }
            Value = max;
            return CalcRetCode.Ok;
        }

        /// <summary>
        /// Mirror of FnMax with the comparison reversed. The first accepted number seeds min and
        /// every smaller one replaces it. Example: 3 plus a range holding 7 and -1 gives -1. If
        /// nothing is accepted, 0 is returned with Ok.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnMin(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            double min = 0;
            bool GotValue = false;
            object obj;
            CalcRetCode ret;
            CalcRange rng;
            Value = null;

            if (item.Count == 0)
                return CalcRetCode.xlsErrorNA;
            for (int i = 1; i <= item.Count; i++)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[i],
                    CurRow, CurCol, out obj, CalcValueType.xlAnyValue);
                if (ret != CalcRetCode.Ok)
                    continue;
                rng = obj as CalcRange;
                if (rng == null)
                {
                    ret = calc.ConvertValue(ref obj, CalcValueType.xlNumberValue);
                    if (ret != CalcRetCode.Ok)
                        continue;
                    double d = Convert.ToDouble(obj);
                    if (!GotValue || min > d)
                    {
                        min = d;
                        GotValue = true;
                    }
                    continue;
                }

                for (int sheet = 0; sheet < rng.SheetsCount; sheet++)
                {
                    CalcRange sr = rng.CutRange(sheet);
                    for (int row = 0; row < sr.RowsCount; row++)
                    {
                        for (int col = 0; col < sr.ColumnsCount; col++)
                        {
                            ret = sr.GetValue(row, col, 0, out obj);
                            if (ret == CalcRetCode.Ok)
                                ret = calc.ConvertValue(ref obj, CalcValueType.xlNumberValue);
                            if (ret == CalcRetCode.Ok)
                            {
                                double d = Convert.ToDouble(obj);
                                if (!GotValue || min > d)
                                {
                                    min = d;
                                    GotValue = true;
                                }
                            }
                        }
                    }
                }
            }
            Value = min;
            return CalcRetCode.Ok;
        }

        /// <summary>
        /// Logical AND over scalars and range cells converted to booleans. Null values, failed
        /// evaluations and failed conversions are ignored. Once a false has been seen, the
        /// remaining arguments are not evaluated. If nothing converted, the result is a value error
        /// rather than true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnAnd(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            object obj;
            bool result = true;
            bool GotValue = false;
            CalcRetCode ret;
            CalcRange rng;
            Value = null;

            if (item.Count == 0)
                return CalcRetCode.xlsErrorNA;
            for (int i = 1; i <= item.Count; i++)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[i],
                    CurRow, CurCol, out obj, CalcValueType.xlAnyValue);
                if (ret != CalcRetCode.Ok || obj == null)
                    continue;
                rng = obj as CalcRange;
                if (rng == null)
                {
                    ret = calc.ConvertValue(ref obj, CalcValueType.xlBooleanValue);
                    if (ret == CalcRetCode.Ok)
                    {
                        result = result && (bool)obj;
                        GotValue = true;
                    }
                }
                else
                {
                    for (int sheet = 0; sheet < rng.SheetsCount; sheet++)
                    {
                        CalcRange sr = rng.CutRange(sheet);
                        for (int row = 0; row < sr.RowsCount; row++)
                        {
                            for (int col = 0; col < sr.ColumnsCount; col++)
                            {
                                ret = sr.GetValue(row, col, 0, out obj);
                                if (ret == CalcRetCode.Ok && obj != null)
                                {
                                    ret = calc.ConvertValue(ref obj, CalcValueType.xlBooleanValue);
                                    if (ret == CalcRetCode.Ok)
                                    {
                                        result = result && (bool)obj;
                                        GotValue = true;
                                    }
                                }
                            }
                        }
                    }
                }
                // The break comes after a whole argument, so a range already being walked is
                // finished before stopping, and only later arguments are skipped.
                if (GotValue && !result)
                    break;
            }
            if (GotValue)
            {
                Value = result;
                return CalcRetCode.Ok;
            }
            Value = null;
            return CalcRetCode.xlsErrorValue;
        }

        /// <summary>
        /// Logical OR, the mirror of FnAnd. It starts false, becomes true at the first true value,
        /// and then stops evaluating further arguments. Example: false, an empty cell and true give
        /// true. A single empty argument gives a value error, because null values are skipped and
        /// nothing converts.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnOr(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            object obj;
            bool result = false;
            bool GotValue = false;
            CalcRetCode ret;
            CalcRange rng;
            Value = null;

            if (item.Count == 0)
                return CalcRetCode.xlsErrorNA;
            for (int i = 1; i <= item.Count; i++)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[i],
                    CurRow, CurCol, out obj, CalcValueType.xlAnyValue);
                if (ret != CalcRetCode.Ok || obj == null)
                    continue;
                rng = obj as CalcRange;
                if (rng == null)
                {
                    ret = calc.ConvertValue(ref obj, CalcValueType.xlBooleanValue);
                    if (ret == CalcRetCode.Ok)
                    {
                        result = result || (bool)obj;
                        GotValue = true;
                    }
                }
                else
                {
                    for (int sheet = 0; sheet < rng.SheetsCount; sheet++)
                    {
                        CalcRange sr = rng.CutRange(sheet);
                        for (int row = 0; row < sr.RowsCount; row++)
                        {
                            for (int col = 0; col < sr.ColumnsCount; col++)
                            {
                                ret = sr.GetValue(row, col, 0, out obj);
                                if (ret == CalcRetCode.Ok && obj != null)
                                {
                                    ret = calc.ConvertValue(ref obj, CalcValueType.xlBooleanValue);
                                    if (ret == CalcRetCode.Ok)
                                    {
                                        result = result || (bool)obj;
                                        GotValue = true;
                                    }
                                }
                            }
                        }
                    }
                }
                if (GotValue && result)
                    break;
            }
            if (GotValue)
            {
                Value = result;
                return CalcRetCode.Ok;
            }
            Value = null;
            return CalcRetCode.xlsErrorValue;
        }

        /// <summary>
        /// Conditional with two or three arguments. Only the chosen branch is evaluated, so an
        /// error in the other branch has no effect. A false condition with no third argument yields
        /// the boolean false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnIf(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            if (item.Count < 2 || item.Count > 3)
                return CalcRetCode.xlsErrorValue;

            object cond;
            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out cond, CalcValueType.xlBooleanValue);
            if (ret != CalcRetCode.Ok)
                return ret;

            // The unboxing cast relies on xlBooleanValue evaluation returning a boxed bool.
            if ((bool)cond)
            {
                // A branch given as SA_MISSINGARG is not evaluated and yields a boxed int 0.
                if (item[2].ItemType == SyntaxItemType.SA_MISSINGARG)
                    Value = 0;
                else
                    ret = calc.Formula_calculate(CurSheetIndex, item[2],
                        CurRow, CurCol, out Value, CalcValueType.xlAnyValue);
            }
            else if (item.Count > 2)
            {
                if (item[3].ItemType == SyntaxItemType.SA_MISSINGARG)
                    Value = 0;
                else
                    ret = calc.Formula_calculate(CurSheetIndex, item[3],
                        CurRow, CurCol, out Value, CalcValueType.xlAnyValue);
            }
            else
            {
                Value = false;
            }
            return ret;
        }

        /// <summary>
        /// Remainder using C#'s % operator, whose sign follows the dividend: 7 mod 3 is 1, -7 mod 3
        /// is -1 and 7 mod -3 is 1. The divisor is evaluated only if the number evaluated cleanly,
        /// and a zero divisor gives DIV/0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnMod(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            if (item.Count != 2)
                return CalcRetCode.xlsErrorValue;

            object num = null;
            object divisor = null;
            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out num, CalcValueType.xlNumberValue);
            if (ret == CalcRetCode.Ok)
                ret = calc.Formula_calculate(CurSheetIndex, item[2],
                    CurRow, CurCol, out divisor, CalcValueType.xlNumberValue);
            if (ret == CalcRetCode.Ok)
            {
                double x = Convert.ToDouble(num);
                double d = Convert.ToDouble(divisor);
                if (d == 0.0)
                {
                    Value = null;
                    return CalcRetCode.xlsErrorDIV0;
                }
                Value = x % d;
            }
            return ret;
        }

        /// <summary>
        /// Cuts a number toward zero at the given count of decimal digits, 0 by default; negative
        /// counts cut to the left of the point. Example: -2.78 with 1 digit gives -2.7, and 1234
        /// with -2 gives 1200. Exceptions from TruncNum become ErrorOther.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnTrunc(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            if (item.Count > 2 || item.Count < 1)
                return CalcRetCode.xlsErrorValue;

            object num = null;
            object digits = null;
            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out num, CalcValueType.xlNumberValue);
            if (ret == CalcRetCode.Ok)
            {
                if (item.Count == 2)
                    ret = calc.Formula_calculate(CurSheetIndex, item[2],
                        CurRow, CurCol, out digits, CalcValueType.xlNumberValue);
                else
                    digits = 0;
            }
            if (ret == CalcRetCode.Ok)
            {
                double x = Convert.ToDouble(num);
                double level = Convert.ToDouble(digits);
                try
                {
                    Value = TruncNum(x, level);
                }
                catch
                {
                    Value = null;
                    return CalcRetCode.ErrorOther;
                }
            }
            return ret;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnValue(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            if (item.Count != 1)
                return CalcRetCode.xlsErrorValue;

            object obj = null;
            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
            if (ret == CalcRetCode.Ok)
            {
                if (obj == null)
                {
                    Value = null;
                }
                else
                {
                    try
                    {
                        double d = Convert.ToDouble(obj);
                        Value = d;
                    }
                    catch
                    {
                        Value = null;
                        return CalcRetCode.ErrorOther;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// True when the argument, evaluated as a single value, passes ValueIsNumber; an empty
        /// argument gives false. An evaluation error is returned as the code instead of being
        /// turned into false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnIsNumber(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            if (item.Count != 1)
                return CalcRetCode.xlsErrorValue;

            object obj = null;
            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out obj, CalcValueType.xlSingleValue);
            if (ret == CalcRetCode.Ok)
            {
                if (obj == null)
                    Value = false;
                else
                    Value = calc.ValueIsNumber(obj);
            }
            return ret;
        }

        /// <summary>
        /// Logarithm in base 10, unless a second argument gives the base. Example: 1000 gives 3,
        /// and 8 in base 2 gives 3. Failed conversions give ErrorOther, and an exception from
        /// Math.Log gives xlsErrorNum.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnLog(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            if (item.Count < 1 || item.Count > 2)
                return CalcRetCode.xlsErrorValue;

            double number, logBase;
            object obj = null;
            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok)
                return ret;
            try
            {
                number = Convert.ToDouble(obj);
            }
            catch
            {
                Value = null;
                return CalcRetCode.ErrorOther;
            }

            if (item.Count == 2)
            {
                object b = null;
                ret = calc.Formula_calculate(CurSheetIndex, item[2],
                    CurRow, CurCol, out b, CalcValueType.xlNumberValue);
                if (ret != CalcRetCode.Ok)
                    return ret;
                try
                {
                    logBase = Convert.ToDouble(b);
                }
                catch
                {
                    Value = null;
                    return CalcRetCode.ErrorOther;
                }
            }
            else
            {
                logBase = 10.0;
            }

            try
            {
                Value = Math.Log(number, logBase);
            }
            catch
            {
                Value = null;
                return CalcRetCode.xlsErrorNum;
            }
            return ret;
        }

        /// <summary>
        /// Removes leading and trailing whitespace with String.Trim, then collapses runs of spaces
        /// inside the text to one space. A null argument leaves Value null and returns Ok.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnTrim(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            if (item.Count != 1)
                return CalcRetCode.xlsErrorValue;

            object obj = null;
            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out obj, CalcValueType.xlStringValue);
            if (ret == CalcRetCode.Ok && obj != null)
            {
                string s = ((string)obj).Trim();
                // The replacement is repeated because one pass only halves a run: "a    b" with
                // four spaces becomes "a  b" after the first pass and "a b" after the second.
                while (s.IndexOf("  ") >= 0)
                    s = s.Replace("  ", " ");
                Value = s;
            }
            return ret;
        }

        /// <summary>
        /// Substring by 1-based start and character count. A start below 1 or a negative length is
        /// a value error. A zero length or a start past the end gives an empty string, and a length
        /// running past the end is cut to the text that remains. Example: "spread" from 3 for 10
        /// clips the length to 6 - 3 + 1 = 4 and gives "read".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnMid(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            if (item.Count != 3)
                return CalcRetCode.xlsErrorValue;

            object obj = null;
            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out obj, CalcValueType.xlStringValue);
            string text = string.Empty;
            if (ret == CalcRetCode.Ok)
                text = obj == null ? string.Empty : (string)obj;

            int start = 0;
            int length = 0;
            if (ret == CalcRetCode.Ok)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[2],
                    CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                if (ret != CalcRetCode.Ok)
                    return ret;
                // Convert.ToInt32 rounds a double to the nearest integer with ties to even, so a
                // start of 2.5 becomes 2 and 3.5 becomes 4.
                try { start = Convert.ToInt32(obj); }
                catch { return CalcRetCode.xlsErrorValue; }
            }
            if (ret == CalcRetCode.Ok)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[3],
                    CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                if (ret != CalcRetCode.Ok)
                    return ret;
                try { length = Convert.ToInt32(obj); }
                catch { return CalcRetCode.xlsErrorValue; }
            }
            if (ret == CalcRetCode.Ok)
            {
                if (start < 1)
                    return CalcRetCode.xlsErrorValue;
                if (length < 0)
                    return CalcRetCode.xlsErrorValue;
                // A start of text.Length + 1 already counts as past the end, so Substring is only
                // reached with a start index inside the string.
                if (length == 0 || start > text.Length)
                {
                    Value = string.Empty;
                }
                else
                {
                    if (start + length - 1 > text.Length)
                        length = text.Length - start + 1;
                    Value = text.Substring(start - 1, length);
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the 1-based position of the first occurrence of find in within, at or after
        /// start (default 1). The search uses String.IndexOf(string, int), which is case-sensitive
        /// and culture-sensitive. Example: "ad" in "spread" from 1 gives 5. No occurrence is a
        /// value error. An empty search text returns 1 whatever start is, once start passes the
        /// range check.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnFind(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            if (item.Count < 2 || item.Count > 3)
                return CalcRetCode.xlsErrorValue;

            object obj = null;
            string find = string.Empty;
            string within = string.Empty;
            int start = 1;
            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out obj, CalcValueType.xlStringValue);
            if (ret == CalcRetCode.Ok && obj != null)
                find = (string)obj;
            if (ret == CalcRetCode.Ok)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[2],
                    CurRow, CurCol, out obj, CalcValueType.xlStringValue);
                if (ret == CalcRetCode.Ok && obj != null)
                    within = (string)obj;
            }
            if (ret == CalcRetCode.Ok && item.Count == 3)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[3],
                    CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                if (ret != CalcRetCode.Ok)
                    return ret;
                try { start = Convert.ToInt32(obj); }
                catch { return CalcRetCode.xlsErrorValue; }
            }
            if (ret == CalcRetCode.Ok)
            {
                if (start < 1)
                    return CalcRetCode.xlsErrorValue;
                // The range check runs before the empty-search case, so an empty within text
                // always gives a value error, since start is at least 1.
                if (start > within.Length)
                    return CalcRetCode.xlsErrorValue;
                if (find == string.Empty)
                {
                    Value = 1;
                }
                else
                {
                    int pos = within.IndexOf(find, start - 1);
                    if (pos < 0)
                        return CalcRetCode.xlsErrorValue;
                    Value = pos + 1;
                }
            }
            return ret;
        }

        /// <summary>
        /// Rounds to a given count of decimal digits with halves going away from zero, using
        /// RoundNum; both arguments are required. Example: 2.5 with 0 digits gives 3, and -2.5
        /// gives -3.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnRound(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            if (item.Count != 2)
                return CalcRetCode.xlsErrorValue;

            object num = null;
            object digits = null;
            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out num, CalcValueType.xlNumberValue);
            if (ret == CalcRetCode.Ok)
                ret = calc.Formula_calculate(CurSheetIndex, item[2],
                    CurRow, CurCol, out digits, CalcValueType.xlNumberValue);
            if (ret == CalcRetCode.Ok)
            {
                double x = Convert.ToDouble(num);
                double level = Convert.ToDouble(digits);
                try
                {
                    Value = RoundNum(x, level);
                }
                catch
                {
                    Value = null;
                    return CalcRetCode.ErrorOther;
                }
            }
            return ret;
        }

        /// <summary>
        /// Rounds away from zero at the given digits using RoundUpNum. Example: 3.141 with 2 digits
        /// gives 3.15, and -3.141 gives -3.15.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnRoundUp(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            if (item.Count != 2)
                return CalcRetCode.xlsErrorValue;

            object num = null;
            object digits = null;
            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out num, CalcValueType.xlNumberValue);
            if (ret == CalcRetCode.Ok)
                ret = calc.Formula_calculate(CurSheetIndex, item[2],
                    CurRow, CurCol, out digits, CalcValueType.xlNumberValue);
            if (ret == CalcRetCode.Ok)
            {
                double x = Convert.ToDouble(num);
                double level = Convert.ToDouble(digits);
                try
                {
                    Value = RoundUpNum(x, level);
                }
                catch
                {
                    Value = null;
                    return CalcRetCode.ErrorOther;
                }
            }
            return ret;
        }

        /// <summary>
        /// Rounds toward zero at the given digits. RoundDownNum simply calls TruncNum, so this
        /// matches FnTrunc except that the digit count is required. Example: 3.149 with 2 digits
        /// gives 3.14.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnRoundDown(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            if (item.Count != 2)
                return CalcRetCode.xlsErrorValue;

            object num = null;
            object digits = null;
            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out num, CalcValueType.xlNumberValue);
            if (ret == CalcRetCode.Ok)
                ret = calc.Formula_calculate(CurSheetIndex, item[2],
                    CurRow, CurCol, out digits, CalcValueType.xlNumberValue);
            if (ret == CalcRetCode.Ok)
            {
                double x = Convert.ToDouble(num);
                double level = Convert.ToDouble(digits);
                try
                {
                    Value = RoundDownNum(x, level);
                }
                catch
                {
                    Value = null;
                    return CalcRetCode.ErrorOther;
                }
            }
            return ret;
        }

        /// <summary>
        /// Rounds a number down in magnitude to a multiple of significance. A zero number gives 0
        /// before significance is even checked. A zero significance gives DIV/0, and opposite signs
        /// give a value error. By the time Round is called the quotient is positive, so Round acts
        /// as a tolerant floor. Example: 7 with 2 gives Round(3.5) * 2 = 6, and -7 with -2 gives 3
        /// * -2 = -6.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnFloor(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            if (item.Count != 2)
                return CalcRetCode.xlsErrorValue;

            object num = null;
            object sig = null;
            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out num, CalcValueType.xlNumberValue);
            if (ret == CalcRetCode.Ok)
                ret = calc.Formula_calculate(CurSheetIndex, item[2],
                    CurRow, CurCol, out sig, CalcValueType.xlNumberValue);
            if (ret == CalcRetCode.Ok)
            {
                double x = Convert.ToDouble(num);
                double significance = Convert.ToDouble(sig);
                if (x == 0.0)
                {
                    Value = 0;
                }
                else
                {
                    if (significance == 0.0)
                        return CalcRetCode.xlsErrorDIV0;
                    if ((x > 0.0 && significance < 0.0) || (x < 0.0 && significance > 0.0))
                        return CalcRetCode.xlsErrorValue;
                    try
                    {
                        double res = Round(x / significance);
                        // Skipping the multiplication for a zero quotient keeps the result +0
                        // rather than -0 when significance is negative. For example, -1 with -2
                        // gives Round(0.5) = 0, and 0 * -2 would have been -0.
                        if (res != 0.0)
                            res *= significance;
                        Value = res;
                    }
                    catch
                    {
                        Value = null;
                        return CalcRetCode.xlsErrorValue;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Counterpart of FnFloor that rounds up in magnitude with RoundUp. Example: 7 with 2 gives
        /// RoundUp(3.5) * 2 = 8, and -7 with -2 gives 4 * -2 = -8. A quotient within the rounding
        /// tolerance above a whole number is not pushed up, so 3.0000000000000004 counts as 3.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnCeiling(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            if (item.Count != 2)
                return CalcRetCode.xlsErrorValue;

            object num = null;
            object sig = null;
            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out num, CalcValueType.xlNumberValue);
            if (ret == CalcRetCode.Ok)
                ret = calc.Formula_calculate(CurSheetIndex, item[2],
                    CurRow, CurCol, out sig, CalcValueType.xlNumberValue);
            if (ret == CalcRetCode.Ok)
            {
                double x = Convert.ToDouble(num);
                double significance = Convert.ToDouble(sig);
                if (x == 0.0)
                {
                    Value = 0;
                }
                else
                {
                    if (significance == 0.0)
                        return CalcRetCode.xlsErrorDIV0;
                    if ((x > 0.0 && significance < 0.0) || (x < 0.0 && significance > 0.0))
                        return CalcRetCode.xlsErrorValue;
                    try
                    {
                        double res = RoundUp(x / significance);
                        if (res != 0.0)
                            res *= significance;
                        Value = res;
                    }
                    catch
                    {
                        Value = null;
                        return CalcRetCode.xlsErrorValue;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Repeats text a whole number of times, flooring the count. Example: "ab" 3 times gives
        /// "ababab", and 2.9 times gives "abab". Empty text and counts below 1 give an empty
        /// string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnRept(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            if (item.Count != 2)
                return CalcRetCode.xlsErrorValue;

            object text = null;
            object times = null;
            CalcRetCode ret = calc.Formula_calculate(CurSheetIndex, item[1],
                CurRow, CurCol, out text, CalcValueType.xlStringValue);
            if (ret == CalcRetCode.Ok)
                ret = calc.Formula_calculate(CurSheetIndex, item[2],
                    CurRow, CurCol, out times, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok)
                return ret;

            const int MaxTextLength = 32767;
            string s = text.ToString();
            double count = Convert.ToDouble(times);
            // The length limit is checked before anything is built. For example, "ab" repeated
            // 16384 times would be 32768 characters, one more than MaxTextLength, so it fails.
            if (s.Length > 0 && Math.Floor(count) * s.Length > MaxTextLength)
                return CalcRetCode.xlsErrorValue;
            StringBuilder sb = new StringBuilder();
            int n = Convert.ToInt32(Math.Floor(count));
            if (s.Length > 0)
            {
                for (int i = 0; i < n; i++)
                    sb.Append(s);
            }
            Value = sb.ToString();
            return ret;
        }

        /// <summary>
        /// Handles the argument-free functions that Calculate routes here, choosing the value by
        /// item.IntValue again. Any ID without a case gives ErrorNotSupported, so the ID lists here
        /// and in Calculate must stay in step.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnConstant(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            switch (item.IntValue)
            {
                case 10:
                    return CalcRetCode.xlsErrorNA;
                case 19:
                    Value = Math.PI;
                    break;
                case 34:
                    Value = true;
                    break;
                case 35:
                    Value = false;
                    break;
                case 63:
                    // Each call builds a new Random and draws one value from NextDouble, which
                    // lies in [0, 1).
                    Value = new Random().NextDouble();
                    break;
                case 74:
                    // ValueAsNumber converts the DateTime into the engine's numeric form. 74 uses
                    // the current time, while 221 uses DateTime.Today, the same day at midnight.
                    Value = calc.ValueAsNumber(DateTime.Now);
                    break;
                case 221:
                    Value = calc.ValueAsNumber(DateTime.Today);
                    break;
                default:
                    return CalcRetCode.ErrorNotSupported;
            }
            return CalcRetCode.Ok;
        }

        /// <summary>
        /// One-argument functions selected by item.IntValue. Most cases evaluate the argument as a
        /// number, a string or a boolean, apply a single library call and return the evaluation
        /// code. A failed evaluation leaves Value null and returns its code. Any argument count
        /// other than one is a value error.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnSingleArg(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            CalcRetCode ret = CalcRetCode.Ok;
            Value = null;
            if (item.Count != 1)
                return CalcRetCode.xlsErrorValue;

            object obj;
            switch (item.IntValue)
            {
                // Only an N/A code counts as true. Ok gives false, and any other error code is
                // returned unchanged with Value null.
                case 2:     // ISNA
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlSingleValue);
                    if (ret == CalcRetCode.Ok)
                        Value = false;
                    else if (ret == CalcRetCode.xlsErrorNA)
                    {
                        Value = true;
                        ret = CalcRetCode.Ok;
                    }
                    break;
                // Every non-Ok code from the argument, of any kind, is swallowed and reported as
                // true with Ok.
                case 3:     // ISERROR
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlSingleValue);
                    if (ret == CalcRetCode.Ok)
                        Value = false;
                    else
                    {
                        Value = true;
                        ret = CalcRetCode.Ok;
                    }
                    break;
                case 15:    // SIN
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                    if (ret == CalcRetCode.Ok)
                        Value = Math.Sin(Convert.ToDouble(obj));
                    break;
                case 16:    // COS
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                    if (ret == CalcRetCode.Ok)
                        Value = Math.Cos(Convert.ToDouble(obj));
                    break;
                case 17:    // TAN
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                    if (ret == CalcRetCode.Ok)
                        Value = Math.Tan(Convert.ToDouble(obj));
                    break;
                case 18:    // ATAN
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                    if (ret == CalcRetCode.Ok)
                        Value = Math.Atan(Convert.ToDouble(obj));
                    break;
                case 20:    // SQRT
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                    if (ret == CalcRetCode.Ok)
                        Value = Math.Sqrt(Convert.ToDouble(obj));
                    break;
                case 21:    // EXP
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                    if (ret == CalcRetCode.Ok)
                        Value = Math.Exp(Convert.ToDouble(obj));
                    break;
                case 22:    // LN
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                    if (ret == CalcRetCode.Ok)
                        Value = Math.Log(Convert.ToDouble(obj));
                    break;
                case 23:    // LOG10
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                    if (ret == CalcRetCode.Ok)
                        Value = Math.Log(Convert.ToDouble(obj), 10.0);
                    break;
                case 24:    // ABS
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                    if (ret == CalcRetCode.Ok)
                        Value = Math.Abs(Convert.ToDouble(obj));
                    break;
                // Math.Floor rounds toward negative infinity: 2.5 gives 2 and -2.5 gives -3.
                case 25:    // INT
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                    if (ret == CalcRetCode.Ok)
                        Value = Math.Floor(Convert.ToDouble(obj));
                    break;
                // Math.Sign returns an int, so this case boxes an int (-1, 0 or 1) where the
                // trigonometric cases box doubles.
                case 26:    // SIGN
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                    if (ret == CalcRetCode.Ok)
                        Value = Math.Sign(Convert.ToDouble(obj));
                    break;
                case 32:    // LEN
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlStringValue);
                    if (ret == CalcRetCode.Ok)
                        Value = ((string)obj).Length;
                    break;
                case 38:    // NOT
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlBooleanValue);
                    if (ret == CalcRetCode.Ok)
                        Value = !(bool)obj;
                    break;
                case 98:    // ASIN
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                    if (ret == CalcRetCode.Ok)
                        Value = Math.Asin(Convert.ToDouble(obj));
                    break;
                case 99:    // ACOS
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                    if (ret == CalcRetCode.Ok)
                        Value = Math.Acos(Convert.ToDouble(obj));
                    break;
                case 112:   // LOWER
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlStringValue);
                    if (ret == CalcRetCode.Ok)
                        Value = ((string)obj).ToLower();
                    break;
                case 113:   // UPPER
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlStringValue);
                    if (ret == CalcRetCode.Ok)
                        Value = ((string)obj).ToUpper();
                    break;
                case 114:   // PROPER
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlStringValue);
                    if (ret == CalcRetCode.Ok)
                        Value = ToProperCase((string)obj);
                    break;
                // The single-value result is compared with null, so only an argument the engine
                // reports as null counts as blank; an empty string is not null and gives false.
                case 129:   // ISBLANK
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlSingleValue);
                    if (ret == CalcRetCode.Ok)
                        Value = obj == null;
                    break;
                case 296:   // NORMSINV
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlSingleValue);
                    if (ret != CalcRetCode.Ok)
                        return ret;
                    try
                    {
                        Value = NormSInv(Convert.ToDouble(obj));
                        return CalcRetCode.Ok;
                    }
                    catch
                    {
                        return CalcRetCode.xlsErrorNum;
                    }
                // Degree and radian conversions: 180 degrees gives pi, and pi radians gives 180.
                case 342:   // RADIANS
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                    if (ret == CalcRetCode.Ok)
                        Value = Convert.ToDouble(obj) * Math.PI / 180.0;
                    break;
                case 343:   // DEGREES
                    ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                    if (ret == CalcRetCode.Ok)
                        Value = Convert.ToDouble(obj) * 180.0 / Math.PI;
                    break;
                default:
                    return CalcRetCode.ErrorNotSupported;
            }
            return ret;
        }

        /// <summary>
        /// Searches the first column (ID 102) or the first row (otherwise) of a table for a value.
        /// It returns the cell at 1-based index in the found row or column. The optional fourth
        /// argument switches approximate matching, which defaults to true. Sheets are scanned in
        /// turn. With approximate matching the last entry that compares below the lookup is
        /// remembered, and it is returned when an entry compares above, or at the end.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnTableLookup(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            bool vertical = item.IntValue == 102;
            object obj;
            CalcRetCode ret = CalcRetCode.Ok;
            Value = null;

            // Arguments are evaluated out of order: first the match flag, then the lookup value,
            // then the index, and last the table.
            if (item.Count == 4)
                ret = calc.Formula_calculate(CurSheetIndex, item[4], CurRow, CurCol, out obj, CalcValueType.xlBooleanValue);
            else if (item.Count == 3)
                obj = true;
            else
                return CalcRetCode.xlsErrorValue;
            if (ret != CalcRetCode.Ok)
                return ret;
            // The unboxing cast needs a boxed bool, either from boolean evaluation of the fourth
            // argument or the true set for three arguments.
            bool approx = (bool)obj;

            object lookup;
            ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out lookup, CalcValueType.xlSingleValue);
            if (ret != CalcRetCode.Ok)
                return ret;

            ret = calc.Formula_calculate(CurSheetIndex, item[3], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok)
                return ret;
            int index = 0;
            try { index = Convert.ToInt32(obj); }
            catch { return CalcRetCode.xlsErrorValue; }

            ret = calc.Formula_calculate(CurSheetIndex, item[2], CurRow, CurCol, out obj, CalcValueType.xlRangeValue);
            if (ret != CalcRetCode.Ok)
                return ret;
            CalcRange rng = obj as CalcRange;
            if (rng == null)
                return CalcRetCode.xlsErrorValue;

            if (vertical)
            {
                // The index is checked against the width, or the height for a row-wise search,
                // before scanning. An index of 0 or past the edge is therefore a value error even
                // when the key exists.
                if (rng.ColumnsCount < index || index < 1)
                    return CalcRetCode.xlsErrorValue;
            }
            else
            {
                if (rng.RowsCount < index || index < 1)
                    return CalcRetCode.xlsErrorValue;
            }

            object cell = null;
            if (vertical)
            {
                int lastSheet = -1;
                int lastRow = -1;
                for (int sheet = 0; sheet < rng.SheetsCount; sheet++)
                {
                    for (int row = 0; row < rng.RowsCount; row++)
                    {
                        ret = rng.GetValue(row, 0, sheet, out cell);
                        if (ret != CalcRetCode.Ok)
                            continue;
                        // Example: if the comparisons down the first column come out negative,
                        // negative, positive, the second row is returned. An exact zero returns
                        // its own row at once, whatever came before.
                        int cmp = calc.CompareObjects(cell, lookup);
                        if (cmp == 0)
                            return rng.GetValue(row, index - 1, sheet, out Value);
                        // An entry that compares above the lookup returns the remembered candidate
                        // only if one exists; before any candidate it is passed over and the scan
                        // continues.
                        if (approx)
                        {
                            if (cmp < 0)
                            {
                                lastSheet = sheet;
                                lastRow = row;
                            }
                            else if (lastSheet >= 0)
                                return rng.GetValue(lastRow, index - 1, lastSheet, out Value);
                        }
                    }
                }
                // After the scan the last candidate is used if no larger entry ended the search.
                // Without one, the code from the last read is returned with Value null.
                if (approx && lastSheet >= 0 && lastRow >= 0)
                    return rng.GetValue(lastRow, index - 1, lastSheet, out Value);
            }
            else
            {
                int lastSheet = -1;
                int lastCol = -1;
                for (int sheet = 0; sheet < rng.SheetsCount; sheet++)
                {
                    for (int col = 0; col < rng.ColumnsCount; col++)
                    {
                        ret = rng.GetValue(0, col, sheet, out cell);
                        if (ret != CalcRetCode.Ok)
                            continue;
                        int cmp = calc.CompareObjects(cell, lookup);
                        if (cmp == 0)
                            return rng.GetValue(index - 1, col, sheet, out Value);
                        if (approx)
                        {
                            if (cmp < 0)
                            {
                                lastSheet = sheet;
                                lastCol = col;
                            }
                            else if (lastSheet >= 0)
                                return rng.GetValue(index - 1, lastCol, lastSheet, out Value);
                        }
                    }
                }
                if (approx && lastSheet >= 0 && lastCol >= 0)
                    return rng.GetValue(index - 1, lastCol, lastSheet, out Value);
            }
            return ret;
        }

        /// <summary>
        /// Vector-style lookup. It finds the position of the value in the first column or row of
        /// the lookup range, then reads the same position from the result range. A range with at
        /// least as many rows as columns is searched down, otherwise across, and only sheet 0 is
        /// used. Without a result range, the answer comes from the last column or last row of the
        /// lookup range itself. A failed read of a lookup cell aborts the search with its code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnLookup(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            CalcRetCode ret = CalcRetCode.Ok;
            Value = null;
            if (item.Count < 2 || item.Count > 3)
                return CalcRetCode.xlsErrorValue;

            object lookup;
            ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out lookup, CalcValueType.xlSingleValue);
            if (ret != CalcRetCode.Ok)
                return ret;

            object obj;
            ret = calc.Formula_calculate(CurSheetIndex, item[2], CurRow, CurCol, out obj, CalcValueType.xlRangeValue);
            if (ret != CalcRetCode.Ok)
                return ret;
            CalcRange lookupRange = obj as CalcRange;
            if (lookupRange == null)
                return CalcRetCode.xlsErrorValue;
            // A square range, such as 3x3 or a single cell, counts as vertical.
            bool lookupVertical = lookupRange.RowsCount >= lookupRange.ColumnsCount;

            bool hasResultRange = true;
            CalcRange resultRange;
            if (item.Count == 3)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[3], CurRow, CurCol, out obj, CalcValueType.xlRangeValue);
                if (ret != CalcRetCode.Ok)
                    return ret;
                resultRange = obj as CalcRange;
                if (resultRange == null)
                    return CalcRetCode.xlsErrorValue;
            }
            else
            {
                resultRange = lookupRange;
                hasResultRange = false;
            }
            bool resultVertical = resultRange.RowsCount >= resultRange.ColumnsCount;

            object cell = null;
            bool found = false;
            int pos = -1;
            if (lookupVertical)
            {
                for (int row = 0; row < lookupRange.RowsCount; row++)
                {
                    ret = lookupRange.GetValue(row, 0, 0, out cell);
                    if (ret != CalcRetCode.Ok)
                        return ret;
                    // pos tracks the last entry at or below the lookup, meaning a zero or negative
                    // comparison. found stops the loop on an exact match, or on the first entry
                    // above the lookup once pos is set. Example: comparisons negative, negative,
                    // positive give pos 1. If the first entry is already above, pos stays -1 and
                    // the scan continues.
                    int cmp = calc.CompareObjects(cell, lookup);
                    if (cmp == 0)
                    {
                        found = true;
                        pos = row;
                    }
                    else if (cmp < 0)
                        pos = row;
                    else if (pos >= 0)
                        found = true;
                    if (found)
                        break;
                }
            }
            else
            {
                for (int col = 0; col < lookupRange.ColumnsCount; col++)
                {
                    ret = lookupRange.GetValue(0, col, 0, out cell);
                    if (ret != CalcRetCode.Ok)
                        return ret;
                    int cmp = calc.CompareObjects(cell, lookup);
                    if (cmp == 0)
                    {
                        found = true;
                        pos = col;
                    }
                    else if (cmp < 0)
                        pos = col;
                    else if (pos >= 0)
                        found = true;
                    if (found)
                        break;
                }
            }

            // When no entry was at or below the lookup, pos stays -1, so Value stays null and Ok
            // is returned.
            if (pos >= 0)
            {
                // The shape of the result range decides whether pos picks its row or its column;
                // for a 1x4 result range, pos picks the column in row 0. Without a third argument
                // the result range is the lookup range, and other moves to its last column or last
                // row.
                int other = 0;
                if (resultVertical)
                {
                    if (!hasResultRange)
                        other = lookupRange.ColumnsCount - 1;
                    return resultRange.GetValue(pos, other, 0, out Value);
                }
                if (!hasResultRange)
                    other = lookupRange.RowsCount - 1;
                return resultRange.GetValue(other, pos, 0, out Value);
            }
            return ret;
        }

        /// <summary>
        /// MATCH, with match type defaulting to 1. Positions are 1-based. A single-row range of
        /// more than one column is scanned across, otherwise down the first column. An exact match
        /// wins immediately. Otherwise a cell is a candidate only when the sign of CompareObjects
        /// is the negation of matchType, and the last candidate before a non-candidate is returned. Match type
        /// 0 with no exact match leaves Value null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnMatch(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            object obj;
            CalcRetCode ret = CalcRetCode.Ok;
            Value = null;

            if (item.Count == 3)
                ret = calc.Formula_calculate(CurSheetIndex, item[3], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
            else if (item.Count == 2)
                obj = 1;
            else
                return CalcRetCode.xlsErrorValue;
            if (ret != CalcRetCode.Ok)
                return ret;

            int matchType = 1;
            // Convert.ToInt32 rounds ties to even, so a match type of 0.5 becomes 0 and 1.5
            // becomes 2.
            try { matchType = Convert.ToInt32(obj); }
            catch { return CalcRetCode.xlsErrorValue; }

            object lookup;
            ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out lookup, CalcValueType.xlSingleValue);
            if (ret != CalcRetCode.Ok)
                return ret;

            ret = calc.Formula_calculate(CurSheetIndex, item[2], CurRow, CurCol, out obj, CalcValueType.xlRangeValue);
            if (ret != CalcRetCode.Ok)
                return ret;
            CalcRange rng = obj as CalcRange;
            if (rng == null)
                return CalcRetCode.xlsErrorValue;

            object cell = null;
            // A 1x1 range is treated as vertical; its count is 1 either way.
            bool horizontal = rng.RowsCount == 1 && rng.ColumnsCount > 1;
            int count = horizontal ? rng.ColumnsCount : rng.RowsCount;
            int last = -1;
            for (int i = 0; i < count; i++)
            {
                if (horizontal)
                    ret = rng.GetValue(0, i, 0, out cell);
                else
                    ret = rng.GetValue(i, 0, 0, out cell);
                // Cells that fail to read are skipped and do not end a run of candidates.
                if (ret != CalcRetCode.Ok)
                    continue;

                int cmp = calc.CompareObjects(cell, lookup);
                if (cmp == 0)
                {
                    Value = i + 1;
                    return CalcRetCode.Ok;
                }
                if (matchType != 0)
                {
                    if (Math.Sign(cmp) == -matchType)
                        last = i;
                    else if (last >= 0)
                    {
                        Value = last + 1;
                        return CalcRetCode.Ok;
                    }
                }
            }
            if (matchType != 0 && last >= 0)
            {
                Value = last + 1;
                return CalcRetCode.Ok;
            }
            // Reaching here means there was no exact match and no candidate to return. ret then
            // holds the code of the last cell read, which is Ok when that read succeeded.
            return ret;
        }

        /// <summary>
        /// Builds a date from year, month and day arguments, each rounded to an int by
        /// Convert.ToInt32, and returns it in the engine's numeric form through ValueAsNumber.
        /// Parts the DateTime constructor rejects give a value error; nothing carries over into the
        /// next month or year, so a month of 13 fails.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnDate(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            object obj;
            int[] parts = new int[3];
            CalcRetCode ret = CalcRetCode.Ok;
            Value = null;
            if (item.Count != 3)
                return CalcRetCode.xlsErrorValue;

            for (int i = 0; i < 3; i++)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[i + 1], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
                if (ret != CalcRetCode.Ok)
                    return ret;
                try { parts[i] = Convert.ToInt32(obj); }
                catch { return CalcRetCode.xlsErrorValue; }
            }

            try
            {
                Value = calc.ValueAsNumber(new DateTime(parts[0], parts[1], parts[2]));
            }
            catch
            {
                return CalcRetCode.xlsErrorValue;
            }
            return ret;
        }

        /// <summary>
        /// The first argument picks an aggregate by a code from 1 to 11, and the remaining
        /// arguments are passed to that handler. Example: 9 with a range delegates to FnSum. Codes
        /// outside 1 to 11 give ErrorNotSupported.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnSubtotal(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            object obj;
            CalcRetCode ret = CalcRetCode.Ok;
            Value = null;
            // At least the selector and one further argument are required.
            if (item.Count < 2)
                return CalcRetCode.xlsErrorValue;

            ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok)
                return ret;

            int function;
            try { function = Convert.ToInt32(obj); }
            catch { return CalcRetCode.xlsErrorValue; }

            // The selector is removed from a clone with DeleteChild(0) rather than from item
            // itself, and the clone is passed to the chosen handler as its argument list.
            SyntaxItem args = item.Clone();
            args.DeleteChild(0);
            switch (function)
            {
                case 1:
                    return FnAverage(args, CurSheetIndex, CurRow, CurCol, out Value);
                case 2:
                    return FnCount(args, CurSheetIndex, CurRow, CurCol, out Value);
                case 3:
                    return FnCountA(args, CurSheetIndex, CurRow, CurCol, out Value);
                case 4:
                    return FnMax(args, CurSheetIndex, CurRow, CurCol, out Value);
                case 5:
                    return FnMin(args, CurSheetIndex, CurRow, CurCol, out Value);
                case 6:
                    return FnProduct(args, CurSheetIndex, CurRow, CurCol, out Value);
                case 7:
                    return FnStDev(args, CurSheetIndex, CurRow, CurCol, out Value);
                case 8:
                    return FnStDevP(args, CurSheetIndex, CurRow, CurCol, out Value);
                case 9:
                    return FnSum(args, CurSheetIndex, CurRow, CurCol, out Value);
                case 10:
                    return FnVar(args, CurSheetIndex, CurRow, CurCol, out Value);
                case 11:
                    return FnVarP(args, CurSheetIndex, CurRow, CurCol, out Value);
                default:
                    return CalcRetCode.ErrorNotSupported;
            }
        }

        /// <summary>
        /// Multiplies matching cells of equally sized single-sheet ranges and sums the products.
        /// Every argument must be a range with one sheet and the same rows and columns as the
        /// argument before it, otherwise the result is a value error. Cells that ValueAsNumber maps
        /// to null count as 0. Example: ranges {1, 2} and {3, 4} give 1*3 + 2*4 = 11.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnSumProduct(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            CalcRetCode ret = CalcRetCode.Ok;
            Value = null;
            double sum = 0;
            if (item.Count < 1)
                return CalcRetCode.xlsErrorValue;

            CalcRange[] ranges = new CalcRange[item.Count];
            object obj;
            for (int i = 1; i <= item.Count; i++)
            {
                ret = calc.Formula_calculate(CurSheetIndex, item[i], CurRow, CurCol, out obj, CalcValueType.xlAnyValue);
                if (ret != CalcRetCode.Ok)
                    break;
                ranges[i - 1] = obj as CalcRange;
                if (ranges[i - 1] == null)
                {
                    ret = CalcRetCode.xlsErrorValue;
                    break;
                }
                if (ranges[i - 1].SheetsCount != 1)
                {
                    ret = CalcRetCode.xlsErrorValue;
                    break;
                }
                // Comparing each range only with the one before it is enough, because if every
                // neighbouring pair matches, all ranges have the same shape.
                if (i > 1 && (ranges[i - 2].RowsCount != ranges[i - 1].RowsCount
                    || ranges[i - 2].ColumnsCount != ranges[i - 1].ColumnsCount))
                {
                    ret = CalcRetCode.xlsErrorValue;
                    break;
                }
            }

            if (ret == CalcRetCode.Ok)
            {
                // The ret test on the row loop works with the break inside it: a read error ends
                // the column loop, and this condition then ends the row loop too.
                for (int row = 0; row < ranges[0].RowsCount && ret == CalcRetCode.Ok; row++)
                {
                    for (int col = 0; col < ranges[0].ColumnsCount; col++)
                    {
                        double product = 0;
                        for (int k = 0; k < item.Count; k++)
                        {
                            ret = ranges[k].GetValue(row, col, 0, out obj);
                            if (ret != CalcRetCode.Ok)
                                break;
                            obj = calc.ValueAsNumber(obj);
                            if (obj == null)
                                obj = 0;
                            if (k == 0)
                                product = Convert.ToDouble(obj);
                            else
                                product *= Convert.ToDouble(obj);
                            // Once a factor makes the product 0, the remaining ranges are not read
                            // for that cell, so a read error in them is never seen.
                            if (product == 0.0)
                                break;
                        }
                        if (ret != CalcRetCode.Ok)
                            break;
                        sum += product;
                    }
                }
            }

            if (ret == CalcRetCode.Ok)
                Value = sum;
            return ret;
        }

        /// <summary>
        /// Database-style sum. DInfo evaluates the arguments and reports which rows pass its
        /// criteria and what each row holds in the chosen field. Rows failing CheckRow, cells that
        /// fail to read or convert, empty cells and values ValueAsNumber maps to null are all
        /// skipped. Errors from SetArgs are returned; errors on individual rows are not.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnDSum(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            Value = null;
            double sum = 0;
            DInfo info = new DInfo(calc);
            CalcRetCode ret = info.SetArgs(item, CurSheetIndex, CurRow, CurCol);
            if (ret != CalcRetCode.Ok)
                return ret;

            object obj;
            for (int row = 0; row < info.RowsCount; row++)
            {
                if (!info.CheckRow(row))
                    continue;
                ret = info.GetValue(row, out obj);
                if (ret == CalcRetCode.Ok)
                    ret = calc.ConvertValue(ref obj, CalcValueType.xlSingleValue);
                if (ret == CalcRetCode.Ok && obj != null)
                {
                    obj = calc.ValueAsNumber(obj);
                    if (obj != null)
                        sum += Convert.ToDouble(obj);
                }
            }
            Value = sum;
            return CalcRetCode.Ok;
        }

        /// <summary>
        /// Reads one cell of a range by 1-based row and column. Exactly three arguments are
        /// required; any other count gives ErrorNotSupported. The row and column are evaluated
        /// before the range, and the GetValue code for the zero-based position is returned as the
        /// result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        CalcRetCode FnIndex(SyntaxItem item, int CurSheetIndex, int CurRow, int CurCol, out object Value)
        {
            object obj;
            CalcRetCode ret = CalcRetCode.Ok;
            Value = null;
            if (item.Count != 3)
                return CalcRetCode.ErrorNotSupported;

            ret = calc.Formula_calculate(CurSheetIndex, item[2], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok)
                return ret;
            int row = 1;
            try { row = Convert.ToInt32(obj); }
            catch { return CalcRetCode.xlsErrorValue; }

            ret = calc.Formula_calculate(CurSheetIndex, item[3], CurRow, CurCol, out obj, CalcValueType.xlNumberValue);
            if (ret != CalcRetCode.Ok)
                return ret;
            int col = 1;
            try
            {
                col = Convert.ToInt32(obj);
                // A column of 0 is treated as 1, so a one-column range can be indexed by row
                // alone. A row of 0 is not adjusted and reaches GetValue as -1.
                if (col == 0) col = 1;
            }
            catch { return CalcRetCode.xlsErrorValue; }

            ret = calc.Formula_calculate(CurSheetIndex, item[1], CurRow, CurCol, out obj, CalcValueType.xlRangeValue);
            if (ret != CalcRetCode.Ok)
                return ret;
            CalcRange rng = obj as CalcRange;
            if (rng == null)
                return CalcRetCode.xlsErrorValue;

            ret = rng.GetValue(row - 1, col - 1, 0, out Value);
            return ret;
        }

        /// <summary>
        /// Maps a probability in (0, 1) to a real value using three piecewise rational formulas: a
        /// lower tail below 0.02425, a central band up to 0.97575, and an upper tail. The upper
        /// tail reuses the lower-tail formula on 1 - p with the sign flipped, so the result for 1 -
        /// p is the negation of the result for p. Values outside (0, 1) throw.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        double NormSInv(double p)
        {
            if (p <= 0.0 || p >= 1.0)
                throw new Exception("Invalid value in NormSInv");

            double q;
            if (p < 0.02425)
            {
                q = Math.Sqrt(-2.0 * Math.Log(p));
                return (((((-0.00778489400243029 * q + -0.322396458041136) * q + -2.40075827716184) * q + -2.54973253934373) * q + 4.37466414146497) * q + 2.93816398269878)
                    / ((((0.00778469570904146 * q + 0.32246712907004) * q + 2.445134137143) * q + 3.75440866190742) * q + 1.0);
            }
            if (p <= 0.97575)
            {
                // In the central band q is centred on 0.5 and the formula is odd in q, so p 0.5
                // gives exactly 0 and p 0.6 gives the negation of p 0.4.
                q = p - 0.5;
                double r = q * q;
                return (((((-39.6968302866538 * r + 220.946098424521) * r + -275.928510446969) * r + 138.357751867269) * r + -30.6647980661472) * r + 2.50662827745924) * q
                    / (((((-54.4760987982241 * r + 161.585836858041) * r + -155.698979859887) * r + 66.8013118877197) * r + -13.2806815528857) * r + 1.0);
            }
            q = Math.Sqrt(-2.0 * Math.Log(1.0 - p));
            return -(((((-0.00778489400243029 * q + -0.322396458041136) * q + -2.40075827716184) * q + -2.54973253934373) * q + 4.37466414146497) * q + 2.93816398269878)
                / ((((0.00778469570904146 * q + 0.32246712907004) * q + 2.445134137143) * q + 3.75440866190742) * q + 1.0);
        }

        /// <summary>
        /// Counts the digits before the decimal point of |v|, negated for negative v. Example: 0.5
        /// gives 0, 7 gives 1, 123.4 gives floor(log10 123.4) + 1 = 3, and -123.4 gives -3. The
        /// rounding helpers pass only non-negative values to GetRoundingInaccuracy, which uses this
        /// count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        int DecadesAbsValue(double v)
        {
            if (v < 0.0)
                return -DecadesAbsValue(-v);
            if (v < 1)
                return 0;
            if (v < 10)
                return 1;
            return (int)Math.Floor(Math.Log(v, 10)) + 1;
        }
        /// <summary>
        /// Tolerance for deciding that a value is really a whole number: EPS scaled by the
        /// magnitude of the value, 5e-15 * 10^(digits - 1). Example: 7 has 1 digit and gets 5e-15,
        /// and 123.4 has 3 digits and gets 5e-13. At 16 or more digits, beyond the FIG figures, the
        /// tolerance is 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        double GetRoundingInaccuracy(double v)
        {
            int dec_digits_before = DecadesAbsValue(v);
            if (dec_digits_before - 1 < FIG)
                return EPS * Math.Pow(10, dec_digits_before) / 10.0;
            return 0;
        }
        /// <summary>
        /// Fractional part with the sign of x: 2.75 gives 0.75, and -2.75 gives -0.75.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        double GetFraction(double x)
        {
            if (x >= 0.0)
                return x - Math.Floor(x);
            else
                return -(-x - Math.Floor(-x));
        }
        /// <summary>
        /// Floor with tolerance. It returns floor(x), but a value within GetRoundingInaccuracy
        /// below the next integer is taken as that integer. Example: 2.9999999999999996 has a
        /// fraction above 1 - 5e-15, so it becomes 3 instead of 2. Magnitudes of 1e15 and above are
        /// returned unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        double Round(double x)
        {
            if (Math.Abs(x) >= 1e15)
                return x;

            if (x >= 0.0)
            {
                double res = Math.Floor(x);
                if (GetFraction(x) > 1.0 - GetRoundingInaccuracy(x))
                    res += 1.0;
                return res;
            }
            // Negative values: the floor moves away from zero, so -3.0000000000000004 floors to
            // -4. Its magnitude has a fractional part within tolerance, so 1 is added back, giving
            // -3.
            double ret = Math.Floor(x);
            if (-x > 0.5)
            {
                double ff = GetFraction(-x);
                if (ff > 0.0 && ff <= GetRoundingInaccuracy(-x))
                    ret += 1.0;
            }
            // A result with magnitude below 0.5 can only be zero; assigning 0.0 turns a -0 from
            // flooring into +0.
            if (Math.Abs(ret) < 0.5)
                ret = 0.0;
            return ret;
        }
        /// <summary>
        /// Ceiling with tolerance, the counterpart of Round. For positive x above 0.5 whose
        /// fraction lies within tolerance, the ceiling is taken back down, so 3.0000000000000004
        /// gives 3. For negative x, a magnitude just under a whole number is pushed to it, so
        /// -2.9999999999999996 gives -3 rather than -2.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        double RoundUp(double x)
        {
            if (Math.Abs(x) >= 1e15)
                return x;

            double res;
            if (x >= 0.0)
            {
                res = Math.Ceiling(x);
                if (x > 0.5)
                {
                    double ff = GetFraction(x);
                    if (ff > 0.0 && ff <= GetRoundingInaccuracy(x))
                        res -= 1.0;
                }
            }
            else
            {
                res = Math.Ceiling(x);
                if (x < 0.5 && GetFraction(-x) > 1.0 - GetRoundingInaccuracy(-x))
                    res -= 1.0;
            }
            if (Math.Abs(res) < 0.5)
                res = 0.0;
            return res;
        }
        /// <summary>
        /// Applies Round to the magnitude and restores the sign, so fractions are dropped toward
        /// zero: 2.7 gives 2, and -2.7 gives -2.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        double RoundTowardsZero(double x)
        {
            return (x >= 0.0) ? Round(x) : -Round(-x);
        }
        /// <summary>
        /// Scales x by 10^lev so the kept digits sit before the point, drops the rest with
        /// RoundTowardsZero, and scales back. level is first rounded to an int with banker's
        /// rounding. Example: 2.789 at level 2 becomes 278.9, then 278, then 2.78; 1234 at level -2
        /// becomes 12.34, then 12, then 1200.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        double TruncNum(double x, double level)
        {
            int lev = (int)Math.Round(level);
            if (lev >= 0)
            {
                double factor = Math.Pow(10, lev);
                return RoundTowardsZero(x * factor) / factor;
            }
            else
            {
                double factor = Math.Pow(10, -lev);
                return RoundTowardsZero(x / factor) * factor;
            }
        }
        /// <summary>
        /// Rounds half away from zero by adding 0.5 to the magnitude and taking the tolerant floor:
        /// 2.5 gives Round(3.0) = 3, 2.4 gives 2, and -2.5 gives -3.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        double RoundNormal(double x)
        {
            if (x >= 0.0)
                return Round(x + 0.5);
            else
                return -Round(-x + 0.5);
        }
        /// <summary>
        /// Moves away from zero to the next whole number: negative values take the tolerant floor
        /// (Round) and positive values the tolerant ceiling (RoundUp). Example: 314.1 gives 315,
        /// and -314.1 gives -315.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        double TruncateNum(double x)
        {
            if (x < 0.0)
                return Round(x);
            else
                return RoundUp(x);
        }
        /// <summary>
        /// Decimal rounding for FnRound: scale by 10^lev, apply RoundNormal, scale back; a negative
        /// lev rounds to the left of the point. The tolerance in Round absorbs binary error. For
        /// example, 1.005 at 2 digits scales to 100.49999999999999, adding 0.5 gives about
        /// 100.99999999999999, which Round treats as 101, so the result is 1.01.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        double RoundNum(double x, double level)
        {
            int lev = (int)Math.Round(level);
            if (lev >= 0)
            {
                double factor = Math.Pow(10, lev);
                return RoundNormal(x * factor) / factor;
            }
            else
            {
                double factor = Math.Pow(10, -lev);
                return RoundNormal(x / factor) * factor;
            }
        }
        /// <summary>
        /// Rounding away from zero for FnRoundUp, with the same scaling as RoundNum but using
        /// TruncateNum. Example: 3.141 at 2 digits becomes 314.1, then 315, then 3.15. The
        /// tolerance matters here: 1.1 scales to 110.00000000000001, whose bare ceiling would give
        /// 1.11, but RoundUp takes it back to 110 and the result is 1.1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        double RoundUpNum(double x, double level)
        {
            int lev = (int)Math.Round(level);
            if (lev >= 0)
            {
                double factor = Math.Pow(10, lev);
                return TruncateNum(x * factor) / factor;
            }
            else
            {
                double factor = Math.Pow(10, -lev);
                return TruncateNum(x / factor) * factor;
            }
        }
        /// <summary>
        /// Used by FnRoundDown; it simply calls TruncNum, so the two behave identically.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        double RoundDownNum(double x, double level)
        {
            return TruncNum(x, level);
        }
        /// <summary>
        /// Lowercases the text, then capitalizes each letter that starts the string or follows a
        /// non-letter. Char.IsLetter decides what breaks a word, so digits and apostrophes count as
        /// breaks. Example: "hello WORLD2go" gives "Hello World2Go".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        string ToProperCase(string s)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(s.ToLower());
            int len = sb.Length;
            bool new_word = false;
            for (int i = 0; i < len; i++)
            {
                if (Char.IsLetter(sb[i]))
                {
                    if (new_word == false)
                    {
                        sb[i] = Char.ToUpper(sb[i]);
                        new_word = true;
                    }
                }
                else
                {
                    new_word = false;
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// True when s contains '*' or '?', the two characters that ConvertExcelWildCardsToRegex
        /// rewrites.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        bool ContainsWildcards(string s)
        {
            return (s.IndexOf('*') >= 0) || (s.IndexOf('?') >= 0);
        }
        /// <summary>
        /// Builds an anchored regular expression from a pattern. Regex.Escape first makes every
        /// character literal, then the escaped '*' becomes '.*' and the escaped '?' becomes '.?'.
        /// Example: "a?c*" gives "^a.?c.*$", which matches "ac", "abc" and "abcde".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        string ConvertExcelWildCardsToRegex(string expr)
        {
            expr = System.Text.RegularExpressions.Regex.Escape(expr);
            expr = expr.Replace("\\*", ".*");
            expr = expr.Replace("\\?", ".?");
            return ("^" + expr + "$");
        }
    }
}
