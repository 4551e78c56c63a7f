using System;
namespace cyvera.HtmlToRtf {
  /// <summary>
  /// Type of painting borders, background color of cell 
  /// </summary>
  public enum ePaintType {
    /// <summary>
    /// Complete is 0. Every partial mode still paints both left and right.
    /// </summary>
    Complete,
    LeftRight,
    LeftTopRight,
    LeftBottomRight
  }
}
