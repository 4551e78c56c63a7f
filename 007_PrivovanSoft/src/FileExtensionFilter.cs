/*
 * Host-name rule: vxFgZ matches when StringUtil.u accepts the host against vxFgu(), or when the
 * host ends, ignoring case, with a fixed prefix followed by the given extension.
 */
using System;

internal sealed class FileExtensionFilter : NameRuleBase
{
    private readonly string suffix;

    public FileExtensionFilter(string extension)
        : base(CharSets.C, extension)
    {
        suffix = EmbeddedStrings.GetString(-1352013666) + extension;
    }

    public override bool vxFgZ(ParsedUri uri)
    {
        string text = uri.GetHost();
        return StringUtil.u(text, vxFgu()) || text.EndsWith(suffix, StringComparison.OrdinalIgnoreCase);
    }
}
