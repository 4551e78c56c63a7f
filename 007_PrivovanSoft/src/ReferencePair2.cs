/// <summary>
/// Holds a color exposed as Owner and two lengths, primary and secondary, through paired get and
/// set methods that do no checks; each field keeps its default until set.
/// </summary>
internal sealed class ReferencePair2 {
    private Color2 color;
    private Length2 primary;
    private Length2 secondary;
    public ReferencePair2() {
    }
    public Color2 Owner() {
        return color;
    }
    public void Owner(Color2 color) {
        this.color = color;
    }
    public Length2 Primary() {
        return primary;
    }
    public void Primary(Length2 primary) {
        this.primary = primary;
    }
    public Length2 Secondary() {
        return this.secondary;
    }
    public void Secondary(Length2 secondary) {
        this.secondary = secondary;
    }
}
