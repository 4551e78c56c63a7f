/*
 * Holds a 2D affine transform as six doubles a to f and applies it to points as row vectors: x' =
 * x·a + y·c + e, y' = x·b + y·d + f. Rotate, Translate, Scale and RotateAround change the matrix
 * in place through Multiply with this on the right. As a result, each newly added step acts on a
 * point before the steps already in the matrix. Equality and hashing compare all six components
 * exactly.
 */
using System;

internal sealed class AffineMatrix : IEquatable<AffineMatrix> {
  
  private readonly double[] elements;
  /// <summary>
  /// The default constructor builds the identity (1, 0, 0, 1, 0, 0), which IsIdentity checks for
  /// component by component.
  /// </summary>
  public AffineMatrix() : this(1.0, 0.0, 0.0, 1.0, 0.0, 0.0) {}
  public AffineMatrix(double a, double b, double c, double d, double e, double f) {
    this.elements = new double[6] {a, b, c, d, e, f};
  }
  public AffineMatrix(double offsetX, double offsetY) : this(1.0, 0.0, 0.0, 1.0, offsetX, offsetY) {}
  public bool IsIdentity() {
    if (this.GetComponentA() == 1.0 && this.GetComponentB() == 0.0 && (this.GetComponentC() == 0.0 && this.GetComponentD() == 1.0) && this.GetComponentE() == 0.0) return this.GetComponentF() == 0.0;
    return false;
  }
  
  public double GetComponentA() {
    return this.elements[0];
  }
  
  public double GetComponentB() {
    return this.elements[1];
  }
  
  public double GetComponentC() {
    return this.elements[2];
  }
  
  public double GetComponentD() {
    return this.elements[3];
  }
  
  public double GetComponentE() {
    return this.elements[4];
  }
  
  public double GetComponentF() {
    return this.elements[5];
  }
  
  public double this[int index] { get {
    return this.elements[index];
  } }
  /// <summary>
  /// The products go into locals first because A or B is this.elements itself, and writing in place
  /// would feed half-updated values into later products. With thisOnLeft false the result is other
  /// × this, so other's effect reaches a point first.
  /// </summary>
  public void Multiply(AffineMatrix other, bool thisOnLeft) {
    double[] A;
    double[] B;
    
    if (thisOnLeft) {
      A = this.elements;
      B = other.elements;
    } else {
      A = other.elements;
      B = this.elements;
    }
    
    double D = A[0] * B[0] + A[1] * B[2];
    double E = A[0] * B[1] + A[1] * B[3];
    double F = A[2] * B[0] + A[3] * B[2];
    double G = A[2] * B[1] + A[3] * B[3];
    double H = A[4] * B[0] + A[5] * B[2] + B[4];
    double I = A[4] * B[1] + A[5] * B[3] + B[5];
    this.elements[0] = D;
    this.elements[1] = E;
    this.elements[2] = F;
    this.elements[3] = G;
    this.elements[4] = H;
    this.elements[5] = I;
  }
  
  public void Rotate(double angle) {
    if (angle == 0.0 || double.IsNaN(angle))
      return;
    
    // Reduces the angle modulo 360, keeping its sign (450 gives 90, -450 gives -90), then converts
    // degrees to radians. For 90 the matrix is (0, 1, -1, 0, 0, 0), which maps point (1, 0) to (0,
    // 1).
    angle %= 360.0;
    angle *= 0.017453292519943295;
    double cos = System.Math.Cos(angle);
    double sin = System.Math.Sin(angle);
    this.Multiply(new AffineMatrix(cos, sin, -sin, cos, 0.0, 0.0), false);
  }
  /// <summary>
  /// Because each call puts its step ahead of the existing ones, a point is first shifted by
  /// -center, then rotated, then shifted back by +center, and only then passes through the earlier
  /// matrix.
  /// </summary>
  public void RotateAround(double angle, Point2D center) {
    this.Translate(center.X(), center.Y());
    this.Rotate(angle);
    this.Translate(-center.X(), -center.Y());
  }
  
  public void Translate(double offsetX, double offsetY) {
    this.Multiply(new AffineMatrix(offsetX, offsetY), false);
  }
  
  public void Scale(double scaleX, double scaleY) {
    this.Multiply(new AffineMatrix(scaleX, 0.0, 0.0, scaleY, 0.0, 0.0), false);
  }
  public Point2D Transform(Point2D point) {
    return new Point2D(point.X() * this.elements[0] + point.Y() * this.elements[2] + this.elements[4], point.X() * this.elements[1] + point.Y() * this.elements[3] + this.elements[5]);
  }
  
  public Point2D[] TransformAll(Point2D[] points) {
    Point2D[] ptsTransformed = new Point2D[points.Length];
    
    for (int index = 0; index < points.Length; ++index)
      ptsTransformed[index] = this.Transform(points[index]);
    
    return ptsTransformed;
  }
  
  public AffineMatrix Clone() {
    return new AffineMatrix(this.elements[0], this.elements[1], this.elements[2], this.elements[3], this.elements[4], this.elements[5]);
  }
  /// <summary>
  /// Combines the six component hashes with multiplier 31, covering the same components that Equals
  /// compares.
  /// </summary>
  public override int GetHashCode() {
    int num = 1;
    
    for (int index = 0; index < 6; ++index)
      num = 31 * num + this.elements[index].GetHashCode();
    
    return num;
  }
  /// <summary>
  /// Components are compared with !=, so a matrix holding NaN equals another only when both are the
  /// same instance.
  /// </summary>
  public override bool Equals(object obj) {
    if (!(obj is AffineMatrix))
      return false;
    if ((object) this == obj)
      return true;
    AffineMatrix matrix = (AffineMatrix) obj;
    
    for (int index = 0; index < 6; ++index) {
      if (this[index] != matrix[index])
        return false;
    }
    
    return true;
  }
  public bool Equals(AffineMatrix other) {
    return this.Equals((object) other);
  }
  /// <summary>
  /// Joins the six components, in order a to f, with the same separator string between each pair.
  /// </summary>
  public override string ToString() {
    return "" + this.elements[0].ToString() + EmbeddedStrings.GetString(-1352011435) + this.elements[1].ToString() + EmbeddedStrings.GetString(-1352011435) + this.elements[2].ToString() + EmbeddedStrings.GetString(-1352011435) + this.elements[3].ToString() + EmbeddedStrings.GetString(-1352011435) + this.elements[4].ToString() + EmbeddedStrings.GetString(-1352011435) + this.elements[5].ToString();
  }
}
