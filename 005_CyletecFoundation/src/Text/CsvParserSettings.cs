/*
 * Holds the separator char for CSV parsing, which is a comma unless another char is given to the
 * constructor or set later.
 */
namespace Cyletec.Foundation.Text
{
    public class CsvParserSettings
    {
        private const char DefaultSeparator = ',';

        public CsvParserSettings()
        {
            Separator = DefaultSeparator;
        }

        public CsvParserSettings(char separator)
        {
            Separator = separator;
        }

        public char Separator { get; set; }
    }
}
