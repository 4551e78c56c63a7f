/*
 * Folds ints into one hash: start at 5381, then for each value multiply by 33 (shift by five plus
 * itself) and XOR it in, so order matters.
 */
namespace PrivovanSoft.Document {
	using System;
	using System.Collections.Generic;

	internal static class HashUtils {
		public static int CombineHashCodes(IEnumerable<Int32> hashCodes) {
			int hash = 5381;
			foreach (Int32 hashCode in hashCodes) {
				hash = ((hash << 5) + hash) ^ hashCode;
			}
			return hash;
		}

		public static int CombineHashCodes(params Int32[] hashCodes) {
			int hash = 5381;
			foreach (Int32 hashCode in hashCodes) {
				hash = ((hash << 5) + hash) ^ hashCode;
			}
			return hash;
		}
	}
}
