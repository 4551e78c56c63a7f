/*
 * Lazily turns a token source into a token sequence that ends with, and includes, the
 * end-of-stream token.
 */
#nullable disable
using System.Collections.Generic;

#pragma warning disable 1591

internal static class SequenceHelpers
{
  internal static IEnumerable<Token> Tokenize(TokenSource source, TokenizerOptions options, TokenContext context)
  {
    // Null options fall back to ParserDefaults.Options; a context, when given, is applied before
    // the first token is read.
    TokenizerOptions effectiveOptions = options ?? ParserDefaults.Options;
    Tokenizer tokenizer = new Tokenizer(source, effectiveOptions);
    Token token;
    if (context != null)
      tokenizer.SetContext(context);
    do
    {
      token = tokenizer.ReadToken();
      yield return token;
    }
    while (token.GetKind() != TokenKind.EndOfStream);
  }
}
