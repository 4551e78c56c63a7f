/// <summary>
/// Event that carries a Context2 fixed at construction; primary chooses Constants.JA or
/// Constants.TA as the first base argument.
/// </summary>
internal sealed class ContextHolder : DomEvent {
    private Context2 context;

    public ContextHolder(Context2 context, bool primary) : base(primary ? Constants.JA : Constants.TA, false, false) {
        this.SetContext(context);
    }

    public Context2 GetContext() {
        return this.context;
    }

    private void SetContext(Context2 value) {
        this.context = value;
    }
}
