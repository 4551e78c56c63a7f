/*
 * A document node whose kind decides how its current value is rendered into its child nodes. It
 * owns one child collection and one FormatOptions instance bound to itself. WriteValue reads the
 * value from the options' validator and then, depending on the kind, writes text, a marker symbol,
 * a selected list item or a formatted date into the children. CreateCopy and CreateFragment build
 * new nodes of the same kind, rebind cloned options to the copy and copy the children only when a
 * deep copy is requested.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed partial class ControlDefinition : NodeAxis, ContainerNode4
{
	/// <summary>
	/// Selects which branch WriteValue takes; kinds without a case leave the children untouched.
	/// </summary>
	private ContainerKind2 kind;

	private FormatOptions properties;

	public ControlDefinition(DocumentModel document, ContainerKind2 kind) : base(document)
	{
		// The child list starts empty, and the other constructors fill it afterwards in the order
		// the items are given.
		this.children = new LinkCollection(this, Array.Empty<NodeKind>());
		this.Kind(kind);
		this.Properties(new FormatOptions(this));
	}

	public ControlDefinition(DocumentModel document, ContainerKind2 kind, params NodeAxis[] items) : this(document, kind)
	{
		foreach (NodeAxis current in items)
		{
			this.Children().Add(current);
		}
	}

	public ControlDefinition(DocumentModel document, ContainerKind2 kind, IEnumerable<NodeAxis> items) : this(document, kind)
	{
		foreach (NodeAxis current in items)
		{
			this.Children().Add(current);
		}
	}

	[SpecialName]
	public override NodeKind CreateRange()
	{
		// Returns the same node kind for every instance, whatever Kind() is.
		return (NodeKind)20;
	}

	public LinkCollection Children()
	{
		return this.children;
	}

	public ContainerKind2 Kind()
	{
		return this.kind;
	}

	internal void Kind(ContainerKind2 value)
	{
		this.kind = value;
	}

	public FormatOptions Properties()
	{
		return this.properties;
	}

	private void Properties(FormatOptions value)
	{
		this.properties = value;
	}

	/// <summary>
	/// Exposes the single child collection, so code that walks containers generically reaches these
	/// children.
	/// </summary>
	IEnumerable<ChildCollection2> ContainerNode4.GetChildCollections()
	{
		return new ChildCollection2[]
		{
			this.Children()
		};
	}

	[SpecialName]
	internal override bool HasMatchingChild()
	{
		// True when any child reports a matching child of its own, so the search recurses through
		// each child's override; an empty child list gives false. The delegate is created on first
		// use and then reused from a static field.
		return this.Children().Any(ChildFilterCache.predicate ?? (ChildFilterCache.predicate = new Func<NodeAxis, bool>(ChildFilterCache.instance.Matches)));
	}

	/// <summary>
	/// The options are cloned for the new owner and the style is cloned only when one exists. A
	/// shallow copy has no children, while a deep copy clones every child recursively.
	/// </summary>
	protected override TreeNode2 CreateCopy(bool deep)
	{
		ControlDefinition copy = new ControlDefinition(base.Context2(), this.Kind());
		copy.Properties(this.Properties().CloneFor(copy));
		copy.SetStyle(this.GetStyle()?.Clone());
		if (deep)
		{
			foreach (NodeAxis current in this.Children())
			{
				copy.Children().Add(current.Clone(true));
			}
		}
		return copy;
	}

	public new ControlDefinition Clone(bool deep)
	{
		return (ControlDefinition)this.CreateCopy(deep);
	}

	public void WriteValue()
	{
		NameMatcher matcher = new NameMatcher();
		// A missing validator leaves the name null, and every branch treats null the same as an
		// empty value.
		matcher.name = this.Properties().Validator()?.GetValue();
		ContainerKind2 kind = this.Kind();
		switch (kind)
		{
			// When there is no value, the Enabled flag is set and the node has no children, the
			// placeholder is shown in grey (128, 128, 128). The grey is set on a cloned format, so
			// the shared Fill settings are left unchanged.
			case (ContainerKind2)11:
			{
				CacheSettings format = this.Properties().Fill();
				if (string.IsNullOrEmpty(matcher.name))
				{
					if (this.Properties().Enabled())
					{
						if (this.Children().Count == 0)
						{
							matcher.name = this.Properties().Placeholder();
							format = format.Clone();
							format.SetDefaultMode(new Color(128, 128, 128));
						}
					}
				}
				// If there is neither a value nor a placeholder, the children are kept as they
				// are.
				if (string.IsNullOrEmpty(matcher.name))
				{
					return;
				}
				// Tabs become spaces, and when Hidden is false a fixed substring is also removed
				// before the text is written.
				matcher.name = matcher.name.Replace('\t', ' ');
				if (!this.Properties().Hidden())
				{
					matcher.name = matcher.name.Replace(EmbeddedStrings.GetString(-1352016235), string.Empty);
				}
				Utf8TextOptions options = new Utf8TextOptions();
				options.SetWriteBom(true);
				this.Children().GetNodeRange().ReplaceMatches(matcher.name, format, options);
				return;
			}
			// Uses the same placeholder rule as the case above, but writes the text through
			// ReplaceWithOptions, with no tab or substring handling.
			case (ContainerKind2)14:
			{
				CacheSettings format2 = this.Properties().Fill();
				if (string.IsNullOrEmpty(matcher.name))
				{
					if (this.Properties().Enabled())
					{
						if (this.Children().Count == 0)
						{
							matcher.name = this.Properties().Placeholder();
							format2 = format2.Clone();
							format2.SetDefaultMode(new Color(128, 128, 128));
						}
					}
				}
				if (string.IsNullOrEmpty(matcher.name))
				{
					return;
				}
				this.Children().GetNodeRange().ReplaceWithOptions(matcher.name, format2);
				return;
			}
			case (ContainerKind2)2:
			{
				// An empty or unparseable value falls back to IsLocked(). When the box is checked
				// the Outline marker is used, otherwise the Border marker; the marker's symbol
				// becomes the text, and its label, when non-empty, is applied to a cloned format.
				bool isChecked = (!string.IsNullOrEmpty(matcher.name)) ? (XmlAttributeConverter.ParseNullableBool(matcher.name) ?? this.Properties().IsLocked()) : this.Properties().IsLocked();
				Marker marker = isChecked ? this.Properties().Outline() : this.Properties().Border();
				CacheSettings format = this.Properties().Fill().Clone();
				if (!string.IsNullOrEmpty(marker.GetLabel()))
				{
					format.SetAllTexts(marker.GetLabel());
				}
				Utf8TextOptions options = new Utf8TextOptions();
				options.SetWriteBom(true);
				this.Children().GetNodeRange().ReplaceMatches(marker.GetSymbol().ToString(), format, options);
				return;
			}
			case (ContainerKind2)4:
			case (ContainerKind2)7:
			{
				// With no value, the current selection is used. Otherwise the first pair whose
				// second element equals the value exactly is chosen. A found pair becomes the
				// selection and its first element, minus a fixed substring, is written; if no pair
				// is found, nothing changes.
				NamePair item = string.IsNullOrEmpty(matcher.name) ? this.Properties().Selected() : this.Properties().Children().FirstOrDefault(new Func<NamePair, bool>(matcher.MatchesName));
				if (item != null)
				{
					this.Properties().Selected(item);
					matcher.name = item.GetFirst().Replace(EmbeddedStrings.GetString(-1352016235), string.Empty);
					Utf8TextOptions options = new Utf8TextOptions();
					options.SetWriteBom(true);
					this.Children().GetNodeRange().ReplaceMatches(matcher.name, this.Properties().Fill(), options);
					return;
				}
				break;
			}
			// With no value, a stored date is formatted with Label as a custom format when Label
			// is set, and with the default format otherwise. If there is no date, the placeholder
			// is shown when Enabled is set and the placeholder is non-empty; otherwise the
			// children are cleared.
			case (ContainerKind2)5:
			{
				if (string.IsNullOrEmpty(matcher.name))
				{
					if (this.Properties().DueDate().HasValue)
					{
						if (!string.IsNullOrEmpty(this.Properties().Label()))
						{
							try
							{
								this.Children().GetNodeRange().ReplaceWithOptions(this.Properties().DueDate().Value.ToString(this.Properties().Label(), this.Properties().Culture() ?? CultureInfo.CurrentCulture), this.Properties().Fill());
								return;
							}
							catch
							{
								// A formatting failure is swallowed and the children keep their
								// previous content.
								return;
							}
						}
						this.Children().GetNodeRange().ReplaceWithOptions(this.Properties().DueDate().Value.ToString(this.Properties().Culture() ?? CultureInfo.CurrentCulture), this.Properties().Fill());
						return;
					}
					if (this.Properties().Enabled())
					{
						if (!string.IsNullOrEmpty(this.Properties().Placeholder()))
						{
							this.Children().GetNodeRange().ReplaceAll(this.Properties().Placeholder());
							return;
						}
					}
					this.Children().Clear();
					return;
				}
				else
				{
					// In mode 2 the raw text, with two fixed substrings removed, is written
					// without any date parsing.
					if (this.Properties().Mode() == (EyKind)2)
					{
						matcher.name = matcher.name.Replace(EmbeddedStrings.GetString(-1352016227), string.Empty).Replace(EmbeddedStrings.GetString(-1352016235), string.Empty);
						this.Children().GetNodeRange().ReplaceWithOptions(matcher.name, this.Properties().Fill());
						return;
					}
					DateTime value;
					// The value must parse as a date in the options' culture, or in the current
					// culture when none is set. On success the date is stored as DueDate and then
					// formatted as above; a value that does not parse changes nothing.
					if (DateTime.TryParse(matcher.name, this.Properties().Culture() ?? CultureInfo.CurrentCulture, DateTimeStyles.None, out value))
					{
						this.Properties().DueDate(new DateTime?(value));
						if (!string.IsNullOrEmpty(this.Properties().Label()))
						{
							try
							{
								this.Children().GetNodeRange().ReplaceWithOptions(value.ToString(this.Properties().Label(), this.Properties().Culture() ?? CultureInfo.CurrentCulture), this.Properties().Fill());
								return;
							}
							catch
							{
								return;
							}
						}
						this.Children().GetNodeRange().ReplaceWithOptions(value.ToString(this.Properties().Culture() ?? CultureInfo.CurrentCulture), this.Properties().Fill());
						return;
					}
					return;
				}
			}
		}
	}

	/// <summary>
	/// Targets the resolver's document and clones the options through the resolver. No style is
	/// copied here, and each child is rebuilt through its own CreateFragment.
	/// </summary>
	internal override TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep)
	{
		ControlDefinition copy = new ControlDefinition(resolver.GetTarget(), this.Kind());
		copy.Properties(this.Properties().CloneFor(copy, resolver));
		if (deep)
		{
			foreach (NodeAxis current in this.Children())
			{
				copy.Children().Add((NodeAxis)current.CreateFragment(resolver, true));
			}
		}
		return copy;
	}

	[Serializable]
	private sealed class ChildFilterCache
	{
		public static Func<NodeAxis, bool> predicate;

		public static readonly ChildFilterCache instance = new ChildFilterCache();

		internal bool Matches(NodeAxis node)
		{
			return node.HasMatchingChild();
		}
	}

	/// <summary>
	/// Carries the value being rendered, so the list lookup in WriteValue can compare each pair
	/// against it.
	/// </summary>
	private sealed class NameMatcher
	{
		public string name;

		internal bool MatchesName(NamePair pair)
		{
			return string.Equals(pair.GetSecond(), this.name);
		}
	}
}
