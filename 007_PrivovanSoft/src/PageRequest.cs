/*
 * Describes a request for resolved pages as nullable flags, policies and numbers plus four key
 * strings, with value equality over every field and a narrower MatchesCore comparison over a
 * subset. ResolveWithContext picks a FontReader for one character code. It searches the code's
 * glyph candidates under the IsPreloaded and IsSliding flags, then with both flags cleared, then
 * falls back to a static default. It always passes the chosen font through cW.Z inside an
 * IndexedEventArgs and reads the final font back from those args. The nested PageSet resolves four
 * pages by name in LoadAll, reusing the primary page for any key equal to PrimaryKey, and its
 * overridden getters return those cached results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// A null field (or an empty string) means unset, and Equals treats unset as different from any set
/// value, including false, 0 or the type's default.
/// </summary>
internal class PageRequest : ReferenceCounted
{
    public bool? IsCachingEnabled;
    public Color? CachePolicy;
    /// <summary>
    /// IsPreloaded and IsSliding are the two flags that drive font selection; ResolvePage and the
    /// IndexedEventArgs step of ResolveWithContext read them with .Value, so both must be set
    /// before those run.
    /// </summary>
    public bool? IsPreloaded;
    public Border2? Storage;
    public bool? IsCompressed;
    public Color? ExpiryPolicy;
    /// <summary>
    /// The four key strings name the pages PageSet.LoadAll resolves; they start as string.Empty
    /// rather than null, which GetHashCode relies on because it calls GetHashCode on each string
    /// directly.
    /// </summary>
    public string PrimaryKey = string.Empty;
    public string QuaternaryKey = string.Empty;
    public string SecondaryKey = string.Empty;
    public string TertiaryKey = string.Empty;
    public QwMode? EvictionRank;
    public bool? IsReadOnly;
    public Color? RefreshPolicy;
    /// <summary>
    /// Second selection flag, always passed to Select and IndexedEventArgs right after IsPreloaded.
    /// </summary>
    public bool? IsSliding;
    public double? TimeoutSeconds;
    public string Region = string.Empty;
    public string Variant = string.Empty;
    public string Locale = string.Empty;
    public double? RetryDelay;
    public bool? IsSecure;
    public bool? IsVersioned;
    public int? MaxEntries;
    public double? LoadFactor;
    public bool? IsNotified;
    public double? Threshold;
    public bool? IsAsync;
    public bool? IsLogged;
    public bool? IsTracked;
    public Color? ScopePolicy;
    public Alignment2? Mode;

    /// <summary>
    /// The base versions of the four page getters return null; PageSet overrides them to return the
    /// pages cached by LoadAll.
    /// </summary>
    public virtual BoxMetrics GetPrimaryPage()
    {
        return null;
    }

    public virtual BoxMetrics GetSecondaryPage()
    {
        return null;
    }

    public virtual BoxMetrics GetTertiaryPage()
    {
        return null;
    }

    public virtual BoxMetrics GetFallbackPage()
    {
        return null;
    }

    /// <summary>
    /// Each nullable except EvictionRank contributes both its HasValue hash and its value hash, and
    /// each string its own hash. The fields are public and mutable, so changing one after the
    /// instance is stored in a hashed collection leaves it under the wrong hash.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCombiner.Combine(new int[]
        {
            this.IsCachingEnabled.HasValue.GetHashCode(), this.IsCachingEnabled.GetHashCode(), this.CachePolicy.HasValue.GetHashCode(), this.CachePolicy.GetHashCode(), this.IsPreloaded.HasValue.GetHashCode(), this.IsPreloaded.GetHashCode(), this.Storage.HasValue.GetHashCode(), this.Storage.GetHashCode(), this.IsCompressed.HasValue.GetHashCode(),
            this.IsCompressed.GetHashCode(), this.ExpiryPolicy.HasValue.GetHashCode(), this.ExpiryPolicy.GetHashCode(), this.PrimaryKey.GetHashCode(), this.QuaternaryKey.GetHashCode(), this.SecondaryKey.GetHashCode(), this.TertiaryKey.GetHashCode(), this.EvictionRank.GetHashCode(), this.IsReadOnly.HasValue.GetHashCode(),
            this.IsReadOnly.GetHashCode(), this.RefreshPolicy.HasValue.GetHashCode(), this.RefreshPolicy.GetHashCode(), this.IsSliding.HasValue.GetHashCode(), this.IsSliding.GetHashCode(), this.TimeoutSeconds.HasValue.GetHashCode(), this.TimeoutSeconds.GetHashCode(), this.Region.GetHashCode(), this.Variant.GetHashCode(), this.Locale.GetHashCode(),
            this.RetryDelay.HasValue.GetHashCode(), this.RetryDelay.GetHashCode(), this.IsSecure.HasValue.GetHashCode(), this.IsSecure.GetHashCode(), this.IsVersioned.HasValue.GetHashCode(), this.IsVersioned.GetHashCode(), this.MaxEntries.HasValue.GetHashCode(), this.MaxEntries.GetHashCode(), this.LoadFactor.HasValue.GetHashCode(), this.LoadFactor.GetHashCode(),
            this.IsNotified.HasValue.GetHashCode(), this.IsNotified.GetHashCode(), this.Threshold.HasValue.GetHashCode(), this.Threshold.GetHashCode(), this.IsAsync.HasValue.GetHashCode(), this.IsAsync.GetHashCode(), this.IsLogged.HasValue.GetHashCode(), this.IsLogged.GetHashCode(), this.IsTracked.HasValue.GetHashCode(), this.IsTracked.GetHashCode(),
            this.ScopePolicy.HasValue.GetHashCode(), this.ScopePolicy.GetHashCode(), this.Mode.HasValue.GetHashCode(), this.Mode.GetHashCode()
        });
    }

    public override bool Equals(object obj)
    {
        // Reference check first, so an instance equals itself without comparing any field.
        if (this == obj)
        {
            return true;
        }
        // A PageSet is compared only on these inherited fields; its cached pages take no part in
        // equality.
        PageRequest other = obj as PageRequest;
        if (other == null)
        {
            return false;
        }
        // Fields are compared in declaration order, and the first mismatch ends the comparison
        // with false.
        bool? flag = this.IsCachingEnabled;
        bool? flag2 = other.IsCachingEnabled;
        // Rule applied to every nullable: equal only when both are unset or both hold the same
        // value. For example null against false gives GetValueOrDefault false on both sides but
        // differing HasValue, so the check fails.
        if (flag.GetValueOrDefault() == flag2.GetValueOrDefault() & flag.HasValue == flag2.HasValue)
        {
            Color? cachePolicy = this.CachePolicy;
            Color? cachePolicy2 = other.CachePolicy;
            // The conditional form applies the same rule: both unset is true, exactly one unset is
            // false, otherwise the two values are compared with ==.
            if (cachePolicy.HasValue == cachePolicy2.HasValue ? cachePolicy.HasValue ? cachePolicy.GetValueOrDefault() == cachePolicy2.GetValueOrDefault() : true : false)
            {
                flag2 = this.IsPreloaded;
                flag = other.IsPreloaded;
                if (flag2.GetValueOrDefault() == flag.GetValueOrDefault() & flag2.HasValue == flag.HasValue)
                {
                    Border2? storage = this.Storage;
                    Border2? storage2 = other.Storage;
                    if (storage.HasValue == storage2.HasValue ? storage.HasValue ? storage.GetValueOrDefault() == storage2.GetValueOrDefault() : true : false)
                    {
                        flag = this.IsCompressed;
                        flag2 = other.IsCompressed;
                        if (flag.GetValueOrDefault() == flag2.GetValueOrDefault() & flag.HasValue == flag2.HasValue)
                        {
                            Color? expiryPolicy = this.ExpiryPolicy;
                            Color? expiryPolicy2 = other.ExpiryPolicy;
                            if (expiryPolicy.HasValue == expiryPolicy2.HasValue ? expiryPolicy.HasValue ? expiryPolicy.GetValueOrDefault() == expiryPolicy2.GetValueOrDefault() : true : false)
                            {
                                // string.Equals is ordinal and case-sensitive, so keys "a" and "A"
                                // make two requests unequal.
                                if (string.Equals(this.PrimaryKey, other.PrimaryKey) && string.Equals(this.QuaternaryKey, other.QuaternaryKey) && string.Equals(this.SecondaryKey, other.SecondaryKey) && string.Equals(this.TertiaryKey, other.TertiaryKey))
                                {
                                    QwMode? evictionRank = this.EvictionRank;
                                    QwMode? evictionRank2 = other.EvictionRank;
                                    if (evictionRank.GetValueOrDefault() == evictionRank2.GetValueOrDefault() & evictionRank.HasValue == evictionRank2.HasValue)
                                    {
                                        flag2 = this.IsReadOnly;
                                        flag = other.IsReadOnly;
                                        if (flag2.GetValueOrDefault() == flag.GetValueOrDefault() & flag2.HasValue == flag.HasValue)
                                        {
                                            Color? refreshPolicy = this.RefreshPolicy;
                                            Color? refreshPolicy2 = other.RefreshPolicy;
                                            if (refreshPolicy.HasValue == refreshPolicy2.HasValue ? refreshPolicy.HasValue ? refreshPolicy.GetValueOrDefault() == refreshPolicy2.GetValueOrDefault() : true : false)
                                            {
                                                flag = this.IsSliding;
                                                flag2 = other.IsSliding;
                                                if (flag.GetValueOrDefault() == flag2.GetValueOrDefault() & flag.HasValue == flag2.HasValue)
                                                {
                                                    double? value = this.TimeoutSeconds;
                                                    double? value2 = other.TimeoutSeconds;
                                                    // The doubles use ==, so a NaN in TimeoutSeconds,
                                                    // RetryDelay, LoadFactor or Threshold never matches,
                                                    // even against the same instance's copy; only the
                                                    // reference check above makes such an instance equal
                                                    // itself.
                                                    if (value.GetValueOrDefault() == value2.GetValueOrDefault() & value.HasValue == value2.HasValue && string.Equals(this.Region, other.Region) && string.Equals(this.Variant, other.Variant) && string.Equals(this.Locale, other.Locale))
                                                    {
                                                        value2 = this.RetryDelay;
                                                        value = other.RetryDelay;
                                                        if (value2.GetValueOrDefault() == value.GetValueOrDefault() & value2.HasValue == value.HasValue)
                                                        {
                                                            flag2 = this.IsSecure;
                                                            flag = other.IsSecure;
                                                            if (flag2.GetValueOrDefault() == flag.GetValueOrDefault() & flag2.HasValue == flag.HasValue)
                                                            {
                                                                flag = this.IsVersioned;
                                                                flag2 = other.IsVersioned;
                                                                if (flag.GetValueOrDefault() == flag2.GetValueOrDefault() & flag.HasValue == flag2.HasValue)
                                                                {
                                                                    int? maxEntries = this.MaxEntries;
                                                                    int? maxEntries2 = other.MaxEntries;
                                                                    if (maxEntries.GetValueOrDefault() == maxEntries2.GetValueOrDefault() & maxEntries.HasValue == maxEntries2.HasValue)
                                                                    {
                                                                        value = this.LoadFactor;
                                                                        value2 = other.LoadFactor;
                                                                        if (value.GetValueOrDefault() == value2.GetValueOrDefault() & value.HasValue == value2.HasValue)
                                                                        {
                                                                            flag2 = this.IsNotified;
                                                                            flag = other.IsNotified;
                                                                            if (flag2.GetValueOrDefault() == flag.GetValueOrDefault() & flag2.HasValue == flag.HasValue)
                                                                            {
                                                                                value2 = this.Threshold;
                                                                                value = other.Threshold;
                                                                                if (value2.GetValueOrDefault() == value.GetValueOrDefault() & value2.HasValue == value.HasValue)
                                                                                {
                                                                                    flag = this.IsAsync;
                                                                                    flag2 = other.IsAsync;
                                                                                    if (flag.GetValueOrDefault() == flag2.GetValueOrDefault() & flag.HasValue == flag2.HasValue)
                                                                                    {
                                                                                        flag2 = this.IsLogged;
                                                                                        flag = other.IsLogged;
                                                                                        if (flag2.GetValueOrDefault() == flag.GetValueOrDefault() & flag2.HasValue == flag.HasValue)
                                                                                        {
                                                                                            flag = this.IsTracked;
                                                                                            flag2 = other.IsTracked;
                                                                                            if (flag.GetValueOrDefault() == flag2.GetValueOrDefault() & flag.HasValue == flag2.HasValue)
                                                                                            {
                                                                                                Color? scopePolicy = this.ScopePolicy;
                                                                                                Color? scopePolicy2 = other.ScopePolicy;
                                                                                                if (scopePolicy.HasValue == scopePolicy2.HasValue ? scopePolicy.HasValue ? scopePolicy.GetValueOrDefault() == scopePolicy2.GetValueOrDefault() : true : false)
                                                                                                {
                                                                                                    Alignment2? mode = this.Mode;
                                                                                                    Alignment2? mode2 = other.Mode;
                                                                                                    // The last field's result is returned directly;
                                                                                                    // every earlier mismatch falls through to the final
                                                                                                    // false.
                                                                                                    return mode.GetValueOrDefault() == mode2.GetValueOrDefault() & mode.HasValue == mode2.HasValue;
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Compares only IsPreloaded, IsSliding, IsVersioned, MaxEntries, LoadFactor, IsNotified,
    /// Threshold, IsLogged, IsTracked, Region, Variant and Locale. It ignores the keys, the
    /// policies, Storage, Mode and the remaining flags. A null argument returns false, and each
    /// nullable follows the same set-or-unset rule as Equals.
    /// </summary>
    public bool MatchesCore(PageRequest other)
    {
        if (other == null)
        {
            return false;
        }
        bool? flag = this.IsPreloaded;
        bool? flag2 = other.IsPreloaded;
        if (flag.GetValueOrDefault() == flag2.GetValueOrDefault() & flag.HasValue == flag2.HasValue)
        {
            flag2 = this.IsSliding;
            flag = other.IsSliding;
            if (flag2.GetValueOrDefault() == flag.GetValueOrDefault() & flag2.HasValue == flag.HasValue)
            {
                flag = this.IsVersioned;
                flag2 = other.IsVersioned;
                if (flag.GetValueOrDefault() == flag2.GetValueOrDefault() & flag.HasValue == flag2.HasValue)
                {
                    int? maxEntries = this.MaxEntries;
                    int? maxEntries2 = other.MaxEntries;
                    if (maxEntries.GetValueOrDefault() == maxEntries2.GetValueOrDefault() & maxEntries.HasValue == maxEntries2.HasValue)
                    {
                        double? value = this.LoadFactor;
                        double? value2 = other.LoadFactor;
                        if (value.GetValueOrDefault() == value2.GetValueOrDefault() & value.HasValue == value2.HasValue)
                        {
                            flag2 = this.IsNotified;
                            flag = other.IsNotified;
                            if (flag2.GetValueOrDefault() == flag.GetValueOrDefault() & flag2.HasValue == flag.HasValue)
                            {
                                value2 = this.Threshold;
                                value = other.Threshold;
                                if (value2.GetValueOrDefault() == value.GetValueOrDefault() & value2.HasValue == value.HasValue)
                                {
                                    flag = this.IsLogged;
                                    flag2 = other.IsLogged;
                                    if (flag.GetValueOrDefault() == flag2.GetValueOrDefault() & flag.HasValue == flag2.HasValue)
                                    {
                                        flag2 = this.IsTracked;
                                        flag = other.IsTracked;
                                        if (flag2.GetValueOrDefault() == flag.GetValueOrDefault() & flag2.HasValue == flag.HasValue && string.Equals(this.Region, other.Region) && string.Equals(this.Variant, other.Variant))
                                        {
                                            return string.Equals(this.Locale, other.Locale);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns a new plain PageRequest with every field assigned from this one; the result is never
    /// a PageSet, so a PageSet's cached pages are not carried over and the copy's page getters
    /// return null.
    /// </summary>
    public PageRequest GetOwner()
    {
        return new PageRequest
        {
            IsCachingEnabled = this.IsCachingEnabled,
            CachePolicy = this.CachePolicy,
            IsPreloaded = this.IsPreloaded,
            Storage = this.Storage,
            IsCompressed = this.IsCompressed,
            ExpiryPolicy = this.ExpiryPolicy,
            PrimaryKey = this.PrimaryKey,
            QuaternaryKey = this.QuaternaryKey,
            SecondaryKey = this.SecondaryKey,
            TertiaryKey = this.TertiaryKey,
            EvictionRank = this.EvictionRank,
            IsReadOnly = this.IsReadOnly,
            RefreshPolicy = this.RefreshPolicy,
            IsSliding = this.IsSliding,
            TimeoutSeconds = this.TimeoutSeconds,
            Region = this.Region,
            Variant = this.Variant,
            Locale = this.Locale,
            RetryDelay = this.RetryDelay,
            IsSecure = this.IsSecure,
            IsVersioned = this.IsVersioned,
            MaxEntries = this.MaxEntries,
            LoadFactor = this.LoadFactor,
            IsNotified = this.IsNotified,
            Threshold = this.Threshold,
            IsAsync = this.IsAsync,
            IsLogged = this.IsLogged,
            IsTracked = this.IsTracked,
            ScopePolicy = this.ScopePolicy,
            Mode = this.Mode
        };
    }

    /// <summary>
    /// Chooses the font for one character code. Example: with IsPreloaded true and IsSliding false,
    /// candidates are tried with Select(true, false); if none yields a reader whose
    /// FindGlyphIndex(code) has a value, they are retried with Select(false, false). If that also
    /// fails, or TryGetByCode finds nothing, the default font's NoFlagMatch is used.
    /// </summary>
    public BoxMetrics ResolveWithContext(BoxMetrics context, int code)
    {
        FontReader font = null;
        FontGlyph[] glyphs;
        if (FontFallbackResolver.TryGetByCode(code, out glyphs))
        {
            // OfType drops candidates whose Select returned null, and FirstOrDefault keeps
            // candidate order, so the earliest glyph entry that covers the code wins.
            font = Enumerable.FirstOrDefault(Enumerable.OfType<FontReader>(Enumerable.Select(
                          glyphs, (FontGlyph glyph) => glyph.Select(this.IsPreloaded.GetValueOrDefault(), this.IsSliding.GetValueOrDefault()))),
                          (FontReader candidate) => candidate.FindGlyphIndex(code).HasValue);
            // The flag-free retry runs only when a flag was set, since with both unset the first
            // search already used false, false.
            if (font == null && (this.IsPreloaded.GetValueOrDefault() || this.IsSliding.GetValueOrDefault()))
            {
                font = Enumerable.FirstOrDefault(Enumerable.OfType<FontReader>(Enumerable.Select(
                              glyphs, (FontGlyph glyph) => glyph.Select(false, false))),
                              (FontReader candidate) => candidate.FindGlyphIndex(code).HasValue);
            }
            if (font == null)
            {
                // This default is taken without checking FindGlyphIndex against the code.
                font = defaultFont.NoFlagMatch();
            }
        }
        else
        {
            // With no candidates for the code, no search runs and the default is used directly.
            font = defaultFont.NoFlagMatch();
        }
        // IsPreloaded.Value and IsSliding.Value throw when unset, so both flags must be set here
        // even though the searches above treat unset as false. The family name comes from the
        // context's source, and the code itself is passed along.
        IndexedEventArgs args = new IndexedEventArgs(context.GetSource().FamilyName(), this.IsPreloaded.Value, this.IsSliding.Value, code, new ShapeKey(font));
        cW.Z(this, args);
        // The font used is whatever args holds after cW.Z, which can differ from the one chosen
        // above.
        font = args.GetOwner().Source();
        return new BoxMetrics(font, this);
    }

    /// <summary>
    /// Looked up once, during type initialization, from the catalog under an embedded key; it is
    /// the last-resort fallback in both ResolveWithContext and ResolvePage.
    /// </summary>
    private static readonly FontGlyph defaultFont = FontFallbackResolver.GetCatalog()[EmbeddedStrings.GetString(-1351905927)];

    /// <summary>
    /// Caches four resolved pages; until LoadAll runs, its getters return null just like the base
    /// class.
    /// </summary>
    public sealed class PageSet : PageRequest
    {
        [System.Runtime.CompilerServices.SpecialName]
        public override BoxMetrics GetPrimaryPage()
        {
            return this.primaryPage;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override BoxMetrics GetSecondaryPage()
        {
            return this.secondaryPage;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override BoxMetrics GetTertiaryPage()
        {
            return this.tertiaryPage;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override BoxMetrics GetFallbackPage()
        {
            return this.fallbackPage;
        }

        /// <summary>
        /// Resolves one key name to a page. It looks the glyph up in the document's resource cache,
        /// then in the catalog indexer, then through the catalog's u method. A font found directly
        /// by Select is used as is. Only when no glyph is found, or Select returns null for the
        /// flags, is a fallback built and run through cW.Z, with the result read back from the
        /// args.
        /// </summary>
        private BoxMetrics ResolvePage(DocumentModel document, string name)
        {
            // A null document skips the cache, leaving cached null so the lookup goes to the
            // catalog.
            FontGlyph cached = document?.GetResourceCache()[name];
            if (cached == null)
            {
                cached = FontFallbackResolver.GetCatalog()[name] ?? FontFallbackResolver.GetCatalog().u(name);
            }
            FontGlyph glyph = cached;
            FontReader font;
            if (glyph == null)
            {
                FontReader fallback = null;
                // Fallback order: the glyph found by name with the current flags, then the default
                // font with the flags, then the default's NoFlagMatch.
                if (FontFallbackResolver.TryGetByName(name, out glyph))
                {
                    fallback = glyph.Select(this.IsPreloaded.Value, this.IsSliding.Value);
                }
                if (fallback == null)
                {
                    fallback = (PageRequest.defaultFont.Select(this.IsPreloaded.Value, this.IsSliding.Value) ?? PageRequest.defaultFont.NoFlagMatch());
                }
                // -1 fills the code slot, where ResolveWithContext passes the requested character
                // code.
                IndexedEventArgs args = new IndexedEventArgs(name, this.IsPreloaded.Value, this.IsSliding.Value, -1, new ShapeKey(fallback));
                cW.Z(this, args);
                font = args.GetOwner().Source();
            }
            else
            {
                font = glyph.Select(this.IsPreloaded.Value, this.IsSliding.Value);
                // A glyph that exists but has no face for these flags goes through the same
                // fallback sequence as a missing glyph.
                if (font == null)
                {
                    FontReader fallback = null;
                    if (FontFallbackResolver.TryGetByName(name, out glyph))
                    {
                        fallback = glyph.Select(this.IsPreloaded.Value, this.IsSliding.Value);
                    }
                    if (fallback == null)
                    {
                        fallback = (PageRequest.defaultFont.Select(this.IsPreloaded.Value, this.IsSliding.Value) ?? PageRequest.defaultFont.NoFlagMatch());
                    }
                    IndexedEventArgs args2 = new IndexedEventArgs(name, this.IsPreloaded.Value, this.IsSliding.Value, -1, new ShapeKey(fallback));
                    cW.Z(this, args2);
                    font = args2.GetOwner().Source();
                }
            }
            return new BoxMetrics(font, this);
        }

        /// <summary>
        /// Requires IsPreloaded and IsSliding to be set, since ResolvePage reads them with .Value.
        /// Example: with PrimaryKey "A", SecondaryKey "A", TertiaryKey "B" and QuaternaryKey "A",
        /// ResolvePage runs twice. tertiaryPage and secondaryPage share the primaryPage instance,
        /// and only fallbackPage is resolved separately, for "B".
        /// </summary>
        public void LoadAll(DocumentModel document)
        {
            this.primaryPage = this.ResolvePage(document, this.PrimaryKey);
            // SecondaryKey fills tertiaryPage, TertiaryKey fills fallbackPage and QuaternaryKey
            // fills secondaryPage. Each reuses primaryPage when its key matches PrimaryKey
            // ordinally, which avoids a second resolution and a second cW.Z call.
            this.tertiaryPage = (string.Equals(this.PrimaryKey, this.SecondaryKey) ? this.primaryPage : this.ResolvePage(document, this.SecondaryKey));
            this.fallbackPage = (string.Equals(this.PrimaryKey, this.TertiaryKey) ? this.primaryPage : this.ResolvePage(document, this.TertiaryKey));
            this.secondaryPage = (string.Equals(this.PrimaryKey, this.QuaternaryKey) ? this.primaryPage : this.ResolvePage(document, this.QuaternaryKey));
        }

        /// <summary>
        /// Returned by GetPrimaryPage, and shared by any other page field whose key equals
        /// PrimaryKey.
        /// </summary>
        private BoxMetrics primaryPage;

        /// <summary>
        /// Filled from QuaternaryKey and returned by GetSecondaryPage.
        /// </summary>
        private BoxMetrics secondaryPage;

        /// <summary>
        /// Filled from SecondaryKey and returned by GetTertiaryPage.
        /// </summary>
        private BoxMetrics tertiaryPage;

        /// <summary>
        /// Filled from TertiaryKey and returned by GetFallbackPage.
        /// </summary>
        private BoxMetrics fallbackPage;
    }
}
