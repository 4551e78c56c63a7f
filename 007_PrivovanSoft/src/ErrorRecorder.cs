/// <summary>
/// Routes diagnostics from the lm base to the JpegMetadata owner. Both overrides pass the lmFgZ
/// text, owner.njp() and its Tag to BufferedStreamReader. Only ReportError then calls
/// owner.hfl.lgk() and throws the text as an Exception.
/// </summary>
internal sealed class ErrorRecorder : lm
{
	private JpegMetadata owner;

	public ErrorRecorder(JpegMetadata owner)
	{
		this.owner = owner;
	}

	public override void ReportError()
	{
		string text = ((lm)this).lmFgZ();
		BufferedStreamReader.Z(owner.njp(), owner.njp().Tag, EmbeddedStrings.GetString(-1352104461), EmbeddedStrings.GetString(-1352100247), text);
		owner.hfl.lgk();
		throw new System.Exception(text);
	}

	public override void ReportWarning()
	{
		string text = ((lm)this).lmFgZ();
		BufferedStreamReader.u(owner.njp(), owner.njp().Tag, EmbeddedStrings.GetString(-1352104461), EmbeddedStrings.GetString(-1352100247), text);
	}
}
