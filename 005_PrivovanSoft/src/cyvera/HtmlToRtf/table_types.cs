/*
 * Table states; TABLE_NORMAL is 0 and the default.
 */
namespace cyvera.HtmlToRtf {
  public enum table_types {
    TABLE_NORMAL = 0,
    TABLE_UNCLOSED
  };
}
