/*
 * A disposable blob that also exposes a name and a last-modified time, as the DOM File interface
 * does.
 */
#nullable disable
[DomName("File")]
internal interface IFile : IBlob, System.IDisposable {

 [DomName("name")]
 string Name {
  get;
 }

 [DomName("lastModified")]
 System.DateTime LastModified {
  get;
 }

}
