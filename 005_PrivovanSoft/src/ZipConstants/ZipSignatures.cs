/*
 * Keeps named ZIP record signatures, reserved flag values and three variant codes as compile-time
 * constants in one static class.
 */
namespace ZipConstants
{
	internal static class ZipSignatures
	{
		public const uint SpanningMarkerSignature = 808471376u;
		public const uint Zip64EndRecordSignature = 101075792u;
		public const uint Zip64LocatorSignature = 117853008u;
		public const uint EndOfCentralDirSignature = 101010256u;
		/// <summary>
		/// These header signatures are int, while the record signatures above are uint.
		/// </summary>
		public const int LocalHeaderSignature = 67324752;
		public const int DataDescriptorSignature = 134695760;
		public const int CentralHeaderSignature = 33639248;
		public const int ReservedFlagsHigh = 192;
		public const int ReservedFlagsLow = 128;
		/// <summary>
		/// The three variant codes are consecutive values, 26126 to 26128.
		/// </summary>
		public const ushort FirstVariantCode = 26126;
		public const ushort SecondVariantCode = 26127;
		public const ushort ThirdVariantCode = 26128;
	}
}
