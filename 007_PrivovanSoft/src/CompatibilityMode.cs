/// <summary>
/// Three compatibility levels stored in one byte, where the On value carries the label BackCompat.
/// </summary>
internal enum CompatibilityMode : byte {
 Off = 0,
 Limited = 1,
 
 [Label("BackCompat")]
 On = 2
}
