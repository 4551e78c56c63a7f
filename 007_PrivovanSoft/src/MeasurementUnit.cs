/// <summary>
/// Three measurement unit choices, none, inch and centimeter, numbered 1, 2 and 3.
/// </summary>
internal enum MeasurementUnit : int {
 NONE = 1, 
 INCH = 2, 
 CENTIMETER = 3
}
