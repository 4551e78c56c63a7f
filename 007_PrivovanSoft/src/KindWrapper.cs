/// <summary>
/// Wraps one FieldFlags value and exposes five predicates, each true only when the value equals
/// exactly 1, 2, 3, 4 or 5. Any other value, such as 0 or 6, matches none of them.
/// </summary>
internal sealed class KindWrapper {
	private FieldFlags kind;

	public KindWrapper(FieldFlags kind) {
		this.kind = kind;
	}

	public FieldFlags Kind() {
		return kind;
	}

	public bool IsFirstKind() {
		return Kind() == (FieldFlags)1;
	}

	public bool IsSecondKind() {
		return Kind() == (FieldFlags)2;
	}

	public bool IsThirdKind() {
		return Kind() == (FieldFlags)3;
	}

	public bool IsFourthKind() {
		return Kind() == (FieldFlags)4;
	}

	public bool IsFifthKind() {
		return Kind() == (FieldFlags)5;
	}
}
