/// <summary>
/// Exact signed 128-bit integer held in two's complement as two 64-bit halves. high carries the
/// sign and low is treated as unsigned bits, so -1 is high = -1 and low = -1 (all bits set).
/// </summary>
internal sealed class WideInteger
{
	private long high;

	private long low;

	public WideInteger(long value)
	{
		high = 0L;
		// A negative value is stored as its magnitude in low and then negated across both halves.
		// For -5, low becomes 5 and Negate turns it into high = -1, low = -5.
		if (value < 0)
		{
			this.low = -value;
			Negate(this);
		}
		else
		{
			this.low = value;
		}
	}

	public WideInteger()
	{
		high = 0L;
		this.low = 0L;
	}

	public WideInteger(WideInteger other)
	{
		this.CopyFrom(other);
	}

	public void CopyFrom(WideInteger other)
	{
		high = other.high;
		this.low = other.low;
	}

	/// <summary>
	/// Two's complement negation in place. When low is zero, no carry leaves low, so only high is
	/// negated; zero stays zero.
	/// </summary>
	private static void Negate(WideInteger value)
	{
		if (value.low == 0L)
		{
			if (value.high != 0L)
			{
				value.high = ~value.high + 1;
			}
		}
		else
		{
			value.low = ~value.low + 1;
			value.high = ~value.high;
		}
	}

	public bool IsNegative()
	{
		return high < 0;
	}

	/// <summary>
	/// Compares by value. Two nulls are equal, and null never equals an instance.
	/// </summary>
	public static bool operator ==(WideInteger left, WideInteger right)
	{
		if ((object)left == right)
		{
			return true;
		}
		if ((object)left == null || (object)right == null)
		{
			return false;
		}
		return left.high == right.high && left.low == right.low;
	}

	public static bool operator !=(WideInteger left, WideInteger right)
	{
		return !(left == right);
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		WideInteger other = obj as WideInteger;
		if ((object)other == null)
		{
			return false;
		}
		return other.high == high && other.low == low;
	}

	/// <summary>
	/// Built from the same two fields Equals compares, so equal values hash alike.
	/// </summary>
	public override int GetHashCode()
	{
		return high.GetHashCode() ^ low.GetHashCode();
	}

	/// <summary>
	/// Null orders below any instance. high is compared signed, and low only breaks ties, compared
	/// unsigned.
	/// </summary>
	public static bool operator >(WideInteger left, WideInteger right)
	{
		if ((object)left == right)
		{
			return false;
		}
		if ((object)right == null)
		{
			return true;
		}
		if ((object)left == null)
		{
			return false;
		}
		if (left.high > right.high)
		{
			return true;
		}
		if (left.high < right.high)
		{
			return false;
		}
		return (ulong)left.low > (ulong)right.low;
	}

	public static bool operator <(WideInteger left, WideInteger right)
	{
		if ((object)left == right)
		{
			return false;
		}
		if ((object)right == null)
		{
			return false;
		}
		if ((object)left == null)
		{
			return true;
		}
		if (left.high < right.high)
		{
			return true;
		}
		if (left.high > right.high)
		{
			return false;
		}
		return (ulong)left.low < (ulong)right.low;
	}

	/// <summary>
	/// Adds into left and returns that same instance, so the caller's left operand changes. A carry
	/// is detected when the unsigned low sum wraps below right.low, e.g. 0xFFFFFFFFFFFFFFFF + 1
	/// gives 0, so high gains 1.
	/// </summary>
	public static WideInteger operator +(WideInteger left, WideInteger right)
	{
		left.high += right.high;
		left.low += right.low;
		if ((ulong)left.low < (ulong)right.low)
		{
			left.high++;
		}
		return left;
	}

	/// <summary>
	/// right is copied before negation so it is left untouched, but left is changed in place
	/// through +=.
	/// </summary>
	public static WideInteger operator -(WideInteger left, WideInteger right)
	{
		WideInteger negated = new WideInteger(right);
		Negate(negated);
		left += negated;
		return left;
	}

	/// <summary>
	/// Multiplies magnitudes split into 32-bit halves and applies the sign at the end. For 2^32 × 3
	/// the only term is the middle one, 3, shifted up 32 bits into low.
	/// </summary>
	public static WideInteger Multiply(long left, long right)
	{
		bool negative = left < 0 != right < 0;
		if (left < 0)
		{
			left = -left;
		}
		if (right < 0)
		{
			right = -right;
		}
		long leftHigh = (long)((ulong)left >> 32);
		WideInteger result;
		ulong leftLow = (ulong)left & 0xFFFFFFFFu;
		ulong rightHigh = (ulong)right >> 32;
		ulong rightLow = (ulong)right & 0xFFFFFFFFu;
		ulong lowProduct;
		ulong highProduct = (ulong)leftHigh * rightHigh;
		lowProduct = leftLow * rightLow;
		ulong middleProduct = (ulong)leftHigh * rightLow + leftLow * rightHigh;
		result = new WideInteger();
		result.high = (long)highProduct + (long)(middleProduct >> 32);
		result.low = (long)middleProduct << 32;
		result.low += (long)lowProduct;
		// Carry out of low into high when adding the low product wraps.
		if ((ulong)result.low < lowProduct)
		{
			result.high++;
		}
		if (negative)
		{
			Negate(result);
		}
		return result;
	}

	/// <summary>
	/// Shift-subtract long division on magnitudes over all 128 bits, truncating toward zero: 7/2 =
	/// 3 and -7/2 = -3. The remainder is discarded.
	/// </summary>
	public static WideInteger operator /(WideInteger left, WideInteger right)
	{
		// A zero divisor throws GeometryException instead of looping.
		if (right.low == 0L && right.high == 0L)
		{
			throw new GeometryException(EmbeddedStrings.GetString(-1351907025));
		}
		bool negative = right.high < 0 != left.high < 0;
		WideInteger quotient = new WideInteger(left);
		WideInteger divisor = new WideInteger(right);
		if (quotient.high < 0)
		{
			Negate(quotient);
		}
		if (divisor.high < 0)
		{
			Negate(divisor);
		}
		// A divisor larger than the dividend's magnitude gives zero without running the loop.
		if (divisor > quotient)
		{
			return new WideInteger(0L);
		}
		// The divisor is negated once so that adding it performs the subtraction inside the loop.
		Negate(divisor);
		WideInteger remainder = new WideInteger(0L);
		WideInteger saved = new WideInteger(0L);
		for (int i = 0; i < 128; i++)
		{
			remainder.high <<= 1;
			if (remainder.low < 0)
			{
				remainder.high++;
			}
			remainder.low <<= 1;
			if (quotient.high < 0)
			{
				remainder.low++;
			}
			quotient.high <<= 1;
			if (quotient.low < 0)
			{
				quotient.high++;
			}
			quotient.low <<= 1;
			saved.CopyFrom(remainder);
			remainder += divisor;
			// A negative trial result means the divisor did not fit, so the remainder is restored
			// and this quotient bit stays 0.
			if (remainder.high < 0)
			{
				remainder.CopyFrom(saved);
			}
			else
			{
				quotient.low++;
			}
		}
		if (negative)
		{
			Negate(quotient);
		}
		return quotient;
	}

	/// <summary>
	/// Negative values are converted through their magnitude with the sign applied afterwards.
	/// 1.8446744073709552E+19 is 2^64, the weight of high, and 9.223372036854776E+18 is 2^63.
	/// </summary>
	public double ToDouble()
	{
		if (high < 0)
		{
			WideInteger magnitude = new WideInteger(this);
			Negate(magnitude);
			if (magnitude.low < 0)
			{
				return (0.0 - (double)(magnitude.low & long.MaxValue)) - 9.223372036854776E+18 - (double)magnitude.high * 1.8446744073709552E+19;
			}
			return (0.0 - (double)magnitude.low) - (double)magnitude.high * 1.8446744073709552E+19;
		}
		if (low < 0)
		{
			return (double)(low & long.MaxValue) + 9.223372036854776E+18 + (double)high * 1.8446744073709552E+19;
		}
		return (double)low + (double)high * 1.8446744073709552E+19;
	}
}
