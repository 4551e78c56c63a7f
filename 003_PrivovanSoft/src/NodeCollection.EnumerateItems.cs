/*
 * Flattens the entries from aljf() into one stream of tree items, in three passes over the same
 * source.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class NodeCollection : IFontSource, IVisitable, IFontMetrics, IFontItem, IEntry, IFontLayout, IChangeNotifier, IFontKerning, IFontSubset, IComposite, IFontNameTable
{
      /// <summary>
      /// First come the children of nodes passing voz. Then, in source order, come the children of
      /// nodes passing the seh check with uem, and any plain items as they are. Last come the
      /// children of nodes passing vpa. A node can match more than one pass.
      /// </summary>
      private IEnumerable<TreeItem2> EnumerateItems()
      {
            var leading = Enumerable.OfType<TreeNode2>(aljf()).Where(new Func<TreeNode2, bool>(ccu.vop.voz));
            var trailing = Enumerable.OfType<TreeNode2>(aljf()).Where(new Func<TreeNode2, bool>(ccu.vop.vpa));

            foreach (TreeNode2 node in leading)
            {
                  foreach (TreeItem2 item in node.aiju)
                  {
                        yield return item;
                  }
            }

            foreach (IEntry entry in aljf())
            {
                  if (entry is TreeNode2)
                  {
                        TreeNode2 node = (TreeNode2)entry;
                        if (!FontNameSplitter.seh(((IFontItem)node).aius, TypeKeys.uem))
                        {
                              continue;
                        }

                        foreach (TreeItem2 item in node.aiju)
                        {
                              yield return item;
                        }
                  }
                  else if (entry is TreeItem2)
                  {
                        yield return (TreeItem2)entry;
                  }
            }

            foreach (TreeNode2 node in trailing)
            {
                  foreach (TreeItem2 item in node.aiju)
                  {
                        yield return item;
                  }
            }
      }
}
