/*
 * Holds the TextSplitter options. By default the separator is a comma, a double quote is the
 * escape char so doubled quotes in double-quoted fields give one quote, standalone escapes are
 * dropped and empty tokens are kept.
 */
namespace Cyletec.Foundation.Text
{
    internal class TextSplitterSettings
    {
        private const char DefaultSeparator = ',';
        private const char DefaultEscapeChar = '"';

        public TextSplitterSettings()
        {
            Separator = DefaultSeparator;
            EscapeChar = DefaultEscapeChar;
            RemoveStandaloneEscapeChar = true;
            RemoveEmptyEntries = false;
        }

        public char Separator { get; set; }

        public char EscapeChar { get; set; }

        public bool RemoveStandaloneEscapeChar { get; set; }

        public bool RemoveEmptyEntries { get; set; }
    }
}
