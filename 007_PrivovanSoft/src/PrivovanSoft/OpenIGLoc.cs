/*
 * Holds three small internal types: a rule that checks a box's top edge against a limit looked up
 * per feature, a bit-flag holder with paired getters and setters, and a data source that only
 * forwards its constructor arguments. ThresholdRule reads the request's feature name and
 * comparison mode and the box metrics, and shares no state. FlagSet2 keeps every flag in one field
 * that starts empty.
 */
using SkiaSharp;

namespace PrivovanSoft
{
	internal sealed class ThresholdRule : BaseMatcher
	{
		public ThresholdRule()
		{
		}

		/// <summary>
		/// Returns whether the box top satisfies the looked-up limit, choosing the comparison from
		/// the request's mode.
		/// </summary>
		public bool Evaluate(AccessRequest request, IBoxMetrics metrics)
		{
			// The rule is looked up by the feature name; if no node comes back the rule reports
			// false rather than treating the box as unconstrained.
			INode node = QueryExtensions.ExecuteQuery(RuleSets.WidthRuleA, request.GetFeatureName());
			if (node != null)
			{
				// The same metrics object is passed as render options, so the limit can depend on
				// the box being tested.
				double limit = ValueExtensions.ToDoubleAt(node, (IRenderOptions)metrics, AggregateKind.Height);
				double top = metrics.GetTop();
				// Max is tested before Min, so a request reporting both is treated as a max check.
				// For example, with limit 50 and top 40, it returns true.
				if (request.IsMax())
				{
					return top <= limit;
				}
				if (request.IsMin())
				{
					return top >= limit;
				}
				// With neither mode set, only an exact floating-point match passes.
				return limit == top;
			}
			return false;
		}
	}
}

namespace PrivovanSoft
{
	internal sealed class FlagSet2 : FilterInput
	{
		/// <summary>
		/// All flags live in this one field, so IsEmpty is true only when no bit is set.
		/// </summary>
		private FilterFlags flags;

		internal FlagSet2()
		{
			this.flags = FilterFlags.None;
		}

		public bool IsEnabled()
		{
			return (this.flags & FilterFlags.Enabled) == FilterFlags.Enabled;
		}

		public void SetEnabled(bool value)
		{
			this.UpdateFlag(this.IsEnabled(), value, FilterFlags.Enabled);
		}

		public bool IsVisible()
		{
			return (this.flags & FilterFlags.Visible) == FilterFlags.Visible;
		}

		public void SetVisible(bool value)
		{
			this.UpdateFlag(this.IsVisible(), value, FilterFlags.Visible);
		}

		public bool IsLocked()
		{
			return (this.flags & FilterFlags.Locked) == FilterFlags.Locked;
		}

		public void SetLocked(bool value)
		{
			this.UpdateFlag(this.IsLocked(), value, FilterFlags.Locked);
		}

		public bool IsDirty()
		{
			return (this.flags & FilterFlags.Dirty) == FilterFlags.Dirty;
		}

		public void SetDirty(bool value)
		{
			this.UpdateFlag(this.IsDirty(), value, FilterFlags.Dirty);
		}

		public bool IsSelected()
		{
			return (this.flags & FilterFlags.Selected) == FilterFlags.Selected;
		}

		public void SetSelected(bool value)
		{
			this.UpdateFlag(this.IsSelected(), value, FilterFlags.Selected);
		}

		public bool IsActive()
		{
			return (this.flags & FilterFlags.Active) == FilterFlags.Active;
		}

		public void SetActive(bool value)
		{
			this.UpdateFlag(this.IsActive(), value, FilterFlags.Active);
		}

		public bool IsExpanded()
		{
			return (this.flags & FilterFlags.Expanded) == FilterFlags.Expanded;
		}

		public void SetExpanded(bool value)
		{
			this.UpdateFlag(this.IsExpanded(), value, FilterFlags.Expanded);
		}

		public bool IsHidden()
		{
			return (this.flags & FilterFlags.Hidden) == FilterFlags.Hidden;
		}

		public void SetHidden(bool value)
		{
			this.UpdateFlag(this.IsHidden(), value, FilterFlags.Hidden);
		}

		public bool IsPinned()
		{
			return (this.flags & FilterFlags.Pinned) == FilterFlags.Pinned;
		}

		public void SetPinned(bool value)
		{
			this.UpdateFlag(this.IsPinned(), value, FilterFlags.Pinned);
		}

		public bool IsFocused()
		{
			return (this.flags & FilterFlags.Focused) == FilterFlags.Focused;
		}

		public void SetFocused(bool value)
		{
			this.UpdateFlag(this.IsFocused(), value, FilterFlags.Focused);
		}

		public bool IsEmpty()
		{
			return this.flags == FilterFlags.None;
		}

		/// <summary>
		/// Replaces every flag at once without checking the combination.
		/// </summary>
		public void SetFlags(FilterFlags value)
		{
			this.flags = value;
		}
		/// <summary>
		/// XOR toggles the bit only when the wanted state differs from the current one, so repeated
		/// calls are harmless. For example, with Enabled and Visible set, SetVisible(false) clears
		/// Visible and leaves Enabled.
		/// </summary>
		private void UpdateFlag(bool current, bool value, FilterFlags flag)
		{
			if (value != current)
			{
				this.flags = (this.flags ^ flag);
			}
		}
	}
}

namespace PrivovanSoft
{
	/// <summary>
	/// Adds nothing to the base type beyond an internal constructor.
	/// </summary>
	internal sealed class IndexProvider : DataSourceBase
	{
		internal IndexProvider(DocumentModel document, PageSetup2 setup)
			: base(document, setup)
		{
		}
	}
}
