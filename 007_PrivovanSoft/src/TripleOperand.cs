/// <summary>
/// Holds three points and reports the CurveTo tag; Clone builds a new instance from the same three
/// points.
/// </summary>
internal sealed class TripleOperand : CloneableBase
{
   private PointD first;
   private PointD second;
   private PointD third;

   internal TripleOperand(PointD first, PointD second, PointD third) {
      this.first = first;
      this.second = second;
      this.third = third;
   }

   public PointD GetFirst() {
      return this.first;
   }

   public PointD GetSecond() {
      return this.second;
   }

   public PointD GetThird() {
      return this.third;
   }

   /// <summary>
   /// The tag is fixed for every instance.
   /// </summary>
   public override ColorSpaceTag GetTag() {
      return ColorSpaceTag.CurveTo;
   }

   internal override CloneableBase Clone() {
      return new TripleOperand(this.GetFirst(), this.GetSecond(), this.GetThird());
   }
}
