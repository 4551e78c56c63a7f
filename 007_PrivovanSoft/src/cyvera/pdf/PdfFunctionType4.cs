/*
 * Evaluates a PDF Type 4 (PostScript calculator) function. The constructor reads the function's
 * stream and tokenizes it. It then compiles the brace-delimited program once into a flat array of
 * Type1Element records: numbers, operators, conditional headers that store their jump targets, and
 * end-of-block marks. Evaluate clips each input to its domain and pushes it onto a fixed stack. It
 * then interprets the flat array, with one recursive call per nested block, and pops the outputs,
 * clipping each to its range. The compiled array, the stack and both cursors are instance fields
 * that every Evaluate call resets, so calls on one instance must not overlap. Stack errors are
 * silent: a pop from an empty stack yields 0 or false, and a push onto a full stack is dropped.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace cyvera.pdf
{
    public class PdfFunctionType4 : PdfFunction
    {
        #region global variables

        /// <summary>
        /// Operator names in OperatorType order. Parsing stores entry i as (OperatorType)i, so this
        /// array and the enum must keep the same order and length. Matching ignores case and takes
        /// the first hit.
        /// </summary>
        private static string[] OPERATORS = new string[] {
                db.tk("YQBiAHMA"), //abs
                db.tk("YQBkAGQA"), //add
                db.tk("YQB0AGEAbgA="), //atan
                db.tk("YwBlAGkAbABpAG4AZwA="), //ceiling
                db.tk("YwBvAHMA"), //cos
                db.tk(""), //cvi
                db.tk("YwB2AHIA"), //cvr
                db.tk("ZABpAHYA"), //div
                db.tk("ZQB4AHAA"), //exp
                db.tk("ZgBsAG8AbwByAA=="), //floor
                db.tk(""), //idiv
                db.tk("bABuAA=="), //ln
                db.tk("bABvAGcA"), //log
                db.tk("bQBvAGQA"), //mod
                db.tk("bQB1AGwA"), //mul
                db.tk("bgBlAGcA"), //neg
                db.tk("cgBvAHUAbgBkAA=="), //round
                db.tk(""), //sin
                db.tk("cwBxAHIAdAA="), //sqrt
                db.tk("cwB1AGIA"), //sub
                db.tk(""), //truncate
                db.tk("YQBuAGQA"), //and
                db.tk(""), //bitshift
                db.tk("ZQBxAA=="), //eq
                db.tk(""), //false
                db.tk(""), //ge
                db.tk("ZwB0AA=="), //gt
                db.tk(""), //le
                db.tk("bAB0AA=="), //lt
                db.tk("bgBlAA=="), //ne
                db.tk("bgBvAHQA"), //not
                db.tk("bwByAA=="), //or
                db.tk("dAByAHUAZQA="), //true
                db.tk("eABvAHIA"), //xor
                db.tk("YwBvAHAAeQA="), //copy
                db.tk("ZAB1AHAA"), //dup
                db.tk("ZQB4AGMAaAA="), //exch
                db.tk("aQBuAGQAZQB4AA=="), //index
                db.tk("cABvAHAA"), //pop
                db.tk(""), //roll
        };

        /// <summary>
        /// Compiled program. It starts with 64 slots and grows in steps of 64. Unused slots keep
        /// the default tag byte 0, which reads as NUMBER_EL.
        /// </summary>
        private Type1Element[] type1;
        /// <summary>
        /// During parsing this is the next free slot. During execution it is the program counter.
        /// </summary>
        private ushort i_type1;
        /// <summary>
        /// Operand stack of stack_size slots, recreated by every Evaluate call.
        /// </summary>
        private StackElement[] stack;
        /// <summary>
        /// Number of occupied slots, which is also the index of the next free slot.
        /// </summary>
        private int i_stack;

        #region Nested Types Declarations

		/// <summary>
		/// Values 0 to 39 line up with the positions in OPERATORS.
		/// </summary>
		private enum OperatorType : byte
        {
            ABS_OP = 0,
            ADD_OP,
            ATAN_OP,
			CEILING_OP,
            COS_OP,
            CVI_OP,
            CVR_OP,
			DIV_OP,
            EXP_OP,
            FLOOR_OP,
            IDIV_OP,
			LN_OP,
			LOG_OP,
			MOD_OP,
			MUL_OP,
			NEG_OP,
			ROUND_OP,
			SIN_OP,
			SQRT_OP,
			SUB_OP,
			TRUNCATE_OP,
            AND_OP,
            BITSHIFT_OP,
            EQ_OP,
            FALSE_OP,
            GE_OP,
            GT_OP,
            LE_OP,
            LT_OP,
			NE_OP,
			NOT_OP,
			OR_OP,
			TRUE_OP,
            XOR_OP,
			COPY_OP,
			DUP_OP,
            EXCH_OP,
            INDEX_OP,
			POP_OP,
			ROLL_OP
        };

        /// <summary>
        /// Kinds of compiled element. A branch element heads a conditional, and a jump mark ends a
        /// block.
        /// </summary>
        private enum Type1ElementType : byte
        {
            NUMBER_EL,
            OPERATOR_EL,
            BRANCH_EL,
            BRANCH_ELSE_EL,
            JUMP_MARK_EL
        };

        /// <summary>
        /// Tagged union: el_type sits at byte 0 and the payload overlaps from byte 1, so only the
        /// fields matching el_type are meaningful. For branch elements,
        /// position_after_the_structure at byte 3 shares bytes with the upper half of num_val, so
        /// writing num_val would overwrite it.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct Type1Element
        {
            // el_type = NUMBER_EL
            [FieldOffset(0)]public Type1ElementType el_type;
            [FieldOffset(1)]public float num_val;

            // el_type = OPERATOR_EL
            [FieldOffset(1)]public OperatorType op_type;

            // el_type = BRANCH_EL, BRANCH_ELSE_EL
            [FieldOffset(1)]public ushort position_of_false_block;
            /// <summary>
            /// Index of the first element after both blocks of the conditional. The conditional
            /// keyword itself is not stored.
            /// </summary>
            [FieldOffset(3)]public ushort position_after_the_structure;

            // el_type = JUMP_MARK_EL
        }

        /// <summary>
        /// Same tagged-overlap scheme as Type1Element: num_val and bool_val share bytes, and
        /// st_type says which one is valid.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct StackElement
        {
            [FieldOffset(0)]public StackElement_Type st_type;
            [FieldOffset(1)]public float num_val;
            [FieldOffset(1)]public bool bool_val;
        }

        private enum StackElement_Type : byte
        {
            NUMBER,
            BOOL
        }
		
        #endregion Nested Types Declarations

        #endregion
		
		#region Ctor

        /// <summary>
        /// Compilation happens only here, and every Evaluate call reuses the resulting array.
        /// </summary>
        public PdfFunctionType4(PdfDictionary dict)
            : base(dict)
        {
			PRStream Stream = (PRStream)PdfReader.GetPdfObject (dictionary);
            byte[] contentBytes = PdfReader.GetStreamBytes(Stream);
            PRTokeniser tokenizer = new PRTokeniser(contentBytes);

            ParseAllOperators(tokenizer);

        }

        #endregion
		
		#region InternalFunctions

        /// <summary>
        /// Grows the array by 64 slots until the index fits. Callers pass at most the current
        /// length, so one step suffices.
        /// </summary>
        private void EnlargeType1ArrayIfNeededSoThatItCanHoldOneMoreIndex(ushort position_in_type1_array)
        {
            while (position_in_type1_array >= type1.Length)
            {
                Type1Element[] array = new Type1Element[type1.Length + 64];
                type1.CopyTo(array, 0);
                type1 = array;
            }
        }

        private void ParsePostscript(PRTokeniser tokenizer)
        {
			while (tokenizer.NextToken ())
				switch (tokenizer.TokenType)
				{
                    #region NUMBER

					// Numbers are stored as float, so double precision from the tokenizer is lost
					// here.
					case PRTokeniser.TokType.NUMBER:
							EnlargeType1ArrayIfNeededSoThatItCanHoldOneMoreIndex(i_type1);
							type1[i_type1].el_type = Type1ElementType.NUMBER_EL;
							type1[i_type1].num_val = (float)tokenizer.DoubleValue;
							i_type1 ++;
							break;

					#endregion

                    #region START_PS

					// A nested block opens a conditional. Its header slot is reserved first and
					// filled only after the blocks are parsed, because its jump targets are known
					// only then.
					case PRTokeniser.TokType.START_PS:
							{
							EnlargeType1ArrayIfNeededSoThatItCanHoldOneMoreIndex(i_type1);
							int position_of_the_branch_element = i_type1;

							i_type1 ++; // make space for the branch element
							// The recursive call returns after the block's closing brace, having
							// appended that block's jump mark.
							ParsePostscript(tokenizer);
							// Reads the token after the first block: a second opening brace means
							// ifelse. Any other token is consumed and taken as the if keyword.
							tokenizer.NextToken ();
							switch (tokenizer.TokenType)
							{
							case PRTokeniser.TokType.START_PS:
								{
									// Example: "{ 0 gt { 1 } { 2 } ifelse }" compiles to [0]=0,
									// [1]=gt, [2]=header, [3]=1, [4]=mark, [5]=2, [6]=mark,
									// [7]=outer mark. The false block starts at 5.
									type1[position_of_the_branch_element].el_type = Type1ElementType.BRANCH_ELSE_EL;
									type1[position_of_the_branch_element].position_of_false_block = i_type1;
									ParsePostscript(tokenizer);
									// Consumes the keyword after the second block.
									tokenizer.NextToken ();

								}
								break;
							default:
								{
									type1[position_of_the_branch_element].el_type = Type1ElementType.BRANCH_EL;
								}
								break;
							}
							// In the example above this is 7, because the keyword added no
							// element.
							type1[position_of_the_branch_element].position_after_the_structure = i_type1;
							}
							break;
					#endregion

                    #region END_PS

					// The mark makes ExecuteAllOperators return. The outer program's closing brace
					// also gets one, so top-level execution stops here instead of running into
					// unfilled slots.
					case PRTokeniser.TokType.END_PS:
							EnlargeType1ArrayIfNeededSoThatItCanHoldOneMoreIndex (i_type1);
							type1[i_type1].el_type = Type1ElementType.JUMP_MARK_EL;
							i_type1 ++;
							return;
					#endregion

                    #region OTHER

                    // A word that matches no entry in OPERATORS emits nothing and is skipped.
                    case PRTokeniser.TokType.OTHER:
					{
						for (int i = 0; i < OPERATORS.Length; i ++)
						{
							if (OPERATORS[i].Equals (tokenizer.StringValue, StringComparison.OrdinalIgnoreCase)
								)
							{
								EnlargeType1ArrayIfNeededSoThatItCanHoldOneMoreIndex(i_type1);
								type1[i_type1].el_type = Type1ElementType.OPERATOR_EL;
								type1[i_type1].op_type = (OperatorType)(byte) i;
								i_type1 ++;

								break;
							}
						}
					}
					break;
					#endregion
				}
			}

		//------------------------------------------------------------------------
		
        private void ParseAllOperators(PRTokeniser tokenizer)
        {
			// Discards the first token, which in a Type 4 stream is the opening brace of the whole
			// program. ParsePostscript therefore starts inside the body and stops at the matching
			// closing brace.
			i_type1 = 0;
            type1 = new Type1Element[64];

			tokenizer.NextToken ();
			ParsePostscript (tokenizer);
		}
		
		//------------------------------------------------------------------------
		#region const

        private const int stack_size = 100;

        #endregion

		/// <summary>
		/// True if there is room for the given number of pushes. Since the test is strict, at
		/// i_stack 99 a single push fails, so at most 99 slots are ever filled.
		/// </summary>
		private bool IsInsideTheStack(int number_of_elements_to_add)
		{
			return number_of_elements_to_add >= 0 && i_stack + number_of_elements_to_add < stack_size;
        }

        /// <summary>
        /// True if at least that many elements are on the stack. A negative count always fails.
        /// </summary>
        private bool IsEnoughDataInTheStack(int number_of_elements_needed)
		{
			return number_of_elements_needed >= 0 && i_stack - number_of_elements_needed >= 0;
        }


        /// <summary>
        /// When the stack is full the value is dropped without any error.
        /// </summary>
        private void RecordTopnumberInTheStack(float top_number)
        {
            if (IsInsideTheStack(1))
            {
                stack[i_stack].st_type = StackElement_Type.NUMBER;
                stack[i_stack].num_val = top_number;
                i_stack++;
            }
        }

        private void RecordTopbooleanInTheStack(bool top_boolean)
        {
            if (IsInsideTheStack(1))
            {
                stack[i_stack].st_type = StackElement_Type.BOOL;
                stack[i_stack].bool_val = top_boolean;
                i_stack++;
            }
        }

        /// <summary>
        /// Reads num_val whatever the element's tag says. On an empty stack it returns 0 and leaves
        /// i_stack unchanged.
        /// </summary>
        private float GetTopNumber()
		{
            if (IsEnoughDataInTheStack(1))
            {
                return stack[--i_stack].num_val;
            }
            else
            {
                return 0.0f;
            }
        }

		/// <summary>
		/// Reads bool_val whatever the element's tag says. On an empty stack it returns false.
		/// </summary>
		private bool GetTopBoolean()
		{
            if (IsEnoughDataInTheStack(1))
            {
                return stack[--i_stack].bool_val;
            }
            else
            {
                return false;
            }
        }

		/// <summary>
		/// Duplicates the top n elements in order. For example, a b c with n 2 becomes a b c b c.
		/// Source and target ranges are adjacent, not overlapping. If there are too few elements or
		/// too little room, nothing changes.
		/// </summary>
		private void Copy( int top_indexes)
		{
            if (!IsEnoughDataInTheStack(top_indexes) || !IsInsideTheStack(top_indexes))
				return;
			System.Array.Copy (stack, i_stack - top_indexes, stack, i_stack, top_indexes);
			i_stack += top_indexes;
		}

		/// <summary>
		/// Rotates the top n elements by j positions toward the top. For example, a b c with n 3
		/// and j 1 becomes c a b.
		/// </summary>
		private void Roll(int top_indexesitemstomove, int top_rollcount)
		{
            if (!IsEnoughDataInTheStack(top_indexesitemstomove) || top_rollcount == 0 || top_indexesitemstomove == 0)
				return;

			// Reduces j to an equivalent rotation count in 0 to n-1. A negative j becomes n minus
			// (-j mod n); for example, n 3 and j -1 gives 2.
			if (top_rollcount >= 0)
				top_rollcount %= top_indexesitemstomove;
			else
			{
				top_rollcount = -top_rollcount%top_indexesitemstomove;
				if (top_rollcount != 0)
					top_rollcount = top_indexesitemstomove - top_rollcount;
			}

			// Each pass moves the top element to the bottom of the window and shifts the rest up
			// by one. Array.Copy handles the overlapping ranges.
			for (int i = 0; i < top_rollcount; i ++)
			{
				StackElement last = stack[i_stack-1];
				System.Array.Copy (stack, i_stack-top_indexesitemstomove, stack, i_stack-top_indexesitemstomove + 1, top_indexesitemstomove-1);
				stack[i_stack-top_indexesitemstomove] = last;
			}
		}

		/// <summary>
		/// Pushes a copy of the element n below the top, so n 0 duplicates the top. For example, a
		/// b c with n 2 becomes a b c a.
		/// </summary>
		private void Index(int n)
		{
            if (IsInsideTheStack(1) && n >= 0 && IsEnoughDataInTheStack(n + 1))
            {
                stack[i_stack] = stack[i_stack - n - 1];
                i_stack++;
            }
		}


		/// <summary>
		/// Runs from i_type1 until a jump mark, stepping past the mark before returning, or until
		/// the end of the array. Recursion depth equals the block nesting depth.
		/// </summary>
		private void ExecuteAllOperators()
		{
			while (i_type1 < type1.Length)
			{
				switch (type1[i_type1].el_type)
				{
                    #region NUMBER

					case Type1ElementType.NUMBER_EL:
						RecordTopnumberInTheStack (type1[i_type1 ++].num_val);
						break;

					#endregion

                    #region BRANCH_EL

					case Type1ElementType.BRANCH_EL:
						// The condition is popped first. If it is true, the block runs and its own
						// mark leaves i_type1 at position_after_the_structure.
						if (GetTopBoolean ())
						{
							i_type1 ++;
							ExecuteAllOperators ();
						}
						else
						{
							i_type1 = type1[i_type1].position_after_the_structure;
						}
						break;

					#endregion

                    #region BRANCH_ELSE_EL

					case Type1ElementType.BRANCH_ELSE_EL:
						{
							// Saved before the recursive call moves i_type1. After the true block,
							// i_type1 would sit at the false block's start, so it must be reset to
							// skip past the whole structure.
							ushort position_after_the_structure = type1[i_type1].position_after_the_structure;
							if (GetTopBoolean ())
							{
								i_type1 ++;
							}
							else
							{
								i_type1 = type1[i_type1].position_of_false_block;
							}
							ExecuteAllOperators ();
							i_type1 = position_after_the_structure;
						}
						break;

					#endregion

                    #region JUMP_MARK_EL

					case Type1ElementType.JUMP_MARK_EL:
						i_type1 ++;
						return;

					#endregion

                    #region OPERATOR_EL

					case Type1ElementType.OPERATOR_EL:
						{
                            float num, num1;
                            int num2, shift;

                            // i_type1 is advanced before the operator runs.
                            switch (type1[i_type1 ++].op_type)
                            {
                                #region case OperatorType.ABS_OP:
                                case OperatorType.ABS_OP:
									RecordTopnumberInTheStack(Math.Abs (GetTopNumber ()));
									break;
								#endregion

                                #region case OperatorType.ADD_OP:
                                case OperatorType.ADD_OP:
						            RecordTopnumberInTheStack (GetTopNumber () + GetTopNumber ());
						            break;
								#endregion

                                #region case OperatorType.AND_OP:
                                case OperatorType.AND_OP:
										// Only the top element's tag decides between logical and
										// bitwise use. The non-short-circuit & pops both operands
										// even when the first is false. In the numeric case, for
										// example, 12 10 gives 8.
										if (IsEnoughDataInTheStack(1) && stack[i_stack - 1].st_type == StackElement_Type.BOOL)
											RecordTopbooleanInTheStack (GetTopBoolean () & GetTopBoolean ());
										else
										{
											shift = (int)GetTopNumber ();
											num2 = (int)GetTopNumber ();
											RecordTopnumberInTheStack (num2 & shift);
										}
										break;

								#endregion

                                #region case OperatorType.ATAN_OP:
                                // Pops the denominator, then the numerator, and returns degrees,
                                // shifting negatives up by 360. For example, 1 -1 gives atan(-1) =
                                // -45, stored as 315.
                                case OperatorType.ATAN_OP:
					                    {
										num = GetTopNumber ();
										num1 = GetTopNumber ();
										num1 = (float)(Math.Atan (num1/num)*180/Math.PI);
										if (num1 < 0)
											num1 += 360;
											RecordTopnumberInTheStack (num1);
										}
										break;
								#endregion

                                #region case OperatorType.BITSHIFT_OP:
                                // A positive shift moves bits left and a negative one moves them
                                // right by its magnitude. For example, 1 3 gives 8, and 16 -2
                                // gives 4.
                                case OperatorType.BITSHIFT_OP:
					                    {
											shift = (int)GetTopNumber ();
											num2 = (int)GetTopNumber ();
											if (shift > 0)
												RecordTopnumberInTheStack ((int)(num2 << shift));
											else if (shift < 0)
												RecordTopnumberInTheStack ((int)(num2 >> -shift));
											else
												RecordTopnumberInTheStack ((int)num2);
										}
										break;
								#endregion

                                #region case OperatorType.CEILING_OP:
                                case OperatorType.CEILING_OP:
									RecordTopnumberInTheStack ((float)Math.Ceiling (GetTopNumber ()));
									break;
								#endregion

                                #region case OperatorType.COPY_OP:
                                // The count is popped first, then that many elements are
                                // duplicated.
                                case OperatorType.COPY_OP:
									Copy ((int)GetTopNumber ());
									break;
								#endregion

                                #region case OperatorType.COS_OP:
                                // The argument is in degrees, so 60 gives about 0.5.
                                case OperatorType.COS_OP:
										num = GetTopNumber ();
										RecordTopnumberInTheStack ((float)Math.Cos (num / 180 * Math.PI));
									break;
								#endregion

                                #region case OperatorType.CVI_OP:
                                // The int cast truncates toward zero, so -2.7 gives -2, which is
                                // stored back as a float.
                                case OperatorType.CVI_OP:
									RecordTopnumberInTheStack ((int)GetTopNumber ());
									break;
								#endregion

                                #region case OperatorType.CVR_OP:
                                case OperatorType.CVR_OP:
									RecordTopnumberInTheStack ((float)GetTopNumber ());
									break;
								#endregion

                                #region case OperatorType.DIV_OP:
                                // The second value popped is the dividend, so 6 2 gives 3.
                                case OperatorType.DIV_OP:
						                    {
										num = GetTopNumber ();
										num1 = GetTopNumber ();
										RecordTopnumberInTheStack (num1 / num);
										}
										break;
								#endregion

                                #region case OperatorType.DUP_OP:
                                case OperatorType.DUP_OP:
									Copy (1);
									break;
								#endregion

								#region case OperatorType.EQ_OP:
								case OperatorType.EQ_OP:
										// The top element's tag picks a boolean or a numeric
										// comparison of both operands.
										if (IsEnoughDataInTheStack(1) && stack[i_stack - 1].st_type == StackElement_Type.BOOL)
											RecordTopbooleanInTheStack (GetTopBoolean () == GetTopBoolean ());
										else
											RecordTopbooleanInTheStack (GetTopNumber () == GetTopNumber ());
										break;
								#endregion

                                #region case OperatorType.EXCH_OP:
                                // Rotating two elements by one swaps them.
                                case OperatorType.EXCH_OP:
									Roll (2, 1);
									break;
								#endregion

                                #region case OperatorType.EXP_OP:
                                // The base is below the exponent, so 2 3 gives 8.
                                case OperatorType.EXP_OP:
						                    {
										float exponent = GetTopNumber ();
										num1 = GetTopNumber ();
										RecordTopnumberInTheStack ((float)Math.Pow (num1, exponent));
									}
									break;
								#endregion

                                #region case OperatorType.FALSE_OP:
                                case OperatorType.FALSE_OP:
									RecordTopbooleanInTheStack (false);
									break;
								#endregion

                                #region case OperatorType.FLOOR_OP:
                                case OperatorType.FLOOR_OP:
									RecordTopnumberInTheStack ((float)Math.Floor (GetTopNumber()));
									break;
								#endregion

                                #region case OperatorType.GE_OP:
                                case OperatorType.GE_OP:
										num = GetTopNumber ();
										num1 = GetTopNumber ();
										RecordTopbooleanInTheStack (num1 >= num);
									break;
								#endregion

                                #region case OperatorType.GT_OP:
                                case OperatorType.GT_OP:
										num = GetTopNumber ();
										num1 = GetTopNumber ();
										RecordTopbooleanInTheStack (num1 > num);
									break;

								#endregion

                                #region case OperatorType.IDIV_OP:
                                // Divides as float, then truncates toward zero: 7 2 gives 3, and
                                // -7 2 gives -3.
                                case OperatorType.IDIV_OP:
						                    {
										num = GetTopNumber ();
										num1 = GetTopNumber ();
										RecordTopnumberInTheStack ((float)Math.Truncate (num1 / num));
									}
									break;
								#endregion

                                #region case OperatorType.INDEX_OP:
                                case OperatorType.INDEX_OP:
						                   Index ((int)GetTopNumber ());
									break;
								#endregion

                                #region case OperatorType.LE_OP:
                                case OperatorType.LE_OP:
							                    {
										num = GetTopNumber ();
										num1 = GetTopNumber ();
											RecordTopbooleanInTheStack (num1 <= num);
									}
									break;
								#endregion

                                #region case OperatorType.LN_OP:
                                // Natural logarithm. LOG below uses base 10.
                                case OperatorType.LN_OP:
									RecordTopnumberInTheStack ((float)Math.Log (GetTopNumber ()));
									break;
								#endregion

                                #region case OperatorType.LOG_OP:
                                case OperatorType.LOG_OP:
									RecordTopnumberInTheStack ((float)Math.Log10 (GetTopNumber ()));
									break;
								#endregion

                                #region case OperatorType.LT_OP:
                                case OperatorType.LT_OP:
											num = GetTopNumber ();
											num1 = GetTopNumber ();
											RecordTopbooleanInTheStack (num1 < num);
									break;
								#endregion

                                #region case OperatorType.MOD_OP:
                                // Works on truncated ints, and the sign follows the dividend, so
                                // -7 3 gives -1. Divisor 0 would throw, and int.MinValue % -1
                                // throws OverflowException. Since x % -1 is 0 anyway, both are
                                // answered with 0.
                                case OperatorType.MOD_OP:
						                {
											shift = (int)GetTopNumber ();
											num2 = (int)GetTopNumber ();
											RecordTopnumberInTheStack ((shift == 0 || shift == -1) ? 0 : num2 % shift);
										}
									break;

								#endregion

                                #region case OperatorType.MUL_OP:
                                case OperatorType.MUL_OP:
						                num = GetTopNumber ();
										num1 = GetTopNumber ();
										RecordTopnumberInTheStack (num1 * num);
									break;
								#endregion

                                #region case OperatorType.NE_OP:
                                // Always compares as numbers, whatever the tags.
                                case OperatorType.NE_OP:
										num = GetTopNumber ();
										num1 = GetTopNumber ();
											RecordTopbooleanInTheStack (!(num1 == num));
									break;
								#endregion

                                #region case OperatorType.NEG_OP:
                                case OperatorType.NEG_OP:
						                    RecordTopnumberInTheStack (-GetTopNumber());
									break;
								#endregion

                                #region case OperatorType.NOT_OP:
                                // On a number this gives the bitwise complement, so 5 gives -6.
                                case OperatorType.NOT_OP:
									if (IsEnoughDataInTheStack(1) && stack[i_stack - 1].st_type == StackElement_Type.BOOL)
										RecordTopbooleanInTheStack (!GetTopBoolean ());
									else
										RecordTopnumberInTheStack (~(int)GetTopNumber ());
									break;
								#endregion

                                #region case OperatorType.OR_OP:
                                case OperatorType.OR_OP:
										// The non-short-circuit | pops both booleans.
										if (IsEnoughDataInTheStack(1) && stack[i_stack - 1].st_type == StackElement_Type.BOOL)
											RecordTopbooleanInTheStack (GetTopBoolean () | GetTopBoolean ());
										else
										{
											shift = (int)GetTopNumber ();
											num2 = (int)GetTopNumber ();
											RecordTopnumberInTheStack (num2 | shift);
										}
										break;
								#endregion

                                #region case OperatorType.POP_OP:
                                // Does nothing on an empty stack.
                                case OperatorType.POP_OP:
									if (IsEnoughDataInTheStack(1))
										i_stack --;
									break;
								#endregion

                                #region case OperatorType.ROLL_OP:
                                // Pops j (the top) and then n, matching the "n j roll" order.
                                case OperatorType.ROLL_OP:
										shift = (int)GetTopNumber ();
										num2 = (int)GetTopNumber ();
										Roll (num2, shift);
									break;
								#endregion

                                #region case OperatorType.ROUND_OP:
                                case OperatorType.ROUND_OP:
									// Math.Round rounds halves to even, so 2.5 gives 2 and 3.5
									// gives 4.
									RecordTopnumberInTheStack ((float)Math.Round (GetTopNumber ()));
									break;
								#endregion

                                #region case OperatorType.SIN_OP:
                                case OperatorType.SIN_OP:
										// The argument is in degrees, so 30 gives about 0.5.
										num = GetTopNumber ();
										RecordTopnumberInTheStack ((float)Math.Sin (num / 180 * Math.PI));
									break;
								#endregion

                                #region case OperatorType.SQRT_OP:
                                case OperatorType.SQRT_OP:
									RecordTopnumberInTheStack ((float)Math.Sqrt (GetTopNumber ()));
									break;
								#endregion

                                #region case OperatorType.SUB_OP:
                                case OperatorType.SUB_OP:
						                    num = GetTopNumber ();
										num1 = GetTopNumber ();
										RecordTopnumberInTheStack (num1 - num);
									break;
								#endregion

                                #region case OperatorType.TRUE_OP:
                                case OperatorType.TRUE_OP:
									RecordTopbooleanInTheStack (true);
									break;
								#endregion

                                #region case OperatorType.TRUNCATE_OP:
                                case OperatorType.TRUNCATE_OP:
									// Truncates toward zero, so -2.7 gives -2.
									RecordTopnumberInTheStack ((float)Math.Truncate (GetTopNumber ()));
									break;

									#endregion case OperatorType.TRUNCATE_OP:

                                #region case OperatorType.XOR_OP:
                                case OperatorType.XOR_OP:
										// The non-short-circuit ^ pops both booleans. On numbers,
										// 6 3 gives 5.
										if (IsEnoughDataInTheStack(1) && stack[i_stack - 1].st_type == StackElement_Type.BOOL)
											RecordTopbooleanInTheStack (GetTopBoolean () ^ GetTopBoolean ());
										else
										{
											shift = (int)GetTopNumber ();
											num2 = (int)GetTopNumber ();
											RecordTopnumberInTheStack (num2 ^ shift);
										}
									break;
								#endregion
							}
						}
						break;
					#endregion

                    // Steps past any element with another tag.
                    default:
                        i_type1 ++;
						break;
				}
			}
		}

		//------------------------------------------------------------------------

		public override float[] Evaluate (float[] input)
		{
			float[] output = new float[outputNum];

            i_stack = 0;

			i_type1 = 0;

			// A fresh stack per call, so nothing carries over from earlier evaluations.
			stack = new StackElement[stack_size];

			// Inputs are pushed in order, so the last input ends up on top.
			for (int j = 0; j < inputNum; ++j)
            {
                RecordTopnumberInTheStack (Clip (input[j], domain[j, 0], domain[j, 1]));
			}

			ExecuteAllOperators ();

			// The last output is on top, so outputs are filled from the end. If too few values
			// remain, the lowest indices get 0 before clipping.
			for (int j = outputNum - 1; j >= 0; --j)
			{
				output[j] = Clip (GetTopNumber(), range[j, 0], range[j, 1]);
			}
			return output;
		}

		#endregion

	}
}
