namespace cyvera {
  // to distinguish shape types
  public enum eShp {
    /// <summary>
    /// None is -1, so Text takes 0 and a zeroed value means Text, not None.
    /// </summary>
    None = -1,
    Text,
    Line,
    BkGround,
    Image
  }
}
