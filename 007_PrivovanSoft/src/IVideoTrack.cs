/// <summary>
/// DOM VideoTrack contract: read-only id, kind, label and language, plus a settable selected flag.
/// </summary>
[DomName("VideoTrack")]
internal interface IVideoTrack
{
	[DomName("id")]
	string Id { get; }

	[DomName("kind")]
	string Kind { get; }

	[DomName("label")]
	string Label { get; }

	[DomName("language")]
	string Language { get; }

	[DomName("selected")]
	bool Selected { get; set; }
}
