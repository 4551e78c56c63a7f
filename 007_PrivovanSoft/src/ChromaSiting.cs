/// <summary>
/// Two chroma siting choices, centered and cosited, stored as int values 1 and 2.
/// </summary>
internal enum ChromaSiting : int {
 CENTERED = 1, 
 COSITED = 2
}
