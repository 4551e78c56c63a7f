/*
 * Feeds a decoder from a seekable stream in 4096-byte chunks; SetSource rewinds the stream and
 * clears the current buffer.
 */
using System.IO;

internal sealed class JpegStreamReader : BitReader2 {
  
  private DeviceContext context;
  
  private Stream stream;
  
  private byte[] buffer;
  private bool startOfFile;
  public JpegStreamReader(DeviceContext context) {
    this.context = context;
    this.buffer = new byte[4096];
  }
  public void SetSource(Stream source) {
    this.stream = source;
    this.stream.Seek(0L, SeekOrigin.Begin);
    this.SetBuffer(null, 0);
  }
  public override void MarkEnd() {
    this.startOfFile = true;
  }
  /// <summary>
  /// When the stream is exhausted, this reports JpegEof, plus InputEmpty if MarkEnd was called
  /// since the last fill. It then supplies two fixed bytes, so it always returns true.
  /// </summary>
  public override bool FillBuffer() {
    int num = this.stream.Read(this.buffer, 0, 4096);
    if (num <= 0) {
      if (this.startOfFile)
        this.context.Send(ErrorCode.InputEmpty);
      this.context.Post(ErrorCode.JpegEof);
      this.buffer[0] = byte.MaxValue;
      this.buffer[1] = 217;
      num = 2;
    }
    this.SetBuffer(this.buffer, num);
    this.startOfFile = false;
    return true;
  }
}
