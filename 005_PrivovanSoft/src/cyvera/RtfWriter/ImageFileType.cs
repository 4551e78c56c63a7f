namespace cyvera.RtfWriter {
  /// <summary>
  /// Listed as Png, Gif, Jpg but valued 3, 2, 1. 0 matches no member.
  /// </summary>
  public enum ImageFileType {
		/// <summary>
		/// Portable Network Graphics (*.png)
		/// </summary>
  	Png = 3,

		/// <summary>
		/// Graphics Interchange Format (*.gif)
		/// </summary>    
  	Gif = 2,

		/// <summary>
		/// Joint Photographic Experts Group (*.jpg)
		/// </summary>
        Jpg = 1
  };
}
