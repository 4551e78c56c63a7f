/*
 * Keeps one normalized product key from the first Activate call and afterwards accepts only that
 * same key. GenerateParameters then draws a random pair of numbers whose relation depends on the
 * key's type.
 */
using System;

internal sealed class ProductKeyValidator
{
	public ProductKeyValidator()
	{
	}

	public void Activate(string key)
	{
		// The key is upper-cased and trimmed before normalizing, so letter case and surrounding
		// spaces do not matter.
		string text = ProductKeyValidator.NormalizeKey(key.ToUpper().Trim());
		if (this.activated)
		{
			if (this.productKey != text)
			{
				throw new Exception(EmbeddedStrings.GetString(-1352005694));
			}
		}
		else
		{
			this.productKey = text;
			// Set before the null check, so a rejected first key still leaves the validator
			// activated, with a null key.
			this.activated = true;
			if (this.productKey == null)
			{
				throw new Exception(EmbeddedStrings.GetString(-1352006119) + key + EmbeddedStrings.GetString(-1352006144));
			}
		}
	}

	private static string NormalizeKey(string key)
	{
		string[] array = key.Split('-', StringSplitOptions.None);
		// Accepts only the four-groups-of-four dashed form (19 characters in total) and returns
		// its 16 characters without the dashes; anything else gives null.
		if (key.Length == 19)
		{
			if (array.Length != 4)
			{
				return null;
			}
			string[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				if (array2[i].Length != 4)
				{
					return null;
				}
			}
			return array[0] + array[1] + array[2] + array[3];
		}
		return null;
	}

	public bool GenerateParameters(int edition, ref int first, ref int second)
	{
		if (this.productKey == null)
		{
			return false;
		}
		Random random = new Random();
		if (this.productKey[0] == 'E')
		{
			r5.bbc flags;
			int keyEdition;
			string text;
			string text2;
			r5.Z(this.productKey, out flags, out keyEdition, out text, out text2, 'E');
			// The Activated flag is forced on, so the check rests on Licensed, not Trial, not
			// Expired, and a matching edition.
			flags |= r5.bbc.Activated;
			if (ProductKeyValidator.IsEntitled(flags, keyEdition, edition))
			{
				first = random.Next(111, 12567);
				// Example: first 200 and a random 10 give second 430. The difference is always a
				// multiple of 23, from 69 to 41285.
				second = first + 23 * random.Next(3, 1796);
				return true;
			}
		}
		else if (r5.Z(this.productKey) == 'R')
		{
			first = random.Next(1112, 12567);
			second = first - 150;
			return true;
		}
		// Reached for an 'E' key that fails IsEntitled, or when r5.Z does not return 'R'.
		throw new Exception(EmbeddedStrings.GetString(-1352005997));
	}

	private static bool IsEntitled(r5.bbc flags, int keyEdition, int edition)
	{
		return (flags & r5.bbc.Licensed) != 0 && (flags & r5.bbc.Activated) != 0 && (flags & r5.bbc.Trial) == 0 && (flags & r5.bbc.Expired) == 0 && keyEdition == edition;
	}

	private string productKey;

	private bool activated;
}
