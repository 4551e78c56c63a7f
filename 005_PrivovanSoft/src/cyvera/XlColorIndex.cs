/*
 * Named integer constants for color index and orientation; private constructors prevent instances.
 */
namespace cyvera
{
	public class XlColorIndex
	{
		public const int xlColorIndexAutomatic = -1000;
		public const int xlColorIndexNone = -2000;

		private XlColorIndex()
			{
			}
	}

	public class XlOrientation
	{
		public const int xlVertical = 255;

		private XlOrientation()
			{
			}
	}
}
