/// <summary>
/// Singleton rule whose IsSameReference compares by reference, using first's y.k when second is
/// null; first must then be a CompletionOption or the cast throws.
/// </summary>
internal sealed class ReferenceEqualityRule : IRule
{
	private ReferenceEqualityRule()
	{
	}

	public static readonly IRule Instance = new ReferenceEqualityRule();

	public PackedVector4 Kind
	{
		get
		{
			return PackedVector4.UnitZ;
		}
	}

	public string Name
	{
		get
		{
			return StringConstants.L + StringConstants.u;
		}
	}

	public void Apply(ElementWriter writer)
	{
		writer.h2Fgy(StringConstants.u);
	}

	public bool IsSameReference(IMeasurable first, IMeasurable second)
	{
		IMeasurable target = second ?? ((CompletionOption)first).y.k;
		return first == target;
	}
}
