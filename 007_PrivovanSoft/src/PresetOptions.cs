/// <summary>
/// ServiceConfig subclass whose constructor presets the inherited options field to
/// OptionKind.AboveAverage.
/// </summary>
internal sealed class PresetOptions : ServiceConfig
{
	public PresetOptions()
	{
		this.options = OptionKind.AboveAverage;
	}
}
