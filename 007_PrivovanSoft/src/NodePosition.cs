/*
 * Represents a position in the document tree: a node, a placement relative to it (Before, After or
 * Inside), a character offset used only Inside a text run, and an optional child collection C.
 * Positions are used to insert content: ResolvePath inserts nodes one after another through
 * ResolveStep, each step starting at the previous step's end. The ResolveRange and Find overloads
 * produce nodes by copying a selection or importing plain text, encoded text or HTML, insert them
 * here and return the end position. GetFormat finds the formatting in effect at the position, and
 * AtOffset turns a character offset within a paragraph into a position.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class NodePosition {
   private CursorPosition placement;
   private int offset;
   private TreeNode2 node;

   /// <summary>
   /// Leaves placement at its default and clears the container and offset; the other constructors
   /// set placement afterwards.
   /// </summary>
   private NodePosition(TreeNode2 node) {
      this.node = node;
      this.C = null;
      this.offset = 0;
   }

   internal NodePosition(TreeNode2 node, CursorPosition placement) : this(node) {
      this.node = node;
      this.placement = placement;
   }

   internal NodePosition(ChildCollection2 container, CursorPosition placement) : this(container.GetOwner(), placement) {
      this.C = container;
   }

   /// <summary>
   /// For offsets from 0 upward, offset 0 gives Before and an offset at or past the run length
   /// gives After. For a run of length 5: 0 gives Before, 2 gives Inside at 2, and 5 or 7 give
   /// After.
   /// </summary>
   internal NodePosition(TextRun5 run, int offset) : this((TreeNode2)run) {
      if (offset == 0) {
         this.placement = CursorPosition.Before;
      } else if (offset >= run.TextBuffer().Z()) {
         this.placement = CursorPosition.After;
      } else {
         this.placement = CursorPosition.Inside;
         this.offset = offset;
      }
   }

   internal CursorPosition GetPlacement() {
      return this.placement;
   }

   internal void SetPlacement(CursorPosition placement) {
      this.placement = placement;
   }

   internal int GetOffset() {
      return this.offset;
   }

   internal void SetOffset(int offset) {
      this.offset = offset;
   }

   internal ChildCollection2 GetContainer() {
      return this.C;
   }

   internal void SetContainer(ChildCollection2 container) {
      this.C = container;
   }

   public TreeNode2 GetNode() {
      return this.node;
   }

   internal void SetNode(TreeNode2 node) {
      this.node = node;
   }

   /// <summary>
   /// Inserts one node at this position, through the container when one is set and otherwise
   /// through the node itself.
   /// </summary>
   internal TextSelection ResolveStep(TreeNode2 child) {
      return this.GetContainer() != null ? this.GetContainer().GetAdjacentRange(child, this) : this.GetNode().InsertChild(child, this);
   }

   /// <summary>
   /// With no nodes, returns an empty selection at this position. Otherwise the selection runs from
   /// the start of the first inserted node to the end of the last. The sequence is enumerated
   /// twice, once by Count and once by foreach.
   /// </summary>
   internal TextSelection ResolvePath(IEnumerable<TreeNode2> nodes) {
      if (Enumerable.Count<TreeNode2>(nodes) == 0) {
         return new TextSelection(this, this);
      } else {
         NodePosition item = (NodePosition)null;
         NodePosition current = this;

         foreach (TreeNode2 context in nodes) {
            TextSelection selection = current.ResolveStep(context);
            if (item == null) {
               item = selection.Start();
            }

            current = selection.End();
         }

         return new TextSelection(item, current);
      }
   }

   /// <summary>
   /// Inserts a copy of the range's nodes here and returns the end. When the range comes from
   /// another document, its nodes are cloned through a ReferenceResolver from that document to this
   /// one.
   /// </summary>
   public NodePosition ResolveRange(TextSelection range) {
      if ((object)this.GetNode().Context2() != (object)range.Start().GetNode().Context2()) {
         ReferenceResolver resolver = new ReferenceResolver(range.Start().GetNode().Context2(), this.GetNode().Context2());
         return this.ResolveRangeAcross(range, resolver);
      } else {
         IEnumerable<TreeNode2> enumerable = range.CopyNodes();
         return this.ResolvePath(enumerable).End();
      }
   }

   public NodePosition ResolveRangeAcross(TextSelection range, ReferenceResolver resolver) {
      // Throws ArgumentException unless the resolver's source is the range's document and its
      // target is this position's document.
      if ((object)range.Start().GetNode().Context2() != (object)resolver.GetSource() || (object)this.GetNode().Context2() != (object)resolver.GetTarget()) {
         throw new ArgumentException(EmbeddedStrings.GetString(-1351912771));
      } else {
         IEnumerable<TreeNode2> enumerable = range.CloneNodes(resolver);
         return this.ResolvePath(enumerable).End();
      }
   }

   /// <summary>
   /// Imports plain text with the given format and options into this document and inserts the
   /// result here. The overloads without a format use GetFormat at this position, and those without
   /// options use a new Utf8TextOptions.
   /// </summary>
   public NodePosition Find(string text, CacheSettings format, Utf8TextOptions options) {
      TextImporter importer = new TextImporter(format);
      IEnumerable<TreeNode2> enumerable = importer.Import(this.GetNode().Context2(), text, options);
      return this.ResolvePath(enumerable).End();
   }

   public NodePosition Find(string text) {
      return this.Find(text, this.GetFormat(), new Utf8TextOptions());
   }

   public NodePosition Find(string text, CacheSettings format) {
      return this.Find(text, format, new Utf8TextOptions());
   }

   public NodePosition Find(string text, Utf8TextOptions options) {
      return this.Find(text, this.GetFormat(), options);
   }

   /// <summary>
   /// Imports the text through DefaultCodec, inserts the result here and returns the end.
   /// </summary>
   public NodePosition Find(string text, TextEncodingSource options) {
      DefaultCodec codec = new DefaultCodec();
      IEnumerable<TreeNode2> enumerable = codec.Import(this.GetNode().Context2(), text, options);
      return this.ResolvePath(enumerable).End();
   }

   /// <summary>
   /// Converts the text as HTML, inserts the resulting nodes here and returns the end.
   /// </summary>
   public NodePosition Find(string text, DocumentOptions options) {
      HtmlDocumentConverter converter = new HtmlDocumentConverter();
      IEnumerable<TreeNode2> enumerable = converter.ConvertHtml(this.GetNode().Context2(), text, options);
      return this.ResolvePath(enumerable).End();
   }

   /// <summary>
   /// Two positions are equal when node, placement, container and offset all match, with node and
   /// container compared by reference.
   /// </summary>
   public override bool Equals(object obj) {
      if (!(obj is NodePosition)) {
         return false;
      } else {
         NodePosition other = (NodePosition)obj;
         return this.node == other.node && this.placement == other.GetPlacement() && this.C == other.GetContainer() && this.offset == other.offset;
      }
   }

   public override int GetHashCode() {
      return base.GetHashCode();
   }

   /// <summary>
   /// Rebuilds the position. An Inside position goes through the run constructor, so an offset that
   /// now lies at 0 or at or past the run's end becomes Before or After. Other placements drop the
   /// offset.
   /// </summary>
   internal NodePosition Normalize() {
      if (this.GetPlacement() == CursorPosition.Inside) {
         return new NodePosition((TextRun5)this.GetNode(), this.GetOffset());
      } else {
         return this.GetContainer() != null ? new NodePosition(this.GetContainer(), this.GetPlacement()) : new NodePosition(this.GetNode(), this.GetPlacement());
      }
   }

   /// <summary>
   /// Descends from the node to a node that carries formatting and returns a Clone() of that
   /// formatting: a run's style, a break's kit(), a field's properties or a SceneNode2's
   /// Context2(). A hyperlink goes to its first child. A paragraph, ContainerElement5,
   /// ControlDefinition, FlattenedRuns or SequenceNode goes to its first matching child for Before
   /// and its last for any other placement. An empty paragraph gives its SecondaryLink(). A null
   /// child or any other node type ends the loop with a new CacheSettings.
   /// </summary>
   internal CacheSettings GetFormat() {
      TreeNode2 item = this.GetNode();

      while (true) {
         if (item is TextRun5) {
            return ((TextRun5)item).Style().Clone();
         }

         if (item is LineBreak) {
            return ((LineBreak)item).kit().Clone();
         } else if (item is FieldNode) {
            return ((FieldNode)item).GetProperties().Clone();
         } else {
            if (item is HyperlinkField) {
               item = ((HyperlinkField)item).Children().FirstOrDefault<NodeAxis>();
            } else {
               if (item is SceneNode2) {
                  return ((SceneNode2)item).Context2().Clone();
               }

               if (item is ControlNode) {
                  ControlNode control = (ControlNode)item;
                  if (control.Context2().Count > 0) {
                     item = this.GetPlacement() == CursorPosition.Before ? control.Context2().FirstOrDefault<NodeAxis>() : control.Context2().LastOrDefault<NodeAxis>();
                  } else {
                     return control.SecondaryLink().Clone();
                  }
               } else {
                  ContainerElement5 container = item as ContainerElement5;
                  if (container != null) {
                     item = this.GetPlacement() == CursorPosition.Before
                        ? container.Context2().Z(true).FirstOrDefault<TreeNode2>(NodePosition.PredicateCache.FirstContainer ?? (NodePosition.PredicateCache.FirstContainer = new Func<TreeNode2, bool>(NodePosition.PredicateCache.Instance.IsContainerLike)))
                        : container.Context2().Z(true).LastOrDefault<TreeNode2>(NodePosition.PredicateCache.LastContainer ?? (NodePosition.PredicateCache.LastContainer = new Func<TreeNode2, bool>(NodePosition.PredicateCache.Instance.IsLastContainerLike)));
                  } else {
                     ControlDefinition definition = item as ControlDefinition;
                     if (definition != null) {
                        item = this.GetPlacement() == CursorPosition.Before
                           ? definition.Context2().Z(true).FirstOrDefault<TreeNode2>(NodePosition.PredicateCache.FirstText ?? (NodePosition.PredicateCache.FirstText = new Func<TreeNode2, bool>(NodePosition.PredicateCache.Instance.IsLeaf)))
                           : definition.Context2().Z(true).LastOrDefault<TreeNode2>(NodePosition.PredicateCache.LastText ?? (NodePosition.PredicateCache.LastText = new Func<TreeNode2, bool>(NodePosition.PredicateCache.Instance.IsLastLeaf)));
                     } else {
                        FlattenedRuns runs = item as FlattenedRuns;
                        if (runs != null) {
                           item = this.GetPlacement() == CursorPosition.Before
                              ? runs.Context2().GetDescendants(true).FirstOrDefault<TreeNode2>(NodePosition.PredicateCache.FirstCompound ?? (NodePosition.PredicateCache.FirstCompound = new Func<TreeNode2, bool>(NodePosition.PredicateCache.Instance.IsCompound)))
                              : runs.Context2().GetDescendants(true).LastOrDefault<TreeNode2>(NodePosition.PredicateCache.LastCompound ?? (NodePosition.PredicateCache.LastCompound = new Func<TreeNode2, bool>(NodePosition.PredicateCache.Instance.IsLastCompound)));
                        } else {
                           SequenceNode sequence = item as SequenceNode;
                           if (sequence == null) {
                              break;
                           }

                           item = this.GetPlacement() == CursorPosition.Before
                              ? sequence.Leaves(true).FirstOrDefault<TreeNode2>(NodePosition.PredicateCache.FirstCompoundOrField ?? (NodePosition.PredicateCache.FirstCompoundOrField = new Func<TreeNode2, bool>(NodePosition.PredicateCache.Instance.IsCompoundOrField)))
                              : sequence.Leaves(true).LastOrDefault<TreeNode2>(NodePosition.PredicateCache.LastCompoundOrField ?? (NodePosition.PredicateCache.LastCompoundOrField = new Func<TreeNode2, bool>(NodePosition.PredicateCache.Instance.IsLastCompoundOrField)));
                        }
                     }
                  }
               }
            }
         }
      }

      return new CacheSettings();
   }

   /// <summary>
   /// Maps a character offset in a paragraph to a position. Text runs count their length, images
   /// and tab breaks count one, and other children count zero. With runs "abc", a tab, then "de":
   /// offset 2 is Inside "abc", offset 3 stops before the tab, and offset 4 gives Before on "de".
   /// Offsets past the end give the paragraph's end.
   /// </summary>
   internal static NodePosition AtOffset(ControlNode control, int offset) {
      if (offset == 0) {
         return ((TreeNode2)control).Range().Start();
      } else {
         foreach (NodeAxis child in control.Context2()) {
            if (child is TextRun5 run) {
               if (offset < run.TextBuffer().Z()) {
                  return new NodePosition(run, offset);
               }

               offset -= run.TextBuffer().Z();
            } else {
               if (offset <= 0) {
                  return ((TreeNode2)child).Range().Start();
               }

               if (child is ImageElement || child is LineBreak && ((LineBreak)child).Z() == BreakKind.Tab) {
                  offset--;
               }
            }
         }

         return ((TreeNode2)control).Range().End();
      }
   }

   /// <summary>
   /// Cached predicates for GetFormat, each created on first use; each First and Last pair tests
   /// the same types.
   /// </summary>
   [Serializable]
   private sealed class PredicateCache {
      public static readonly NodePosition.PredicateCache Instance = new NodePosition.PredicateCache();
      public static Func<TreeNode2, bool> FirstContainer;
      public static Func<TreeNode2, bool> LastContainer;
      public static Func<TreeNode2, bool> FirstText;
      public static Func<TreeNode2, bool> LastText;
      public static Func<TreeNode2, bool> FirstCompound;
      public static Func<TreeNode2, bool> LastCompound;
      public static Func<TreeNode2, bool> FirstCompoundOrField;
      public static Func<TreeNode2, bool> LastCompoundOrField;

      internal bool IsContainerLike(TreeNode2 node) {
         return node is ControlNode || node is ContainerElement5 || node is ControlDefinition;
      }

      internal bool IsLastContainerLike(TreeNode2 node) {
         return node is ControlNode || node is ContainerElement5 || node is ControlDefinition;
      }

      internal bool IsLeaf(TreeNode2 node) {
         return node is NodeAxis;
      }

      internal bool IsLastLeaf(TreeNode2 node) {
         return node is NodeAxis;
      }

      internal bool IsCompound(TreeNode2 node) {
         return node is ControlNode || node is ContainerElement5 || node is ControlDefinition;
      }

      internal bool IsLastCompound(TreeNode2 node) {
         return node is ControlNode || node is ContainerElement5 || node is ControlDefinition;
      }

      internal bool IsCompoundOrField(TreeNode2 node) {
         return node is ControlNode || node is ContainerElement5 || node is ControlDefinition || node is FlattenedRuns;
      }

      internal bool IsLastCompoundOrField(TreeNode2 node) {
         return node is ControlNode || node is ContainerElement5 || node is ControlDefinition || node is FlattenedRuns;
      }
   }
}
