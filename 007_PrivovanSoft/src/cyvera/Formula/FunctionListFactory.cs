/*
 * Builds a FunctionList from a fixed table and returns it. Each entry passes FunctionList.Add a
 * name string from t.ani, an integer id and four more integers, and four entries also pass an int
 * array. Build keeps no state: every call allocates a new list and adds the same entries in the
 * same order.
 */
using cyvera.Formula;
using t=PdfFocus.CommonUtilities;
using cyvera;

namespace cyvera.Formula
{
	/// <summary>
	/// Holds only the static Build method, so instances carry no data.
	/// </summary>
	internal class FunctionListFactory
	{
		/// <summary>
		/// The ids in the second argument rise in ascending order with gaps, and none repeats. A
		/// new entry therefore needs an unused id.
		/// </summary>
		public static FunctionList Build()
		{
			// Build returns the list only after every Add has run, so an exception from any Add
			// reaches the caller with no list.
			FunctionList functionList = new FunctionList();
			// Six-argument form: name, id, then four integers. Across this table the third integer
			// is 0, 1 or 2, the fourth is -1 or 0 through 4, the fifth is 0, 1 or 2, and the sixth
			// is 0 or 1.
			functionList.Add(t.ani(-1437719008), 0, 1, -1, 0, 0);
			// Seven-argument form with a trailing int array. Only ids 1, 101, 102 and 216 use it,
			// with arrays of three, four, four and three elements.
			functionList.Add(t.ani(-1437695872), 1, 0, -1, 1, 0, new int[3]
			{
				1,
				0,
				0
			});
			functionList.Add(t.ani(-1437718820), 2, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718839), 3, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718986), 4, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437718841), 5, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437718795), 6, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437718801), 7, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437718887), 8, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437718893), 9, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437718898), 10, 1, 0, 0, 0);
			functionList.Add(t.ani(-1437718855), 11, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437718861), 12, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437718865), 13, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437718694), 14, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437718698), 15, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718720), 16, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718662), 17, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718668), 18, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437693871), 19, 1, 0, 1, 0);
			functionList.Add(t.ani(-1437718687), 20, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718758), 21, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718764), 22, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718769), 23, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718725), 24, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718731), 25, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718737), 26, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718568), 27, 1, 2, 1, 0);
			functionList.Add(t.ani(-1437718572), 28, 1, -1, 0, 0);
			// The sixth integer is 1 only for ids 29, 63, 74, 75, 76, 77, 78, 125, 148, 221 and
			// 244; every other entry passes 0.
			functionList.Add(t.ani(-1437718589), 29, 0, -1, 0, 1);
			functionList.Add(t.ani(-1437718529), 30, 1, 2, 1, 0);
			functionList.Add(t.ani(-1437718552), 31, 1, 3, 1, 0);
			functionList.Add(t.ani(-1437718558), 32, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718628), 33, 1, 1, 1, 0);
			functionList.Add(t.ani(-1438093371), 34, 1, 0, 1, 0);
			functionList.Add(t.ani(-1437917587), 35, 1, 0, 1, 0);
			functionList.Add(t.ani(-1437718648), 36, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437718654), 37, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437718595), 38, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718601), 39, 1, 2, 1, 0);
			functionList.Add(t.ani(-1437718623), 40, 1, 3, 0, 0);
			functionList.Add(t.ani(-1437719460), 41, 1, 3, 0, 0);
			functionList.Add(t.ani(-1437719479), 42, 1, 3, 0, 0);
			functionList.Add(t.ani(-1437719482), 43, 1, 3, 0, 0);
			functionList.Add(t.ani(-1437719437), 44, 1, 3, 0, 0);
			functionList.Add(t.ani(-1437719444), 45, 1, 3, 0, 0);
			functionList.Add(t.ani(-1437719525), 46, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437719531), 47, 1, 3, 0, 0);
			functionList.Add(t.ani(-1437719538), 48, 1, 2, 1, 0);
			functionList.Add(t.ani(-1437719493), 49, 2, -1, 0, 0);
			functionList.Add(t.ani(-1437719498), 50, 2, -1, 0, 0);
			functionList.Add(t.ani(-1437719518), 51, 2, -1, 0, 0);
			functionList.Add(t.ani(-1437719343), 52, 2, -1, 0, 0);
			// The ids jump from 52 to 56, so no entry is added for 53 to 55.
			functionList.Add(t.ani(-1437693664), 56, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437719348), 57, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437719353), 58, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437719312), 59, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437719318), 60, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437719321), 61, 1, 3, 0, 0);
			functionList.Add(t.ani(-1437719408), 62, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437719414), 63, 1, 0, 1, 1);
			functionList.Add(t.ani(-1437719417), 64, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437719373), 65, 1, 3, 1, 0);
			functionList.Add(t.ani(-1437719380), 66, 1, 3, 1, 0);
			functionList.Add(t.ani(-1437719207), 67, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437719213), 68, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437719217), 69, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437719176), 70, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437719178), 71, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437719197), 72, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437719266), 73, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437719283), 74, 1, 0, 1, 1);
			functionList.Add(t.ani(-1437719289), 75, 1, 1, 0, 1);
			functionList.Add(t.ani(-1437719245), 76, 1, 1, 0, 1);
			functionList.Add(t.ani(-1437719252), 77, 1, 1, 0, 1);
			functionList.Add(t.ani(-1437719078), 78, 0, -1, 0, 1);
			// Ids 79 to 81 get no entry; later gaps follow at 84 and 85, and at 87 to 96.
			functionList.Add(t.ani(-1437719095), 82, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437719100), 83, 2, 1, 1, 0);
			functionList.Add(t.ani(-1437719052), 86, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437719071), 97, 1, 2, 1, 0);
			functionList.Add(t.ani(-1437719139), 98, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437719146), 99, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437719165), 100, 0, -1, 1, 0);
			functionList.Add(t.ani(-1437719106), 101, 1, -1, 0, 0, new int[4]
			{
				1,
				0,
				1,
				1
			});
			functionList.Add(t.ani(-1437979880), 102, 1, -1, 0, 0, new int[4]
			{
				1,
				0,
				1,
				1
			});
			functionList.Add(t.ani(-1437719124), 105, 1, 1, 0, 0);
			functionList.Add(t.ani(-1437717928), 109, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437717934), 111, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437717937), 112, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437717893), 113, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437717897), 114, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437717918), 115, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437717985), 116, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437718005), 117, 1, 2, 1, 0);
			functionList.Add(t.ani(-1437718009), 118, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437717968), 119, 1, 4, 1, 0);
			functionList.Add(t.ani(-1437717970), 120, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437717807), 121, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437717814), 124, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437717817), 125, 1, -1, 0, 1);
			functionList.Add(t.ani(-1437717776), 126, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437717780), 127, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437717861), 128, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437717880), 129, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437974822), 130, 1, 1, 0, 0);
			functionList.Add(t.ani(-1437974729), 131, 1, 1, 0, 0);
			// Ids 132 to 139 are skipped.
			functionList.Add(t.ani(-1437717882), 140, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437717834), 141, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437717850), 142, 1, 3, 1, 0);
			functionList.Add(t.ani(-1437717680), 143, 1, 4, 1, 0);
			functionList.Add(t.ani(-1437717686), 144, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437717692), 148, 0, -1, 1, 1);
			functionList.Add(t.ani(-1437717643), 150, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437717650), 162, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437717734), 163, 1, 1, 2, 0);
			functionList.Add(t.ani(-1437717752), 164, 2, 1, 2, 0);
			functionList.Add(t.ani(-1437717703), 165, 2, 2, 2, 0);
			functionList.Add(t.ani(-1437717707), 167, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437717714), 168, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437717541), 169, 1, -1, 0, 0);
			// Ids 170 to 182 are skipped.
			functionList.Add(t.ani(-1437717546), 183, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437717564), 184, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437717519), 189, 1, 3, 0, 0);
			functionList.Add(t.ani(-1437717522), 190, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437717602), 193, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437717619), 194, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437717626), 195, 1, 3, 0, 0);
			functionList.Add(t.ani(-1437717580), 196, 1, 3, 0, 0);
			functionList.Add(t.ani(-1437717600), 197, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437718436), 198, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718452), 199, 1, 3, 0, 0);
			functionList.Add(t.ani(-1437718406), 212, 1, 2, 1, 0);
			functionList.Add(t.ani(-1437718424), 213, 1, 2, 1, 0);
			functionList.Add(t.ani(-1437718504), 216, 0, -1, 0, 0, new int[3]
			{
				1,
				0,
				1
			});
			functionList.Add(t.ani(-1437718507), 219, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437718525), 220, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437718479), 221, 1, 0, 1, 1);
			functionList.Add(t.ani(-1437718483), 222, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437718489), 227, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437718318), 228, 1, -1, 2, 0);
			functionList.Add(t.ani(-1437718331), 229, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718274), 230, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718293), 231, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718300), 232, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718384), 233, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718388), 234, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718344), 235, 1, 3, 0, 0);
			functionList.Add(t.ani(-1437718347), 244, 1, 1, 1, 1);
			functionList.Add(t.ani(-1437718354), 247, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437718183), 252, 2, 2, 0, 0);
			functionList.Add(t.ani(-1437718199), 261, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718152), 267, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437718166), 269, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437718247), 270, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437718250), 271, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718268), 272, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437718222), 273, 1, 4, 1, 0);
			functionList.Add(t.ani(-1437718238), 274, 1, 2, 1, 0);
			functionList.Add(t.ani(-1437718064), 275, 1, 2, 1, 0);
			functionList.Add(t.ani(-1437718065), 276, 1, 2, 1, 0);
			functionList.Add(t.ani(-1437718022), 277, 1, 3, 1, 0);
			functionList.Add(t.ani(-1437718035), 278, 1, 3, 1, 0);
			functionList.Add(t.ani(-1437718115), 279, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437718122), 280, 1, 3, 1, 0);
			functionList.Add(t.ani(-1437718138), 281, 1, 3, 1, 0);
			functionList.Add(t.ani(-1437718094), 282, 1, 3, 1, 0);
			functionList.Add(t.ani(-1437718097), 283, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437716902), 284, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437716918), 285, 1, 2, 1, 0);
			functionList.Add(t.ani(-1437716922), 286, 1, 4, 1, 0);
			functionList.Add(t.ani(-1437716874), 287, 1, 3, 1, 0);
			functionList.Add(t.ani(-1437716889), 288, 1, 2, 1, 0);
			functionList.Add(t.ani(-1437716971), 289, 1, 4, 1, 0);
			functionList.Add(t.ani(-1437716985), 290, 1, 3, 1, 0);
			functionList.Add(t.ani(-1437716951), 291, 1, 3, 1, 0);
			functionList.Add(t.ani(-1437716956), 292, 1, 3, 1, 0);
			functionList.Add(t.ani(-1437716791), 293, 1, 4, 1, 0);
			functionList.Add(t.ani(-1437716794), 294, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437716746), 295, 1, 3, 1, 0);
			functionList.Add(t.ani(-1437716764), 296, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437716843), 297, 1, 3, 1, 0);
			functionList.Add(t.ani(-1437716857), 298, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437716815), 299, 1, 2, 1, 0);
			functionList.Add(t.ani(-1437716820), 300, 1, 3, 1, 0);
			functionList.Add(t.ani(-1437716646), 301, 1, 3, 1, 0);
			functionList.Add(t.ani(-1437716650), 302, 1, 4, 1, 0);
			// From id 303 through 317 the fifth integer is 2 in every entry.
			functionList.Add(t.ani(-1437716668), 303, 1, 2, 2, 0);
			functionList.Add(t.ani(-1437716622), 304, 1, 2, 2, 0);
			functionList.Add(t.ani(-1437716637), 305, 1, 2, 2, 0);
			functionList.Add(t.ani(-1437716720), 306, 1, 2, 2, 0);
			functionList.Add(t.ani(-1437716722), 307, 1, 2, 2, 0);
			functionList.Add(t.ani(-1437716675), 308, 1, 2, 2, 0);
			functionList.Add(t.ani(-1437716695), 309, 1, 3, 2, 0);
			functionList.Add(t.ani(-1437716698), 310, 1, 2, 2, 0);
			functionList.Add(t.ani(-1437716526), 311, 1, 2, 2, 0);
			functionList.Add(t.ani(-1437716542), 312, 1, 2, 2, 0);
			functionList.Add(t.ani(-1437716496), 313, 1, 2, 2, 0);
			functionList.Add(t.ani(-1437716502), 314, 1, 2, 2, 0);
			functionList.Add(t.ani(-1437716506), 315, 1, 2, 2, 0);
			functionList.Add(t.ani(-1437716590), 316, 1, 4, 2, 0);
			functionList.Add(t.ani(-1437716594), 317, 1, -1, 2, 0);
			functionList.Add(t.ani(-1437716549), 318, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437716553), 319, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437716571), 320, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437717421), 321, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437717425), 322, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437717384), 323, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437717387), 324, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437717407), 325, 1, 2, 0, 0);
			functionList.Add(t.ani(-1437717475), 326, 1, 2, 0, 0);
			functionList.Add(t.ani(-1437717495), 327, 1, 2, 0, 0);
			functionList.Add(t.ani(-1437717498), 328, 1, 2, 0, 0);
			functionList.Add(t.ani(-1437717463), 329, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437717285), 330, 1, -1, 2, 0);
			functionList.Add(t.ani(-1437717292), 331, 1, 2, 0, 0);
			functionList.Add(t.ani(-1437717307), 332, 1, 2, 1, 0);
			functionList.Add(t.ani(-1437717250), 336, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437717280), 337, 1, 2, 1, 0);
			functionList.Add(t.ani(-1437717348), 342, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437717366), 343, 1, 1, 1, 0);
			functionList.Add(t.ani(-1437717320), 344, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437717335), 345, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437717339), 346, 1, 2, 0, 0);
			functionList.Add(t.ani(-1437717165), 347, 1, 1, 0, 0);
			functionList.Add(t.ani(-1437677342), 354, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437717182), 359, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437717134), 360, 1, -1, 1, 0);
			functionList.Add(t.ani(-1437717149), 361, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437717232), 362, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437717235), 363, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437717242), 364, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437717196), 365, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437717216), 366, 1, -1, 0, 0);
			functionList.Add(t.ani(-1437717025), 367, 1, -1, 0, 0);
			return functionList;
		}
	}
}
