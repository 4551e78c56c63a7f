/// <summary>
/// RC4 key length choices, with 40-bit stored as 0 and 128-bit stored as 1.
/// </summary>
internal enum Rc4KeyLength : int {
 RC4_40 = 0, 
 RC4_128 = 1
}
