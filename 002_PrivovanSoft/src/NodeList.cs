internal sealed partial class NodeList : global::TrackedList<global::Node>
{
	static NodeList()
	{
		// These four kinds are the fallback set that the constructor uses when it is given no
		// kinds of its own.
		ejo = new global::ItemKind[] { global::ItemKind.Group, global::ItemKind.Container, global::ItemKind.Section, global::ItemKind.Block };
	}

	/// <summary>
	/// An empty b array is replaced by the defaults. For example, new NodeList(owner) accepts
	/// Group, Container, Section and Block.
	/// </summary>
	internal NodeList(global::Owner a, params global::ItemKind[] b) : base(a, ((b.Length == 0) ? ejo : b))
	{
	}

	/// <summary>
	/// Wrapping happens only while the list is empty; a non-empty list defers to the base class. A
	/// Node is added as it is. An Element, Leaf or Section is first placed inside a new holder,
	/// which is then added. Every handled branch returns a.uqj(), and any other kind of owner goes
	/// to uzj().
	/// </summary>
	internal override global::IResult Wrap(global::Owner a, global::Context b)
	{
		if (this.Count > 0)
		{
			return base.Wrap(a, b);
		}

		if (a is global::Node)
		{
			base.Add((global::Node)a);
			return a.uqj();
		}

		if (a is global::Element)
		{
			// When the element's aery() is a Group, the Group returned by that parent's ftl(false)
			// receives the element in place of a freshly constructed Group.
			if (a.aery() is global::Group)
			{
				global::Group group = (a.aery() as global::Group).ftl(false);
				a.uqk((global::IParent)null);
				group.ftl().Add(a as global::Element);
				base.Add(group);
			}
			else
			{
				a.uqk((global::IParent)null);
				base.Add(new global::Group(a.uqk(), new global::Element[] { a as global::Element }));
			}

			return a.uqj();
		}

		if (a is global::Leaf)
		{
			// This branch applies only when the Leaf sits in a Section whose afkh() Container is
			// non-null. A Container from slt(false) is filled with every item of the parent's
			// slt(). A Section from ytt(false) is then added to it, holding just this leaf.
			if ((a.aery() is global::Section) && (a.aery() as global::Section).afkh() != null)
			{
				global::Section parentSection = a.aery() as global::Section;
				global::Container parentContainer = parentSection.afkh();
				global::Container container = parentContainer.slt(false);
				
				foreach (global::Item item in parentContainer.slt())
				{
					container.slt().Add(item);
				}

				global::Section section = parentSection.ytt(false);
				container.aeii().Add(section);
				a.uqk((global::IParent)null);
				section.ytt().Add(a as global::Leaf);
				base.Add(container);
			}
			else
			{
				a.uqk((global::IParent)null);
				// Without a usable parent Section, a new Container, Section and Leaf chain is
				// built around the leaf.
				global::Container container = new global::Container(a.uqk(), new global::Section[] { new global::Section(a.uqk(), new global::Leaf[] { a as global::Leaf }) });
				base.Add(container);
			}

			return a.uqj();
		}

		if (a is global::Section)
		{
			if (a.aery() is global::Container)
			{
				global::Container parentContainer = a.aery() as global::Container;
				// The new Container takes a copy of each item in the parent's slt() before the
				// section is added.
				global::Container container = parentContainer.slt(false);
				
				foreach (global::Item item in parentContainer.slt())
				{
					container.slt().Add(item);
				}

				a.uqk((global::IParent)null);
				container.aeii().Add(a as global::Section);
				base.Add(container);
			}
			else
			{
				a.uqk((global::IParent)null);
				global::Container container = new global::Container(a.uqk(), new global::Section[] { a as global::Section });
				base.Add(container);
			}

			return a.uqj();
		}

		return this.uzj().__n5828e87e51ae41549637d477(a, b);
	}

	protected override void RemoveItem(int a)
	{
		// The node is read before base.RemoveItem runs, while index a still refers to it. For a
		// Group with a non-null acqe(), xen is applied to that value and ftl is cleared.
		global::Node b = this[a];
		if (b is global::Group)
		{
			var c = (global::Group)b;
			if (c.acqe() != null)
			{
				c.uqk().aerb().xen(c.acqe());
				c.ftl((global::Parent)null);
			}
		}

		base.RemoveItem(a);
	}

	protected override void SetItem(int a, global::Owner b)
	{
		if (b is global::Group)
		{
			var c = (global::Group)b;
			if (c.acqe() != null)
			{
				// Unlike RemoveItem, the incoming Group goes through xem and its ftl is left
				// untouched.
				c.uqk().aerb().xem(c.acqe());
			}
		}

		base.SetItem(a, b);
	}
}
