/*
 * An event target that lists audio tracks, which can be reached by position or found by id. It
 * raises OnAddTrack and OnRemoveTrack, exposed as onaddtrack and onremovetrack.
 */
#nullable disable
[DomName("AudioTrackList")]
internal interface IAudioTrackList : EventTarget, System.Collections.Generic.IEnumerable<IAudioTrack>, System.Collections.IEnumerable {

 [System.Runtime.CompilerServices.IndexerName("Item")]
 [Target((TargetHandle)((byte)1))]
 IAudioTrack this[int index] {
  get;
 }

 [DomName("getTrackById")]
 IAudioTrack GetTrackById(string id);

 [DomName("onaddtrack")]
 event NodeEventHandler OnAddTrack;

 [DomName("onremovetrack")]
 event NodeEventHandler OnRemoveTrack;
}
