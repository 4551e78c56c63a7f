/*
 * A readable location exposing the DOM assign, replace and reload navigation calls.
 */
#nullable disable
[DomName("Location")]
internal interface ILocation : IReadable {
 [DomName("assign")]
 void Assign(string url);

 [DomName("replace")]
 void Replace(string url);

 [DomName("reload")]
 void Reload();
}
