/// <summary>
/// Stores one ZQ target and one ByteTransform delegate, which maps a byte array to a byte array,
/// behind plain getters and setters that do no checks.
/// </summary>
internal sealed class HandlerHolder
{
	private ZQ target;

	private ByteTransform transform;

	public delegate byte[] ByteTransform(byte[] data);

	public ByteTransform GetTransform()
	{
		return transform;
	}

	public void SetTransform(ByteTransform value)
	{
		transform = value;
	}

	public ZQ GetTarget()
	{
		return target;
	}

	public void SetTarget(ZQ value)
	{
		target = value;
	}
}
