/*
 * Base for a media-style element that reads its playback data from one state object made per
 * element at construction. Text and boolean attributes live in PropertyStore under PropertyKeys
 * entries. Numeric, range and playback values come from the Rw object that Media takes from the
 * state, and each has a fixed fallback when there is none. Load and ApplyEntries both send the
 * source string to NotifyChanged, which parses it and hands the result to PropertyStore together
 * with the state.
 */
using System;

internal abstract class ElementBase<T0> : NodeBase3, Vw, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, Rw, IChangeTracker where T0 : class, bE
{
	public ElementBase(DocumentContext context, string name, string prefix) : base(context, name, prefix, default(ElementFlags2))
	{
		// Built once from the context and kept for the element's lifetime; every media-backed
		// getter below reads through it.
		this.mediaState = new H7<T0>(context.DSFgZ());
	}

	public AsyncOperation StoreValue
	{
		get
		{
			H7<T0> state = this.mediaState;
			if (state == null)
			{
				return null;
			}
			return state.I7FgZ();
		}
	}

	public string Source
	{
		get
		{
			return PropertyStore.u(this, PropertyKeys.i);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.i, value, false);
		}
	}

	public string Caption5
	{
		get
		{
			return PropertyStore.Z(this, PropertyKeys.EA);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.EA, value, false);
		}
	}

	public string Description
	{
		get
		{
			return PropertyStore.Z(this, PropertyKeys.vh);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.vh, value, false);
		}
	}

	public uE NetworkState
	{
		get
		{
			H7<T0> state = this.mediaState;
			if (state == null)
			{
				return default(uE);
			}
			return state.C();
		}
	}

	public T0 GetItem()
	{
		// The variable is typed as TypedState<T0> so that C() binds to the member returning T0.
		// Through an H7<T0> reference, as in NetworkState, C() returns the uE value instead.
		// Because T0 is a class, the empty case yields null.
		TypedState<T0> state = this.mediaState;
		if (state == null)
		{
			return default(T0);
		}
		return state.C();
	}

	public CE Alignment
	{
		get
		{
			Rw media = this.Media;
			if (media == null)
			{
				return default(CE);
			}
			return media.m;
		}
	}

	public bool IsSeeking
	{
		get
		{
			return this.seeking;
		}
	}

	protected void SetEnabled2(bool value)
	{
		this.seeking = value;
	}

	public string DisplayName2
	{
		get
		{
			return this.Source;
		}
	}

	public double Duration
	{
		get
		{
			Rw media = this.Media;
			if (media == null)
			{
				return 0.0;
			}
			return media.y;
		}
	}

	public double Weight
	{
		get
		{
			Rw media = this.Media;
			if (media == null)
			{
				return 0.0;
			}
			return media.U;
		}
		set
		{
			Rw media = this.Media;
			// With no Rw the assignment is dropped and nothing is kept for later; the Scale,
			// IsFlipped, Opacity and Angle setters behave the same way.
			if (media != null)
			{
				media.U = value;
			}
		}
	}

	public bool IsLocked
	{
		get
		{
			return PropertyStore.mti(this, PropertyKeys.Eh);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.Eh, value);
		}
	}

	public bool IsVisible
	{
		get
		{
			return PropertyStore.mti(this, PropertyKeys.Nh);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.Nh, value);
		}
	}

	public bool IsSelected
	{
		get
		{
			return PropertyStore.mti(this, PropertyKeys.Hh);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.Hh, value);
		}
	}

	public bool IsHidden
	{
		get
		{
			return PropertyStore.mti(this, PropertyKeys.qh);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.qh, value);
		}
	}

	public bool IsEmpty
	{
		get
		{
			// True only when Alignment's byte value is 0 and PlaybackState's is 2 or more. With no
			// Rw both are default, so the state byte is 0 and the result is false.
			return (byte)this.Alignment == 0 && (byte)this.PlaybackState >= 2;
		}
	}

	public bool HasEnded
	{
		get
		{
			return this.PlaybackState == o7.Ended;
		}
	}

	public DateTime StartDate
	{
		get
		{
			// Not stored: each read returns the current local date at midnight, so two reads on
			// either side of midnight differ.
			return DateTime.Today;
		}
	}

	public ITimeRanges Buffered
	{
		get
		{
			Rw media = this.Media;
			if (media == null)
			{
				return null;
			}
			return media.Z;
		}
	}

	public ITimeRanges Seekable
	{
		get
		{
			Rw media = this.Media;
			if (media == null)
			{
				return null;
			}
			return media.u;
		}
	}

	public ITimeRanges Played
	{
		get
		{
			Rw media = this.Media;
			if (media == null)
			{
				return null;
			}
			return media.C;
		}
	}

	public string Tag
	{
		get
		{
			return PropertyStore.Z(this, PropertyKeys.ch);
		}
		set
		{
			PropertyStore.Z(this, PropertyKeys.ch, value, false);
		}
	}

	public double Scale
	{
		get
		{
			Rw media = this.Media;
			if (media == null)
			{
				return 1.0;
			}
			return media.t;
		}
		set
		{
			Rw media = this.Media;
			if (media != null)
			{
				media.t = value;
			}
		}
	}

	public bool IsFlipped
	{
		get
		{
			Rw media = this.Media;
			return media != null && media.M;
		}
		set
		{
			Rw media = this.Media;
			if (media != null)
			{
				media.M = value;
			}
		}
	}

	public Rw Media
	{
		get
		{
			H7<T0> state = this.mediaState;
			if (state == null)
			{
				return null;
			}
			// Two lookups: first the state's current item, then its Rw via bEFgZ. When the state
			// holds no item, the null-conditional makes Media null, which sends every Rw-backed
			// member to its fallback.
			return ((TypedState<T0>)state).C()?.bEFgZ();
		}
	}

	public double Opacity
	{
		get
		{
			Rw media = this.Media;
			if (media == null)
			{
				return 1.0;
			}
			return media.b;
		}
		set
		{
			Rw media = this.Media;
			if (media != null)
			{
				media.b = value;
			}
		}
	}

	public double Angle
	{
		get
		{
			Rw media = this.Media;
			if (media == null)
			{
				return 1.0;
			}
			return media.D;
		}
		set
		{
			Rw media = this.Media;
			if (media != null)
			{
				media.D = value;
			}
		}
	}

	public o7 PlaybackState
	{
		get
		{
			Rw media = this.Media;
			if (media == null)
			{
				return default(o7);
			}
			return media.k;
		}
	}

	public IMediaError Error
	{
		get
		{
			return this.error;
		}
	}

	private void SetError(IMediaError value)
	{
		this.error = value;
	}

	public virtual IAudioTrackList AudioTracks
	{
		// The base answers null; derived elements override this and VideoTracks to supply tracks.
		get
		{
			return null;
		}
	}

	public virtual l7 VideoTracks
	{
		get
		{
			return null;
		}
	}

	public a7 Anchor
	{
		get
		{
			return this.anchor;
		}
	}

	protected void SetAnchor(a7 value)
	{
		this.anchor = value;
	}

	public void Load()
	{
		// Re-reads Source each time, so calling Load with no Source set changes nothing.
		string source = this.DisplayName2;
		this.NotifyChanged(source);
	}

	public void Play()
	{
		Rw media = this.Media;
		if (media == null)
		{
			return;
		}
		media.RwFgZ();
	}

	public void Pause()
	{
		Rw media = this.Media;
		if (media == null)
		{
			return;
		}
		media.RwFgu();
	}

	public string FindValue(string type)
	{
		Host host = this.GetStyleSheet();
		ResourceProvider<T0> provider = (host != null) ? HostExtensions.FindResource<T0>(host, type) : null;
		// Returns empty when there is no style-sheet host or no T0 resource for type. Any provider
		// that is found yields the same embedded string, whatever the provider holds.
		if (provider == null)
		{
			return string.Empty;
		}
		return EmbeddedStrings.GetString(-1352035483);
	}

	public ItemOwner CreateSource(string kind, string label = null, string language = null)
	{
		return null;
	}

	internal override void ApplyEntries()
	{
		// The base applies its entries first; then the stored value under key i, the same key
		// Source uses, is pushed to NotifyChanged.
		base.ApplyEntries();
		this.NotifyChanged(PropertyStore.Z(this, PropertyKeys.i));
	}

	internal void NotifyChanged(string source)
	{
		// A null source leaves the media state alone. Any other string, even an empty one, is
		// parsed into a ParsedUri and stored with the state object through PropertyStore.
		if (source != null)
		{
			ParsedUri uri = new ParsedUri(source);
			PropertyStore.Z(this, this.mediaState, uri);
		}
	}

	private readonly H7<T0> mediaState;

	private a7 anchor;

	private bool seeking;

	private IMediaError error;
}
