/*
 * Signed 128-bit integer stored as a signed high word and an unsigned-read low word in two's
 * complement. It supports negation, comparison, addition, subtraction, a widening 64x64 multiply
 * and restoring long division, plus conversion to double. The instance is mutable: Assign,
 * Int128Negate and the + and - operators all write into existing objects.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace  PrivovanSoft.Document
{
	internal class Int128
	{
		#region private fields

		/// <summary>
		/// The value is hi_ * 2^64 + lo_, with lo_ treated as unsigned; the sign lives only in hi_.
		/// </summary>
		private long hi_;
		private long lo_;

		#endregion

		#region public constructors
		
		/// <summary>
		/// A negative input is stored as its magnitude and then negated across all 128 bits, so -1
		/// becomes all ones in both words.
		/// </summary>
		public Int128(long _lo)
		{
			hi_ = 0;
			if (_lo < 0)
			{
				lo_ = -_lo;
				Int128Negate(this);
			}
			else
				lo_ = _lo;
		}

		public Int128()
		{
			hi_ = 0;
			lo_ = 0;
		}

		public Int128(Int128 val)
		{
			Assign(val);
		}
		#endregion /public constructors

		#region public functions/methods
		
		public void Assign(Int128 val)
		{
			hi_ = val.hi_;
			lo_ = val.lo_;
		}

		/// <summary>
		/// Two's-complement negation: invert both words and add one. When lo_ is zero the carry
		/// passes into hi_; otherwise hi_ is only inverted. Negating 1 gives lo_ = -1 and hi_ = -1.
		/// </summary>
		private static void Int128Negate(Int128 val)
		{
			if (val.lo_ == 0)
			{
				if (val.hi_ == 0) //if val == 0 then return
					return;

				val.lo_ = 0;
				val.hi_ = ~val.hi_ + 1;
			}
			else
			{
				val.lo_ = ~val.lo_ + 1;
				val.hi_ = ~val.hi_;
			}
		}

		/// <summary>
		/// Only the high word's sign bit decides the sign.
		/// </summary>
		public bool IsNegative()
		{
			return hi_ < 0;
		}

		/// <summary>
		/// Reference equality first, so two nulls are equal and a single null is unequal.
		/// </summary>
		public static bool operator ==(Int128 val1, Int128 val2)
		{
			if ((object)val1 == (object)val2) //this also covers the (val1==null && val2==null) case
				return true;
			else if ((object)val1 == null || (object)val2 == null) //only val1 or val2 is null so the result must be false
				return false;
			else
				return (val1.hi_ == val2.hi_ && val1.lo_ == val2.lo_);
		}

		public static bool operator !=(Int128 val1, Int128 val2)
		{
			return !(val1 == val2);
		}

		public override bool Equals(System.Object obj)
		{
			if (obj == null)
				return false;

			Int128 i128 = obj as Int128;

			if ((System.Object)i128 == null)
				return false;

			return (i128.hi_ == hi_ && i128.lo_ == lo_);
		}

		public override int GetHashCode()
		{
			return hi_.GetHashCode() ^ lo_.GetHashCode();
		}

		/// <summary>
		/// High words compare signed, low words unsigned; null sorts below any non-null value.
		/// </summary>
		public static bool operator >(Int128 val1, Int128 val2)
		{
			if (val1 == val2)
				return false;
			else if (val2 == (Int128)null)
				return true;
			else if (val1 == (Int128)null)
				return false;

			if (val1.hi_ > val2.hi_)
				return true;
			else if (val1.hi_ < val2.hi_)
				return false;
			else
				return ((UInt64)val1.lo_ > (UInt64)val2.lo_);
		}

		public static bool operator <(Int128 val1, Int128 val2)
		{
			if (val1 == val2)
				return false;
			else if (val2 == (Int128)null)
				return false;
			else if (val1 == (Int128)null)
				return true;

			if (val1.hi_ < val2.hi_)
				return true;
			else if (val1.hi_ > val2.hi_)
				return false;
			else
				return ((UInt64)val1.lo_ < (UInt64)val2.lo_);
		}

		/// <summary>
		/// The sum is written into lhs, which is returned; a low-word result smaller (unsigned)
		/// than rhs.lo_ means a carry into the high word.
		/// </summary>
		public static Int128 operator +(Int128 lhs, Int128 rhs)
		{
			lhs.hi_ += rhs.hi_;
			lhs.lo_ += rhs.lo_;
			if ((UInt64)lhs.lo_ < (UInt64)rhs.lo_)
				lhs.hi_++;
			return lhs;
		}

		/// <summary>
		/// Negates a copy of rhs and adds it, so lhs receives the difference.
		/// </summary>
		public static Int128 operator -(Int128 lhs, Int128 rhs)
		{
			Int128 tmp = new Int128(rhs);
			Int128Negate(tmp);
			lhs += tmp;
			return lhs;
		}

		//nb: Constructing an Int128 from 2 unsigned 64bit integers is
		//currently beyond the capabilities of the Int128 structure.
		//Nevertheless Int128Mul() does return an Int128 struct, and
		//the simplest way to create it is by calling this function...
		public static Int128 Int128Mul(long lhs, long rhs)
		{
			// Works on magnitudes and negates the product at the end when exactly one factor is
			// negative.
			bool negate = (lhs < 0) != (rhs < 0);

			if (lhs < 0)
				lhs = -lhs;
			if (rhs < 0)
				rhs = -rhs;
			// Splits each magnitude into 32-bit halves so each partial product fits in 64 bits.
			UInt64 int1Hi = (UInt64)(lhs) >> 32;
			UInt64 int1Lo = (UInt64)(lhs & 0xFFFFFFFF);
			UInt64 int2Hi = (UInt64)(rhs) >> 32;
			UInt64 int2Lo = (UInt64)(rhs & 0xFFFFFFFF);

			UInt64 a = int1Hi * int2Hi;
			UInt64 b = int1Lo * int2Lo;
			UInt64 c = int1Hi * int2Lo + int1Lo * int2Hi;

			Int128 tmp = new Int128();

			// High word gets hi*hi plus the upper half of the cross terms; the low word gets the
			// cross terms shifted up plus lo*lo, with a carry when it wraps. For 2^32 times 2^32:
			// a = 1, b = c = 0, giving hi_ = 1, lo_ = 0, i.e. 2^64.
			tmp.hi_ = (Int64)(a + (c >> 32));
			tmp.lo_ = (Int64)(c << 32);
			tmp.lo_ += (Int64)(b);
			if ((UInt64)tmp.lo_ < b)
				tmp.hi_++;
			if (negate)
				Int128Negate(tmp);
			return tmp;
		}

		/// <summary>
		/// Restoring long division on magnitudes; the quotient's sign is applied at the end.
		/// </summary>
		public static Int128 operator /(Int128 lhs, Int128 rhs)
		{
			if (rhs.lo_ == 0 && rhs.hi_ == 0)
				throw new ClipperException("(\"Int128 division by zero");

			bool negate = (rhs.hi_ < 0) != (lhs.hi_ < 0);
			Int128 denominator = new Int128(lhs);
			Int128 divisor = new Int128(rhs);

			if (denominator.hi_ < 0)
				Int128Negate(denominator);
			if (divisor.hi_ < 0)
				Int128Negate(divisor);

			// A divisor larger than the dividend gives a quotient of 0.
			if (divisor > denominator)
				return new Int128(0);

			// The divisor is negated so that adding it to the remainder subtracts it.
			Int128Negate(divisor);
			Int128 result = new Int128(0), tmp = new Int128(0);

			// Each of the 128 steps shifts the dividend's top bit into the remainder while the
			// dividend word pair collects quotient bits from the right. For 7 / 2 the quotient is
			// 3.
			for (int i = 0; i < 128; i++)
			{
				result.hi_ <<= 1;
				if (result.lo_ < 0) result.hi_ += 1;
				result.lo_ <<= 1;
				if (denominator.hi_ < 0) result.lo_ += 1;
				denominator.hi_ <<= 1;
				if (denominator.lo_ < 0) denominator.hi_ += 1;
				denominator.lo_ <<= 1;

				tmp.Assign(result);

				result += divisor;
				// A negative trial remainder means the divisor did not fit: restore the saved
				// remainder and leave the quotient bit 0.
				if (result.hi_ < 0)
					result.Assign(tmp);
				else
					denominator.lo_ += 1;
			}

			if (negate)
				Int128Negate(denominator);
			return denominator;
		}

		/// <summary>
		/// Combines the words as hi_ * 2^64 + lo_, with lo_ read as unsigned; negative values are
		/// converted through their magnitude.
		/// </summary>
		public double ToDouble()
		{
			if (hi_ < 0)
			{
				Int128 tmp = new Int128(this);
				Int128Negate(tmp);

				// A negative lo_ is a low half of 2^63 or more when read unsigned, so 2^64 is
				// added back explicitly.
				if (tmp.lo_ < 0)
					return (-(tmp.lo_ + 18446744073709551616.0) - tmp.hi_ * 18446744073709551616.0);
				else
					return (-(Double)(tmp.lo_) - tmp.hi_ * 18446744073709551616.0);
			}
			else
			{
				if (lo_ < 0)
					return (lo_ + 18446744073709551616.0 + hi_ * 18446744073709551616.0);
				else
					return (lo_ + hi_ * 18446744073709551616.0);
			}
		}
		#endregion /public functions/methods
	}
}
