/// <summary>
/// Underline styles, where single is 1 and double is 2, while the accounting variants jump to 33
/// and 34.
/// </summary>
internal enum UnderlineStyle : int {
 None = 0, 
 Single = 1, 
 Double = 2,
 SingleAccounting = 33, 
 DoubleAccounting = 34 
}
