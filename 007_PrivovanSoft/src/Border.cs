/*
 * Holds a border's color source, weight, level and enabled flag as fixed values. It gives borders
 * value equality, so equal borders also share a hash code.
 */
using System.Collections.Generic;

internal sealed partial class Border
{
	
	private readonly double weight;

	private readonly bool enabled;

	private readonly int steps;

	private readonly double level;

	public Border(ColorValue source, double weight, double level, bool enabled)
	{
		iml = source;
		this.weight = weight;
		this.level = level;
		// The level is scaled by 20 and truncated, so levels of 0.52 and 0.54 both give 10 steps.
		steps = (int)(level * 20.0);
		this.enabled = enabled;
	}

	public Border()
	{
		weight = 1.0;
	}

	public ColorValue GetSource()
	{
		return iml;
	}

	public double GetWeight()
	{
		return weight;
	}

	public bool CheckEnabled()
	{
		return enabled;
	}

	public int GetSteps()
	{
		return steps;
	}

	public double GetLevel()
	{
		return level;
	}

	public override bool Equals(object obj)
	{
		if (obj == this)
		{
			return true;
		}
		Border other = obj as Border;
		// Equality compares steps rather than level, so two borders whose levels truncate to the
		// same step count are equal.
		if (other != null && other.GetSource() == GetSource() && other.GetWeight() == GetWeight() && other.GetSteps() == GetSteps())
		{
			return other.CheckEnabled() == CheckEnabled();
		}
		return false;
	}

	public override int GetHashCode()
	{
		unchecked
		{
			int hash = EqualityComparer<ColorValue>.Default.GetHashCode(GetSource());
			// Adding 0.0 turns a weight of -0.0 into 0.0, so weights that == treats as equal also
			// hash alike.
			hash = hash * 31 + (GetWeight() + 0.0).GetHashCode();
			hash = hash * 31 + GetSteps();
			hash = hash * 31 + (CheckEnabled() ? 1 : 0);
			return hash;
		}
	}

	public bool IsSourceReady()
	{
		return GetSource().ksh();
	}
}
