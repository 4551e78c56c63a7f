/// <summary>
/// Records a validation problem found in a TokenArray, keeping the array and the index of the
/// problem position. The offending value and the expected kinds are passed on to TagErrorBase. The
/// five factory methods differ only in the message code each hands to the constructor.
/// CreateNullValue takes no value and supplies DataValue.tlo() instead. GetChildren and GetPosition
/// return the stored array and index unchanged.
/// </summary>
sealed class ValidationFailure : TagErrorBase, System.Runtime.Serialization.ISerializable
{
	private readonly TokenArray children;
	private readonly int position;
	private ValidationFailure(string code, DataValue value, System.Collections.Generic.IEnumerable<ValueKind> expected, TokenArray children, int position) : base(code, value, expected) { this.children = children; this.position = position; }
	public TokenArray GetChildren() { return children; }
	public int GetPosition() { return position; }
	internal static ValidationFailure CreateMismatch(TokenArray array, int index, DataValue value, params ValueKind[] expected) { return new ValidationFailure(Messages.qrh(-835447996), value, expected, array, index); }
	internal static ValidationFailure CreateMissing(TokenArray array, int index, DataValue value, params ValueKind[] expected) { return new ValidationFailure(Messages.qrh(-835447958), value, expected, array, index); }
	internal static ValidationFailure CreateUnexpected(TokenArray array, int index, DataValue value, params ValueKind[] expected) { return new ValidationFailure(Messages.qrh(-835447873), value, expected, array, index); }
	internal static ValidationFailure CreateNullValue(TokenArray array, int index, params ValueKind[] expected) { return new ValidationFailure(Messages.qrh(-835447868), DataValue.tlo(), expected, array, index); }
	internal static ValidationFailure CreateInvalid(TokenArray array, int index, DataValue value, params ValueKind[] expected) { return new ValidationFailure(Messages.qrh(-835447837), value, expected, array, index); }
}
