/// <summary>
/// Image data flags with the values 1, 2 and 4, where UNKNOWN is -1, a value that sets every bit.
/// </summary>
[System.Flags]
internal enum ImageDataFlags : int {
 UNKNOWN = -1,
 ENCODING2D = 1, 
 UNCOMPRESSED = 2, 
 FILLBITS = 4
}
