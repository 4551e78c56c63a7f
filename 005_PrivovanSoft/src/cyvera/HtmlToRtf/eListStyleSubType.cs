/*
 * List marker styles. LIST_STANDARD is 0, and the bullet styles (UL) come before the numbered
 * styles (OL).
 */
namespace cyvera.HtmlToRtf {
  public enum eListStyleSubType {
    LIST_STANDARD = 0,
    LIST_NONE ,
    LIST_UL_DISC,
    LIST_UL_CIRCLE,
    LIST_UL_SQUARE,
    LIST_OL_LOWER_ROMAN,
    LIST_OL_UPPER_ROMAN,
    LIST_OL_LOWER_ALPHA,
    LIST_OL_UPPER_ALPHA,
    LIST_OL_ARABIC
  };
}
