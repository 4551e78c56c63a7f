/*
 * Looks up styles by id. FindByName and FindByExName gather their style list and owner and hand
 * off to FindLocalized, GetValueOf reads one named value from a style, and WithRule returns the
 * declaration unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document;

internal static class NodeExtensions
{
    public static RunBuilderRule FindByName(this Nn nodes, string styleId)
    {
        return NodeExtensions.FindLocalized(
            nodes.Z,
            styleId,
            ((ContentTree)((On)nodes).y)?.MxFgZ());
    }

    public static RunBuilderRule FindByExName(this ElementContext s, string styleId)
    {
        return NodeExtensions.FindLocalized(
            s.u,
            styleId,
            ((ContentTree)s).MxFgZ());
    }

    public static RunBuilderRule FindLocalized(
        this ux styles, 
        string styleId, 
        ElementOwner owner)
    {
        IEnumerable<RunBuilderRule> rules = styles.OfType<RunBuilderRule>();

        uL localization = owner != null ? owner.UAFgZ<uL>() : null;
        string effectiveStyleId = localization?.uLFgZ(styleId)?.iTFgZ();
        // The raw id is used when there is no owner, when the owner has no uL, or when the mapping
        // returns null.
        if (effectiveStyleId == null)
        {
            effectiveStyleId = styleId;
        }

        // The first rule for which Convert2.Z(style.Z, effectiveStyleId) is true wins; null when
        // no rule matches.
        foreach (RunBuilderRule style in rules)
        {
            if (Convert2.Z(style.Z, effectiveStyleId))
            {
                return style;
            }
        }

        return null;
    }

    public static INode GetValueOf(this RunBuilderRule style, string name)
    {
        // A null style throws ArgumentNullException instead of failing on the member access below.
        style = style ?? throw new ArgumentNullException(StringTable.Z(-1806760763));

        return ((INamedCollection)style.u)
            .cnFgZ(name)?.anFgZ();
    }

    public static CssStyleDeclaration WithRule(this CssStyleDeclaration declaration, IVersion version)
    {
        return declaration;
    }
}
