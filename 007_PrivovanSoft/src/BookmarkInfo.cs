/*
 * Record holding a kind, a label, a timestamp, a source tree node and a target run, plus the
 * collection that owns it. DetachSource and DetachTarget cut the source's link in opposite ways
 * depending on kind. One group of kinds clears the source's back reference, the other removes the
 * source from its parent list, and both then ask Owner to drop the record. Setters are internal,
 * so only this assembly changes the state. Clone copies the values but leaves Source and Owner
 * unset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class BookmarkInfo {
    /// <summary>
    /// Collection that holds this record; both detach methods call its Detach when it is set.
    /// </summary>
    internal ItemCollection2 Owner;
    /// <summary>
    /// A new record starts with kind Z, an empty label, DateTime.MinValue and no source or target.
    /// </summary>
    private ListKind kind = ListKind.Z;
    private string label = string.Empty;
    private DateTime timestamp = DateTime.MinValue;
    private TreeNode2 source = null;
    private CharacterRun target = null;

    internal BookmarkInfo() { }

    public ListKind Kind() {
        return this.kind;
    }

    internal void Kind(ListKind value) {
        this.kind = value;
    }

    public string Label() {
        return this.label;
    }

    internal void Label(string value) {
        this.label = value;
    }

    public DateTime Timestamp() {
        return this.timestamp;
    }

    internal void Timestamp(DateTime value) {
        this.timestamp = value;
    }

    public TreeNode2 Source() {
        return this.source;
    }

    internal void Source(TreeNode2 value) {
        this.source = value;
    }

    public CharacterRun Target() {
        return this.target;
    }

    internal void Target(CharacterRun value) {
        this.target = value;
    }

    /// <summary>
    /// Kinds Z and y only clear the source's link back to this record. Kinds u and C take the
    /// source out of the tree. Any other kind changes nothing in the switch but is still detached
    /// from Owner.
    /// </summary>
    public void DetachSource() {
        switch( this.Kind() ) {
            case ListKind.Z:
            case ListKind.y:
            if( this.Source() is NodeAxis ) {
                ((NodeAxis) this.Source()).Z((BookmarkInfo) null);
            } else if( this.Source() is ControlNode ) {
                ((ControlNode) this.Source()).SetAttachment(null);
            }
            break;
            case ListKind.u:
            case ListKind.C:
            // Nothing is removed when the source is missing or already has no parent.
            if( this.Source() != null && this.Source().Parent() != null ) {
                // A ControlNode whose Context2() holds any node that is unrelated to this kind
                // only loses its attachment. Otherwise the source is removed from its parent,
                // which must be an IList or the cast throws.
                if( this.Source() is ControlNode && ((ControlNode) this.Source()).Context2().Any(this.IsUnrelated) ) {
                    ((ControlNode) this.Source()).SetAttachment(null);
                } else {
                    ((IList) this.Source().Parent()).Remove(this.Source());
                }//else
            }//if
            break;
        }//switch

        // Runs for every kind, so the record always leaves its owner once Owner is set.
        if( this.Owner != null ) {
            this.Owner.Detach(this);
        }//if
    }//func

    /// <summary>
    /// Mirror of DetachSource: kinds Z and y take the source out of the tree, while kinds u and C
    /// only clear its back link.
    /// </summary>
    public void DetachTarget() {
        switch( this.Kind() ) {
            case ListKind.Z:
            case ListKind.y:
            if( this.Source() != null && this.Source().Parent() != null ) {
                if( this.Source() is ControlNode && ((ControlNode) this.Source()).Context2().Any(this.IsUnrelatedToTarget) ) {
                    ((ControlNode) this.Source()).SetAttachment(null);
                } else {
                    ((IList) this.Source().Parent()).Remove(this.Source());
                }//else
            }//if
            break;
            case ListKind.u:
            case ListKind.C:
            if( this.Source() is NodeAxis ) {
                ((NodeAxis) this.Source()).Z((BookmarkInfo) null);
            } else if( this.Source() is ControlNode ) {
                ((ControlNode) this.Source()).SetAttachment(null);
            }
            break;
        }//switch

        if( this.Owner != null ) {
            this.Owner.Detach(this);
        }//if
    }//func

    /// <summary>
    /// The clone shares the same target object. It has no source and no owner, so detaching it does
    /// not touch the original's tree.
    /// </summary>
    internal BookmarkInfo Clone() {
        return new BookmarkInfo() {
            kind = this.kind,
            label = this.label,
            timestamp = this.timestamp,
            target = this.target,
        };
    }//func

    /// <summary>
    /// A node counts as unrelated when node.jtv() is null or its Kind differs from this record's
    /// kind.
    /// </summary>
    private bool IsUnrelated(NodeAxis node) {
        return node.jtv() == null || !(node.jtv().Kind() == this.Kind());
    }

    private bool IsUnrelatedToTarget(NodeAxis node) {
        return node.jtv() == null || !(node.jtv().Kind() == this.Kind());
    }
}
