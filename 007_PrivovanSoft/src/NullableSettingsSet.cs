/*
 * Stores seven optional settings, where null means unset. Equals and GetHashCode look at every
 * field including whether it is set, so an unset field never matches one set to its default.
 * GetOwner makes a fresh instance holding the same seven values.
 */
using System.Collections.Generic;

internal sealed class NullableSettingsSet : ReferenceCounted
{
    public Color? Kind;

    public bool? IsEnabled;

    public Margins? Mode;

    public Alignment? Source;

    public FontWeight2? Priority;

    public BreakKind2? Level;

    public bool? IsHidden;

    public NullableSettingsSet()
    {
    }

    /// <summary>
    /// Each field adds two numbers: its HasValue hash and the nullable's own hash, which is 0 when
    /// unset. An unset IsHidden thus adds 0 and 0, while IsHidden = true adds 1 and 1. Sets that
    /// are equal under Equals feed identical inputs and so get the same hash.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCombiner.Combine(new int[]
        {
            this.Kind.HasValue.GetHashCode(),
            this.Kind.GetHashCode(),
            this.IsEnabled.HasValue.GetHashCode(),
            this.IsEnabled.GetHashCode(),
            this.Mode.HasValue.GetHashCode(),
            this.Mode.GetHashCode(),
            this.Source.HasValue.GetHashCode(),
            this.Source.GetHashCode(),
            this.Priority.HasValue.GetHashCode(),
            this.Priority.GetHashCode(),
            this.Level.HasValue.GetHashCode(),
            this.Level.GetHashCode(),
            this.IsHidden.HasValue.GetHashCode(),
            this.IsHidden.GetHashCode()
        });
    }

    public override bool Equals(object obj)
    {
        if ((object)this == obj)
        {
            return true;
        }
        // A null obj or any other type leaves other null and gives false.
        NullableSettingsSet other = obj as NullableSettingsSet;
        if (other == null)
        {
            return false;
        }
        Color? kind = this.Kind;
        Color? otherKind = other.Kind;
        if (kind.HasValue == otherKind.HasValue && (!kind.HasValue || kind.GetValueOrDefault() == otherKind.GetValueOrDefault()))
        {
            bool? enabled = this.IsEnabled;
            bool? otherEnabled = other.IsEnabled;
            // These checks run in a different order from the Kind check but agree with it.
            // IsEnabled null against false has equal GetValueOrDefault values yet differing
            // HasValue, so the sets differ.
            if (enabled.GetValueOrDefault() == otherEnabled.GetValueOrDefault() && enabled.HasValue == otherEnabled.HasValue)
            {
                Margins? mode = this.Mode;
                Margins? otherMode = other.Mode;
                if (mode.HasValue == otherMode.HasValue && (!mode.HasValue || mode.GetValueOrDefault() == otherMode.GetValueOrDefault()))
                {
                    Alignment? source = this.Source;
                    Alignment? otherSource = other.Source;
                    if (source.HasValue == otherSource.HasValue && (!source.HasValue || source.GetValueOrDefault() == otherSource.GetValueOrDefault()))
                    {
                        FontWeight2? priority = this.Priority;
                        FontWeight2? otherPriority = other.Priority;
                        if (priority.GetValueOrDefault() == otherPriority.GetValueOrDefault() && priority.HasValue == otherPriority.HasValue)
                        {
                            BreakKind2? level = this.Level;
                            BreakKind2? otherLevel = other.Level;
                            if (level.GetValueOrDefault() == otherLevel.GetValueOrDefault() && level.HasValue == otherLevel.HasValue)
                            {
                                bool? hidden = this.IsHidden;
                                bool? otherHidden = other.IsHidden;
                                return hidden.GetValueOrDefault() == otherHidden.GetValueOrDefault() && hidden.HasValue == otherHidden.HasValue;
                            }
                        }
                    }
                }
            }
        }
        // Reached as soon as any of the first six fields differs.
        return false;
    }

    /// <summary>
    /// Returns a new set with the same seven values, so it Equals this one. Assigning a field on
    /// either object afterwards does not change the other.
    /// </summary>
    public NullableSettingsSet GetOwner()
    {
        return new NullableSettingsSet
        {
            Kind = this.Kind,
            IsEnabled = this.IsEnabled,
            Mode = this.Mode,
            Source = this.Source,
            Priority = this.Priority,
            Level = this.Level,
            IsHidden = this.IsHidden
        };
    }
}
