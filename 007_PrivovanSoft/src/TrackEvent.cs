/// <summary>
/// DOM event carrying one track object, exposed to scripts as "track"; the full constructor and
/// initTrackEvent both call InitEvent first and then store the track.
/// </summary>
[DomName("TrackEvent")]
internal sealed class TrackEvent : DomEvent
{
    private object track;

    public TrackEvent()
    {
    }

    [Event]
    [OptionAttribute2(1, true)]
    public TrackEvent(string type, bool bubbles = false, bool cancelable = false, object track = null)
    {
        InitTrackEvent(type, bubbles, cancelable, track);
    }

    [DomName("track")]
    public object Detail
    {
        get
        {
            return track;
        }
        // The setter is private, so the track changes only through InitTrackEvent.
        private set
        {
            track = value;
        }
    }

    [DomName("initTrackEvent")]
    public void InitTrackEvent(string type, bool bubbles, bool cancelable, object track)
    {
        InitEvent(type, bubbles, cancelable);
        Detail = track;
    }
}
