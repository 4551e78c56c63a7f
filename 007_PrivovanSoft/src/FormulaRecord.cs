/*
 * Holds one formula cell: its formula text or token bytes, plus an eight-slot payload of boxed
 * bytes for the cached result. GetValue reads slots 6 and 7 as a marker: when both are 255, slot 0
 * selects string, boolean, name or empty; otherwise the eight bytes are a double. Formula text is
 * rebuilt from tokens on a stack, where operands push strings and operators pop and combine them.
 * A record built from text parses at once or, when the sheet's style table says so, waits for
 * ParseDeferred.
 */
using System;
using System.Collections;
using System.Text;

internal sealed class FormulaRecord
{
    string formula;
    Worksheet sheet;
    internal ArrayList PendingOperations;
    internal FormulaFlags RecalcMode;
    internal object[] Payload;
    internal FieldBase[] Tokens;
    internal object[] Data;
    string text;
    bool deferred = false;

    internal FormulaRecord(Worksheet sheet, object[] payload,
       FormulaFlags recalcMode, object[] data)
    {
        this.sheet = sheet;
        this.Payload = payload;
        this.RecalcMode = recalcMode;
        this.Data = data;
    }

    internal FormulaRecord(string formula, Worksheet sheet)
    {
        this.formula = formula;
        this.sheet = sheet;
        if (sheet.GetStyleTable().muu())
            this.deferred = true;
        else
            this.ParseFormula(formula, sheet);
        this.InitializePayload();
    }

    internal object GetValue()
    {
        return this.ReadValue();
    }

    internal void SetValue(object value)
    {
        this.ApplyValue(value);
    }

    internal string GetFormula()
    {
        // Records made by the payload constructor start with a null formula; the text is built
        // once from Data and then cached.
        if (formula == null)
            formula = EmbeddedStrings.GetString(-1352010006) + BuildText((FieldBase[])null);
        return formula;
    }

    internal void ParseDeferred()
    {
        // Tokens may also come from the constructor's immediate parse, so Data is encoded here
        // whether or not parsing was deferred.
        if (this.deferred)
            this.ParseFormula(formula, sheet);
        if (Tokens != null)
            Data = this.Encode(Tokens);
    }

    private void ApplyValue(object value)
    {
        // Decimals and nonzero ints become doubles; an int 0 stays an int and, like any
        // unsupported type, leaves the payload unchanged.
        if (value is decimal)
            value = System.Convert.ToDouble(value);
        if (value is int && (int)value != 0)
            value = System.Convert.ToDouble(value);
        if (value is double)
        {
            BitConverter.GetBytes((double)value).CopyTo(Payload, 0);
        }
        else if (value is bool)
        {
            // Tag 1 with the flag in slot 2: SetValue(true) stores 1, 1, 255, 255, and GetValue
            // returns true.
            Payload[0] = (object)(byte)1;
            Payload[2] = (object)(byte)((bool)value ? 1 : 0);
            Payload[6] = (object)byte.MaxValue;
            Payload[7] = (object)byte.MaxValue;
        }
        else
        {
            if (!(value is string))
                return;
            // A reserved name stores tag 2 and its code in slot 2; any other string stores tag 0,
            // keeps the text, and queues a blob that carries it, replacing any earlier queue.
            if (ReservedNames.Names.IndexOf(value) != -1)
            {
                Payload[0] = (object)(byte)2;
                Payload[2] = (object)(byte)ReservedNames.NameToCode[value];
            }
            else
            {
                Payload[0] = (object)(byte)0;
                text = (string)value;
                BinaryBlob blob = new BinaryBlob(EmbeddedStrings.GetString(-1351972835),
                      new object[]
                      {
                new ListPayload(text)
                      });
                PendingOperations = new ArrayList();
                PendingOperations.Add((object)blob);
            }
            Payload[6] = (object)byte.MaxValue;
            Payload[7] = (object)byte.MaxValue;
        }
    }

    internal void ResolveStrings()
    {
        if (PendingOperations == null)
            return;
        // Each queued item is cast to BinaryBlob; one whose ToBytes equals the embedded string
        // used by ApplyValue supplies the string result from its first value.
        foreach (BinaryBlob blob in PendingOperations)
        {
            if (((BiffRecord)blob).ToBytes() == EmbeddedStrings.GetString(-1351972835))
            {
                object[] objectArray = blob.Values();
                text = ((ListPayload)objectArray[0]).efw;
                Payload[0] = (object)(byte)0;
                Payload[6] = (object)byte.MaxValue;
                Payload[7] = (object)byte.MaxValue;
            }
        }
    }

    private object ReadValue()
    {
        // A double whose bytes 6 and 7 are both 255 is read through the tag switch instead, and a
        // marked payload with a tag above 3 falls through to ReadNumber.
        if ((byte)Payload[6] == 255 && (byte)Payload[7] == 255)
        {
            switch ((byte)Payload[0])
            {
                case 0:
                    return (object)text;
                case 1:
                    return (object)FormulaRecord.IsTrueFlag((byte)Payload[2]);
                case 2:
                    return (object)FormulaRecord.GetTypeName((byte)Payload[2]);
                case 3:
                    return (object)null;
            }
        }
        return (object)this.ReadNumber();
    }

    private string BuildText(FieldBase[] tokens)
    {
        Stack stack = new Stack();
        bool flag = false;
        if (tokens != null)
            this.PushTokens(stack, tokens);
        else
            flag = this.PushEncodedTokens(stack);
        // The || operators bind before the conditional: the result is the top item when every
        // encoded token took the U branch, exactly one item remains, or the top is a string, and
        // otherwise empty. With an empty stack and no flag, Peek throws InvalidOperationException.
        return flag || stack.Count == 1 ||
            stack.Peek().GetType() == typeof(string) ? stack.Count == 0 ?
            string.Empty : stack.Peek().ToString() : string.Empty;
    }

    private void PushTokens(Stack stack, FieldBase[] tokens)
    {
        for (int index = 0; index < tokens.Length; ++index)
            FormulaRecord.ProcessToken(tokens[index], stack);
    }

    private bool PushEncodedTokens(Stack stack)
    {
        // Unboxes the stored bytes; a slot that is not a boxed byte makes Array.Copy throw
        // InvalidCastException.
        byte[] numArray = new byte[Data.Length];
        Array.Copy(Data, 0, numArray, 0, Data.Length);
        int num = 0;
        bool flag1 = false;
        bool flag2 = false;
        while (num < Data.Length)
        {
            FieldBase token = TokenFactory.ReadToken(sheet, numArray, num);
            if (token.GetOptions().U())
                flag2 = true;
            else
                flag1 = true;
            FormulaRecord.ProcessToken(token, stack);
            num += token.GetSize();
        }
        // True only when at least one token was read and every token satisfied U(); an empty Data
        // gives false.
        return !flag1 & flag2;
    }

    private static void ProcessToken(FieldBase token, Stack stack)
    {
        // The option checks run in this order, so a token matching several is handled by the first
        // one; a token matching none throws ArgumentException.
        if (token.GetOptions().u())
            FormulaRecord.ApplyUnary(token, stack);
        else if (token.GetOptions().nzo())
            FormulaRecord.ApplyBinary(token, stack);
        else if (token.GetOptions().C())
            FormulaRecord.PushOperand(token, stack);
        else if (token.GetOptions().y())
            FormulaRecord.ApplyFunction(token, stack);
        else if (token.GetOptions().U())
            FormulaRecord.ApplyAttribute(token, stack);
        else if (!token.GetOptions().U())
            throw new ArgumentException(EmbeddedStrings.GetString(-1351972850));
    }

    private static void ApplyAttribute(FieldBase token, Stack stack)
    {
        string str1 = token.ToString();
        // A token with empty text leaves the stack as it is; otherwise the top item is wrapped as
        // text(item).
        if (str1 == string.Empty)
            return;
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(str1);
        stringBuilder.Append('(');
        string str2 = stack.Pop() as string;
        stringBuilder.Append(str2);
        stringBuilder.Append(')');
        stack.Push((object)stringBuilder.ToString());
    }

    private void ParseFormula(string formula, Worksheet sheet)
    {
        FormulaParser2 parser = new FormulaParser2(sheet);
        this.Tokens = parser.Parse(formula);
    }

    private object[] Encode(FieldBase[] tokens)
    {
        ArrayList arrayList = new ArrayList();
        // Works in two passes: first sum the token byte lengths to size the array, then copy each
        // token's bytes in order, boxing each byte.
        int num1 = 0;
        for (int index = 0; index < tokens.Length; ++index)
        {
            byte[] numArray = tokens[index].GetSize();
            arrayList.Add((object)numArray);
            num1 += numArray.Length;
        }
        object[] objArray = new object[num1];
        int num2 = 0;
        for (int index1 = 0; index1 < arrayList.Count; ++index1)
        {
            byte[] sourceArray = arrayList[index1] as byte[];
            Array.Copy(sourceArray, 0, objArray, num2, sourceArray.Length);
            num2 += sourceArray.Length;
        }
        return objArray;
    }

    private void InitializePayload()
    {
        // The boxed int 0 is neither converted nor a string, so this call changes nothing, which
        // matters because Payload is still null here; the zero bytes below then read back as the
        // double 0.
        this.SetValue(0);
        byte num = (byte)0;
        Payload = new object[8] { num, num, num, num, num, num, num, num };
        RecalcMode = FormulaFlags.CalculateOnLoad;
    }

    private static void ApplyUnary(FieldBase token, Stack stack)
    {
        string str = stack.Pop() as string;
        // Owner byte 20 puts the token text after the operand (A and T give AT); 21 wraps the
        // operand in two embedded strings without the token text; any other byte puts the text
        // first (TA).
        if (token.GetOwnerByte() == (byte)20)
            stack.Push((object)(str + token.ToString()));
        else if (token.GetOwnerByte() == (byte)21)
            stack.Push((object)(EmbeddedStrings.GetString(-1352013637) + str + EmbeddedStrings.GetString(-1352013645)));
        else
            stack.Push((object)(token.ToString() + str));
    }

    private static void ApplyBinary(FieldBase token, Stack stack)
    {
        // The right operand is on top: with 1 and then 2 pushed and token text +, the result is
        // 1+2.
        string str1 = stack.Pop() as string;
        string str2 = stack.Pop() as string;
        stack.Push((object)(str2 + token.ToString() + str1));
    }

    private static void ApplyFunction(FieldBase token, Stack stack)
    {
        // A token that is not an ItemReference must be an ObjectReference, or the cast throws; a
        // null target or owner leaves the stack untouched.
        if ((token is ItemReference ? ((ItemReference)token).Target() : ((ObjectReference)token).GetOwner()) == null)
            return;
        byte num = token is ItemReference ? ((ItemReference)token).GetKind() : ((ObjectReference)token).Index();
        if (!(token is ItemReference))
            ((ObjectReference)token).GetOwner().nle();
        else
            ((ItemReference)token).Target().nle();
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(token.ToString());
        stringBuilder.Append('(');
        string[] strArray = new string[(int)num];
        // Arguments pop in reverse: with A, B, C on the stack and a count of 2, the array holds C,
        // B and the loop below writes F(B,C).
        for (byte index = 0; index < num; ++index)
            strArray[(int)index] = stack.Pop() as string;
        for (byte index = num; index > 0; --index)
        {
            string str = strArray[(int)index - 1];
            stringBuilder.Append(str);
            if (index != 1)
                stringBuilder.Append(',');
        }
        stringBuilder.Append(')');
        stack.Push((object)stringBuilder.ToString());
    }

    private static void PushOperand(FieldBase token, Stack stack)
    {
        // Commas in a DoubleRecord's text become periods, so 1,5 is written as 1.5.
        stack.Push((object)(token is DoubleRecord ? token.ToString().Replace(',', '.') :
                   token.ToString()));
    }

    private double ReadNumber()
    {
        byte[] numArray = new byte[8];
        Array.Copy(Payload, 0, numArray, 0, 8);
        return BitConverter.ToDouble(numArray, 0);
    }

    internal static string GetTypeName(byte code)
    {
        switch (code)
        {
            case 0:
                return EmbeddedStrings.GetString(-1351972816);
            case 7:
                return EmbeddedStrings.GetString(-1351972827);
            case 15:
                return EmbeddedStrings.GetString(-1351972777);
            case 23:
                return EmbeddedStrings.GetString(-1351972791);
            case 29:
                return EmbeddedStrings.GetString(-1351972739);
            case 36:
                return EmbeddedStrings.GetString(-1351972754);
            case 42:
                return EmbeddedStrings.GetString(-1351972766);
            default:
                return EmbeddedStrings.GetString(-1351972714);
        }
    }

    internal static bool IsTrueFlag(byte value)
    {
        return value == (byte)1;
    }
}
