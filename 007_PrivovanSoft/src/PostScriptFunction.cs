/// <summary>
/// Evaluates a function whose body is a block-structured program of numbers, operator keywords and
/// conditional blocks, read from a stream opened in Decoded mode from dictionary.GetEmpty(). The
/// constructor compiles it once into a flat instruction array owned by a nested StackMachine. Each
/// Transform resets the machine, pushes clamped inputs, runs the program, and pops and clamps the
/// outputs. The machine keeps its program counter, stack and depth in fields, so one instance
/// handles one evaluation at a time. Stack faults never throw: overflowing pushes are dropped and
/// empty pops give zero or false.
/// </summary>
internal sealed class PostScriptFunction : PathElement {
    private readonly PostScriptFunction.StackMachine machine;
    /// <summary>
    /// The stream is read only while compiling and is closed once the machine is built; later
    /// Transforms reuse the compiled instructions.
    /// </summary>
    private PostScriptFunction(HashDictionary dictionary) : base(dictionary) {
        using (System.IO.Stream stream = dictionary.GetEmpty().Z(StreamMode.Decoded, StreamAccess.Read)) {
            machine = new PostScriptFunction.StackMachine(new TokenReader(stream));
        }
    }
    public override bH GetSegmentKind() {
        return bH.PostScript;
    }
    public override int GetDimension() {
        // The required array under Symbol.NR holds a lower and an upper bound per output, so half
        // its length is the output count; for example, six numbers give three outputs.
        return ((NodeList2)DictionaryChain.GetResolvedRequiredValue(ElementExtensions2.AsYhElement(this), Symbol.NR, new ValueKind[]{ValueKind.Array})).Count / 2;
    }
    public override double[] Transform(double[] input) {
        int i, j;
        double[] output = new double[GetDimension()];
        double[] domain, range;
        int inputCount = GetPointCount();
        domain = GetPointValues();
        // Reset must come first, because the previous run leaves the program counter past its
        // Return and may leave values on the stack.
        machine.Reset();
        for (i = 0; i < inputCount; i++) {
            // Input i is clamped to the pair at indices 2i and 2i+1 of the domain values; for
            // example, input 1 uses entries 2 and 3.
            machine.Push(Clamp(input[i], domain[i * 2], domain[i * 2 + 1]));
        }
        machine.Execute();
        range = GetCoordinates();
        // Results come off the top of the stack, so the output fills from its last element back;
        // with two outputs the topmost value lands in output[1]. If the program leaves too few
        // values, the missing ones start as 0 before clamping.
        for (j = output.Length - 1; j >= 0; j--) {
            output[j] = Clamp(machine.PopNumber(), range[j * 2], range[j * 2 + 1]);
        }
        return output;
    }
    /// <summary>
    /// The constructor is private, so instances come from here, through
    /// ElementExtensions2.GetOrCreate with a factory for this dictionary.
    /// </summary>
    public static PostScriptFunction Create(HashDictionary dictionary) {
        return ElementExtensions2.GetOrCreate<PostScriptFunction>(dictionary, () => new PostScriptFunction(dictionary));
    }
    private sealed class StackMachine {
        /// <summary>
        /// The compiled program grows in steps of 64 slots, so it can be longer than the code it
        /// holds.
        /// </summary>
        private PostScriptFunction.StackMachine.Instruction[] instructions;
        /// <summary>
        /// Shared by compilation, as the next free slot, and by execution, as the program counter;
        /// Reset sets it back to zero.
        /// </summary>
        private ushort position;
        /// <summary>
        /// Fixed at 100 slots; depth counts the items in use.
        /// </summary>
        private PostScriptFunction.StackMachine.StackItem[] stack;
        private int depth;
        public StackMachine(TokenReader reader) {
            Compile(reader);
            stack = new PostScriptFunction.StackMachine.StackItem[100];
            Reset();
        }
        /// <summary>
        /// Operator keywords are matched by position: a match's index is cast to OperatorCode, so
        /// this array must stay in step with that enum's 40 members.
        /// </summary>
        private static readonly string[] OperatorNames = new string[]{EmbeddedStrings.GetString(-1351911045), EmbeddedStrings.GetString(-1351754953), EmbeddedStrings.GetString(-1351929034), EmbeddedStrings.GetString(-1351754963), EmbeddedStrings.GetString(-1351911065), EmbeddedStrings.GetString(-1351754913), EmbeddedStrings.GetString(-1351754923), EmbeddedStrings.GetString(-1352034707), EmbeddedStrings.GetString(-1351754933), EmbeddedStrings.GetString(-1351754943), EmbeddedStrings.GetString(-1351754891), EmbeddedStrings.GetString(-1351920675), EmbeddedStrings.GetString(-1351754904), EmbeddedStrings.GetString(-1351911011), EmbeddedStrings.GetString(-1351754850), EmbeddedStrings.GetString(-1351754860), EmbeddedStrings.GetString(-1352008756), EmbeddedStrings.GetString(-1351911031), EmbeddedStrings.GetString(-1351910945), EmbeddedStrings.GetString(-1352014224), EmbeddedStrings.GetString(-1351754870), EmbeddedStrings.GetString(-1352012372), EmbeddedStrings.GetString(-1351754819), EmbeddedStrings.GetString(-1351754836), EmbeddedStrings.GetString(-1352035389), EmbeddedStrings.GetString(-1351974855), EmbeddedStrings.GetString(-1351967109), EmbeddedStrings.GetString(-1351974912), EmbeddedStrings.GetString(-1352010562), EmbeddedStrings.GetString(-1351974889), EmbeddedStrings.GetString(-1352012382), EmbeddedStrings.GetString(-1352010272), EmbeddedStrings.GetString(-1352035337), EmbeddedStrings.GetString(-1351754843), EmbeddedStrings.GetString(-1352015388), EmbeddedStrings.GetString(-1351754789), EmbeddedStrings.GetString(-1351754799), EmbeddedStrings.GetString(-1351754812), EmbeddedStrings.GetString(-1351754760), EmbeddedStrings.GetString(-1351754770)};
        /// <summary>
        /// Grows the array by 64 slots at a time until index is valid, copying the existing
        /// instructions across.
        /// </summary>
        private void EnsureCapacity(ushort index) {
            while (index >= instructions.Length) {
                PostScriptFunction.StackMachine.Instruction[] grown = new PostScriptFunction.StackMachine.Instruction[instructions.Length + 64];
                instructions.CopyTo(grown, 0);
                instructions = grown;
            }
        }
        /// <summary>
        /// Emits instructions until a block end, which becomes a Return so that a recursive Execute
        /// of this block hands control back to its caller; nested blocks recurse into this method.
        /// </summary>
        private void ParseBlock(TokenReader reader) {
            while (reader.ReadNext()) {
                int start;
                TokenReader.TokenKind kind = reader.CurrentKind();
                switch (kind) {
                case TokenReader.TokenKind.Number:
                    EnsureCapacity(position);
                    instructions[position].Opcode = InstructionKind.PushNumber;
                    instructions[position].Number = reader.GetBufferDouble();
                    position++;
                    break;
                // The slot at start is reserved for the conditional; its opcode and jump targets
                // are filled in after the block, and any second block, have been compiled.
                case TokenReader.TokenKind.BlockStart:
                    EnsureCapacity(position);
                    start = position;
                    position++;
                    ParseBlock(reader);
                    // Reads the token after the first block. Another block start makes this an
                    // IfElse; any other token is consumed unchecked as the end of a single-block
                    // conditional.
                    reader.ReadNext();
                    if (reader.CurrentKind() == TokenReader.TokenKind.BlockStart) {
                        instructions[start].Opcode = InstructionKind.IfElse;
                        // Target is the second block's first instruction, where execution goes
                        // when the condition is false.
                        instructions[start].Target = position;
                        ParseBlock(reader);
                        reader.ReadNext();
                    } else {
                        instructions[start].Opcode = InstructionKind.If;
                    }
                    // EndTarget is the first slot after the whole construct. With the reserved
                    // slot at p and two one-number blocks, the code is p IfElse, p+1 number, p+2
                    // Return, p+3 number (Target), p+4 Return, with EndTarget p+5. With one such
                    // block it is p If, p+1 number, p+2 Return, with EndTarget p+3.
                    instructions[start].EndTarget = position;
                    break;
                case TokenReader.TokenKind.BlockEnd:
                    EnsureCapacity(position);
                    instructions[position].Opcode = InstructionKind.Return;
                    position++;
                    return;
                case TokenReader.TokenKind.Keyword:
                    string name = reader.GetBufferText();
                    // Names are compared ordinally, ignoring case; a keyword matching none of them
                    // emits no instruction.
                    for (int i = 0; i < OperatorNames.Length; i++) {
                        if (OperatorNames[i].Equals(name, System.StringComparison.OrdinalIgnoreCase)) {
                            EnsureCapacity(position);
                            instructions[position].Opcode = InstructionKind.CallOperator;
                            instructions[position].Operator = (OperatorCode)i;
                            position++;
                            break;
                        }
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// The first token is consumed unchecked before ParseBlock, so parsing starts inside the
        /// outermost block and its closing token emits the program's final Return.
        /// </summary>
        private void Compile(TokenReader reader) {
            position = 0;
            instructions = new PostScriptFunction.StackMachine.Instruction[64];
            reader.ReadNext();
            ParseBlock(reader);
        }
        /// <summary>
        /// True for a negative count, or when count more items would bring depth to 100, so at most
        /// 99 items are held; for example, at depth 99 a single push is refused.
        /// </summary>
        private bool WouldOverflow(int count) {
            return count < 0 || depth + count >= 100;
        }
        /// <summary>
        /// True for a negative count or when fewer than count items are present.
        /// </summary>
        private bool WouldUnderflow(int count) {
            return count < 0 || depth - count < 0;
        }
        /// <summary>
        /// A push that would overflow is dropped without error.
        /// </summary>
        public void Push(double value) {
            if (!WouldOverflow(1)) {
                stack[depth].Kind = ItemKind.Number;
                stack[depth].Number = value;
                depth++;
            }
        }
        private void Push(bool value) {
            if (!WouldOverflow(1)) {
                stack[depth].Kind = ItemKind.Boolean;
                stack[depth].Flag = value;
                depth++;
            }
        }
        /// <summary>
        /// Returns 0 on an empty stack; the item's Kind is not checked.
        /// </summary>
        public double PopNumber() {
            if (!WouldUnderflow(1)) {
                return stack[--depth].Number;
            }
            return 0d;
        }
        /// <summary>
        /// Returns false on an empty stack, also without checking Kind.
        /// </summary>
        private bool PopBoolean() {
            if (!WouldUnderflow(1)) {
                return stack[--depth].Flag;
            }
            return false;
        }
        /// <summary>
        /// Duplicates the top count items in order; for example, a b c with count 2 becomes a b c b
        /// c. Nothing happens if there are too few items or not enough room.
        /// </summary>
        private void Copy(int count) {
            if (!WouldUnderflow(count) && !WouldOverflow(count)) {
                System.Array.Copy(stack, depth - count, stack, depth, count);
                depth += count;
            }
        }
        /// <summary>
        /// Rotates the top count items: each positive step moves the top item to the bottom of that
        /// window, so a b c with count 3 and shift 1 becomes c a b. A negative shift becomes its
        /// positive equivalent; −1 with count 3 gives two steps and b c a.
        /// </summary>
        private void Roll(int count, int shift) {
            if (WouldUnderflow(count) || shift == 0 || count == 0) {
                return;
            }
            if (shift >= 0) {
                shift %= count;
            } else {
                shift = -shift % count;
                if (shift != 0) {
                    shift = count - shift;
                }
            }
            for (int i = 0; i < shift; i++) {
                PostScriptFunction.StackMachine.StackItem top = stack[depth - 1];
                System.Array.Copy(stack, depth - count, stack, depth - count + 1, count - 1);
                stack[depth - count] = top;
            }
        }
        /// <summary>
        /// Decides whether And, Or, Xor, Not and Eq use boolean or integer operands, looking only
        /// at the top item.
        /// </summary>
        private bool TopIsBoolean() {
            return depth > 0 && stack[depth - 1].Kind == ItemKind.Boolean;
        }
        /// <summary>
        /// Pushes a copy of the item offset places below the top, so offset 0 duplicates the top;
        /// for example, a b c with offset 1 becomes a b c b.
        /// </summary>
        private void Index(int offset) {
            if (offset >= 0 && !WouldOverflow(1) && !WouldUnderflow(offset + 1)) {
                stack[depth] = stack[depth - offset - 1];
                depth++;
            }
        }
        /// <summary>
        /// Runs from the current position until a Return, which steps past itself and returns. If
        /// and IfElse run their blocks by calling this method recursively, so each block's closing
        /// Return hands control back to them.
        /// </summary>
        public void Execute() {
            while (position < instructions.Length) {
                double left, right;
                int leftValue, rightValue;
                switch (instructions[position].Opcode) {
                case InstructionKind.PushNumber:
                    Push(instructions[position++].Number);
                    break;
                case InstructionKind.If:
                    // A true condition steps into the block, whose Return leaves position at
                    // EndTarget; a false one jumps straight to EndTarget.
                    if (PopBoolean()) {
                        position++;
                        Execute();
                    } else {
                        position = instructions[position].EndTarget;
                    }
                    break;
                case InstructionKind.IfElse:
                    // EndTarget is saved and restored after the chosen block runs, because the
                    // first block's Return leaves position at the start of the second block, not
                    // past it.
                    ushort end = instructions[position].EndTarget;
                    if (PopBoolean()) {
                        position++;
                    } else {
                        position = instructions[position].Target;
                    }
                    Execute();
                    position = end;
                    break;
                case InstructionKind.Return:
                    position++;
                    return;
                case InstructionKind.CallOperator:
                    switch (instructions[position++].Operator) {
                    case OperatorCode.Abs:
                        Push(System.Math.Abs(PopNumber()));
                        break;
                    case OperatorCode.Add:
                        Push(PopNumber() + PopNumber());
                        break;
                    case OperatorCode.And:
                        if (TopIsBoolean()) {
                            Push(PopBoolean() & PopBoolean());
                        } else {
                            // Numeric operands are cast to int, dropping any fraction, before the
                            // bitwise operation; the right operand is popped first because it is
                            // on top.
                            rightValue = (int)PopNumber();
                            leftValue = (int)PopNumber();
                            Push((double)(leftValue & rightValue));
                        }
                        break;
                    case OperatorCode.Atan:
                        right = PopNumber();
                        left = PopNumber();
                        // Converts atan2 of the two operands to degrees in [0, 360); for example,
                        // operands −1 and 0 give −90, which becomes 270.
                        left = System.Math.Atan2(left, right) * 180d / 3.141592653589793;
                        if (left < 0d) {
                            left += 360d;
                        }
                        Push(left);
                        break;
                    case OperatorCode.Bitshift:
                        rightValue = (int)PopNumber();
                        leftValue = (int)PopNumber();
                        // A positive count shifts left and a negative one shifts right by its
                        // magnitude with sign extension; for example, 1 and 3 give 8, and −16 and
                        // −2 give −4.
                        if (rightValue > 0) {
                            Push((double)(leftValue << rightValue));
                        } else if (rightValue < 0) {
                            Push((double)(leftValue >> -rightValue));
                        } else {
                            Push((double)leftValue);
                        }
                        break;
                    case OperatorCode.Ceiling:
                        Push(System.Math.Ceiling(PopNumber()));
                        break;
                    case OperatorCode.Copy:
                        Copy((int)PopNumber());
                        break;
                    case OperatorCode.Cos:
                        left = PopNumber();
                        // Cos and Sin take their argument in degrees; for example, the sine of 90
                        // is 1.
                        Push(System.Math.Cos(left / 180d * 3.141592653589793));
                        break;
                    case OperatorCode.Cvi:
                        // The int cast truncates toward zero, so −2.7 gives −2; Cvr below pops and
                        // pushes the number unchanged.
                        Push((double)(int)PopNumber());
                        break;
                    case OperatorCode.Cvr:
                        Push(PopNumber());
                        break;
                    case OperatorCode.Div:
                        right = PopNumber();
                        left = PopNumber();
                        Push(left / right);
                        break;
                    case OperatorCode.Dup:
                        Copy(1);
                        break;
                    case OperatorCode.Eq:
                        if (TopIsBoolean()) {
                            Push(PopBoolean() == PopBoolean());
                        } else {
                            Push(PopNumber() == PopNumber());
                        }
                        break;
                    case OperatorCode.Exch:
                        Roll(2, 1);
                        break;
                    case OperatorCode.Exp:
                        right = PopNumber();
                        left = PopNumber();
                        Push(System.Math.Pow(left, right));
                        break;
                    case OperatorCode.False:
                        Push(false);
                        break;
                    case OperatorCode.Floor:
                        Push(System.Math.Floor(PopNumber()));
                        break;
                    case OperatorCode.Ge:
                        right = PopNumber();
                        left = PopNumber();
                        Push((left >= right));
                        break;
                    case OperatorCode.Gt:
                        right = PopNumber();
                        left = PopNumber();
                        Push((left > right));
                        break;
                    case OperatorCode.Idiv:
                        right = PopNumber();
                        left = PopNumber();
                        // Divides as doubles and then truncates the quotient toward zero; for
                        // example, 7 and −2 give −3.
                        Push(System.Math.Truncate(left / right));
                        break;
                    case OperatorCode.Index:
                        Index((int)PopNumber());
                        break;
                    case OperatorCode.Le:
                        right = PopNumber();
                        left = PopNumber();
                        Push((left <= right));
                        break;
                    case OperatorCode.Ln:
                        Push(System.Math.Log(PopNumber()));
                        break;
                    case OperatorCode.Log:
                        Push(System.Math.Log10(PopNumber()));
                        break;
                    case OperatorCode.Lt:
                        right = PopNumber();
                        left = PopNumber();
                        Push((left < right));
                        break;
                    case OperatorCode.Mod:
                        rightValue = (int)PopNumber();
                        leftValue = (int)PopNumber();
                        // Operands are cast to int. A divisor of 0 or −1 yields 0, which avoids
                        // the division-by-zero exception and the overflow that int.MinValue % −1
                        // raises. Otherwise the result takes the dividend's sign; for example, −7
                        // and 3 give −1.
                        if (rightValue == 0 || rightValue == -1) {
                            Push(0d);
                        } else {
                            Push((double)(leftValue % rightValue));
                        }
                        break;
                    case OperatorCode.Mul:
                        right = PopNumber();
                        left = PopNumber();
                        Push(left * right);
                        break;
                    case OperatorCode.Ne:
                        right = PopNumber();
                        left = PopNumber();
                        Push(left != right);
                        break;
                    case OperatorCode.Neg:
                        Push(-PopNumber());
                        break;
                    case OperatorCode.Not:
                        if (TopIsBoolean()) {
                            Push(!PopBoolean());
                        } else {
                            // A numeric operand gets the bitwise complement of its int value; for
                            // example, 5 gives −6.
                            Push((double)~(int)PopNumber());
                        }
                        break;
                    case OperatorCode.Or:
                        if (TopIsBoolean()) {
                            Push(PopBoolean() | PopBoolean());
                        } else {
                            rightValue = (int)PopNumber();
                            leftValue = (int)PopNumber();
                            Push((double)(leftValue | rightValue));
                        }
                        break;
                    case OperatorCode.Pop:
                        // Discards the top item and does nothing on an empty stack.
                        if (!WouldUnderflow(1)) {
                            depth--;
                        }
                        break;
                    case OperatorCode.Roll:
                        // The shift is on top and the count lies beneath it.
                        rightValue = (int)PopNumber();
                        leftValue = (int)PopNumber();
                        Roll(leftValue, rightValue);
                        break;
                    case OperatorCode.Round:
                        // Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
                        Push(System.Math.Round(PopNumber()));
                        break;
                    case OperatorCode.Sin:
                        left = PopNumber();
                        Push(System.Math.Sin(left / 180d * 3.141592653589793));
                        break;
                    case OperatorCode.Sqrt:
                        Push(System.Math.Sqrt(PopNumber()));
                        break;
                    case OperatorCode.Sub:
                        right = PopNumber();
                        left = PopNumber();
                        Push(left - right);
                        break;
                    case OperatorCode.True:
                        Push(true);
                        break;
                    case OperatorCode.Truncate:
                        Push(System.Math.Truncate(PopNumber()));
                        break;
                    case OperatorCode.Xor:
                        if (TopIsBoolean()) {
                            Push(PopBoolean() ^ PopBoolean());
                        } else {
                            rightValue = (int)PopNumber();
                            leftValue = (int)PopNumber();
                            Push((double)(leftValue ^ rightValue));
                        }
                        break;
                    }
                    break;
                default:
                    position++;
                    break;
                }
            }
        }
        /// <summary>
        /// Clearing the stack also sets every slot's Kind back to Number, the enum's zero value.
        /// </summary>
        public void Reset() {
            depth = 0;
            position = 0;
            System.Array.Clear(stack, 0, stack.Length);
        }
        private enum InstructionKind : byte {
            PushNumber,
            CallOperator,
            If,
            IfElse,
            Return
        }
        private enum OperatorCode : byte {
            Abs,
            Add,
            Atan,
            Ceiling,
            Cos,
            Cvi,
            Cvr,
            Div,
            Exp,
            Floor,
            Idiv,
            Ln,
            Log,
            Mod,
            Mul,
            Neg,
            Round,
            Sin,
            Sqrt,
            Sub,
            Truncate,
            And,
            Bitshift,
            Eq,
            False,
            Ge,
            Gt,
            Le,
            Lt,
            Ne,
            Not,
            Or,
            True,
            Xor,
            Copy,
            Dup,
            Exch,
            Index,
            Pop,
            Roll
        }
        private enum ItemKind : byte {
            Number,
            Boolean
        }
        /// <summary>
        /// Opcode is byte 0 and the operand overlaps from byte 1: Number, Operator and Target share
        /// that offset, and EndTarget starts at byte 3. An instruction therefore holds either a
        /// number, an operator code or a pair of jump targets.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
        private struct Instruction {
            [System.Runtime.InteropServices.FieldOffset(0)]
            public InstructionKind Opcode;
            [System.Runtime.InteropServices.FieldOffset(1)]
            public double Number;
            [System.Runtime.InteropServices.FieldOffset(1)]
            public OperatorCode Operator;
            [System.Runtime.InteropServices.FieldOffset(1)]
            public ushort Target;
            [System.Runtime.InteropServices.FieldOffset(3)]
            public ushort EndTarget;
        }
        /// <summary>
        /// Number and Flag overlap, so Kind records which of them was last written.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
        private struct StackItem {
            [System.Runtime.InteropServices.FieldOffset(0)]
            public ItemKind Kind;
            [System.Runtime.InteropServices.FieldOffset(1)]
            public double Number;
            [System.Runtime.InteropServices.FieldOffset(1)]
            public bool Flag;
        }
    }
}
