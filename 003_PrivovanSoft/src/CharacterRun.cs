/// <summary>
/// Control built with CurveDefaults.PA, the TextRun flag and an optional name.
/// </summary>
internal sealed class CharacterRun : ControlBase {
    public CharacterRun(ContainerContext context, string name = null) : base(context, CurveDefaults.PA, name, ElementFlags.TextRun) {
    }
}
