/*
 * Holds a mutable pair of ints with get and set methods, a Clone that makes an independent copy,
 * and value equality through Equals and GetHashCode, so a pair used as a hashed key must not
 * change while stored.
 */
using System.Runtime.CompilerServices;

namespace Helpers
{
	internal class IntPair : System.ICloneable
	{
		private int first;

		private int second;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntPair(int a, int b)
		{
			UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
			first = a;
			second = b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public int GetFirst()
		{
			return first;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void SetFirst(int a)
		{
			first = a;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public int GetSecond()
		{
			return second;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public void SetSecond(int a)
		{
			second = a;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public object Clone()
		{
			return new IntPair(first, second);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object a)
		{
			// Equality needs the exact same runtime type, so a subclass instance never equals an
			// IntPair even with equal values.
			if (a == null || GetType() != a.GetType())
			{
				return false;
			}
			IntPair other = (IntPair)a;
			return other.second == second && other.first == first;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// Example: first 2 and second 3 hash to 33*3+2 = 101; large values wrap around in an
			// unchecked context.
			return 33 * second + first;
		}
	}
}
