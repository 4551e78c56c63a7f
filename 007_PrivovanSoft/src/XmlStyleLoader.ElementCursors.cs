/*
 * Two cursors walk XML trees depth-first and stop at the next element the caller must handle.
 * Along the way they descend into wrapper elements and consume some elements on the spot. Each
 * cursor keeps a stack of entered ancestors, so when a child list runs out the walk continues
 * after the wrapper. The small predicate classes compare a NamePair's first or second part, or an
 * element's local name, against a stored value.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

internal sealed partial class XmlStyleLoader : ParserBase
{
	private sealed partial class ElementCursor
	{
		/// <summary>
		/// The first call starts at the root's first child, and later calls move on from the
		/// current node, so the element the caller was just given is never returned again.
		/// </summary>
		public void Advance()
		{
			if (this.current != this.root)
			{
				this.current = this.current.NextNode;
			}
			else
			{
				this.current = this.root.FirstNode;
			}
			while (true)
			{
				if (this.current != null && !(this.current is XElement))
				{
					this.current = this.current.NextNode;
					continue;
				}
				if (this.current == null)
				{
					if (this.ancestors.Count == 0)
					{
						return;
					}
					XElement xelement = this.ancestors.Peek() as XElement;
					// Leaving the element that set pendingParent clears it, which ends the block
					// reading done further down.
					if (xelement.Name.LocalName == EmbeddedStrings.GetString(-1351896803))
					{
						this.pendingParent = null;
					}
					this.current = xelement.NextNode;
					this.ancestors.Pop();
				}
				else
				{
					XElement xelement = this.current as XElement;
					// This element is consumed here: its entries fill the four cursor fields and
					// the walk steps past it.
					if (xelement.Name.LocalName == EmbeddedStrings.GetString(-1351921359))
					{
						CacheSettings r;
						IndexedSlot jz;
						StyleContext zy;
						BookmarkInfo kc;
						this.owner.ReadTargetEntries(xelement, this.context, out r, out jz, out zy, out kc, this.numbering, this.headerPart);
						this.auxBody = r;
						this.bookmarks = jz;
						this.footerPart = zy;
						this.colors = kc;
						this.current = this.current.NextNode;
					}
					else if (xelement.Name.LocalName == EmbeddedStrings.GetString(-1352133684) && xelement.HasElements)
					{
						this.ancestors.Push(xelement);
						this.current = xelement.FirstNode;
					}
					else if (xelement.Name.LocalName == EmbeddedStrings.GetString(-1351896803))
					{
						// Entering this element unbinds mainBody and records the element as
						// pendingParent, so matching children inside it are read into mainBody.
						this.ancestors.Push(xelement);
						this.current = xelement.FirstNode;
						((BoundNode)this.mainBody).ClearBinding();
						this.pendingParent = xelement;
					}
					else if (this.pendingParent != null && xelement.Name.LocalName == EmbeddedStrings.GetString(-1351921369))
					{
						this.owner.ReadBlockContent(this.current as XElement, this.mainBody);
						this.current = this.current.NextNode;
					}
					else
					{
						// Any element not named in these branches stops the walk and stays current
						// for the caller.
						if (!(xelement.Name.LocalName == EmbeddedStrings.GetString(-1351919885)))
						{
							return;
						}
						// Picks the first child that either has the first name and an attribute
						// naming a prefix in XmlNamespaces.NamespacesByPrefix, or has the second
						// name. The outer element is pushed, so the walk resumes after it. With no
						// such child the element is skipped.
						XElement xelement2 = null;
						foreach (XElement xelement3 in xelement.Elements())
						{
							if (xelement3.Name.LocalName == EmbeddedStrings.GetString(-1351921382))
							{
								string b2 = XmlAttributeConverter.ReadAttributeByName<string>(xelement3, EmbeddedStrings.GetString(-1351921393));
								if (!string.IsNullOrEmpty(b2) && XmlNamespaces.NamespacesByPrefix.ContainsKey(b2))
								{
									xelement2 = xelement3;
									break;
								}
							}
							else if (xelement3.Name.LocalName == EmbeddedStrings.GetString(-1351921346))
							{
								xelement2 = xelement3;
								break;
							}
						}
						if (xelement2 != null)
						{
							this.ancestors.Push(xelement);
							this.current = xelement2.FirstNode;
						}
						else
						{
							this.current = this.current.NextNode;
						}
					}
				}
			}
		}
	}

	private sealed class ChildCursor
	{
		private XmlStyleLoader owner;
		private XElement root;
		private XNode current;
		private Stack<XNode> ancestors;
		private PropertyBag2 values;
		private ViewState settings;

		/// <summary>
		/// The constructor advances once, so the cursor already sits on the first stopping element.
		/// </summary>
		public ChildCursor(XmlStyleLoader owner, XElement root)
		{
			this.owner = owner;
			this.root = root;
			this.current = root;
			this.values = new PropertyBag2();
			this.settings = new ViewState();
			this.ancestors = new Stack<XNode>();
			this.Advance();
		}

		public PropertyBag2 GetValues()
		{
			return this.values;
		}

		public ViewState GetSettings()
		{
			return this.settings;
		}

		public XElement GetCurrentElement()
		{
			// Null once the walk has run out of elements.
			return this.current as XElement;
		}

		public void Advance()
		{
			if (this.current != this.root)
			{
				this.current = this.current.NextNode;
			}
			else
			{
				this.current = this.root.FirstNode;
			}
			while (true)
			{
				if (this.current != null && !(this.current is XElement))
				{
					this.current = this.current.NextNode;
					continue;
				}
				if (this.current == null)
				{
					if (this.ancestors.Count == 0)
					{
						return;
					}
					this.current = this.ancestors.Peek().NextNode;
					this.ancestors.Pop();
				}
				else
				{
					XElement xelement = this.current as XElement;
					// These elements are read into the shared values and settings, then skipped.
					if (xelement.Name.LocalName == EmbeddedStrings.GetString(-1351921251))
					{
						this.owner.ReadChildren(xelement, this.values, this.settings);
						this.current = this.current.NextNode;
					}
					else if (xelement.Name.LocalName == EmbeddedStrings.GetString(-1351921315))
					{
						// Descends into this element's first child of the given name in the
						// default namespace, or skips the element when there is no such child.
						XElement xelement2 = XmlElementExtensions.FirstElementByLocalName(xelement, XName.Get(EmbeddedStrings.GetString(-1351921300), XmlNamespaces.DefaultNamespace.NamespaceName));
						if (xelement2 != null)
						{
							this.ancestors.Push(xelement);
							this.current = xelement2.FirstNode;
						}
						else
						{
							this.current = this.current.NextNode;
						}
					}
					else
					{
						if (!(xelement.Name.LocalName == EmbeddedStrings.GetString(-1351921300)))
						{
							return;
						}
						this.ancestors.Push(xelement);
						this.current = xelement.FirstNode;
					}
				}
			}
		}
	}

	private sealed class GroupFilter
	{
		public string Name;

		internal bool Matches(NamePair pair)
		{
			// string.Equals is ordinal and treats two nulls as equal.
			return string.Equals(pair.GetSecond(), this.Name);
		}
	}

	private sealed class MatchPredicate
	{
		public string Value;

		internal bool Matches(NamePair pair)
		{
			return string.Equals(pair.GetFirst(), this.Value);
		}
	}

	private sealed class ElementPredicate
	{
		public LoadMode Kind;

		public Func<XElement, bool> Filter;

		/// <summary>
		/// Compares the element's local name against one of two fixed names, chosen by whether Kind
		/// is Default.
		/// </summary>
		internal bool IsMatch(XElement element)
		{
			return element.Name.LocalName == (this.Kind == LoadMode.Default ? EmbeddedStrings.GetString(-1352009627) : EmbeddedStrings.GetString(-1351920009));
		}
	}
}
