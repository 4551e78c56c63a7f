/*
 * Document element created with the KeyNames.YA key and an optional name; Anchor returns the audio
 * track list field, which the constructor leaves null.
 */
using System;

internal sealed class ControlSource : ElementBase<DE>, Lw, Vw, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, Rw, IChangeTracker
{
    private IAudioTrackList audioTracks;
    public ControlSource(DocumentContext context, String name = null) : base(context, KeyNames.YA, name)
    {
        this.audioTracks = null;
    }
    public override IAudioTrackList Anchor()
    {
        return audioTracks;
    }
}
