/// <summary>
/// Sink that writes a reset reason and verifies a three-level jagged byte array.
/// </summary>
internal interface IPayloadSink
{
	void Write(ResetReason reason);

	bool Verify(byte[][][] data);
}
