/*
 * Keeps a set of optional page-request settings for a bound node and exposes each one through a
 * typed getter and setter. Each getter passes a static reader delegate to the base class's
 * Evaluate, or TryEvaluate for the kind. The reader reports whether the field is set, and the
 * getter then falls back to a default. Setters write straight into the state when it has no owner.
 * Otherwise they take the owner's object, write the field, re-intern it through the previous
 * state's owner and swap reference counts. OnContextChanged interns the state into the host's pool
 * when a host exists, CreateSnapshot and Bind copy the settings out, and two small static classes
 * hold default and fallback values.
 */
using System;
using System.Globalization;

/// <summary>
/// The state field is the only per-instance data; every Read* method reads it, and every setter
/// makes the same owner check before writing.
/// </summary>
internal sealed class CacheSettings : BoundNode {
    /// <summary>
    /// Replaced, not only mutated, whenever a setter re-interns it, so a reference obtained earlier
    /// through GetContext may no longer be the object this node uses.
    /// </summary>
    private PageRequest state;
    public CacheSettings() {
        state = new PageRequest();
    }
    /// <summary>
    /// Returns the current state object itself; after a setter runs on an owned state, this
    /// reference can change.
    /// </summary>
    internal PageRequest GetContext() {
        return state;
    }
    /// <summary>
    /// Swaps in the given record, then lets OnContextChanged intern it into the host's pool when a
    /// host is attached, or release it when none is.
    /// </summary>
    internal void SetState(PageRequest value) {
        state = value;
        OnContextChanged();
    }
    /// <summary>
    /// Fills the set from the getters rather than the raw fields, so each entry holds a resolved
    /// value with its default applied. For example, an unset capacity becomes 100, an unset
    /// override mode takes the default mode, and unset keys and culture strings come through as
    /// empty strings.
    /// </summary>
    internal override ReferenceCounted CreateSnapshot() {
        PageRequest.PageSet snapshot = new PageRequest.PageSet() {
            IsCachingEnabled = new bool?(IsEnabled()),
            CachePolicy = new Color?(GetMode()),
            IsPreloaded = new bool?(IsLocked()),
            Storage = new Border2?(GetPolicy()),
            IsCompressed = new bool?(IsPersistent()),
            ExpiryPolicy = new Color?(GetDefaultMode()),
            PrimaryKey = GetLabel(),
            SecondaryKey = GetSummary(),
            TertiaryKey = GetGroup(),
            QuaternaryKey = GetTag(),
            EvictionRank = new QwMode?(GetKind()),
            IsReadOnly = new bool?(IsHidden()),
            RefreshPolicy = new Color?(GetFallbackMode()),
            IsSliding = new bool?(IsSealed()),
            TimeoutSeconds = new double?(GetRatio()),
            Region = GetPrimaryCulture(),
            Variant = GetSecondaryCulture(),
            Locale = GetFallbackCulture(),
            IsSecure = new bool?(IsTransient()),
            RetryDelay = new double?(GetTimeout()),
            IsVersioned = new bool?(IsShared()),
            MaxEntries = new int?(GetCapacity()),
            LoadFactor = new double?(GetInterval()),
            IsNotified = new bool?(IsPinned()),
            Threshold = new double?(GetThreshold()),
            IsAsync = new bool?(IsAsync()),
            IsLogged = new bool?(IsForced()),
            IsTracked = new bool?(IsDeferred()),
            ScopePolicy = new Color?(GetOverrideMode()),
            Mode = new Alignment2?(GetScope())
        };
        // LoadAll receives the host, which can be null when the node is not attached
        // (OnContextChanged checks for that case).
        snapshot.LoadAll(GetHost());
        return snapshot;
    }
    /// <summary>
    /// The as cast yields null instead of throwing, so this returns null both when no binding is
    /// set and when the binding is not a DataLink.
    /// </summary>
    public DataLink GetProvider() {
        return binding as DataLink;
    }
    /// <summary>
    /// Goes through the base SetBinding, and a null link takes the same path.
    /// </summary>
    public void SetProvider(DataLink value) {
        SetBinding((Binding)value);
    }
    /// <summary>
    /// The bool result tells Evaluate whether this node supplies a value, so a stored false still
    /// counts as set while a missing value does not.
    /// </summary>
    private static bool ReadEnabled(BoundNode node, out bool? value, object[] args) {
        value = (node as CacheSettings).state.IsCachingEnabled;
        return value.HasValue;
    }
    /// <summary>
    /// The reader delegate is built on first use and kept in CachedAccessors; an unset result reads
    /// as false.
    /// </summary>
    public bool IsEnabled() {
        return Evaluate(CachedAccessors.EnabledCache ?? (CachedAccessors.EnabledCache = new CacheGetter<bool?>(ReadEnabled)), Array.Empty<object>()).GetValueOrDefault(false);
    }
    public void SetEnabled(bool value) {
        // An owned state goes through the copy-and-intern path: the owner's object takes the new
        // value, the previous state's owner interns it, and the previous entry gives up one
        // reference.
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.IsCachingEnabled = new bool?(value);
            // The interned result replaces state, so later reads see the pooled entry rather than
            // the object that was just written.
            state = (PageRequest)previous.GetOwner().Intern(state);
            // Retain comes before ReleaseRef, so that if Intern hands back the same object as
            // previous, its count does not pass through zero.
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        // Without an owner, the field is written directly and no reference counts change.
        state.IsCachingEnabled = new bool?(value);
    }
    private static bool ReadMode(BoundNode node, out Color? value, object[] args) {
        value = (node as CacheSettings).state.CachePolicy;
        return value.HasValue;
    }
    /// <summary>
    /// An unset policy reads as Color.Auto.
    /// </summary>
    public Color GetMode() {
        return Evaluate(CachedAccessors.ModeCache ?? (CachedAccessors.ModeCache = new CacheGetter<Color?>(ReadMode)), Array.Empty<object>()).GetValueOrDefault(Color.Auto);
    }
    public void SetMode(Color value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.CachePolicy = new Color?(value);
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.CachePolicy = new Color?(value);
    }
    /// <summary>
    /// IsLocked reads the IsPreloaded field; an unset value reads as false.
    /// </summary>
    private static bool ReadLocked(BoundNode node, out bool? value, object[] args) {
        value = (node as CacheSettings).state.IsPreloaded;
        return value.HasValue;
    }
    public bool IsLocked() {
        return Evaluate(CachedAccessors.LockedCache ?? (CachedAccessors.LockedCache = new CacheGetter<bool?>(ReadLocked)), Array.Empty<object>()).GetValueOrDefault(false);
    }
    public void SetLocked(bool value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.IsPreloaded = new bool?(value);
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.IsPreloaded = new bool?(value);
    }
    private static bool ReadPolicy(BoundNode node, out Border2? value, object[] args) {
        value = (node as CacheSettings).state.Storage;
        return value.HasValue;
    }
    /// <summary>
    /// An unset storage value reads as Border2.None.
    /// </summary>
    public Border2 GetPolicy() {
        return Evaluate(CachedAccessors.PolicyCache ?? (CachedAccessors.PolicyCache = new CacheGetter<Border2?>(ReadPolicy)), Array.Empty<object>()).GetValueOrDefault(Border2.None);
    }
    public void SetPolicy(Border2 value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.Storage = new Border2?(value);
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.Storage = new Border2?(value);
    }
    /// <summary>
    /// IsPersistent reads the IsCompressed field; an unset value reads as false.
    /// </summary>
    private static bool ReadPersistent(BoundNode node, out bool? value, object[] args) {
        value = (node as CacheSettings).state.IsCompressed;
        return value.HasValue;
    }
    public bool IsPersistent() {
        return Evaluate(CachedAccessors.PersistentCache ?? (CachedAccessors.PersistentCache = new CacheGetter<bool?>(ReadPersistent)), Array.Empty<object>()).GetValueOrDefault(false);
    }
    public void SetPersistent(bool value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.IsCompressed = new bool?(value);
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.IsCompressed = new bool?(value);
    }
    /// <summary>
    /// GetDefaultMode reads ExpiryPolicy, and it is also the fallback for GetOverrideMode.
    /// </summary>
    private static bool ReadDefaultMode(BoundNode node, out Color? value, object[] args) {
        value = (node as CacheSettings).state.ExpiryPolicy;
        return value.HasValue;
    }
    public Color GetDefaultMode() {
        return Evaluate(CachedAccessors.DefaultModeCache ?? (CachedAccessors.DefaultModeCache = new CacheGetter<Color?>(ReadDefaultMode)), Array.Empty<object>()).GetValueOrDefault(Color.Auto);
    }
    public void SetDefaultMode(Color value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.ExpiryPolicy = new Color?(value);
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.ExpiryPolicy = new Color?(value);
    }
    /// <summary>
    /// String readers treat only non-whitespace text as set, so a stored blank behaves the same as
    /// an unset key.
    /// </summary>
    private static bool ReadLabel(BoundNode node, out string value, object[] args) {
        value = (node as CacheSettings).state.PrimaryKey;
        return !string.IsNullOrWhiteSpace(value);
    }
    public string GetLabel() {
        // A null result from Evaluate becomes an empty string, so callers of the key getters never
        // receive null.
        string text = Evaluate(CachedAccessors.LabelCache ?? (CachedAccessors.LabelCache = new CacheGetter<string>(ReadLabel)), Array.Empty<object>());
        return text ?? string.Empty;
    }
    public void SetLabel(string value) {
        // Blank input is stored as an empty string (for example "   " becomes ""), which the
        // reader already treats as unset.
        value = (string.IsNullOrWhiteSpace(value) ? string.Empty : value);
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.PrimaryKey = value;
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.PrimaryKey = value;
    }
    private static bool ReadSummary(BoundNode node, out string value, object[] args) {
        value = (node as CacheSettings).state.SecondaryKey;
        return !string.IsNullOrWhiteSpace(value);
    }
    public string GetSummary() {
        string text = Evaluate(CachedAccessors.SummaryCache ?? (CachedAccessors.SummaryCache = new CacheGetter<string>(ReadSummary)), Array.Empty<object>());
        return text ?? string.Empty;
    }
    public void SetSummary(string value) {
        value = (string.IsNullOrWhiteSpace(value) ? string.Empty : value);
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.SecondaryKey = value;
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.SecondaryKey = value;
    }
    private static bool ReadGroup(BoundNode node, out string value, object[] args) {
        value = (node as CacheSettings).state.TertiaryKey;
        return !string.IsNullOrWhiteSpace(value);
    }
    public string GetGroup() {
        string text = Evaluate(CachedAccessors.GroupCache ?? (CachedAccessors.GroupCache = new CacheGetter<string>(ReadGroup)), Array.Empty<object>());
        return text ?? string.Empty;
    }
    public void SetGroup(string value) {
        value = (string.IsNullOrWhiteSpace(value) ? string.Empty : value);
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.TertiaryKey = value;
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.TertiaryKey = value;
    }
    private static bool ReadTag(BoundNode node, out string value, object[] args) {
        value = (node as CacheSettings).state.QuaternaryKey;
        return !string.IsNullOrWhiteSpace(value);
    }
    public string GetTag() {
        string text = Evaluate(CachedAccessors.TagCache ?? (CachedAccessors.TagCache = new CacheGetter<string>(ReadTag)), Array.Empty<object>());
        return text ?? string.Empty;
    }
    public void SetTag(string value) {
        value = (string.IsNullOrWhiteSpace(value) ? string.Empty : value);
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.QuaternaryKey = value;
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.QuaternaryKey = value;
    }
    /// <summary>
    /// Gives the same result as GetLabel, read from the primary key.
    /// </summary>
    public string GetDisplayLabel() {
        return GetLabel();
    }
    /// <summary>
    /// Writes one normalized value into all four keys inside a single owner check, so an owned
    /// state is re-interned once rather than four times.
    /// </summary>
    public void SetAllTexts(string value) {
        value = (string.IsNullOrWhiteSpace(value) ? string.Empty : value);
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.PrimaryKey = value;
            state.SecondaryKey = value;
            state.TertiaryKey = value;
            state.QuaternaryKey = value;
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.PrimaryKey = value;
        state.SecondaryKey = value;
        state.TertiaryKey = value;
        state.QuaternaryKey = value;
    }
    private static bool ReadKind(BoundNode node, out QwMode? value, object[] args) {
        value = (node as CacheSettings).state.EvictionRank;
        return value.HasValue;
    }
    /// <summary>
    /// Unlike the other getters, this one calls TryEvaluate; an unset result reads as QwMode.None.
    /// </summary>
    internal QwMode GetKind() {
        return TryEvaluate(CachedAccessors.KindCache ?? (CachedAccessors.KindCache = new CacheGetter<QwMode?>(ReadKind)), Array.Empty<object>()).GetValueOrDefault(QwMode.None);
    }
    internal void SetKind(QwMode value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.EvictionRank = new QwMode?(value);
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.EvictionRank = new QwMode?(value);
    }
    /// <summary>
    /// IsHidden reads the IsReadOnly field.
    /// </summary>
    private static bool ReadHidden(BoundNode node, out bool? value, object[] args) {
        value = (node as CacheSettings).state.IsReadOnly;
        return value.HasValue;
    }
    public bool IsHidden() {
        return Evaluate(CachedAccessors.HiddenCache ?? (CachedAccessors.HiddenCache = new CacheGetter<bool?>(ReadHidden)), Array.Empty<object>()).GetValueOrDefault(false);
    }
    public void SetHidden(bool value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.IsReadOnly = new bool?(value);
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.IsReadOnly = new bool?(value);
    }
    private static bool ReadFallbackMode(BoundNode node, out Color? value, object[] args) {
        value = (node as CacheSettings).state.RefreshPolicy;
        return value.HasValue;
    }
    /// <summary>
    /// An unset refresh policy reads as Color.Auto, independent of the other modes.
    /// </summary>
    public Color GetFallbackMode() {
        return Evaluate(CachedAccessors.FallbackModeCache ?? (CachedAccessors.FallbackModeCache = new CacheGetter<Color?>(ReadFallbackMode)), Array.Empty<object>()).GetValueOrDefault(Color.Auto);
    }
    public void SetFallbackMode(Color value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.RefreshPolicy = new Color?(value);
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.RefreshPolicy = new Color?(value);
    }
    /// <summary>
    /// IsSealed reads the IsSliding field.
    /// </summary>
    private static bool ReadSealed(BoundNode node, out bool? value, object[] args) {
        value = (node as CacheSettings).state.IsSliding;
        return value.HasValue;
    }
    public bool IsSealed() {
        return Evaluate(CachedAccessors.SealedCache ?? (CachedAccessors.SealedCache = new CacheGetter<bool?>(ReadSealed)), Array.Empty<object>()).GetValueOrDefault(false);
    }
    public void SetSealed(bool value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.IsSliding = new bool?(value);
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.IsSliding = new bool?(value);
    }
    private static bool ReadRatio(BoundNode node, out double? value, object[] args) {
        value = (node as CacheSettings).state.TimeoutSeconds;
        return value.HasValue;
    }
    public double GetRatio() {
        return Evaluate(CachedAccessors.RatioCache ?? (CachedAccessors.RatioCache = new CacheGetter<double?>(ReadRatio)), Array.Empty<object>()).GetValueOrDefault(0d);
    }
    /// <summary>
    /// The input is clamped to the range 0 through 1638 in both branches: 2000 is stored as 1638,
    /// -5 as 0, and 12.5 stays 12.5; an unset value reads back as 0.
    /// </summary>
    public void SetRatio(double value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.TimeoutSeconds = new double?(Math.Max(0d, Math.Min(1638d, value)));
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.TimeoutSeconds = new double?(Math.Max(0d, Math.Min(1638d, value)));
    }
    /// <summary>
    /// The three culture readers use the same non-whitespace rule as the keys.
    /// </summary>
    private static bool ReadPrimaryCulture(BoundNode node, out string value, object[] args) {
        value = (node as CacheSettings).state.Region;
        return !string.IsNullOrWhiteSpace(value);
    }
    private static bool ReadSecondaryCulture(BoundNode node, out string value, object[] args) {
        value = (node as CacheSettings).state.Variant;
        return !string.IsNullOrWhiteSpace(value);
    }
    private static bool ReadFallbackCulture(BoundNode node, out string value, object[] args) {
        value = (node as CacheSettings).state.Locale;
        return !string.IsNullOrWhiteSpace(value);
    }
    internal string GetPrimaryCulture() {
        return Evaluate(CachedAccessors.PrimaryCultureCache ?? (CachedAccessors.PrimaryCultureCache = new CacheGetter<string>(ReadPrimaryCulture)), Array.Empty<object>()) ?? string.Empty;
    }
    /// <summary>
    /// Here only null is replaced with an empty string; whitespace is stored as given, although the
    /// reader still treats it as unset.
    /// </summary>
    internal void SetPrimaryCulture(string value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.Region = value ?? string.Empty;
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.Region = value ?? string.Empty;
    }
    internal string GetSecondaryCulture() {
        return Evaluate(CachedAccessors.SecondaryCultureCache ?? (CachedAccessors.SecondaryCultureCache = new CacheGetter<string>(ReadSecondaryCulture)), Array.Empty<object>()) ?? string.Empty;
    }
    internal void SetSecondaryCulture(string value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.Variant = value ?? string.Empty;
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.Variant = value ?? string.Empty;
    }
    internal string GetFallbackCulture() {
        return Evaluate(CachedAccessors.FallbackCultureCache ?? (CachedAccessors.FallbackCultureCache = new CacheGetter<string>(ReadFallbackCulture)), Array.Empty<object>()) ?? string.Empty;
    }
    internal void SetFallbackCulture(string value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.Locale = value ?? string.Empty;
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.Locale = value ?? string.Empty;
    }
    /// <summary>
    /// Uses the first non-empty string among the primary, secondary and fallback cultures, in that
    /// order, and returns the invariant culture when all three are empty. For example, an empty
    /// primary and a valid secondary name give the secondary culture even when a fallback is also
    /// set.
    /// </summary>
    public CultureInfo ResolveCulture() {
        CultureInfo result;
        try {
            if (!string.IsNullOrEmpty(GetPrimaryCulture())) {
                result = CultureInfo.GetCultureInfo(GetPrimaryCulture());
            } else if (!string.IsNullOrEmpty(GetSecondaryCulture())) {
                result = CultureInfo.GetCultureInfo(GetSecondaryCulture());
            } else if (!string.IsNullOrEmpty(GetFallbackCulture())) {
                result = CultureInfo.GetCultureInfo(GetFallbackCulture());
            } else {
                result = CultureInfo.InvariantCulture;
            }
        } catch {
            // Any exception during lookup, such as an unknown culture name in the primary string,
            // yields the invariant culture directly rather than trying the next string in the
            // chain.
            result = CultureInfo.InvariantCulture;
        }
        return result;
    }
    /// <summary>
    /// Writes the culture's Name into all three culture strings, so the chain in ResolveCulture
    /// reduces to this one culture. Null clears all three, and so does the invariant culture, whose
    /// Name is empty; both make ResolveCulture return the invariant culture.
    /// </summary>
    public void SetCulture(CultureInfo value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.Region = (state.Variant = (state.Locale = ((value == null) ? string.Empty : value.Name)));
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.Region = (state.Variant = (state.Locale = ((value == null) ? string.Empty : value.Name)));
    }
    /// <summary>
    /// IsTransient reads the IsSecure field.
    /// </summary>
    private static bool ReadTransient(BoundNode node, out bool? value, object[] args) {
        value = (node as CacheSettings).state.IsSecure;
        return value.HasValue;
    }
    public bool IsTransient() {
        return Evaluate(CachedAccessors.TransientCache ?? (CachedAccessors.TransientCache = new CacheGetter<bool?>(ReadTransient)), Array.Empty<object>()).GetValueOrDefault(false);
    }
    public void SetTransient(bool value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.IsSecure = new bool?(value);
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.IsSecure = new bool?(value);
    }
    private static bool ReadTimeout(BoundNode node, out double? value, object[] args) {
        value = (node as CacheSettings).state.RetryDelay;
        return value.HasValue;
    }
    public double GetTimeout() {
        return Evaluate(CachedAccessors.TimeoutCache ?? (CachedAccessors.TimeoutCache = new CacheGetter<double?>(ReadTimeout)), Array.Empty<object>()).GetValueOrDefault(0d);
    }
    /// <summary>
    /// Unlike SetRatio, this applies no clamping: any double, including a negative one, is stored;
    /// an unset value reads as 0.
    /// </summary>
    public void SetTimeout(double value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.RetryDelay = new double?(value);
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.RetryDelay = new double?(value);
    }
    /// <summary>
    /// IsShared reads the IsVersioned field.
    /// </summary>
    private static bool ReadShared(BoundNode node, out bool? value, object[] args) {
        value = (node as CacheSettings).state.IsVersioned;
        return value.HasValue;
    }
    public bool IsShared() {
        return Evaluate(CachedAccessors.SharedCache ?? (CachedAccessors.SharedCache = new CacheGetter<bool?>(ReadShared)), Array.Empty<object>()).GetValueOrDefault(false);
    }
    public void SetShared(bool value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.IsVersioned = new bool?(value);
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.IsVersioned = new bool?(value);
    }
    private static bool ReadCapacity(BoundNode node, out int? value, object[] args) {
        value = (node as CacheSettings).state.MaxEntries;
        return value.HasValue;
    }
    /// <summary>
    /// An unset capacity reads as 100.
    /// </summary>
    public int GetCapacity() {
        return Evaluate(CachedAccessors.CapacityCache ?? (CachedAccessors.CapacityCache = new CacheGetter<int?>(ReadCapacity)), Array.Empty<object>()).GetValueOrDefault(100);
    }
    /// <summary>
    /// Stored as given, with no range check, so zero or a negative count is kept.
    /// </summary>
    public void SetCapacity(int value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.MaxEntries = new int?(value);
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.MaxEntries = new int?(value);
    }
    private static bool ReadInterval(BoundNode node, out double? value, object[] args) {
        value = (node as CacheSettings).state.LoadFactor;
        return value.HasValue;
    }
    /// <summary>
    /// An unset interval reads as 10.
    /// </summary>
    public double GetInterval() {
        return Evaluate(CachedAccessors.IntervalCache ?? (CachedAccessors.IntervalCache = new CacheGetter<double?>(ReadInterval)), Array.Empty<object>()).GetValueOrDefault(10d);
    }
    /// <summary>
    /// Values below 1 are raised to 1 in both branches: 0.25 is stored as 1, while 3 stays 3.
    /// </summary>
    public void SetInterval(double value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.LoadFactor = new double?(Math.Max(1d, value));
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.LoadFactor = new double?(Math.Max(1d, value));
    }
    /// <summary>
    /// IsPinned reads the IsNotified field.
    /// </summary>
    private static bool ReadPinned(BoundNode node, out bool? value, object[] args) {
        value = (node as CacheSettings).state.IsNotified;
        return value.HasValue;
    }
    public bool IsPinned() {
        return Evaluate(CachedAccessors.PinnedCache ?? (CachedAccessors.PinnedCache = new CacheGetter<bool?>(ReadPinned)), Array.Empty<object>()).GetValueOrDefault(false);
    }
    public void SetPinned(bool value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.IsNotified = new bool?(value);
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.IsNotified = new bool?(value);
    }
    private static bool ReadThreshold(BoundNode node, out double? value, object[] args) {
        value = (node as CacheSettings).state.Threshold;
        return value.HasValue;
    }
    public double GetThreshold() {
        return Evaluate(CachedAccessors.ThresholdCache ?? (CachedAccessors.ThresholdCache = new CacheGetter<double?>(ReadThreshold)), Array.Empty<object>()).GetValueOrDefault(0d);
    }
    /// <summary>
    /// Stored without clamping; an unset threshold reads as 0.
    /// </summary>
    public void SetThreshold(double value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.Threshold = new double?(value);
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.Threshold = new double?(value);
    }
    private static bool ReadAsync(BoundNode node, out bool? value, object[] args) {
        value = (node as CacheSettings).state.IsAsync;
        return value.HasValue;
    }
    public bool IsAsync() {
        return Evaluate(CachedAccessors.AsyncCache ?? (CachedAccessors.AsyncCache = new CacheGetter<bool?>(ReadAsync)), Array.Empty<object>()).GetValueOrDefault(false);
    }
    public void SetAsync(bool value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.IsAsync = new bool?(value);
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.IsAsync = new bool?(value);
    }
    /// <summary>
    /// IsForced reads IsLogged, which is the field SetDeferred clears.
    /// </summary>
    private static bool ReadForced(BoundNode node, out bool? value, object[] args) {
        value = (node as CacheSettings).state.IsLogged;
        return value.HasValue;
    }
    public bool IsForced() {
        return Evaluate(CachedAccessors.ForcedCache ?? (CachedAccessors.ForcedCache = new CacheGetter<bool?>(ReadForced)), Array.Empty<object>()).GetValueOrDefault(false);
    }
    /// <summary>
    /// Setting this to true also sets the deferred flag to false in the same write, so these two
    /// setters never leave both flags true. Setting it to false leaves the deferred flag unchanged.
    /// </summary>
    public void SetForced(bool value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.IsLogged = new bool?(value);
            // Both fields are written to the same object before Intern, so the pooled entry
            // receives the pair together.
            if (value) {
                state.IsTracked = new bool?(false);
            }
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.IsLogged = new bool?(value);
        if (value) {
            state.IsTracked = new bool?(false);
        }
    }
    /// <summary>
    /// IsDeferred reads IsTracked, which is the field SetForced clears.
    /// </summary>
    private static bool ReadDeferred(BoundNode node, out bool? value, object[] args) {
        value = (node as CacheSettings).state.IsTracked;
        return value.HasValue;
    }
    public bool IsDeferred() {
        return Evaluate(CachedAccessors.DeferredCache ?? (CachedAccessors.DeferredCache = new CacheGetter<bool?>(ReadDeferred)), Array.Empty<object>()).GetValueOrDefault(false);
    }
    /// <summary>
    /// Mirrors SetForced: true clears the forced flag, and false leaves it as it is.
    /// </summary>
    public void SetDeferred(bool value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.IsTracked = new bool?(value);
            if (value) {
                state.IsLogged = new bool?(false);
            }
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.IsTracked = new bool?(value);
        if (value) {
            state.IsLogged = new bool?(false);
        }
    }
    /// <summary>
    /// Reports unset when ScopePolicy has no value, which sends GetOverrideMode to its fallback.
    /// </summary>
    private static bool ReadOverrideMode(BoundNode node, out Color? value, object[] args) {
        value = (node as CacheSettings).state.ScopePolicy;
        return value.HasValue;
    }
    public Color GetOverrideMode() {
        Color? mode = Evaluate(CachedAccessors.OverrideModeCache ?? (CachedAccessors.OverrideModeCache = new CacheGetter<Color?>(ReadOverrideMode)), Array.Empty<object>());
        // With no override set, the result is whatever GetDefaultMode returns, which is itself
        // Color.Auto when unset.
        return mode.HasValue ? mode.Value : GetDefaultMode();
    }
    public void SetOverrideMode(Color value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.ScopePolicy = new Color?(value);
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.ScopePolicy = new Color?(value);
    }
    private static bool ReadScope(BoundNode node, out Alignment2? value, object[] args) {
        value = (node as CacheSettings).state.Mode;
        return value.HasValue;
    }
    public Alignment2 GetScope() {
        // An unset scope reads as Alignment2.Default.
        return Evaluate(CachedAccessors.ScopeCache ?? (CachedAccessors.ScopeCache = new CacheGetter<Alignment2?>(ReadScope)), Array.Empty<object>()).GetValueOrDefault(Alignment2.Default);
    }
    public void SetScope(Alignment2 value) {
        if (((ReferenceCounted)state).GetOwner() != null) {
            ReferenceCounted previous = state;
            state = state.GetOwner();
            state.Mode = new Alignment2?(value);
            state = (PageRequest)previous.GetOwner().Intern(state);
            state.Retain();
            previous.ReleaseRef();
            return;
        }
        state.Mode = new Alignment2?(value);
    }
    /// <summary>
    /// The copy gets the same provider and state.GetOwner() as its state, and is returned without
    /// going through OnContextChanged.
    /// </summary>
    public CacheSettings Clone() {
        CacheSettings copy = new CacheSettings();
        copy.SetProvider(GetProvider());
        copy.state = state.GetOwner();
        return copy;
    }
    /// <summary>
    /// After the base clears the binding, the current state gives up its reference and a fresh
    /// PageRequest replaces it; OnContextChanged then interns that record if a host is still
    /// present.
    /// </summary>
    public override void ClearBinding() {
        base.ClearBinding();
        state.ReleaseRef();
        state = new PageRequest();
        OnContextChanged();
    }
    /// <summary>
    /// Two instances are equal when their states are equal and their providers are the same
    /// reference, both null, or equal by Equals.
    /// </summary>
    public override bool Equals(object value) {
        if (!(value is CacheSettings)) {
            return false;
        }
        if (this == value) {
            return true;
        }
        CacheSettings other = (CacheSettings)value;
        return other.state.Equals(state) && (((object)GetProvider() == (object)other.GetProvider()) || (GetProvider() != null && GetProvider().Equals(other.GetProvider())));
    }
    /// <summary>
    /// XORs the state hash with the provider hash, using 0 for a null provider; this keeps the hash
    /// in line with Equals as long as state and provider follow the Equals and GetHashCode
    /// contract.
    /// </summary>
    public override int GetHashCode() {
        return state.GetHashCode() ^ (GetProvider() != null ? GetProvider().GetHashCode() : 0);
    }
    /// <summary>
    /// With a host, an owned state is re-interned through its owner's pool and an unowned one
    /// through the host cache pool, and either result gains one reference. Without a host, the
    /// state drops its reference and is replaced by its owner.
    /// </summary>
    internal override void OnContextChanged() {
        if (GetHost() != null) {
            if (((ReferenceCounted)state).GetOwner() != null) {
                ReferenceCounted previous = state;
                state = (PageRequest)previous.GetOwner().Intern(state);
                state.Retain();
                previous.ReleaseRef();
                return;
            }
            // The state has no owner yet, so the host's cache pool does the interning.
            state = (PageRequest)GetHost().GetCache().GetPool().Intern(state);
            state.Retain();
            return;
        }
        state.ReleaseRef();
        state = state.GetOwner();
    }
    /// <summary>
    /// Builds a fresh node for the resolver's target. An explicit provider is resolved directly.
    /// With no provider, and only when the base context is a NodeAxis or ControlNode, the source's
    /// link is resolved, unless the target already has an equal link.
    /// </summary>
    internal override BoundNode Bind(ReferenceResolver resolver) {
        CacheSettings copy = new CacheSettings();
        if (GetProvider() != null) {
            copy.SetProvider((DataLink)resolver.Resolve((Binding)GetProvider()));
        } else if (base.GetContext() is NodeAxis || base.GetContext() is ControlNode) {
            DataLink link = resolver.GetSource().Find<DataLink>(AcKind.Link);
            // When the target already holds an equal link, the copy is left without a provider.
            if (link != null && !link.Equals(resolver.GetTarget().Find<DataLink>(AcKind.Link))) {
                copy.SetProvider((DataLink)resolver.Resolve((Binding)link));
            }
        }
        // As in Clone, the copy takes the owner of this node's state.
        copy.state = state.GetOwner();
        // Each of the four keys is looked up as a glyph name in the source, and each glyph found
        // is stored in the target's table under the same key.
        string[] keys = new string[] { state.PrimaryKey, state.SecondaryKey, state.TertiaryKey, state.QuaternaryKey };
        foreach (string key in keys) {
            FontGlyph glyph;
            if (resolver.GetSource().GetGlyphs().TryGetGlyph(key, out glyph)) {
                resolver.GetTarget().GetGlyphs()[key] = glyph;
            }
        }
        return copy;
    }
    /// <summary>
    /// The finalizer gives back the reference the node holds, then clears the field.
    /// </summary>
    ~CacheSettings() {
        if (state != null) {
            state.ReleaseRef();
            state = null;
        }
    }
    /// <summary>
    /// Reader delegates that are filled lazily, one per setting, and shared by all instances, so
    /// after the first call Evaluate receives the same delegate object each time. If two threads
    /// race on first use, each may build its own delegate, and both read the same field.
    /// </summary>
    private static class CachedAccessors {
        public static CacheGetter<bool?> EnabledCache;
        public static CacheGetter<Color?> ModeCache;
        public static CacheGetter<bool?> LockedCache;
        public static CacheGetter<Border2?> PolicyCache;
        public static CacheGetter<bool?> PersistentCache;
        public static CacheGetter<Color?> DefaultModeCache;
        public static CacheGetter<string> LabelCache;
        public static CacheGetter<string> SummaryCache;
        public static CacheGetter<string> GroupCache;
        public static CacheGetter<string> TagCache;
        public static CacheGetter<QwMode?> KindCache;
        public static CacheGetter<bool?> HiddenCache;
        public static CacheGetter<Color?> FallbackModeCache;
        public static CacheGetter<bool?> SealedCache;
        public static CacheGetter<double?> RatioCache;
        public static CacheGetter<string> PrimaryCultureCache;
        public static CacheGetter<string> SecondaryCultureCache;
        public static CacheGetter<string> FallbackCultureCache;
        public static CacheGetter<bool?> TransientCache;
        public static CacheGetter<double?> TimeoutCache;
        public static CacheGetter<bool?> SharedCache;
        public static CacheGetter<int?> CapacityCache;
        public static CacheGetter<double?> IntervalCache;
        public static CacheGetter<bool?> PinnedCache;
        public static CacheGetter<double?> ThresholdCache;
        public static CacheGetter<bool?> AsyncCache;
        public static CacheGetter<bool?> ForcedCache;
        public static CacheGetter<bool?> DeferredCache;
        public static CacheGetter<Color?> OverrideModeCache;
        public static CacheGetter<Alignment2?> ScopeCache;
    }
}
/// <summary>
/// These values are assigned when the type is first used, drawn from StringTable, RuleSets and
/// PropertyDefaults. They are plain static fields, so an assignment anywhere changes what later
/// readers see.
/// </summary>
internal static class DefaultValues4 {
    public static string DefaultTitle = StringTable.TitleText;
    /// <summary>
    /// A one-element array holding the tag text.
    /// </summary>
    public static string[] DefaultTags = new string[] { StringTable.TagText };
    public static IResolver DefaultPolicy = RuleSets.NodeRuleBA;
    public static INode DefaultOptions = PropertyDefaults.PropertyDefault065;
    public static DisplayMode2 DefaultKind = DisplayMode2.Default;
}
/// <summary>
/// Has the same shape as DefaultValues4 but no tag list, and uses its own title, rule set and
/// property default; the display kind is DisplayMode2.Default in both.
/// </summary>
internal static class FallbackValues {
    public static string FallbackTitle = StringTable.FallbackTitleText;
    public static IResolver FallbackPolicy = RuleSets.NodeRuleY;
    public static INode FallbackOptions = PropertyDefaults.PropertyDefault118;
    public static DisplayMode2 FallbackKind = DisplayMode2.Default;
}
