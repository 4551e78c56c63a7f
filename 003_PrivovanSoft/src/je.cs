/*
 * Groups several independent helpers. TagCodec parses a tag-like node syntax from a character
 * cursor and converts between composite nodes and ten-slot part arrays. ShapeRenderer2 is a canvas
 * that records path geometry and stroke widths to measure a shape's bounds. PixelConverter picks
 * one row-conversion routine from a source's input and output color spaces at construction, then
 * turns planar component rows into interleaved output rows. FilterChain matches a sequence of
 * items by backtracking from its last link to its first, and the remaining small classes hold
 * defaults, a byte array reached through copies, and a counted array of child nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

/// <summary>
/// Static descriptors for one node kind: a label, the converter that parses and rebuilds such
/// nodes, a null default node, ten known names and the Composite kind flag.
/// </summary>
internal static class TagCodec {
  public static readonly string DefaultLabel = ResourceKeys.ih;

  public static readonly Binding DefaultConverter = new TagCodec.DefaultCodec();

  public static readonly INode NullNode = null;

  public static readonly string[] KnownNames = new string[] {
    ResourceKeys.Jh,
    ResourceKeys.gh,
    ResourceKeys.nh,
    ResourceKeys.hh,
    ResourceKeys.rh,
    ResourceKeys.jh,
    ResourceKeys.fh,
    ResourceKeys.Lh,
    ResourceKeys.TA,
    ResourceKeys.KA
  };

  public static readonly ElementKind3 DefaultFlags = ElementKind3.Composite;

  /// <summary>
  /// Parsing is handed to one shared TokenParser; Create and Decompose map between nodes and part
  /// arrays in which slots 0 to 2 hold node parts, slots 3 and 4 hold ComponentPair values and slot
  /// 5 holds a flag node.
  /// </summary>
  private sealed class DefaultCodec : Binding, CombinerBase {
    public DefaultCodec() {
    }

    private static readonly Binding tokenParser = new TagCodec.TokenParser();

    public INode Convert(CharCursor cursor) {
      return tokenParser.Convert(cursor);
    }

    /// <summary>
    /// Builds a node from a part array; a NameNode, a ComposedSequence or an ElementNode3 can come
    /// out, or null when neither of the first two slots is set.
    /// </summary>
    public INode Create(INode[] parts) {
      INode first = parts[0], second = parts[1], third = parts[2];

      ComponentPair pair;

      INode startPair = parts[3], endPair = parts[4], flag = parts[5];

      // Slots 6 and 7 are read and discarded, so the array must have at least eight entries or
      // indexing throws.
      _ = parts[6];
      _ = parts[7];

      // When all three slots hold the same reference, as Decompose produces for a NameNode, that
      // node is returned as is; three null slots also end here and return null.
      if (first == second && first == third) {
        return (first);
      }

      if (first != null || second != null) {
        // The pair in slot 3 wins over slot 4, and only its Z() reaches the new element; any
        // non-null slot 5 turns the element's flag on.
        if ((pair = (startPair ?? endPair) as ComponentPair) != null) {
          return (new ElementNode3(first, second, pair.Z(), flag != null));
        }

        return (new ComposedSequence(first, second, third));
      }

      // Reached when the first two slots are null, even if the third is set.
      return (null);
    }

    /// <summary>
    /// Splits a node into a ten-slot array that Create accepts; node types other than the three
    /// handled here give null.
    /// </summary>
    public INode[] Decompose(INode node) {
      ComposedSequence sequence = node as ComposedSequence;

      if (sequence != null) {
        return (new INode[10] {
          sequence.First(), sequence.Second(), sequence.Third(), null, null, null, null, null, null, null
        });
      }

      ElementNode3 element = node as ElementNode3;

      if (element != null) {
        // The separator name depends on whether Z() is set, and it is used only when knt() is
        // true.
        string separator = (element.Z() != null) ? FlagOptions.yA : FlagOptions.uA;

        INode[] result = new INode[10];

        result[0] = element.Z();
        result[1] = element.u();
        // Each pair slot wraps kns() and is filled only when its matching part exists: slot 3
        // follows u(), slot 4 follows Z().
        result[3] = (element.u() != null) ? (new ComponentPair(element.kns(), null)) : null;
        result[4] = (element.Z() != null) ? (new ComponentPair(element.kns(), null)) : null;
        result[5] = element.knt() ? (INode)(new NameNode(separator)) : null;

        return (result);
      }

      if (node is NameNode) {
        return (new INode[10] {
          node, node, node, null, null, null, null, null, null, null
        });
      }

      return (null);
    }
  }

  /// <summary>
  /// Reads either a plain node or an ElementNode3 written as a start form followed by '/' and an
  /// item list, or as an item list optionally followed by '/' and an end form.
  /// </summary>
  private sealed class TokenParser : Binding {
    public TokenParser() {
    }

    public INode Convert(CharCursor cursor) {
      // A plain node from NodeParsers.Z takes priority; only when it is null are the tag forms
      // tried.
      INode keyword = NodeParsers.Z(cursor);

      if (keyword == null) {
        INode start = (NodeParsers.m(cursor) ?? NodeParsers.p(cursor));

        if (start != null) {
          // A start form counts only when '/' and then the FlagOptions.i marker follow; otherwise
          // the method falls through and returns the null keyword.
          if (CharReader.u(cursor) == '/') {
            CharReader.C(cursor);

            if (ParseMatch.u(cursor, FlagOptions.i)) {
              CharReader.u(cursor);

              List < INode > items = new List < INode > ();

              // The flag records whether the FlagOptions.ZA marker appears right after the opening
              // marker.
              bool flag = ParseMatch.u(cursor, FlagOptions.ZA);
              CharReader.u(cursor);

              // Items are collected until the input ends or NodeParsers.C returns null, so an
              // empty list is allowed.
              while (!cursor.IsAtEnd()) {
                INode item = NodeParsers.C(cursor);

                if (item == null) {
                  break;
                }

                CharReader.u(cursor);

                items.Add(item);
              }

              return (new ElementNode3(start, null, items, flag));
            }
          }
        } else if (ParseMatch.u(cursor, FlagOptions.i)) {
          // No start form matched, but the opening marker did; the items come first and an end
          // form may follow.
          CharReader.u(cursor);

          List < INode > items = new List < INode > ();

          bool flag = ParseMatch.u(cursor, FlagOptions.ZA);
          CharReader.u(cursor);

          while (!cursor.IsAtEnd()) {
            INode item = NodeParsers.C(cursor);

            if (item == null) {
              break;
            }

            CharReader.u(cursor);

            items.Add(item);
          }

          // This branch checks CurrentChar() directly, while the start-form branch compares the
          // result of CharReader.u.
          if (cursor.CurrentChar() == '/') {
            CharReader.C(cursor);

            INode end = (NodeParsers.m(cursor) ?? NodeParsers.p(cursor));

            if (end != null) {
              return (new ElementNode3(null, end, items, flag));
            }
          }

          // Without '/' or a readable end form, an element with neither start nor end is still
          // returned.
          return (new ElementNode3(null, null, items, flag));
        }
      }

      return (keyword);
    }
  }
}

/// <summary>
/// Mutable static defaults: a name, a one-entry name list, a parser built from ColorDefaults.F, a
/// catalog node and the zero value of ElementKind3.
/// </summary>
internal static class Defaults4 {
  public static string DefaultName = ResourceKeys.x;

  public static string[] DefaultNames = new string[] {
    ResourceKeys.G
  };

  public static Binding DefaultParser = RuleBuilder.Z(ColorDefaults.F);

  public static INode DefaultNode = Catalog.k;

  public static ElementKind3 DefaultMode = default(ElementKind3);
}

/// <summary>
/// Keeps the caller's array reference; readers get bytes only through Copy.
/// </summary>
internal sealed class ImmutableBytes {
  private byte[] data;

  public ImmutableBytes(byte[] bytes) {
    if (bytes == null) {
      throw new ArgumentNullException(StringTable.Z(-1807019780));
    }

    data = bytes;
  }

  /// <summary>
  /// Clone returns a new array on every call, so writes to the result never reach the stored bytes.
  /// </summary>
  public byte[] Copy() {
    return ((byte[])data.Clone());
  }
}

/// <summary>
/// Plain holder pairing a count with an array of child nodes; the constructor leaves them at 0 and
/// null.
/// </summary>
internal sealed class ItemGroup {
  public int Count;

  public ChildNode[] Items;

  public ItemGroup() {
  }
}

/// <summary>
/// Canvas that records only polygon and custom-path geometry, with a stroke width for each, so a
/// shape's bounds can be measured; text, image, element and other drawing calls do nothing.
/// </summary>
internal sealed class ShapeRenderer2 : Canvas {
  /// <summary>
  /// Parallel to widths: index i in both lists describes the same recorded path.
  /// </summary>
  private List < Point[] > paths;

  private List < double > widths;

  public ShapeRenderer2() {
    paths = new List < Point[] > ();
    widths = new List < double > ();
  }

  public Point[][] ToPathArray() {
    return (paths.ToArray());
  }

  /// <summary>
  /// ToArray gives a new outer array, so replacing its entries with transformed points leaves the
  /// recorded list as it was.
  /// </summary>
  public Point[][] ToTransformedPaths(Matrix matrix) {
    Point[][] result = paths.ToArray();

    for (int i = 0; i < result.Length; i++) {
      result[i] = matrix.Z(result[i]);
    }

    return (result);
  }

  /// <summary>
  /// Unions the per-path bounds from ArcConverter.Z, which also gets the path's stroke width.
  /// </summary>
  public Rectangle GetBounds() {
    double left = Double.MaxValue,
           top = Double.MaxValue,
           right = Double.MinValue,
           bottom = Double.MinValue;

    for (int i = 0; i < paths.Count; i++) {
      Rectangle bounds = ArcConverter.Z(paths[i], widths[i]);
      left = Math.Min(left, bounds.Left);
      right = Math.Max(right, bounds.Right);
      top = Math.Min(top, bounds.Top);
      bottom = Math.Max(bottom, bounds.Bottom);
    }

    // With no recorded paths the sentinels remain, so left is Double.MaxValue and the width is
    // MinValue minus MaxValue, which overflows to negative infinity.
    return (new Rectangle(left, top, right - left, bottom - top));
  }

  void Canvas.xYFgZ(int[] glyphs, DashSegment[] dashes, TextStyle style, BorderStyle3 border, Matrix matrix, double size, bool flag) {}

  /// <summary>
  /// Points are transformed before being stored, so recorded paths are already in the target space.
  /// </summary>
  void Canvas.xYFgZ(Point[] points, Pen pen, Brush brush, Matrix matrix) {
    paths.Add(matrix.Z(points));

    // A width is kept only for a pen with a non-empty fill; otherwise 0 is stored so the list
    // stays aligned with paths.
    if (pen != null && !pen.Fill.IsEmpty) {
      widths.Add(pen.Width);
    } else {
      widths.Add(0);
    }
  }

  void Canvas.xYFgZ(CustomPath path, Pen pen, Brush brush, Matrix matrix) {
    matrix = matrix.hxw();
    // Uses the reciprocals of the path's width and height; a size of 0 or less is treated as 1, so
    // the factor becomes 1 instead of an infinite value.
    matrix.u(1 / ((path.Size.Width <= 0) ? 1 : path.Size.Width), 1 / ((path.Size.Height <= 0) ? 1 : path.Size.Height));

    paths.Add(matrix.Z(ArcConverter.Z(path)));

    if (pen != null && !pen.Fill.IsEmpty) {
      widths.Add(pen.Width);
    } else {
      widths.Add(0);
    }
  }

  void Canvas.xYFgZ(ImageData image, Rectangle bounds, Matrix matrix) {}

  void Canvas.xYFgZ(Element element) {}

  void Canvas.xYFgZ(Rectangle bounds, Matrix matrix) {}

  void Canvas.xYFgZ(Point[] points, Matrix matrix) {}

  void Canvas.xYFgZ(CustomPath path, Matrix matrix) {}

  void Canvas.xYFgZ() {}

  /// <summary>
  /// Clearing first makes each call hold only the geometry of this one shape.
  /// </summary>
  public void Render(ShapeBase shape, RenderOptions options, Matrix matrix) {
    paths.Clear();
    widths.Clear();

    shape.__na363fbbc0b166ad1451e79c2(this, options, shape.Layout.Size, matrix);
  }

  /// <summary>
  /// Uses options with field updating turned off, taken from the shape's own document.
  /// </summary>
  public void Render(ShapeBase shape, Matrix matrix) {
    RenderOptions options = new RenderOptions() {
      cpz = new PaginatorOptions() {
        UpdateFields = false
      },
      u = shape.Document
    };

    this.Render(shape, options, matrix);
  }
}

/// <summary>
/// Color conversion for planar pixel rows: the constructor checks the component count against the
/// input color space, chooses a routine for the input and output pair, builds its lookup tables and
/// sets the output component counts on source.
/// </summary>
internal sealed class PixelConverter {
  /// <summary>
  /// Chosen once in the constructor; Convert always calls through it.
  /// </summary>
  private ConvertDelegate convert;

  private ChunkSource source;

  /// <summary>
  /// Per-component row offsets, set by each Convert call before the routine runs.
  /// </summary>
  private int[] componentOffsets;

  /// <summary>
  /// These four tables hold 16.16 fixed-point chroma terms indexed by a Cb or Cr byte value.
  /// </summary>
  private int[] crToR;

  private int[] cbToB;

  private int[] crToG;

  private int[] cbToG;

  /// <summary>
  /// Three blocks of 256 weighted products for red, green and blue, in that order.
  /// </summary>
  private int[] grayTable;

  public PixelConverter(ChunkSource source) {
    this.source = source;

    switch (source.bcr) {
    case ColorType.Grayscale:
      if (source.bcq != 1) {
        ((ChunkStoreFactory) source).Z(BufferError.BadColorSpace);
      }

      break;

    case ColorType.Rgb:
    case ColorType.YCbCr:
    case ColorType.BgRgb:
    case ColorType.BgYcc:
      if (source.bcq != 3) {
        ((ChunkStoreFactory) source).Z(BufferError.BadColorSpace);
      }

      break;

    case ColorType.Cmyk:
    case ColorType.Ycck:
      if (source.bcq != 4) {
        ((ChunkStoreFactory) source).Z(BufferError.BadColorSpace);
      }

      break;

    case ColorType.NChannel:
      if (source.bcq < 1) {
        ((ChunkStoreFactory) source).Z(BufferError.BadColorSpace);
      }

      break;

    default:
      if (source.bcq < 1) {
        ((ChunkStoreFactory) source).Z(BufferError.BadColorSpace);
      }

      break;
    }

    // Any channel mode other than None is accepted only for Rgb or BgRgb input.
    if (source.uA != ChannelMode.None && source.bcr != ColorType.Rgb && source.bcr != ColorType.BgRgb) {
      ((ChunkStoreFactory) source).Z(BufferError.ConversionNotSupported);
    }

    switch (source.bcs) {
    case ColorType.Grayscale:
      source.c = 1;

      switch (source.bcr) {
      case ColorType.Grayscale:
      case ColorType.YCbCr:
      case ColorType.BgYcc:
        // Only the first plane, luma for YCbCr, is copied; O is cleared on every later component.
        convert = new ConvertDelegate(GrayscaleCopy);

        for (int component = 1; component < source.bcq; component++) {
          source.hwg()[component].O = false;
        }

        break;

      case ColorType.Rgb:
        switch (source.uA) {
        case ChannelMode.None:
          convert = new ConvertDelegate(RgbToGray);

          break;

        case ChannelMode.SubtractGreen:
          convert = new ConvertDelegate(Rgb1ToGray);

          break;

        default:
          ((ChunkStoreFactory) source).Z(BufferError.ConversionNotSupported);

          break;
        }

        // Both RGB routines for gray output read grayTable, so it is built whichever channel mode
        // was chosen.
        BuildGrayTable();

        break;

      default:
        ((ChunkStoreFactory) source).Z(BufferError.ConversionNotSupported);

        break;
      }

      break;

    case ColorType.Rgb:
      source.c = 3;

      switch (source.bcr) {
      case ColorType.Grayscale:
        // GrayToRgb reads all three output channels from plane 0, each at the row offset for its
        // own index.
        convert = new ConvertDelegate(GrayToRgb);

        break;

      case ColorType.YCbCr:
        convert = new ConvertDelegate(YccToRgb);

        BuildYccTables();

        break;

      case ColorType.BgYcc:
        convert = new ConvertDelegate(YccToRgb);

        // BgYcc input uses doubled coefficients but shares YccToRgb with plain YCbCr.
        BuildBgYccTables();

        break;

      case ColorType.Rgb:
        switch (source.uA) {
        case ChannelMode.None:
          convert = new ConvertDelegate(RgbCopy);

          break;

        case ChannelMode.SubtractGreen:
          convert = new ConvertDelegate(Rgb1ToRgb);

          break;

        default:
          ((ChunkStoreFactory) source).Z(BufferError.ConversionNotSupported);

          break;
        }

        break;

      case ColorType.Cmyk:
        convert = new ConvertDelegate(CmykToRgb);

        break;

      case ColorType.Ycck:
        convert = new ConvertDelegate(YcckToRgb);

        BuildYccTables();

        break;

      default:
        ((ChunkStoreFactory) source).Z(BufferError.ConversionNotSupported);

        break;
      }

      break;

    case ColorType.BgRgb:
      source.c = 3;

      if (source.bcr == ColorType.BgRgb) {
        switch (source.uA) {
        case ChannelMode.None:
          convert = new ConvertDelegate(RgbCopy);

          break;

        case ChannelMode.SubtractGreen:
          convert = new ConvertDelegate(Rgb1ToRgb);

          break;

        default:
          ((ChunkStoreFactory) source).Z(BufferError.ConversionNotSupported);

          break;
        }
      } else {
        ((ChunkStoreFactory) source).Z(BufferError.ConversionNotSupported);
      }

      break;

    case ColorType.Cmyk:
      source.c = 4;

      switch (source.bcr) {
      case ColorType.Cmyk:
        convert = new ConvertDelegate(NullConvert);

        break;

      case ColorType.Ycck:
        convert = new ConvertDelegate(YcckToCmyk);

        BuildYccTables();

        break;

      default:
        ((ChunkStoreFactory) source).Z(BufferError.ConversionNotSupported);

        break;
      }

      break;

    case ColorType.NChannel:
      source.c = source.bcq;

      if (source.bcr == ColorType.NChannel) {
        convert = new ConvertDelegate(NullConvert);
      } else {
        ((ChunkStoreFactory) source).Z(BufferError.ConversionNotSupported);
      }

      break;

    default:
      // A color space not listed above passes through unchanged only when input and output match.
      if (source.bcs == source.bcr) {
        source.c = source.bcq;
        convert = new ConvertDelegate(NullConvert);
      } else {
        ((ChunkStoreFactory) source).Z(BufferError.ConversionNotSupported);
      }

      break;
    }

    // A is 1 when bda is set, otherwise the output component count.
    if (source.bda) {
      source.A = 1;
    } else {
      source.A = source.c;
    }
  }

  /// <summary>
  /// Offsets must be stored before dispatching, since every routine reads componentOffsets.
  /// </summary>
  public void Convert(BufferItem[] input, int[] offsets, int row, byte[][] output, int outputRow, int rows) {
    componentOffsets = offsets;
    convert(input, row, output, outputRow, rows);
  }

  /// <summary>
  /// Index i stands for the chroma value i - 128; Fix(1.402) is 91881, so crToR[255] = (91881 * 127
  /// + 32768) &gt;&gt; 16 = 178 and crToR[0] = -179.
  /// </summary>
  private void BuildYccTables() {
    crToR = new int[256];
    cbToB = new int[256];
    crToG = new int[256];
    cbToG = new int[256];

    int i = 0;
    int x = -128;

    while (i <= 255) {
      crToR[i] = ((Fix(1.402) * x + 32768) >> 16);
      cbToB[i] = ((Fix(1.772) * x + 32768) >> 16);

      // Only cbToG carries the 32768 rounding term, so the green sum crToG + cbToG is rounded once
      // when YccToRgb shifts it right by 16.
      crToG[i] = -Fix(0.714136286) * x;
      cbToG[i] = -Fix(0.344136286) * x + 32768;

      ++i;
      ++x;
    }
  }

  private void BuildBgYccTables() {
    crToR = new int[256];
    cbToB = new int[256];
    crToG = new int[256];
    cbToG = new int[256];

    int i = 0;
    int x = -128;

    while (i <= 255) {
      crToR[i] = ((Fix(2.804) * x + 32768) >> 16);
      cbToB[i] = ((Fix(3.544) * x + 32768) >> 16);

      crToG[i] = -Fix(1.428272572) * x;
      cbToG[i] = -Fix(0.688272572) * x + 32768;

      ++i;
      ++x;
    }
  }

  /// <summary>
  /// Writes three bytes per pixel, in R, G, B order, for source.H pixels on each row.
  /// </summary>
  private void YccToRgb(BufferItem[] input, int row, byte[][] output, int outputRow, int rows) {
    int yOffset = componentOffsets[0], cbOffset = componentOffsets[1], crOffset = componentOffsets[2];

    byte[] rangeLimit = source.eA;
    int rangeOffset = source.mA;

    BufferItem yPlane = input[0], cbPlane = input[1], crPlane = input[2];

    for (int r = 0; r < rows; ++r) {
      int pos = 0;

      byte[] yRow = yPlane[row + yOffset];
      byte[] cbRow = cbPlane[row + cbOffset];
      byte[] crRow = crPlane[row + crOffset];

      byte[] outRow = output[outputRow + r];

      for (int x = 0; x < source.H; ++x) {
        // mA offsets every index into the table in eA, so mA must be at least as large as the most
        // negative chroma term, such as -227 from cbToB[0], for the index to stay non-negative.
        int luma = yRow[x] + rangeOffset;

        int cb = cbRow[x];
        int cr = crRow[x];

        outRow[pos++] = rangeLimit[luma + crToR[cr]];
        outRow[pos++] = rangeLimit[luma + ((cbToG[cb] + crToG[cr]) >> 16)];
        outRow[pos++] = rangeLimit[luma + cbToB[cb]];
      }

      ++row;
    }
  }

  private void BuildGrayTable() {
    grayTable = new int[768];

    for (int i = 0; i <= 255; ++i) {
      grayTable[i] = Fix(0.299) * i;
      grayTable[i + 256] = Fix(0.587) * i;
      // The weights become 19595, 38470 and 7471, which sum to 65536, so white gives (255 * 65536
      // + 32768) >> 16 = 255.
      grayTable[i + 512] = (Fix(0.114) * i) + 32768;
    }
  }

  private void RgbToGray(BufferItem[] input, int row, byte[][] output, int outputRow, int rows) {
    int redOffset = componentOffsets[0], greenOffset = componentOffsets[1], blueOffset = componentOffsets[2];

    int width = source.H;

    for (int r = 0; r < rows; ++r) {
      int pos = 0;

      byte[] redRow = input[0][row + redOffset];
      byte[] greenRow = input[1][row + greenOffset];
      byte[] blueRow = input[2][row + blueOffset];
      byte[] outRow = output[outputRow + r];

      for (int x = 0; x < width; ++x) {
        int red = redRow[x];
        int green = greenRow[x];
        int blue = blueRow[x];

        outRow[pos++] = (byte)((grayTable[red] + grayTable[green + 256] + grayTable[blue + 512]) >> 16);
      }

      ++row;
    }
  }

  private void Rgb1ToRgb(BufferItem[] input, int row, byte[][] output, int outputRow, int rows) {
    int redOffset = componentOffsets[0], greenOffset = componentOffsets[1], blueOffset = componentOffsets[2];

    int width = source.H;

    for (int r = 0; r < rows; ++r) {
      int pos = 0;

      byte[] redRow = input[0][row + redOffset];
      byte[] greenRow = input[1][row + greenOffset];
      byte[] blueRow = input[2][row + blueOffset];

      byte[] outRow = output[outputRow + r];

      for (int x = 0; x < width; ++x) {
        int red = redRow[x];
        int green = greenRow[x];
        int blue = blueRow[x];

        // The byte cast wraps mod 256; red 10 with green 200 gives 82.
        outRow[pos] = (byte)(red + green - 128);
        outRow[pos + 1] = (byte)green;
        outRow[pos + 2] = (byte)(blue + green - 128);

        pos += 3;
      }

      ++row;
    }
  }

  private void Rgb1ToGray(BufferItem[] input, int row, byte[][] output, int outputRow, int rows) {
    int redOffset = componentOffsets[0], greenOffset = componentOffsets[1], blueOffset = componentOffsets[2];

    int width = source.H;

    for (int r = 0; r < rows; ++r) {
      int pos = 0;

      byte[] redRow = input[0][row + redOffset];
      byte[] greenRow = input[1][row + greenOffset];
      byte[] blueRow = input[2][row + blueOffset];

      byte[] outRow = output[outputRow + r];

      for (int x = 0; x < width; ++x) {
        int red = redRow[x];
        int green = greenRow[x];
        int blue = blueRow[x];

        // Masking with 255 applies the same wrap as Rgb1ToRgb, so the value stays a valid index
        // into grayTable.
        red = ((red + green - 128) & 255);

        blue = ((blue + green - 128) & 255);

        outRow[pos++] = (byte)((grayTable[red] + grayTable[green + 256] + grayTable[blue + 512]) >> 16);
      }

      ++row;
    }
  }

  private void RgbCopy(BufferItem[] input, int row, byte[][] output, int outputRow, int rows) {
    int redOffset = componentOffsets[0], greenOffset = componentOffsets[1], blueOffset = componentOffsets[2];

    int width = source.H;

    for (int r = 0; r < rows; ++r) {
      int pos = 0;

      byte[] redRow = input[0][row + redOffset];
      byte[] greenRow = input[1][row + greenOffset];
      byte[] blueRow = input[2][row + blueOffset];

      byte[] outRow = output[outputRow + r];

      for (int x = 0; x < width; ++x) {
        outRow[pos] = redRow[x];
        outRow[pos + 1] = greenRow[x];
        outRow[pos + 2] = blueRow[x];

        pos += 3;
      }

      ++row;
    }
  }

  private void YcckToCmyk(BufferItem[] input, int row, byte[][] output, int outputRow, int rows) {
    int yOffset = componentOffsets[0], cbOffset = componentOffsets[1], crOffset = componentOffsets[2], kOffset = componentOffsets[3];

    byte[] rangeLimit = source.eA;
    int rangeOffset = source.mA;

    int width = source.H;

    BufferItem yPlane = input[0], cbPlane = input[1], crPlane = input[2], kPlane = input[3];

    for (int r = 0; r < rows; ++r) {
      int pos = 0;

      byte[] yRow = yPlane[row + yOffset];
      byte[] cbRow = cbPlane[row + cbOffset];
      byte[] crRow = crPlane[row + crOffset];
      byte[] kRow = kPlane[row + kOffset];

      byte[] outRow = output[outputRow + r];

      for (int x = 0; x < width; ++x) {
        // Starting from 255 minus Y and subtracting the chroma terms that YccToRgb adds gives the
        // inverted channels; K is copied unchanged.
        int luma = (rangeOffset + (255 - yRow[x]));

        int cb = cbRow[x];
        int cr = crRow[x];

        outRow[pos++] = rangeLimit[luma - crToR[cr]];
        outRow[pos++] = rangeLimit[luma - ((cbToG[cb] + crToG[cr]) >> 16)];
        outRow[pos++] = rangeLimit[luma - cbToB[cb]];
        outRow[pos++] = kRow[x];
      }

      ++row;
    }
  }

  private void GrayToRgb(BufferItem[] input, int row, byte[][] output, int outputRow, int rows) {
    int firstOffset = componentOffsets[0], secondOffset = componentOffsets[1], thirdOffset = componentOffsets[2];

    int width = source.H;

    for (int r = 0; r < rows; ++r) {
      int pos = 0;

      byte[] firstRow = input[0][row + firstOffset];
      byte[] secondRow = input[0][row + secondOffset];
      byte[] thirdRow = input[0][row + thirdOffset];
      byte[] outRow = output[outputRow + r];

      for (int x = 0; x < width; ++x) {
        outRow[pos] = firstRow[x];
        outRow[pos + 1] = secondRow[x];
        outRow[pos + 2] = thirdRow[x];

        pos += 3;
      }

      ++row;
    }
  }

  private void GrayscaleCopy(BufferItem[] input, int row, byte[][] output, int outputRow, int rows) {
    BufferMath.Z(input[0], row + componentOffsets[0], output, outputRow, rows, source.H);
  }

  private void CmykToRgb(BufferItem[] input, int row, byte[][] output, int outputRow, int rows) {
    int cyanOffset = componentOffsets[0], magentaOffset = componentOffsets[1], yellowOffset = componentOffsets[2], kOffset = componentOffsets[3];

    for (int r = 0; r < rows; ++r) {
      int pos = 0;
      byte[] cyanRow = input[0][row + cyanOffset];
      byte[] magentaRow = input[1][row + magentaOffset];
      byte[] yellowRow = input[2][row + yellowOffset];
      byte[] kRow = input[3][row + kOffset];

      byte[] outRow = output[outputRow + r];

      for (int x = 0; x < source.H; ++x) {
        int cyan = cyanRow[x];
        int magenta = magentaRow[x];
        int yellow = yellowRow[x];
        int k = kRow[x];

        // Integer scaling by K over 255: cyan 200 with K 128 gives 25600 / 255 = 100.
        outRow[pos] = (byte)((cyan * k) / 255);
        outRow[pos + 1] = (byte)((magenta * k) / 255);
        outRow[pos + 2] = (byte)((yellow * k) / 255);

        pos += 3;
      }

      ++row;
    }
  }

  private void YcckToRgb(BufferItem[] input, int row, byte[][] output, int outputRow, int rows) {
    int yOffset = componentOffsets[0], cbOffset = componentOffsets[1], crOffset = componentOffsets[2], kOffset = componentOffsets[3];

    byte[] rangeLimit = source.eA;

    int rangeOffset = source.mA;

    int width = source.H;

    for (int r = 0; r < rows; ++r) {
      int pos = 0;

      byte[] yRow = input[0][row + yOffset];
      byte[] cbRow = input[1][row + cbOffset];
      byte[] crRow = input[2][row + crOffset];
      byte[] kRow = input[3][row + kOffset];

      byte[] outRow = output[outputRow + r];

      for (int x = 0; x < width; ++x) {
        int luma = yRow[x];
        int cb = cbRow[x];
        int cr = crRow[x];

        // The converted value is inverted before the table lookup, then scaled by K below.
        int red = rangeLimit[rangeOffset + 255 - (luma + crToR[cr])];
        int green = rangeLimit[rangeOffset + 255 - (luma + ((cbToG[cb] + crToG[cr]) >> 16))];
        int blue = rangeLimit[rangeOffset + 255 - (luma + cbToB[cb])];

        int k = kRow[x];

        outRow[pos] = (byte)((red * k) / 255);
        outRow[pos + 1] = (byte)((green * k) / 255);
        outRow[pos + 2] = (byte)((blue * k) / 255);

        pos += 3;
      }

      ++row;
    }
  }

  /// <summary>
  /// Interleaves bcq planes: component c of pixel x lands at x * bcq + c, so with four components
  /// pixel 2, component 1 goes to index 9.
  /// </summary>
  private void NullConvert(BufferItem[] input, int row, byte[][] output, int outputRow, int rows) {
    for (int r = 0; r < rows; ++r) {
      for (int component = 0; component < source.bcq; ++component) {
        int inPos = 0;
        int outPos = 0;
        int offset = componentOffsets[component];

        byte[] inRow = input[component][row + offset];
        byte[] outRow = output[outputRow + r];

        for (int x = 0; x < source.H; ++x) {
          outRow[component + outPos] = inRow[inPos];

          outPos += source.bcq;

          ++inPos;
        }
      }

      ++row;
    }
  }

  /// <summary>
  /// Converts to 16.16 fixed point, rounding half up for positive inputs: 0.299 * 65536 = 19595.16
  /// becomes 19595.
  /// </summary>
  private static int Fix(double value) {
    return ((int)(value * 65536 + 0.5));
  }

  private delegate void ConvertDelegate(BufferItem[] input, int row, byte[][] output, int outputRow, int rows);
}

/// <summary>
/// A chain of items joined by names; its measure, text and output come from the links in order, and
/// matching walks the links from last to first.
/// </summary>
internal sealed class FilterChain : IItem {
  private readonly List < ChainLink > links;

  private bool isSealed;

  public FilterChain() {
    links = new List < ChainLink > ();
  }

  /// <summary>
  /// Sum of every link's measure; an empty chain gives the default Measure.
  /// </summary>
  public Measure Measure {
    get {
      Measure total = default(Measure);

      for (int count = links.Count, i = 0; i < count; ++i) {
        total += links[i].Element.Measure;
      }

      return (total);
    }
  }

  public string Text {
    get {
      // Holds 2n + 1 slots but fills only 2n - 1; Concat reads the unused nulls as empty, so links
      // A and B joined by "x" give A.Text + "x" + B.Text.
      string[] parts = new string[2 * links.Count + 1];

      if (links.Count > 0) {
        int pos = 0, last = (links.Count - 1);

        for (int i = 0; i < last; ++i) {
          parts[pos++] = links[i].Element.Text;

          parts[pos++] = links[i].Name;
        }

        parts[pos] = links[last].Element.Text;
      }

      return (String.Concat(parts));
    }
  }

  public int LinkCount() {
    return (links.Count);
  }

  public bool IsSealed() {
    return (isSealed);
  }

  private void SetSealed(bool value) {
    isSealed = value;
  }

  public void Emit(RuleWriter writer) {
    IEnumerable < IItem > elements = links.Select(x => x.Element);
    // The last link's name is left out, matching Text, where the name of link i sits between links
    // i and i + 1.
    IEnumerable < string > names = links.Take(links.Count - 1).Select(x => x.Name);

    writer.h2FgZ(elements, names);
  }

  /// <summary>
  /// Expects at least one link, since links[last] is indexed before any check.
  /// </summary>
  public bool Matches(CallOptions target, CallOptions context) {
    int last = links.Count - 1;

    if (links[last].Element.Matches(target, context)) {
      if (last <= 0) {
        return (true);
      }

      return (this.MatchFrom(last - 1, target, context));
    }

    return (false);
  }

  /// <summary>
  /// A plain add seals the chain after one item, so every later Add or AddWith call does nothing.
  /// </summary>
  public void Add(IItem item) {
    if (!IsSealed()) {
      links.Add(new ChainLink() {
        Element = item,
        Expand = null,
        Name = null
      });

      this.SetSealed(true);
    }
  }

  /// <summary>
  /// The factory supplies the wrapped element, its expansion function and its name; this path
  /// leaves the chain unsealed.
  /// </summary>
  public void AddWith(IItem item, ILinkFactory factory) {
    if (!IsSealed()) {
      links.Add(new ChainLink() {
        Element = factory.L2FgZ(item),
        Expand = factory.Z(),
        Name = factory.isg()
      });
    }
  }

  /// <summary>
  /// Depth-first backtracking: the link's Expand turns the value matched by the next link into
  /// candidates for this link, and the first candidate that matches down to link 0 ends the search
  /// with true.
  /// </summary>
  private bool MatchFrom(int index, CallOptions target, CallOptions context) {
    foreach (CallOptions candidate in links[index].Expand(target)) {
      if (links[index].Element.Matches(candidate, context)) {
        if (index == 0 || this.MatchFrom(index - 1, candidate, context)) {
          return (true);
        }
      }
    }

    return (false);
  }

  private struct ChainLink {
    public string Name;

    /// <summary>
    /// Maps a value matched by the following link into candidate values for this link's element.
    /// </summary>
    public Func < CallOptions, IEnumerable < CallOptions > > Expand;

    public IItem Element;
  }
}
