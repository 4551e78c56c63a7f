/*
 * Implements an embedded node whose source comes from its title property or, when the title is
 * null, from the node's text. Activation happens at most once per instance. Most accessors read
 * and write keys in PropertyStore, but Tooltip goes through the node's text. When iRFgZ runs on a
 * node that is not deferred, TryActivate decides whether to load, and if it returns true, Execute
 * starts the session's run without awaiting the returned task. The SessionController built in the
 * constructor serves activation, loading and execution alike.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

internal sealed class EmbedNode : NodeBase3, et, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, IChangeTracker
{
    /// <summary>
    /// Fixed at construction. A deferred node is never activated from iRFgZ, and this flag also
    /// changes how TryActivate sets pending and how Load computes its result.
    /// </summary>
    private readonly bool deferred;

    private readonly SessionController session;

    /// <summary>
    /// Becomes true once TryActivate gets past its source and connection checks. After that, every
    /// later TryActivate returns false at once.
    /// </summary>
    private bool activated;

    private bool pending;

    public EmbedNode(DocumentContext document, string name = null, bool deferred = false, bool activated = false)
        : base(document, KeyNames.M, name, ElementFlags2.Embedded)
    {
        pending = false;
        this.activated = activated;
        this.deferred = deferred;
        // Each instance, clones included, gets its own SessionController bound to this node.
        session = new SessionController(document.DSFgZ(), this);
    }

    public AsyncOperation Context()
    {
        return session?.CurrentState();
    }

    public string Title()
    {
        return PropertyStore.Z(this, PropertyKeys.i);
    }

    public void SetTitle3(string value)
    {
        PropertyStore.Z(this, PropertyKeys.i, value, false);
    }

    public string Subtitle()
    {
        return PropertyStore.Z(this, PropertyKeys.x);
    }

    public void SetSubtitle(string value)
    {
        PropertyStore.Z(this, PropertyKeys.x, value, false);
    }

    public string Caption()
    {
        return PropertyStore.Z(this, PropertyKeys.A);
    }

    public void SetCaption(string value)
    {
        PropertyStore.Z(this, PropertyKeys.A, value, false);
    }

    /// <summary>
    /// TryActivate falls back on this text when the title is null, and treats an empty title
    /// together with empty text as nothing to load.
    /// </summary>
    public string Tooltip()
    {
        return RenderText();
    }

    public void SetTooltip2(string value)
    {
        AssignText(value);
    }

    public string Hint()
    {
        return PropertyStore.Z(this, PropertyKeys.EA);
    }

    public void SetHint(string value)
    {
        PropertyStore.Z(this, PropertyKeys.EA, value, false);
    }

    public bool Hidden()
    {
        return PropertyStore.mti(this, PropertyKeys.nh);
    }

    public void SetHidden(bool value)
    {
        PropertyStore.Z(this, PropertyKeys.nh, value);
    }

    public bool Enabled()
    {
        return PropertyStore.mti(this, PropertyKeys.gh);
    }

    public void SetEnabled3(bool value)
    {
        PropertyStore.Z(this, PropertyKeys.gh, value);
    }

    public string Label()
    {
        return PropertyStore.Z(this, PropertyKeys.Z9);
    }

    public void SetLabel(string value)
    {
        PropertyStore.Z(this, PropertyKeys.Z9, value, false);
    }

    public override ContainerNode3 CloneNode(DocumentContext document, bool deep)
    {
        // The constructor carries deferred and activated over, so a clone of an activated node
        // will not activate again. Pending is copied after CopyTo.
        EmbedNode clone = new EmbedNode(document, ResolvedScope(), deferred, activated);
        CopyTo(clone, document, deep);
        clone.pending = pending;
        return clone;
    }

    protected override void iRFgZ()
    {
        base.iRFgZ();
        if (!deferred && TryActivate(mvw()))
        {
            Execute(CancellationToken.None);
        }
    }

    internal Task Execute(CancellationToken cancellationToken)
    {
        return session?.RunAsync(cancellationToken);
    }

    internal bool TryActivate(DocumentContext document)
    {
        string type = PropertyStore.Z(this, PropertyKeys.rh);
        string language = PropertyStore.Z(this, PropertyKeys.JA);
        string source = Title();
        bool isDeferred = deferred;
        // A repeated call returns false before pending is touched.
        if (activated)
        {
            return false;
        }
        if (isDeferred)
        {
            // For deferred nodes, pending holds whether the node is disabled. It stays set if one
            // of the checks below returns early.
            pending = !Enabled();
        }
        if (string.IsNullOrEmpty(source) && string.IsNullOrEmpty(Tooltip()))
        {
            return false;
        }
        // Without a connection from the session nothing is marked as activated, so a later call
        // can try again.
        if (session.GetConnection() == null)
        {
            return false;
        }
        if (isDeferred)
        {
            pending = false;
        }
        // This is marked before the type check, so a node whose type or language is rejected still
        // counts as activated.
        activated = true;
        // The check runs only when both type and language are given. After trimming, a specific
        // suffix is cut off type by dropping its last two characters, and then both values must
        // match fixed values case-insensitively.
        if (!string.IsNullOrEmpty(type) && !string.IsNullOrEmpty(language))
        {
            type = type.Trim();
            language = language.Trim();
            if (type.EndsWith(EmbeddedStrings.GetString(-1352035431)))
            {
                type = type.Substring(0, type.Length - 2);
            }
            bool languageMatches = language.Equals(PropertyKeys.fh, StringComparison.OrdinalIgnoreCase);
            bool typeMatches = type.Equals(EmbeddedStrings.GetString(-1352035442), StringComparison.OrdinalIgnoreCase);
            if (!languageMatches || !typeMatches)
            {
                return false;
            }
        }
        // There are three outcomes. A non-empty title is loaded as a named address. An empty title
        // queues a load event and returns false. A null title registers the node's text with the
        // session and returns true.
        if (source != null)
        {
            if (source.Length != 0)
            {
                return Load(document, TreeExtensions.CreateNamed(this, source));
            }
            ChangeTracker.StartWork(document, ScheduleLoadEvent);
        }
        else
        {
            session.RegisterName(Tooltip());
            return true;
        }
        return false;
    }

    private bool Load(DocumentContext document, ParsedUri address)
    {
        bool result = true;
        // A deferred node that is hidden or enabled is handed to document.Z and the result turns
        // false. The address is still stored in PropertyStore below.
        if (deferred)
        {
            if (Hidden() || Enabled())
            {
                document.Z(this);
                result = false;
            }
        }
        PropertyStore.Z(this, session, address);
        return result;
    }

    /// <summary>
    /// This takes two hops: the work item queued by TryActivate queues a second one on the document
    /// from mvw(), and that one raises the event.
    /// </summary>
    private void ScheduleLoadEvent()
    {
        ChangeTracker.StartWork(mvw(), RaiseLoadEvent);
    }

    private void RaiseLoadEvent()
    {
        EventBus.SendWithOptions(this, Constants.y, false, false);
    }
}
