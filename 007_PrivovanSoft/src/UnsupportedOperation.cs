/// <summary>
/// Operation whose only action is to send ErrorCode.Unsupported through the given context when it
/// is constructed.
/// </summary>
internal sealed class UnsupportedOperation : Operation
{
    public UnsupportedOperation(DeviceContext context)
    {
        ((ProcessorBase2)context).Send(ErrorCode.Unsupported);
    }
}
#nullable restore
