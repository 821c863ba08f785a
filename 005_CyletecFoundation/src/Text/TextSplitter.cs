/*
 * Splits lines into tokens with a per-character state machine whose state lives in a
 * TextSplitterContext that the caller supplies. AddChar routes each char by whether a token is
 * open and whether it is quoted, and each finished token is passed back through
 * context.CurrentToken and yielded at once. The context keeps its state between calls, so a quoted
 * field still open at the end of a line continues on the next line after an appended line break.
 * Lines must therefore share one context in order, and each result must be enumerated to the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyletec.Foundation.Contracts;

namespace Cyletec.Foundation.Text
{
    internal class TextSplitter
    {
        public const char SingleQuote = '\'';
        public const char DoubleQuote = '"';

        private readonly TextSplitterSettings settings;

        public TextSplitter() : this(new TextSplitterSettings())
        {
        }

        public TextSplitter(TextSplitterSettings settings)
        {
            Ensure.Argument.NotNull(settings);
            this.settings = settings;
        }

        public IEnumerable<string> ParseNextLine(TextSplitterContext context, string line)
        {
            // Filtering happens after splitting, so with RemoveEmptyEntries the gap in "a,,b"
            // still passes through the context but only a and b are returned.
            return ParseNextLineImpl(context, line).Where(token => token.Length > 0 || !settings.RemoveEmptyEntries);
        }

        private IEnumerable<string> ParseNextLineImpl(TextSplitterContext context, string line)
        {
            Ensure.Argument.NotNull(context);
            Ensure.Argument.NotNull(line);

            context.NewLine();
            foreach (var index in Enumerable.Range(0, line.Length))
            {
                context.CharNumber = index;
                context.CurrentChar = line[index];
                AddChar(context);

                // EndToken leaves the finished token in CurrentToken, and clearing it after the
                // yield keeps it from being yielded again on the next char.
                if (context.CurrentToken != null)
                {
                    yield return context.CurrentToken;
                    context.CurrentToken = null;
                }
            }

            if (context.IsQuoted)
            {
                // With defaults, "x""y" ends with escaping set on its last quote, so the quote
                // closes and x"y is yielded. Otherwise the line break goes into the still open
                // token and nothing more is yielded for this line.
                if (context.IsEscaping && context.QuoteChar == context.CurrentChar)
                {
                    context.EndToken();
                    yield return context.CurrentToken;
                    context.CurrentToken = null;
                }
                else
                {
                    context.AppendLineToToken();
                }

                yield break;
            }

            // A line ending right after a separator, or an empty line, has no open token, so one
            // empty token is made: "a," gives "a" and "".
            if (!context.IsInToken)
            {
                context.BeginToken();
            }

            context.EndToken();
            yield return context.CurrentToken;
            context.CurrentToken = null;
        }

        private bool IsQuate(char charactor)
        {
            return charactor == SingleQuote || charactor == DoubleQuote;
        }

        private void AddChar(TextSplitterContext context)
        {
            if (!context.IsInToken)
            {
                AddCharOutOfToken(context);
                return;
            }

            if (!context.IsQuoted)
            {
                AddCharInToken(context);
                return;
            }

            AddCharInQuotedToken(context);
        }

        private void AddCharOutOfToken(TextSplitterContext context)
        {
            // A separator with no token open is an empty field, as in the middle of "a,,b".
            if (context.CurrentChar == settings.Separator)
            {
                context.BeginToken();
                context.EndToken();
                return;
            }

            context.BeginToken();

            if (IsQuate(context.CurrentChar))
            {
                context.BeginQuote(context.CurrentChar);
                return;
            }

            context.AppendCharToToken(context.CurrentChar);
        }

        private void AddCharInToken(TextSplitterContext context)
        {
            if (context.CurrentChar == settings.Separator)
            {
                context.EndToken();
                return;
            }

            if (IsQuate(context.CurrentChar))
            {
                context.BeginQuote(context.CurrentChar);
            }

            context.AppendCharToToken(context.CurrentChar);
        }

        private void AddCharInQuotedToken(TextSplitterContext context)
        {
            // The escape check comes before the quote check. With the default escape char equal to
            // the double quote, a quote first only sets escaping, and the next char decides what
            // it meant; two quotes in a row give one literal quote.
            if (context.CurrentChar == settings.EscapeChar)
            {
                if (!context.IsEscaping)
                {
                    context.IsEscaping = true;
                    return;
                }

                context.AppendCharToToken(context.CurrentChar);
                context.IsEscaping = false;
                return;
            }

            if (IsQuate(context.CurrentChar) && context.QuoteChar == context.CurrentChar)
            {
                if (!context.IsEscaping)
                {
                    context.EndQuote();
                    return;
                }

                context.AppendCharToToken(context.CurrentChar);
                context.IsEscaping = false;
                return;
            }

            if (!context.IsEscaping)
            {
                context.AppendCharToToken(context.CurrentChar);
                return;
            }

            // When the escape char is the quote char, the escape was the closing quote: the quoted
            // part ends, and this char is handled as outside quotes.
            if (context.QuoteChar == settings.EscapeChar)
            {
                context.IsEscaping = false;
                context.EndQuote();
                AddCharInToken(context);
                return;
            }

            // By default an escape before an ordinary char is dropped, so the line 'a"b' yields
            // ab.
            if (!settings.RemoveStandaloneEscapeChar)
            {
                context.AppendCharToToken(settings.EscapeChar);
            }

            context.AppendCharToToken(context.CurrentChar);
            context.IsEscaping = false;
        }
    }
}
