/*
 * Wraps another transform and rescales its integer samples per component, while floating samples
 * pass through with a log message. The constructor rejects any component count other than 1 or 3
 * by logging and throwing ContentException. Transform and InverseTransform share one
 * implementation.
 */
using System;
using System.Text;

internal sealed class QuantizedTransform : ComponentDecoder
{
  protected internal QuantizedTransform(ICellTransform transform, ExtraChunkReader reader)
    : base(transform, reader)
  {
    this.ValidateComponentCount();
  }

  public static ICellTransform Create(ICellTransform transform, ExtraChunkReader reader) => (ICellTransform) new QuantizedTransform(transform, reader);

  private void ValidateComponentCount()
  {
    if (this.componentCount != 1 && this.componentCount != 3)
    {
      string str = EmbeddedStrings.GetString(-1352121371) + this.componentCount.ToString() + EmbeddedStrings.GetString(-1352121762);
      HandlerRegistry4.CurrentFormat().Log(3, str);
      throw new ContentException(str);
    }
  }

  /// <summary>
  /// For data type 3, each sample v becomes 2 × (v + range/2 − offset) − range/2. Here range =
  /// 2^Clamp(component) and offset = 0.375 × range, with range/2 and offset each truncated to int.
  /// When Clamp gives 8, range is 256 and offset is 96, so v = 100 becomes 2 × (100 + 128 − 96) −
  /// 128 = 136.
  /// </summary>
  public override SampleFormat InverseTransform(SampleFormat format, int component)
  {
    int dataType = format.GetDataType();
    double range = Math.Pow(2.0, (double) ((ICodec2) this.source).Clamp(component));
    double offset = range * 0.375;
    if (dataType == 3)
    {
      ChannelState channel = (ChannelState) this.source.Transform(format, component);
      for (int index = 0; index < channel.Samples.Length; ++index)
      {
        int value = channel.Samples[index];
        value += (int) (range / 2.0);
        value -= (int) offset;
        value *= 2;
        value -= (int) (range / 2.0);
        channel.Samples[index] = value;
      }
      format = (SampleFormat) channel;
    }
    else if (dataType == 4)
    {
      // Data type 4 goes through the source and is cast to FloatMatrix without rescaling.
      HandlerRegistry4.CurrentFormat().Log(2, EmbeddedStrings.GetString(-1352121783));
      format = (SampleFormat) (FloatMatrix) this.source.Transform(format, component);
    }
    // Any other data type is returned as given, without calling the source.
    return format;
  }

  public override SampleFormat Transform(SampleFormat format, int component) => this.InverseTransform(format, component);

  public override string ToString()
  {
    StringBuilder header = new StringBuilder(EmbeddedStrings.GetString(-1352121451)).Append(Convert.ToString(this.componentCount));
    StringBuilder components = new StringBuilder();
    for (int index = 0; index < this.componentCount; ++index)
      components.Append(EmbeddedStrings.GetString(-1352114549)).Append(EmbeddedStrings.GetString(-1352121697)).Append(Convert.ToString(index)).Append(EmbeddedStrings.GetString(-1352121716)).Append(((ICodec2) this.source).Rotate(index)).Append(EmbeddedStrings.GetString(-1352013694)).Append(((ICodec2) this.source).Shift(index)).Append(')').Append(ComponentDecoder.NewLine);
    StringBuilder result = new StringBuilder(EmbeddedStrings.GetString(-1352121678));
    result.Append((object) header).Append(ComponentDecoder.NewLine);
    result.Append((object) components).Append(EmbeddedStrings.GetString(-1352114549));
    return result.Append(']').ToString();
  }
}
