internal static partial class FormFieldRenderer
{
    /// <summary>
    /// Splits field text into tokens. The pattern is compiled once, matched case-insensitively and
    /// shared by every parser below. Each parser walks the matches in order, and a switch token
    /// takes the next match as its argument.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex tokenPattern = new System.Text.RegularExpressions.Regex(EmbeddedStrings.GetString(-1351951599), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
    /// <summary>
    /// Maps field kinds to their renderers. It is filled once in the static constructor and
    /// afterwards only read, by TryRender.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<FieldType, System.Action<FieldNode>> handlers;

    static FormFieldRenderer()
    {
        handlers = new System.Collections.Generic.Dictionary<FieldType, System.Action<FieldNode>>();
        handlers[FieldType.FormCheckBox] = new System.Action<FieldNode>(RenderCheckBox);
        handlers[FieldType.FormDropDown] = new System.Action<FieldNode>(RenderDropDown);
        handlers[FieldType.Date] = new System.Action<FieldNode>(RenderDateTime);
        // Date and Time share one renderer, which tells them apart through the field's kind.
        handlers[FieldType.Time] = new System.Action<FieldNode>(RenderDateTime);
        handlers[FieldType.Symbol] = new System.Action<FieldNode>(RenderSymbol);
        handlers[FieldType.DisplayBarcode] = new System.Action<FieldNode>(RenderBarcode);
        handlers[FieldType.IncludePicture] = new System.Action<FieldNode>(RenderPicture);
        handlers[FieldType.Formula] = new System.Action<FieldNode>(RenderFormula);
    }

    public static System.Nullable<BorderStyle2> ParseNumberingFormat(string format)
    {
        // Compares the format with seven embedded names using exact, case-sensitive equality and
        // returns the matching style. Null input or any other text gives an empty nullable, which
        // callers replace with their own default style.
        if (format != null)
        {
            if (format == EmbeddedStrings.GetString(-1351966828))
                return new System.Nullable<BorderStyle2>(BorderStyle2.LowerLetter);
            if (format == EmbeddedStrings.GetString(-1351966843))
                return new System.Nullable<BorderStyle2>(BorderStyle2.UpperLetter);
            if (format == EmbeddedStrings.GetString(-1351966798))
                return new System.Nullable<BorderStyle2>(BorderStyle2.LowerRoman);
            if (format == EmbeddedStrings.GetString(-1351966810))
                return new System.Nullable<BorderStyle2>(BorderStyle2.UpperRoman);
            if (format == EmbeddedStrings.GetString(-1351966758))
                return new System.Nullable<BorderStyle2>(BorderStyle2.Ordinal);
            if (format == EmbeddedStrings.GetString(-1351966722))
                return new System.Nullable<BorderStyle2>(BorderStyle2.CardinalText);
            if (format == EmbeddedStrings.GetString(-1351966772))
                return new System.Nullable<BorderStyle2>(BorderStyle2.OrdinalText);
        }
        return new System.Nullable<BorderStyle2>();
    }

    public static string FormatNumber(int number, BorderStyle2 style)
    {
        switch (style)
        {
            case BorderStyle2.UpperRoman:
                return NumeralConverter.ToUpperRoman(number);
            case BorderStyle2.LowerRoman:
                return NumeralConverter.ToLowerRoman(number);
            case BorderStyle2.UpperLetter:
            case BorderStyle2.LowerLetter:
                // Shifts to zero-based so that 1 maps to the first letter. The letter is number %
                // 26, repeated number / 26 + 1 times. So 1 gives "a", 26 gives "z", 27 gives "aa"
                // and 28 gives "bb".
                --number;
                short alphabetLength = 26;
                string str = new string((char)(97 + number % alphabetLength), number / alphabetLength + 1);
                if (style == BorderStyle2.UpperLetter)
                    str = str.ToUpperInvariant();
                return str;
            case BorderStyle2.Ordinal:
                return NumeralConverter.ToOrdinalSuffix(number);
            case BorderStyle2.CardinalText:
                return NumeralConverter.ToCardinalWords(number);
            case BorderStyle2.OrdinalText:
                return NumeralConverter.ToOrdinalWords(number);
            default:
                // Any other style, including Arabic, falls back to the plain integer text.
                return number.ToString();
        }
    }

    public static void AppendNumberField(this FieldNode field, int number, BorderStyle2 defaultStyle)
    {
        // Reads the field text to pick out a style switch and a numbering format. It then replaces
        // the field's arguments with one run holding the formatted number.
        string str = field.ToText();
        bool flag = false;
        System.Nullable<BorderStyle2> nullable = new System.Nullable<BorderStyle2>();
        if (!string.IsNullOrWhiteSpace(str))
        {
            System.Text.RegularExpressions.MatchCollection matchCollection = FormFieldRenderer.tokenPattern.Matches(str);
            for (int index = 0; index < matchCollection.Count; ++index)
            {
                // A switch counts only when another token follows it. The index is then advanced
                // so the argument is not read again as a switch. An argument equal to the embedded
                // keyword selects FindStyle for the result's style. Any other argument is tried as
                // a numbering format, and only the first one that parses is kept.
                if (string.Equals(matchCollection[index].Value, EmbeddedStrings.GetString(-1351951991)) && index < matchCollection.Count - 1)
                {
                    ++index;
                    if (matchCollection[index].Value.Equals(EmbeddedStrings.GetString(-1351966735), System.StringComparison.OrdinalIgnoreCase))
                        flag = true;
                    else if (!nullable.HasValue)
                        nullable = FormFieldRenderer.ParseNumberingFormat(matchCollection[index].Value.Trim('"').Replace(EmbeddedStrings.GetString(-1352011435), string.Empty));
                }
            }
        }
        // The style comes from FindStyle when the keyword was seen, otherwise from the field's own
        // properties.
        CacheSettings style = flag ? field.FindStyle() : field.GetProperties();
        // Existing arguments are cleared, so the result replaces earlier output instead of adding
        // to it.
        field.GetArguments().Clear();
        // Without a parsed format, defaultStyle decides the form. For example, 3 with Arabic gives
        // "3".
        TextRun5 run = new TextRun5(field.Context2(), FormFieldRenderer.FormatNumber(number, nullable.GetValueOrDefault(defaultStyle)));
        run.Style(style.Clone());
        field.GetArguments().Add(run);
    }

    /// <summary>
    /// Runs the same switch scan as AppendNumberField. A second switch token supplies a custom
    /// DateTime format string with its quotes trimmed, and when several appear, the last one wins.
    /// </summary>
    public static void AppendDateField(this FieldNode field, System.DateTime value, bool isDate)
    {
        string str = field.ToText();
        bool flag = false;
        string format = (string)null;
        if (!string.IsNullOrWhiteSpace(str))
        {
            System.Text.RegularExpressions.MatchCollection matchCollection = FormFieldRenderer.tokenPattern.Matches(str);
            for (int index = 0; index < matchCollection.Count; ++index)
            {
                if (string.Equals(matchCollection[index].Value, EmbeddedStrings.GetString(-1351951991)) && index < matchCollection.Count - 1)
                {
                    ++index;
                    if (matchCollection[index].Value.Equals(EmbeddedStrings.GetString(-1351966735), System.StringComparison.OrdinalIgnoreCase))
                        flag = true;
                }
                else if (string.Equals(matchCollection[index].Value, EmbeddedStrings.GetString(-1351951973)) && index < matchCollection.Count - 1)
                {
                    ++index;
                    format = matchCollection[index].Value.Trim('"');
                }
            }
        }
        CacheSettings style = flag ? field.FindStyle() : field.GetProperties();
        field.GetArguments().Clear();
        // Two substrings of the format are rewritten to the same replacement before formatting.
        // Empty or whitespace formats are left for the default chosen below.
        if (!string.IsNullOrWhiteSpace(format))
        {
            format = format.Replace(EmbeddedStrings.GetString(-1351967201), EmbeddedStrings.GetString(-1352034338));
            format = format.Replace(EmbeddedStrings.GetString(-1351967213), EmbeddedStrings.GetString(-1352034338));
        }
        string s = string.Empty;
        // The culture starts as the field's own, or else a fixed embedded culture name. Any text
        // run in the content that resolves a culture then overrides it, and the last such run
        // wins.
        System.Globalization.CultureInfo formatProvider = field.GetProperties().ResolveCulture() ?? new System.Globalization.CultureInfo(EmbeddedStrings.GetString(-1351967225));
        foreach (NodeAxis node in field.GetContent())
        {
            if (node is TextRun5 && ((TextRun5)node).Style().ResolveCulture() != null)
                formatProvider = ((TextRun5)node).Style().ResolveCulture();
        }
        try
        {
            // With no usable format, isDate picks between the two embedded default formats.
            if (string.IsNullOrWhiteSpace(format))
                format = isDate ? EmbeddedStrings.GetString(-1351912687) : EmbeddedStrings.GetString(-1352133684);
            s = value.ToString(format, (System.IFormatProvider)formatProvider);
        }
        catch
        {
            // Any formatting failure, such as a FormatException from an invalid custom format,
            // falls back to DateTime.ToString() with the current culture's default pattern.
            s = value.ToString();
        }
        TextRun5 run = new TextRun5(field.Context2(), s);
        run.Style(style.Clone());
        field.GetArguments().Add(run);
    }

    /// <summary>
    /// Honours only the style switch. The text is written exactly as given and replaces the
    /// existing arguments.
    /// </summary>
    public static void AppendTextField(this FieldNode field, string text)
    {
        string str = field.ToText();
        bool flag = false;
        if (!string.IsNullOrWhiteSpace(str))
        {
            System.Text.RegularExpressions.MatchCollection matchCollection = FormFieldRenderer.tokenPattern.Matches(str);
            for (int index = 0; index < matchCollection.Count; ++index)
            {
                if (string.Equals(matchCollection[index].Value, EmbeddedStrings.GetString(-1351951991)) && index < matchCollection.Count - 1)
                {
                    ++index;
                    if (matchCollection[index].Value.Equals(EmbeddedStrings.GetString(-1351966735), System.StringComparison.OrdinalIgnoreCase))
                        flag = true;
                }
            }
        }
        CacheSettings style = flag ? field.FindStyle() : field.GetProperties();
        field.GetArguments().Clear();
        TextRun5 run = new TextRun5(field.Context2(), text);
        run.Style(style.Clone());
        field.GetArguments().Add(run);
    }

    private static void RenderCheckBox(FieldNode field)
    {
        // Always styles from FindStyle and ignores any switches. The behavior must be a
        // NullableValueHolder, or the cast throws InvalidCastException.
        CacheSettings style = field.FindStyle();
        field.GetArguments().Clear();
        NullableValueHolder holder = (NullableValueHolder)field.GetBehavior();
        // The box is checked when the optional flag is true. When that flag is null, IsEnabled
        // decides instead.
        char ch = (holder.GetOptionalFlag() ?? holder.IsEnabled()) ? '☒' : '☐';
        TextRun5 run = new TextRun5(field.Context2(), ch);
        run.Style(style.Clone());
        run.Style().SetAllTexts(EmbeddedStrings.GetString(-1351909914));
        field.GetArguments().Add(run);
    }

    private static void RenderDropDown(FieldNode field)
    {
        // Styled from FindStyle. The arguments are replaced by one run built from the IsReadOnly
        // result of the ChoiceList behavior.
        CacheSettings style = field.FindStyle();
        field.GetArguments().Clear();
        TextRun5 run = new TextRun5(field.Context2(), (field.GetBehavior() as ChoiceList).IsReadOnly());
        run.Style(style.Clone());
        field.GetArguments().Add(run);
    }

    private static void RenderDateTime(FieldNode field)
    {
        // Uses the local time at the moment of rendering. Date kinds are formatted as dates, and
        // Time kinds as times.
        FormFieldRenderer.AppendDateField(field, System.DateTime.Now, field.GetKind() == FieldType.Date);
    }

    private static void RenderSymbol(FieldNode field)
    {
        string str = field.ToText();
        // Empty field text leaves the field unchanged.
        if (string.IsNullOrWhiteSpace(str))
            return;
        bool flag = false;
        string fontName = string.Empty;
        int num1 = 0;
        double num2 = 0.0;
        // Recognised tokens are the style switch, a font switch that takes a name, and a size
        // switch parsed as a double into num2. Any other token that parses as an int becomes the
        // character code, so a later number overwrites an earlier one.
        System.Text.RegularExpressions.MatchCollection matchCollection = FormFieldRenderer.tokenPattern.Matches(str);
        for (int index1 = 0; index1 < matchCollection.Count; ++index1)
        {
            if (string.Equals(matchCollection[index1].Value, EmbeddedStrings.GetString(-1351951991)) && index1 < matchCollection.Count - 1)
            {
                ++index1;
                if (matchCollection[index1].Value.Equals(EmbeddedStrings.GetString(-1351966735), System.StringComparison.OrdinalIgnoreCase))
                    flag = true;
            }
            else if (matchCollection[index1].Value == EmbeddedStrings.GetString(-1351967173) && index1 < matchCollection.Count - 1)
            {
                ++index1;
                fontName = matchCollection[index1].Value.Trim('"');
            }
            else if (matchCollection[index1].Value == EmbeddedStrings.GetString(-1351967184) && index1 < matchCollection.Count - 1)
            {
                ++index1;
                // A failed parse leaves num2 at 0, because TryParse zeroes its out value.
                double.TryParse(matchCollection[index1].Value, out num2);
            }
            else
            {
                int result;
                if (int.TryParse(matchCollection[index1].Value, out result))
                    num1 = result;
            }
        }
        // Codes below 32 (control characters) leave the field unchanged. This includes the 0 left
        // when no number token was found.
        if (num1 < 32)
            return;
        CacheSettings style = flag ? field.FindStyle() : field.GetProperties();
        field.GetArguments().Clear();
        // The code is cast to char, so values above 65535 keep only their low 16 bits.
        TextRun5 run = new TextRun5(field.Context2(), (char)num1);
        run.Style(style.Clone());
        run.Style().SetAllTexts(fontName);
        run.Style().SetInterval(num2);
        field.GetArguments().Add(run);
    }

    private static void RenderBarcode(FieldNode field)
    {
        string str = field.ToText();
        if (string.IsNullOrWhiteSpace(str))
            return;
        System.Text.RegularExpressions.MatchCollection matchCollection = FormFieldRenderer.tokenPattern.Matches(str);
        // At least two tokens are needed. The first is the data, with quotes trimmed, and the
        // second is the barcode type, which is matched in lowercase.
        if (matchCollection.Count < 2)
            return;
        string text = matchCollection[0].Value.Trim('"');
        int num = 100;
        bool flag = false;
        // Options start at the third token. One switch has its argument skipped. Another switch's
        // integer argument sets the scale percentage num, which defaults to 100 and is kept when
        // the argument does not parse. A lone flag token sets flag for Code39Barcode.
        for (int index = 2; index < matchCollection.Count; ++index)
        {
            if (string.Equals(matchCollection[index].Value, EmbeddedStrings.GetString(-1351951521)) && index < matchCollection.Count - 1)
            {
                index = index + 1;
            }
            else if (string.Equals(matchCollection[index].Value, EmbeddedStrings.GetString(-1351967184)) && index < matchCollection.Count - 1)
            {
                index = index + 1;
                int nval;
                if (int.TryParse(matchCollection[index].Value, out nval))
                    num = nval;
            }
            else if (string.Equals(matchCollection[index].Value, EmbeddedStrings.GetString(-1351960420)))
                flag = true;
        }
        // Pattern cases with when clauses are used because the type names come from method calls,
        // and case labels must be compile-time constants. An unknown type leaves the field
        // unchanged.
        switch (matchCollection[1].Value.ToLower())
        {
            case var kind when kind == EmbeddedStrings.GetString(-1351956759):
                System.IO.Stream qrStream = QrCodeRenderer.RenderToStream(text);
                try
                {
                    if (qrStream == null)
                        return;
                    ContainerElement4 qrElement = new ContainerElement4(field.Context2(), qrStream);
                    // The square side is the image width times 2.8458498023715415 times num / 100.
                    // For example, width 100 at num 50 gives about 142.29.
                    double num1 = qrElement.Context2().GetSize().GetValueOrDefault().Width() * 2.8458498023715415 * ((double)num / 100.0);
                    qrElement.Content(ElementFactory3.CreateGroup(new SizeD(num1, num1)));
                    // Arguments are cleared only after the element is built. So a null stream, or
                    // an exception before this point, keeps the old content.
                    field.GetArguments().Clear();
                    field.GetArguments().Add(qrElement);
                    break;
                }
                finally
                {
                    // The stream is disposed on every exit, including the early return.
                    if (qrStream != null)
                        qrStream.Dispose();
                }
            case var kind when kind == EmbeddedStrings.GetString(-1351967191):
                // Code39Barcode receives the data, the flag and the percentage. Unlike the QR
                // path, no size is set on the element here.
                System.IO.Stream barcodeStream = Code39Barcode.RenderToStream(text, flag, num);
                try
                {
                    if (barcodeStream == null)
                        return;
                    ContainerElement4 barcodeElement = new ContainerElement4(field.Context2(), barcodeStream);
                    field.GetArguments().Clear();
                    field.GetArguments().Add(barcodeElement);
                    break;
                }
                finally
                {
                    if (barcodeStream != null)
                        barcodeStream.Dispose();
                }
            default:
                return;
        }
    }

    private static void RenderPicture(FieldNode field)
    {
        // A field that already has arguments is left alone. Because this method appends rather
        // than clears, this stops repeat calls from adding the picture twice.
        if (field.GetArguments().Count > 0)
            return;
        string str = field.ToText();
        if (string.IsNullOrWhiteSpace(str))
            return;
        System.Text.RegularExpressions.MatchCollection matchCollection = FormFieldRenderer.tokenPattern.Matches(str);
        if (matchCollection.Count == 0)
            return;
        // The source is the first token, with quotes and then surrounding whitespace trimmed.
        string source = matchCollection[0].Value.Trim('"').Trim();
        try
        {
            // Sources that start with either embedded prefix, compared case-insensitively, are
            // fetched with an HTTP GET. Anything else is treated as a file path.
            if (source.StartsWith(EmbeddedStrings.GetString(-1352035500), System.StringComparison.OrdinalIgnoreCase) || source.StartsWith(EmbeddedStrings.GetString(-1352089029), System.StringComparison.OrdinalIgnoreCase))
            {
                System.Uri uri = new System.Uri(source);
                System.Net.Http.HttpClient httpClient = new System.Net.Http.HttpClient();
                try
                {
                    // The 5-second timeout bounds the fetch, which blocks through .Result. A
                    // timeout or network error surfaces as an exception and is handled by the
                    // outer catch.
                    httpClient.Timeout = System.TimeSpan.FromSeconds(5.0);
                    System.Net.Http.HttpRequestMessage request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, uri);
                    System.IO.Stream responseStream = httpClient.SendAsync(request).Result.Content.ReadAsStreamAsync().Result;
                    try
                    {
                        System.IO.Stream imageStream;
                        // A response stream that is not already a MemoryStream is copied into one
                        // before the element is built.
                        if (responseStream is System.IO.MemoryStream)
                            imageStream = responseStream;
                        else
                        {
                            System.IO.MemoryStream buffer = new System.IO.MemoryStream();
                            responseStream.CopyTo(buffer);
                            imageStream = buffer;
                        }
                        field.GetArguments().Add(new ContainerElement4(field.Context2(), imageStream));
                    }
                    finally
                    {
                        if (responseStream != null)
                            responseStream.Dispose();
                    }
                }
                finally
                {
                    httpClient.Dispose();
                }
            }
            else
            {
                // Forward slashes become backslashes. A relative path is resolved against the
                // process's current directory.
                string path = source.Replace('/', '\\');
                if (!System.IO.Path.IsPathRooted(path))
                    path = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), path);
                // The file is opened read-only and disposed once the element has been built.
                System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                try
                {
                    field.GetArguments().Add(new ContainerElement4(field.Context2(), (System.IO.Stream)fileStream));
                }
                finally
                {
                    fileStream.Dispose();
                }
            }
        }
        catch
        {
            // Any failure, from a malformed URI to a missing file, adds the source text as a plain
            // run instead of an image.
            field.GetArguments().Add(new TextRun5(field.Context2(), source));
        }
    }

    private static void RenderFormula(FieldNode field)
    {
        try
        {
            System.Threading.CancellationToken cancellationToken = new System.Threading.CancellationToken();
            // The whole field text is evaluated as an NCalc expression. The default
            // CancellationToken is passed, which can never be cancelled.
            double value = new NCalc.Expression(field.ToText()).Evaluate<double>(cancellationToken);
            // A fractional result such as 7.25 is written as text using the current culture. A
            // whole result such as 7.0 goes through AppendNumberField as 7, so the field's
            // switches can still choose a numbering format, with Arabic otherwise.
            if (value % 1.0 != 0.0)
            {
                FormFieldRenderer.AppendTextField(field, value.ToString());
                return;
            }
            int num = (int)value;
            FormFieldRenderer.AppendNumberField(field, num, BorderStyle2.Arabic);
        }
        catch
        {
            // Any evaluation or conversion failure leaves a single empty text run.
            FormFieldRenderer.AppendTextField(field, string.Empty);
        }
    }

    public static bool TryRender(this FieldNode field)
    {
        System.Action<FieldNode> action;
        // Runs the handler registered for the field's kind and returns true. Kinds without a
        // handler return false and leave the field untouched. Exceptions thrown by a handler reach
        // the caller.
        if (FormFieldRenderer.handlers.TryGetValue(field.GetKind(), out action))
        {
            action(field);
            return true;
        }
        return false;
    }
}
