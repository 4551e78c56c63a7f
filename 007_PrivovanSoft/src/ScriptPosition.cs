/// <summary>
/// Script positions: normal is 0, superscript is 1 and subscript is 2.
/// </summary>
internal enum ScriptPosition : int {
 Normal = 0, 
 Superscript = 1, 
 Subscript = 2
}
