/*
 * Maps a file path to a CodecProviderBase by its extension. ForPath lowercases the extension,
 * tests it in order against a fixed series of stored strings, and returns a new provider from the
 * matching Create method; when nothing matches it returns the caller's fallback. Each concrete
 * provider then supplies a ParserBase through CreateHandler.
 */
using System.IO;

internal abstract class CodecProviderBase
{
  internal abstract ParserBase CreateHandler();

  protected CodecProviderBase()
  {
  }

  /// <summary>
  /// A null path gives a null extension and the ToLowerInvariant call then throws, so callers must
  /// pass a non-null path.
  /// </summary>
  internal static CodecProviderBase ForPath(string path, CodecProviderBase fallback)
  {
    // GetExtension keeps the leading dot, so the stored strings are compared with plain equality
    // against the dotted, lowercased form, and the first test that matches decides.
    string extension = Path.GetExtension(path).ToLowerInvariant();
    if (extension == EmbeddedStrings.GetString(-1352075155))
      return CodecProviderBase.CreatePyHandler();
    if (extension == EmbeddedStrings.GetString(-1351950594))
      return CodecProviderBase.CreatePkHandler();
    if (extension == EmbeddedStrings.GetString(-1352083281))
      return CodecProviderBase.CreateJjHandler();
    if (extension == EmbeddedStrings.GetString(-1352084519))
      return CodecProviderBase.CreateHcHandler();
    if (extension == EmbeddedStrings.GetString(-1352084013))
      return CodecProviderBase.CreateEcHandler();
    // Three extensions share the DocumentOptions provider.
    if (extension == EmbeddedStrings.GetString(-1351950606)
      || extension == EmbeddedStrings.GetString(-1352079793)
      || extension == EmbeddedStrings.GetString(-1352079806))
      return CodecProviderBase.CreateMzHandler();
    // Eight extensions share the ReadContext provider; any other extension reaches the fallback,
    // which is returned as given and may be null.
    if (extension == EmbeddedStrings.GetString(-1352080556)
      || extension == EmbeddedStrings.GetString(-1352080595)
      || extension == EmbeddedStrings.GetString(-1352074007)
      || extension == EmbeddedStrings.GetString(-1352083429)
      || extension == EmbeddedStrings.GetString(-1352083671)
      || extension == EmbeddedStrings.GetString(-1351952648)
      || extension == EmbeddedStrings.GetString(-1352080608)
      || extension == EmbeddedStrings.GetString(-1352083393))
      return CodecProviderBase.CreateVzHandler();
    return fallback;
  }

  /// <summary>
  /// Each factory builds a new instance on every call, so ForPath never returns a shared provider.
  /// </summary>
  public static TextOptions CreatePkHandler() => new TextOptions();

  public static TextElement CreatePyHandler() => new TextElement();

  public static DocumentOptions CreateMzHandler() => new DocumentOptions();

  public static TextEncodingSource CreateHcHandler() => new TextEncodingSource();

  public static Utf8TextOptions CreateJjHandler() => new Utf8TextOptions();

  public static ReadContext CreateVzHandler() => new ReadContext();

  public static GridSettings CreateEcHandler() => new GridSettings();
}
