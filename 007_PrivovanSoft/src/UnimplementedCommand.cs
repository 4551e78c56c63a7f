/// <summary>
/// Command whose constructor sends ErrorCode.NotImplemented through the given header, cast to
/// ProcessorBase2.
/// </summary>
internal sealed class UnimplementedCommand : NotifyingToggle {
    public UnimplementedCommand(ImageHeader4 header) {
        ((ProcessorBase2)header).Send(ErrorCode.NotImplemented);
    }
}
