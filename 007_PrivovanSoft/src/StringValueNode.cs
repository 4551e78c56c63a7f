/// <summary>
/// Wraps a string as a function-like node named CharSets.Z with a single IdentifierValue argument.
/// Its text is built by StringUtil from that name and the value.
/// </summary>
internal sealed class StringValueNode : BaseSource, IAxisLike, INode {
	private readonly string value;
	public StringValueNode(string value) {
		this.value = value;
	}
	public string FunctionName {
		get {
			return CharSets.Z;
		}
	}
	public INode[] Arguments {
		get {
			return new INode[] {
				new IdentifierValue(this.value)
			};
		}
	}
	public string ToText() {
		return StringUtil.mol(this.FunctionName, StringUtil.b(this.value));
	}
	public string Value() {
		return this.value;
	}
}
