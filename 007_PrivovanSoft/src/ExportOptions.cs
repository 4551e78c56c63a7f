/*
 * Holds output settings for writing a document and supplies the write routine that uses them. The
 * routine wraps the target stream in an OutputSession and stamps the current time on a pending
 * signature when one is set up. It then writes the document, flushes, and lets the AfterSave
 * patcher rewrite the output. Finally it either disposes the session or keeps it as the document's
 * engine, depending on GetOwnsStream.
 */
using System;

internal sealed class ExportOptions : WriterBase {
  
  private bool ownsStream;
  private bool flushOnSave = true;
  
  private OwnedNodeBase profile;
  private OutputFormat formatMode = OutputFormat.Standard;
  private bool includeMetadata = true;
  private bool compressData = true;
  private bool includeHeaders = true;
  
  private ObjectType? targetVersion;
  private string fileName;
  /// <summary>
  /// CreateInstance returns this one shared instance, so a setter called on it changes the options
  /// seen by every caller of CreateInstance.
  /// </summary>
  private static readonly ExportOptions defaultInstance = new ExportOptions();
  public ExportOptions() {}
  public static ExportOptions CreateInstance() {
    return ExportOptions.defaultInstance;
  }
  public bool GetFlushOnSave() {
    return this.flushOnSave;
  }
  public void SetFlushOnSave(bool value) {
    this.flushOnSave = value;
  }
  public bool GetOwnsStream() {
    return this.ownsStream;
  }
  public void SetOwnsStream(bool value) {
    this.ownsStream = value;
  }
  public OutputFormat GetFormatMode() {
    return this.formatMode;
  }
  public void SetFormatMode(OutputFormat value) {
    this.formatMode = value;
  }
  public OwnedNodeBase GetProfile() {
    return this.profile;
  }
  public void SetProfile(OwnedNodeBase value) {
    this.profile = value;
  }
  public bool GetIncludeMetadata() {
    return this.includeMetadata;
  }
  public void SetIncludeMetadata(bool value) {
    this.includeMetadata = value;
  }
  public bool GetCompressData() {
    return this.compressData;
  }
  public void SetCompressData(bool value) {
    this.compressData = value;
  }
  public bool GetIncludeHeaders() {
    return this.includeHeaders;
  }
  public void SetIncludeHeaders(bool value) {
    this.includeHeaders = value;
  }
  public ObjectType? GetTargetVersion() {
    return this.targetVersion;
  }
  public void SetTargetVersion(ObjectType? value) {
    this.targetVersion = value;
  }
  public string GetFileName() {
    return this.fileName;
  }
  public void SetFileName(string value) {
    this.fileName = value;
  }
  /// <summary>
  /// Picks the cipher from the target version: no version or Pdf16 gives Aes128, Pdf13 and below
  /// give Rc4With40, Pdf14 or Pdf15 give Rc4With128, and any other version gives Aes256. The result
  /// replaces the current profile and is returned.
  /// </summary>
  public PdfSecurity ResolveProfile() {
    if (!GetTargetVersion().HasValue || GetTargetVersion().Value == ObjectType.Pdf16)
      this.SetProfile(PdfSecurity.CreateForMethod(CipherSpec.Aes128));
    else if (GetTargetVersion().Value <= ObjectType.Pdf13)
      this.SetProfile(PdfSecurity.CreateForMethod(CipherSpec.Rc4With40));
    else if (GetTargetVersion().Value == ObjectType.Pdf14 || GetTargetVersion().Value == ObjectType.Pdf15)
      this.SetProfile(PdfSecurity.CreateForMethod(CipherSpec.Rc4With128));
    else
      this.SetProfile(PdfSecurity.CreateForMethod(CipherSpec.Aes256));
    
    return (PdfSecurity) GetProfile();
  }
  
  [System.Runtime.CompilerServices.SpecialName]
  internal override System.Action<Document4, System.IO.Stream, WriterBase> GetWriteAction() {
    if (WriteHandler.WriteDelegate == null)
      WriteHandler.WriteDelegate = new System.Action<Document4, System.IO.Stream, WriterBase>(WriteHandler.Instance.Write);
    return WriteHandler.WriteDelegate;
  }
  [Serializable]
  private sealed class WriteHandler {
    public static System.Action<Document4, System.IO.Stream, WriterBase> WriteDelegate;
    
    public static readonly ExportOptions.WriteHandler Instance = new ExportOptions.WriteHandler();
    public WriteHandler() {}
    
    internal void Write(Document4 document, System.IO.Stream stream, WriterBase options) {
      // The cast throws InvalidCastException when options is any other WriterBase type.
      ExportOptions pdfReaderOptions = (ExportOptions) options;
      
      // Create cache stream
      OutputSession ch = new OutputSession();
      ch.SetStream(stream);
      OutputSession cacheStream = ch;
      
      PdfWriter pdfValueCopier = new PdfWriter(document, cacheStream, pdfReaderOptions);
      
      if (document.GetAfterSave() != null) {
        SectionPatcher header = document.GetAfterSave();
        // The same timestamp is passed to the slot, the entries and the signer, so all three carry
        // one moment.
        if (header.GetStream().IncludeSignerCertificates()) {
          
          // Update document timestamp
          System.DateTime now = System.DateTime.Now;
          
          CadesSigner signer = header.GetStream();
          ScriptArray entries = header.GetSource().GetEntries();
          DateSlot slot = header.GetSource().GetSlot();
          System.DateTimeOffset? timestamp = new System.DateTimeOffset(now);
          slot.Style(timestamp);
          entries.SetTimestamp(timestamp);
          signer.SignatureFlags(timestamp);
          header.GetSource().GetSlot().Apply(null);
        }
      }
      
      // Write the document.
      pdfValueCopier.WriteDocument();
      
      // When FlushOnSave is set, the document is closed before the output is flushed.
      if (pdfReaderOptions.GetFlushOnSave())
        document.Close();
      
      // Flush cached changes
      cacheStream.FlushStream();
      
      // Patch runs only after FlushStream, so it works on the fully written output. The finally
      // clears AfterSave even when Patch throws, so a later save skips it.
      if (document.GetAfterSave() != null) {
        // Patch the written output
        try {
          document.GetAfterSave().Patch(cacheStream);
        } finally {
          document.SetAfterSave(null);
        }
      }
      
      // Release the output when the stream is owned.
      if (pdfReaderOptions.GetOwnsStream()) {
        // The engine is cleared in finally, so it is reset even if Dispose throws.
        try {
          cacheStream.Dispose();
        } finally {
          document.SetEngine(null);
        }
      } else {
        document.SetEngine(cacheStream);
      }
    }
  }
}
