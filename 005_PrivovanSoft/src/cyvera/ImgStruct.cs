namespace cyvera
{
  /// <summary>
  /// Placement, scale and raw bytes of one picture, with the position in the RTF just after its
  /// description.
  /// </summary>
  public class ImgStruct 
  {
    public int width;//размер картинки
    public int heigth;//размер картинки
    public float bposx;//позиция расположения   
    public float bposy;//позиция расположения
    public float dposx;//дополнительная позиция расположения    
    public float dposy;//дополнительная позиция расположения
    /// <summary>
    /// Scale defaults to 1 in the parameterless constructor, so an unset picture is drawn at its
    /// own size.
    /// </summary>
    public float scalx;//шкалирование, возможно отрицательное
    public float scaly;//шкалирование, возможно отрицательное
    public int sPosRtf;
    public int ePosRtf;//позиция в РТФе после описания картинки
    public int typeImage;
    public ByteClass image;

    public ImgStruct()
      {
      width = 0;
      heigth = 0;
      bposx = 0;
      bposy = 0;
      dposx = 0;
      dposy = 0;
      ePosRtf = 0;
      typeImage = 0;
      image = new ByteClass();
      scalx = 1;
      scaly = 1;        
      }

    public ImgStruct(float bx, float by, float dx, float dy, float sx, float sy, int w, int h, int endPosRtf, int typeImg, ByteClass img)
      {
      width = w;
      heigth = h;
      bposx = bx;
      bposy = by;
      dposx = dx;
      dposy = dy;
      scalx = sx;
      scaly = sy;
      ePosRtf = endPosRtf;
      typeImage = typeImg;
      // A new ByteClass is filled from img so the copy does not share the caller's buffer object.
      image = new ByteClass();
      image.Add(img);
      }
    }
}
