/*
 * Lays out a section as columns. It places itself under its owner block or below the previous
 * sibling, then builds column children. Column geometry comes from the root's column settings, or
 * is copied from the group that FindNext returns so that columns line up across groups. Content is
 * then laid out into the columns, with at most one compressed retry when nothing fits. When the
 * retry is not needed and more content or a repeating canvas exists, a binary search looks for a
 * shorter height. After that the group shrinks to its tallest filled column. When GetDefaultSize
 * is false it lays out a ChildLinkNode, chained to the following group's link, and adds that
 * node's height.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class LayoutGroup : LayoutNode2
{
   /// <summary>
   /// Source of the margins, width, column settings and items used during layout; GetDefaultValue
   /// also returns it.
   /// </summary>
   private RootGroup root;

   /// <summary>
   /// Stays null until ComputeLayout creates it on the path where GetDefaultSize is false.
   /// </summary>
   private ChildLinkNode link;

   public LayoutGroup(LayoutNode2 parent, RootGroup root) : base(parent)
   {
      this.root = root;
      this.link = null;
   }

   public override TreeNode2 GetDefaultValue()
   {
      return root;
   }

   /// <summary>
   /// Hides the base GetBounds, so callers holding a LinkedNode or LayoutNode2 reference reach the
   /// base rectangle instead; that is why this class casts to LinkedNode when it means its own
   /// bounds.
   /// </summary>
   public new ChildLinkNode GetBounds()
   {
      return this.link;
   }

   /// <summary>
   /// False whenever the group has no children; otherwise the answer comes from the node that
   /// GetPreviousSiblingInOwner returns.
   /// </summary>
   public override bool GetDefaultSize()
   {
      return HasChildren() && GetPreviousSiblingInOwner().GetDefaultSize();
   }

   /// <summary>
   /// Sets the height to the largest Bottom among filled columns; for example, bottoms of 120 and
   /// 95 give 120. Columns without children are ignored, and with none filled the height becomes 0.
   /// </summary>
   private void FitHeightToColumns()
   {
      double height = 0.0;
      foreach (ChildNode2 column in Children().Where(child => (child as ChildNode2).HasChildren()))
      {
         height = Math.Max(height, column.GetPreviousSiblingInOwner().GetBounds().Bottom());
      }
      ((LinkedNode)this).SetBounds(new Bounds(((LinkedNode)this).GetBounds().X(), ((LinkedNode)this).GetBounds().Y(), ((LinkedNode)this).GetBounds().Width(), height));
   }

   public override LayoutResult ComputeLayout(DocumentState state)
   {
      BlockLayout owner = (BlockLayout)GetOwner();
      // As the first in its owner, it takes its origin from the owner and its width from the
      // owner's content bounds. Otherwise it starts at the previous sibling's bottom, spans the
      // root width inside the margins, and takes the owner height left over below that point.
      if (((LinkedNode)this).GetPreviousSiblingInOwner() == null)
      {
         ((LinkedNode)this).SetBounds(new Bounds(
            ((LinkedNode)owner).GetDefaultSize().X(),
            ((LinkedNode)owner).GetDefaultSize().Y(),
            owner.ComputeContentBounds().Width(),
            owner.ComputeContentBounds().Height() - ((LinkedNode)owner.GetContentArea()).GetBounds().Height()));
      }
      else
      {
         ((LinkedNode)this).SetBounds(new Bounds(
            root.FillStyleValue().Margins().Left(),
            ((LinkedNode)this).GetPreviousSiblingInOwner().GetBounds().Bottom(),
            root.FillStyleValue().Width() - root.FillStyleValue().Margins().Left() - root.FillStyleValue().Margins().Right(),
            ((LinkedNode)owner).GetBounds().Height() - ((LinkedNode)this).GetPreviousSiblingInOwner().GetBounds().Bottom() - ((LinkedNode)owner).GetDefaultSize().Bottom() - ((LinkedNode)owner.GetContentArea()).GetBounds().Height()));
      }
      // Without a group from FindNext, columns come from the root's column settings; with one,
      // each column copies that group's column X and width so that positions match.
      if (FindNext() == null)
      {
         TrackCollection columns = root.FillStyleValue().Columns();
         if (columns.IsUniform())
         {
            // Example: width 500, spacing 20 and three columns give (500 - 40) / 3 = 153.33, with
            // offsets 0, 173.33 and 346.67.
            double columnWidth = (((LinkedNode)this).GetBounds().Width() - columns.Spacing() * (columns.Count - 1)) / columns.Count;
            double offset = 0.0;
            for (int index = 0; index < columns.Count; index++)
            {
               ChildNode2 column = new ChildNode2(this);
               AppendChild(column);
               ((LinkedNode)column).SetBounds(new Bounds(offset, 0.0, columnWidth, ((LinkedNode)this).GetBounds().Height()));
               offset += columnWidth + columns.Spacing();
            }
         }
         else
         {
            double offset = 0.0;
            foreach (LayoutMetrics track in columns)
            {
               ChildNode2 column = new ChildNode2(this);
               AppendChild(column);
               ((LinkedNode)column).SetBounds(new Bounds(offset, 0.0, track.Descent(), ((LinkedNode)this).GetBounds().Height()));
               // Each track's Descent is the column width, and Descent plus Ascent advances the
               // offset; tracks (200, 10) and (150, 0) put columns at 0 and 210.
               offset += track.Descent() + track.Ascent();
            }
         }
      }
      else
      {
         foreach (ChildNode2 source in ((LayoutGroup)FindNext()).Children())
         {
            ChildNode2 column = new ChildNode2(this);
            AppendChild(column);
            ((LinkedNode)column).SetBounds(new Bounds(((LinkedNode)source).GetBounds().X(), 0.0, ((LinkedNode)source).GetBounds().Width(), ((LinkedNode)this).GetBounds().Height()));
         }
      }
      LayoutResult result = LayoutResult.Fit;
      bool hasContent = false;
      if (((LinkedNode)this).GetDefaultSize())
      {
         // Works on a duplicate so that the changes to isCompressed, pages, items and isLinearized
         // stay out of the caller's state.
         DocumentState childState = state.Duplicate();
         childState.isCompressed = false;
         childState.pages = root;
         bool partial;
         while (true)
         {
            partial = false;
            foreach (ChildNode2 column in Children())
            {
               // Every column's layout is handed a fresh value from root.Items().
               childState.items = root.Items();
               result = column.ComputeLayout(childState);
               hasContent |= column.HasChildren();
               if (result == LayoutResult.Cancelled)
               {
                  return LayoutResult.Cancelled;
               }
               // Overflow stops the pass at this column, and result keeps the Overflow value.
               if (result == LayoutResult.Overflow)
               {
                  break;
               }
               partial |= (result == LayoutResult.Partial);
               // Once any column has content, a compressed pass stops there; otherwise
               // isLinearized is cleared for the columns that follow.
               if (hasContent)
               {
                  if (childState.isCompressed)
                  {
                     break;
                  }
                  childState.isLinearized = false;
               }
            }
            if (hasContent)
            {
               break;
            }
            // Nothing fitted and no retry is allowed or the compressed retry failed too, so the
            // whole section reports that it does not fit.
            if (!state.isLinearized || childState.isCompressed)
            {
               return LayoutResult.NoFit;
            }
            // The second pass runs compressed; a failure on that pass returns NoFit above, so
            // there are at most two passes.
            childState.isCompressed = true;
         }
         // Balancing runs only when no column overflowed or was partial, the pass was not
         // compressed, and GetDefaultSize now reports false. It also needs the base GetBounds
         // result to differ from GetPreviousSiblingInOwner, and either a next node after the
         // default value or a relevant form context.
         if (!(result == LayoutResult.Overflow | partial) && !ReferenceEquals(base.GetBounds(), GetPreviousSiblingInOwner()) && !childState.isCompressed && !((LinkedNode)this).GetDefaultSize() && (((LinkedNode)this).GetDefaultValue().Next() != null || ((IEnumerable<RenderContext2>)state.forms).Any(IsRelevantContext)))
         {
            // Binary search over the height: a trial where GetDefaultSize turns true raises low,
            // while one where it stays false lowers high. For H = 400 the first trial is 200; if
            // that gives false, high becomes 200 and the next trial is 100.
            double low = 0.0;
            double trial = ((LinkedNode)this).GetBounds().Height() / 2.0;
            double high = ((LinkedNode)this).GetBounds().Height();
            // Heights of 4 or less skip the search, because the first gap of H / 2 is already
            // within 2.
            if (!(trial - low <= 2.0))
            {
               while (true)
               {
                  ((LinkedNode)this).SetBounds(new Bounds(((LinkedNode)this).GetBounds().X(), ((LinkedNode)this).GetBounds().Y(), ((LinkedNode)this).GetBounds().Width(), trial));
                  foreach (ChildNode2 column in Children())
                  {
                     column.InvalidateFirstChild();
                     ((LinkedNode)column).SetBounds(new Bounds(((LinkedNode)column).GetBounds().X(), 0.0, ((LinkedNode)column).GetBounds().Width(), ((LinkedNode)this).GetBounds().Height()));
                     childState.items = root.Items();
                     column.ComputeLayout(childState);
                  }
                  // Every trial height is followed by a full relayout of every column before
                  // GetDefaultSize is checked.
                  if (((LinkedNode)this).GetDefaultSize())
                  {
                     // With the gap narrow, it returns to high, the last height that was not
                     // rejected, and lays the columns out again because they still hold the
                     // rejected trial.
                     if (trial - low <= 2.0)
                     {
                        ((LinkedNode)this).SetBounds(new Bounds(((LinkedNode)this).GetBounds().X(), ((LinkedNode)this).GetBounds().Y(), ((LinkedNode)this).GetBounds().Width(), high));
                        foreach (ChildNode2 column in Children())
                        {
                           column.InvalidateFirstChild();
                           ((LinkedNode)column).SetBounds(new Bounds(((LinkedNode)column).GetBounds().X(), 0.0, ((LinkedNode)column).GetBounds().Width(), ((LinkedNode)this).GetBounds().Height()));
                           childState.items = root.Items();
                           column.ComputeLayout(childState);
                        }
                        break;
                     }
                     low = trial;
                     trial = (trial + high) / 2.0;
                  }
                  else
                  {
                     // The current trial was accepted and the gap is within 2, so it is kept
                     // without another layout.
                     if (trial - low <= 2.0)
                     {
                        break;
                     }
                     high = trial;
                     trial = (trial + low) / 2.0;
                  }
               }
            }
         }
      }
      // Runs after every layout path, so the group shrinks or grows to its tallest filled column
      // before the link height is added.
      this.FitHeightToColumns();
      if (!((LinkedNode)this).GetDefaultSize())
      {
         // Chains to the following group's link in both directions; without one, the link is built
         // from state.forms instead.
         if (FindNext() != null && ((LayoutGroup)FindNext()).GetBounds() != null)
         {
            ChildLinkNode previousLink = ((LayoutGroup)FindNext()).GetBounds();
            this.link = new ChildLinkNode(this, previousLink);
            ((LinkedNode)previousLink).FirstChild(this.link);
         }
         else
         {
            this.link = new ChildLinkNode(this, state.forms);
         }
         DocumentState linkState = state.Duplicate();
         // isLinearized passes through only when no column received content.
         linkState.isLinearized &= !hasContent;
         linkState.isCompressed = false;
         linkState.pages = root;
         // The link is laid out after the columns, and its height is then added below them.
         this.link.ComputeLayout(linkState);
         ((LinkedNode)this).SetBounds(new Bounds(((LinkedNode)this).GetBounds().X(), ((LinkedNode)this).GetBounds().Y(), ((LinkedNode)this).GetBounds().Width(), ((LinkedNode)this).GetBounds().Height() + ((LinkedNode)this.link).GetBounds().Height()));
      }
      return result;
   }

   public override void RenderChildren(RenderContext context, PaintState paint, AffineMatrix transform)
   {
      // Translate and the group assignment are applied to the Clone results rather than the
      // arguments received, and the link is drawn before the columns.
      transform = transform.Clone();
      transform.Translate(((LinkedNode)this).GetBounds().X(), ((LinkedNode)this).GetBounds().Y());
      paint = paint.Clone();
      paint.group = ((LinkedNode)this).GetDefaultValue() as RootGroup;
      if (this.link != null)
      {
         this.link.RenderChildren(context, paint, transform);
      }
      base.RenderChildren(context, paint, transform);
   }

   /// <summary>
   /// Groups match when they have the same column count and column GetBounds values, and their last
   /// filled columns agree. Agreeing means both are missing, or their GetPreviousSiblingInOwner
   /// nodes share the same default value object and are equivalent.
   /// </summary>
   public override bool IsEquivalentTo(LinkedNode other)
   {
      LayoutGroup group = (LayoutGroup)other;
      if (Children().Count() != group.Children().Count())
      {
         return false;
      }
      // The walk follows this group's chain; because the counts match, the other chain is stepped
      // in parallel.
      ChildNode2 mine = (ChildNode2)base.GetBounds();
      ChildNode2 theirs = (ChildNode2)((LayoutNode2)group).GetBounds();
      while (mine != null)
      {
         if (((LinkedNode)mine).GetBounds() != ((LinkedNode)theirs).GetBounds())
         {
            return false;
         }
         mine = mine.GetNextSiblingInOwner() as ChildNode2;
         theirs = theirs.GetNextSiblingInOwner() as ChildNode2;
      }
      mine = Children().LastOrDefault(child => (child as ChildNode2).HasChildren()) as ChildNode2;
      theirs = group.Children().LastOrDefault(child => (child as ChildNode2).HasChildren()) as ChildNode2;
      if (mine == null && theirs == null)
      {
         return true;
      }
      if (mine == null || theirs == null)
      {
         return false;
      }
      if (!ReferenceEquals(mine.GetPreviousSiblingInOwner().GetDefaultValue(), theirs.GetPreviousSiblingInOwner().GetDefaultValue()))
      {
         return false;
      }
      return mine.GetPreviousSiblingInOwner().IsEquivalentTo(theirs.GetPreviousSiblingInOwner());
   }

   /// <summary>
   /// Connects the base first, then links matching nodes of the two groups.
   /// </summary>
   public override void ConnectTo(LinkedNode other)
   {
      base.ConnectTo(other);
      LayoutGroup group = (LayoutGroup)other;
      // The cast to LayoutNode2 calls the base GetBounds, not the hidden method that returns the
      // other group's link.
      GetPreviousSiblingInOwner().ConnectTo(((LayoutNode2)group).GetBounds());
      // Filled columns are connected only when each group has at least one.
      ChildNode2 last = Children().LastOrDefault(child => (child as ChildNode2).HasChildren()) as ChildNode2;
      ChildNode2 first = group.Children().FirstOrDefault(child => (child as ChildNode2).HasChildren()) as ChildNode2;
      if (last != null && first != null)
         last.GetPreviousSiblingInOwner().ConnectTo(first.GetBounds());
   }

   /// <summary>
   /// Matches a context drawn on this group's root, or any context whose stroke transform mode is
   /// Repeat.
   /// </summary>
   private bool IsRelevantContext(RenderContext2 context)
   {
      return ReferenceEquals(context.Canvas, ((LinkedNode)this).GetDefaultValue()) || context.Canvas.StrokeTransform().Mode() == DisplayMode.Repeat;
   }
}
