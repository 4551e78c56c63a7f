/// <summary>
/// Walks a CompletionOption tree from a fixed root using a current cursor, which moves only when a
/// method returns a node (or through SetCurrent); otherwise the method returns null. Every
/// candidate goes through AcceptNode: it returns Skip when ExtensionHelpers.HasElementFlag fails
/// for whatToShow, and otherwise uses the filter result, which defaults to Accept when filter is
/// null. In NextNode and PreviousNode, Reject excludes a node together with its descendants, while
/// Skip still lets them be visited. No move climbs above root.
/// </summary>
internal sealed class TreeNavigator : ITreeWalker
{
	private readonly CompletionOption root;

	private readonly ShowFlags whatToShow;

	private readonly NodeFilter filter;

	private CompletionOption current;

	public TreeNavigator(CompletionOption root, ShowFlags whatToShow, NodeFilter filter)
	{
		this.root = root;
		this.whatToShow = whatToShow;
		this.filter = filter ?? ((CompletionOption node) => FilterResult.Accept);
		current = this.root;
	}

	public CompletionOption GetRoot()
	{
		return root;
	}

	public ShowFlags GetWhatToShow()
	{
		return whatToShow;
	}

	public NodeFilter GetFilter()
	{
		return filter;
	}

	public CompletionOption GetCurrent()
	{
		return current;
	}

	public void SetCurrent(CompletionOption node)
	{
		current = node;
	}

	public CompletionOption NextNode()
	{
		CompletionOption node = current;
		FilterResult result = FilterResult.Accept;
		while (node != null)
		{
			if (result != FilterResult.Reject && node.O)
			{
				node = node.D;
				result = AcceptNode(node);
				if (result == FilterResult.Accept)
				{
					current = node;
					return node;
				}
				continue;
			}
			while (node != root)
			{
				CompletionOption sibling = node.M;
				if (sibling != null)
				{
					node = sibling;
					break;
				}
				node = node.b;
			}
			if (node == root)
			{
				return null;
			}
			result = AcceptNode(node);
			if (result == FilterResult.Accept)
			{
				current = node;
				return node;
			}
		}
		return null;
	}

	public CompletionOption PreviousNode()
	{
		CompletionOption node = current;
		while (node != null && node != root)
		{
			CompletionOption sibling = node.e;
			while (sibling != null)
			{
				node = sibling;
				FilterResult result = AcceptNode(node);
				while (result != FilterResult.Reject && node.O)
				{
					node = node.t;
					result = AcceptNode(node);
				}
				if (result == FilterResult.Accept)
				{
					current = node;
					return node;
				}
				sibling = node.e;
			}
			if (node == root || node.b == null)
			{
				break;
			}
			node = node.b;
			if (AcceptNode(node) == FilterResult.Accept)
			{
				current = node;
				return node;
			}
		}
		return null;
	}

	public CompletionOption ParentNode()
	{
		CompletionOption node = current;
		while (node != null && node != root)
		{
			node = node.b;
			if (node != null && AcceptNode(node) == FilterResult.Accept)
			{
				current = node;
				return node;
			}
		}
		return null;
	}

	public CompletionOption FirstChild()
	{
		CompletionOption node = current?.D;
		while (node != null)
		{
			FilterResult result = AcceptNode(node);
			if (result == FilterResult.Accept)
			{
				current = node;
				return node;
			}
			if (result == FilterResult.Skip)
			{
				CompletionOption child = node.D;
				if (child != null)
				{
					node = child;
					continue;
				}
			}
			while (node != null)
			{
				CompletionOption sibling = node.M;
				if (sibling != null)
				{
					node = sibling;
					break;
				}
				CompletionOption parent = node.b;
				if (parent == null || parent == root || parent == current)
				{
					node = null;
				}
				else
				{
					node = parent;
				}
			}
		}
		return null;
	}

	public CompletionOption LastChild()
	{
		CompletionOption node = current?.t;
		while (node != null)
		{
			FilterResult result = AcceptNode(node);
			if (result == FilterResult.Accept)
			{
				current = node;
				return node;
			}
			if (result == FilterResult.Skip)
			{
				CompletionOption child = node.t;
				if (child != null)
				{
					node = child;
					continue;
				}
			}
			while (node != null)
			{
				CompletionOption sibling = node.e;
				if (sibling != null)
				{
					node = sibling;
					break;
				}
				CompletionOption parent = node.b;
				if (parent == null || parent == root || parent == current)
				{
					node = null;
				}
				else
				{
					node = parent;
				}
			}
		}
		return null;
	}

	public CompletionOption PreviousSibling()
	{
		CompletionOption node = current;
		if (node != root)
		{
			while (node != null)
			{
				CompletionOption sibling = node.e;
				while (sibling != null)
				{
					node = sibling;
					FilterResult result = AcceptNode(node);
					if (result == FilterResult.Accept)
					{
						current = node;
						return node;
					}
					sibling = node.t;
					if (result == FilterResult.Reject || sibling == null)
					{
						sibling = node.e;
					}
				}
				node = node.b;
				if (node == null || node == root || AcceptNode(node) == FilterResult.Accept)
				{
					break;
				}
			}
		}
		return null;
	}

	public CompletionOption NextSibling()
	{
		CompletionOption node = current;
		if (node != root)
		{
			while (node != null)
			{
				CompletionOption sibling = node.M;
				while (sibling != null)
				{
					node = sibling;
					FilterResult result = AcceptNode(node);
					if (result == FilterResult.Accept)
					{
						current = node;
						return node;
					}
					sibling = node.D;
					if (result == FilterResult.Reject || sibling == null)
					{
						sibling = node.M;
					}
				}
				node = node.b;
				if (node == null || node == root || AcceptNode(node) == FilterResult.Accept)
				{
					break;
				}
			}
		}
		return null;
	}

	private FilterResult AcceptNode(CompletionOption node)
	{
		if (!ExtensionHelpers.HasElementFlag(whatToShow, node))
		{
			return FilterResult.Skip;
		}
		return filter.Invoke(node);
	}
}
