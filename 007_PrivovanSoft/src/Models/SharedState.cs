/*
 * A plain mutable holder of five integers and a four-element integer array.
 */
namespace Models
{
	internal class SharedState
	{
		public int FirstValue;

		public int SecondValue;

		public int ThirdValue;

		public int FourthValue;

		public int FifthValue;

		public int[] Buffer = new int[4];
	}
}
