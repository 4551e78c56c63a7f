/*
 * Token type with three factories. String and shared-string tokens get a name, a target kind, a
 * content kind, a key directive and a flag. Numeric tokens get a name, a kind, and start and end
 * offsets instead.
 */
using System;

internal sealed class ValueToken2 : ContentEventArgs
{
    bool IsBr;
    string KeyDirective;

    internal ValueToken2(string text, TargetKind state) : base(text, state)
    {
    }

    internal ValueToken2()
    {
    }

    internal static ValueToken2 CreateStringValue(string text, ContentKind font, string key, bool isTag)
    {
        ValueToken2 xmlToken = new ValueToken2();
        xmlToken.SetName(text);
        xmlToken.SetTarget(TargetKind.String);
        xmlToken.SetKind(font);
        xmlToken.KeyDirective = key;
        xmlToken.IsBr = isTag;
        return xmlToken;
    }

    internal static ValueToken2 CreateSharedStringValue(string text, ContentKind font, string key, bool isTag)
    {
        ValueToken2 xmlToken = new ValueToken2();
        xmlToken.SetName(text);
        xmlToken.SetTarget(TargetKind.SharedString);
        xmlToken.SetKind(font);
        xmlToken.KeyDirective = key;
        xmlToken.IsBr = isTag;
        return xmlToken;
    }

    internal static ValueToken2 CreateNumericValue(string text, ContentKind font, long refId, long objNumber)
    {
        // Unlike the other factories, this one passes the text and the Number target through the
        // base constructor, and the name is then set again.
        ValueToken2 xmlToken = new ValueToken2(text, TargetKind.Number);
        xmlToken.SetName(text);
        xmlToken.SetKind(font);
        xmlToken.SetStartOffset(refId);
        xmlToken.SetEndOffset(objNumber);
        return xmlToken;
    }
}
