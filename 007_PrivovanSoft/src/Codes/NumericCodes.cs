/*
 * Named integer constants for code in its assembly to use by name; the class holds no state and no
 * methods, so nothing depends on call order.
 */
namespace Codes {
	internal class NumericCodes {
		/// <summary>
		/// Being const, each value is compiled into the code that reads it, so editing one here
		/// takes effect only after that code is rebuilt.
		/// </summary>
		public const int ValueOne = 1;
		public const int ValueTwo = 2;
		public const int ValueThree = 3;
		public const int ValueFour = 4;
		public const int ValueFive = 5;
		public const int ValueSix = 6;
		public const int ValueEight = 8;
		public const int ValueTen = 10;
		public const int ValueSixteen = 16;
		/// <summary>
		/// Holds the same 16 as ValueSixteen, so the two names compare equal and can be swapped
		/// without changing results.
		/// </summary>
		public const int ValueSixteenB = 16;
		public const int ValueSeventeen = 17;
		/// <summary>
		/// Holds the same 17 as ValueSeventeen, so either name gives identical behaviour.
		/// </summary>
		public const int ValueSeventeenB = 17;
		public const int ValueEighteen = 18;
		public const int ValueNineteen = 19;
		public const int ValueTwenty = 20;
		public const int ValueTwentyOne = 21;
		public const int ValueTwentyTwo = 22;
		public const int ValueTwentyThree = 23;
		public const int ValueTwentyFour = 24;
		public const int ValueTwentyFive = 25;
		public const int ValueTwentySix = 26;
		public const int ValueTwentySeven = 27;
		public const int ValueTwentyEight = 28;
		public const int ValueThirty = 30;
		public const int ValueTwelve = 12;
		public const int ValueThirtyTwo = 32;
		public const int ValueSixtyFour = 64;
		public const int ValueOneHundredTwentyEight = 128;
	}
}
