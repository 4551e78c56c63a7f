/*
 * Integer codes with no members beyond this enum. Code192 through Code240 take consecutive values
 * 192 to 240 by implicit increment, and the last four members set their own values.
 */
namespace MarkerCodes
{
	internal enum MarkerCode
	{
		Code192 = 192,
		Code193,
		Code194,
		Code195,
		Code196,
		Code197,
		Code198,
		Code199,
		Code200,
		Code201,
		Code202,
		Code203,
		Code204,
		Code205,
		Code206,
		Code207,
		Code208,
		Code209,
		Code210,
		Code211,
		Code212,
		Code213,
		Code214,
		Code215,
		Code216,
		Code217,
		Code218,
		Code219,
		Code220,
		Code221,
		Code222,
		Code223,
		Code224,
		Code225,
		Code226,
		Code227,
		Code228,
		Code229,
		Code230,
		Code231,
		Code232,
		Code233,
		Code234,
		Code235,
		Code236,
		Code237,
		Code238,
		Code239,
		Code240,
		/// <summary>
		/// From here each member is given an explicit value, so declaration order no longer follows
		/// numeric order.
		/// </summary>
		Code1 = 1,
		Code256 = 256,
		Code253 = 253,
		Code254 = 254
	}
}
