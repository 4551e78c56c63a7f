/// <summary>
/// DOM MediaError contract exposing its error code.
/// </summary>
[DomName("MediaError")]
internal interface IMediaError
{
	[DomName("code")]
	ZE Code { get; }
}
