/*
 * Holds the splitter state that lasts across chars and lines: the open token's builder, whether a
 * token and a quote are open, the escaping flag and the last finished token. Its Ensure checks
 * enforce the order BeginToken, then appends or quote changes, then EndToken.
 */
using System.Text;
using Cyletec.Foundation.Contracts;

namespace Cyletec.Foundation.Text
{
    internal class TextSplitterContext
    {
        private StringBuilder tokenBuilder;

        public int? LineNumber { get; private set; }
        public int? CharNumber { get; internal set; }
        public char CurrentChar { get; internal set; }
        public string CurrentToken { get; internal set; }

        public bool IsEscaping { get; internal set; }
        public bool IsInToken { get; private set; }
        public bool IsQuoted { get { return QuoteChar.HasValue; } }
        public char? QuoteChar { get; private set; }
        private bool IncludesQuoteChar { get; set; }

        internal void NewLine()
        {
            // LineNumber is null before the first line, so counting starts at 0. An open token and
            // quote are kept, which lets a quoted field span lines.
            LineNumber = LineNumber == null ? 0 : LineNumber + 1;
            CharNumber = 0;
        }

        internal void BeginToken()
        {
            Ensure.Operation.False(IsInToken);
            tokenBuilder = new StringBuilder();
            IsInToken = true;
        }

        internal void EndToken()
        {
            Ensure.Operation.True(IsInToken);

            CurrentToken = tokenBuilder.ToString();
            tokenBuilder.Clear();

            // EndQuote must run before IsInToken is cleared, since it requires an open token; it
            // also resets the quote so the next token starts unquoted.
            EndQuote();
            IsEscaping = false;
            IsInToken = false;
        }

        internal void BeginQuote(char quoteChar)
        {
            Ensure.Operation.True(IsInToken);
            QuoteChar = quoteChar;
            // A quote after text already in the token is kept as part of the token, while a quote
            // that opens the token is dropped.
            IncludesQuoteChar = tokenBuilder.Length > 0;

            if (IncludesQuoteChar)
            {
                AppendCharToToken(quoteChar);
            }
        }

        internal void EndQuote()
        {
            Ensure.Operation.True(IsInToken);

            if (IncludesQuoteChar)
            {
                AppendCharToToken(QuoteChar.Value);
            }

            QuoteChar = null;
            IncludesQuoteChar = false;
        }

        internal void AppendCharToToken(char charactor)
        {
            Ensure.Operation.True(IsInToken);
            tokenBuilder.Append(charactor);
        }

        internal void AppendLineToToken()
        {
            Ensure.Operation.True(IsInToken);
            tokenBuilder.AppendLine();
        }
    }
}
