internal sealed partial class ContentCollection : TypedNodeCollection<ElementBase>
{
    /// <summary>
    /// An empty kinds list falls back to the four default kinds in mqb. A non-empty list replaces
    /// them entirely.
    /// </summary>
    internal ContentCollection(TreeNode owner, params ElementKind[] kinds) : base(owner, ((kinds.Length == 0) ? mqb : kinds))
    {
    }

    static ContentCollection()
    {
        mqb = new ElementKind[]
									{
										(ElementKind)3,
										(ElementKind)5,
										(ElementKind)4,
										(ElementKind)19
									};
    }

    /// <summary>
    /// While the collection is empty, the node is added inside wrappers chosen by its type, and
    /// node.ebj() is returned. Once any item exists, the base handles the request. Types it can't
    /// wrap go to the owner's ebm.
    /// </summary>
    internal override InsertResult BuildQuery(TreeNode node, AxisSelector axis)
    {
        if (base.Count > 0)
        {
            return base.BuildQuery(node, axis);
        }

        if (node is ElementBase)
        {
            this.Add((ElementBase)node);
            return node.ebj();
        }

        if (node is ContainerNode2)
        {
            if (!(node.adiy() is ContentElement))
            {
                // ebk(null) is called on the node before wrapping, and the new ContentElement is
                // built from node.ebk() read after that call.
                node.ebk(null);
                this.Add(new ContentElement(node.ebk(), new ContainerNode2[]
				{
					node as ContainerNode2
				}));
                return node.ebj();
            }

            // When the node's adiy() is already a ContentElement, onw(false) on that element gives
            // the wrapper that receives the node, instead of a new plain ContentElement.
            ContentElement content = (node.adiy() as ContentElement).onw(false);
            node.ebk(null);
            content.onw().Add(node as ContainerNode2);
            this.Add(content);
            return node.ebj();
        }
        else
        {
            if (node is AimElement)
            {
                // Without a CicElement parent whose agqx() is set, the node gets a fresh
                // GroupNode2 holding one new CicElement that holds the node.
                if (!(node.adiy() is CicElement) || (node.adiy() as CicElement).agqx() == null)
                {
                    node.ebk(null);
                    this.Add(new GroupNode2(node.ebk(), new CicElement[]
					{
						new CicElement(node.ebk(), new AimElement[]
						{
							node as AimElement
						})
					}));
                    return node.ebj();
                }

                CicElement parentCic = node.adiy() as CicElement;
                GroupNode2 sourceGroup = parentCic.agqx();
                // The group from idz(false) receives every ChildItem listed in the source group's
                // idz(), plus one CicElement from voe(false) that then receives the node.
                GroupNode2 group = sourceGroup.idz(false);
                foreach (ChildItem child in sourceGroup.idz())
                {
                    group.idz().Add(child);
                }

                CicElement cic = parentCic.voe(false);
                group.adxs().Add(cic);
                node.ebk(null);
                cic.voe().Add(node as AimElement);
                this.Add(group);
                return node.ebj();
            }
            else
            {
                // Only a CicElement reaches the code below; every other type goes to the owner's
                // ebm.
                if (!(node is CicElement))
                {
                    return this.Owner().ebm(node, axis);
                }

                if (!(node.adiy() is GroupNode2))
                {
                    node.ebk(null);
                    this.Add(new GroupNode2(node.ebk(), new CicElement[]
					{
						node as CicElement
					}));
                    return node.ebj();
                }

                GroupNode2 sourceGroup = node.adiy() as GroupNode2;
                GroupNode2 group = sourceGroup.idz(false);
                foreach (ChildItem child in sourceGroup.idz())
                {
                    group.idz().Add(child);
                }

                node.ebk(null);
                group.adxs().Add(node as CicElement);
                this.Add(group);
                return node.ebj();
            }
        }
    }

    protected override void RemoveNodeAt(int index)
    {
        ElementBase element = this[index];
        if (element is ContentElement)
        {
            ContentElement content = (ContentElement)element;
            // The tqy call runs before the base removal, while the element is still at index.
            if (content.afbh() != null)
            {
                // The link stays on the element, so a later reinsert registers it again.
                content.ebk().adko().tqy(content.afbh());
            }
        }

        base.RemoveNodeAt(index);
    }

    protected override void InsertNode(int index, TreeNode node)
    {
        // Every Add and Insert from TypedNodeCollection reaches here. So each ContentElement with
        // an afbh() value is passed to tqw before it enters the list, pairing with the tqy call on
        // removal.
        if (node is ContentElement)
        {
            ContentElement content = (ContentElement)node;
            if (content.afbh() != null)
            {
                content.ebk().adko().tqw(content.afbh());
            }
        }

        base.InsertNode(index, node);
    }
}
