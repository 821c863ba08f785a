/*
 * Reads CSV text line by line from a TextReader and yields one CsvRecord per record. TextSplitter
 * cuts each line into fields using the configured separator and a double quote as escape
 * character. One TextSplitterContext is carried across lines, so while it reports IsInToken, the
 * fields of following lines are added to the same pending record. Records are produced lazily as
 * the caller enumerates, and the reader is advanced only that far.
 */
using System.Collections.Generic;
using System.IO;
using Cyletec.Foundation.Contracts;

namespace Cyletec.Foundation.Text
{
    public class CsvParser
    {
        private const char EscapeChar = '\"';

        private readonly CsvParserSettings settings;

        public CsvParser() : this(new CsvParserSettings())
        {
        }

        public CsvParser(CsvParserSettings settings)
        {
            Ensure.Argument.NotNull(settings);
            this.settings = settings;
        }

        /// <summary>
        /// As an iterator, the null check on sourceReader and all reading run on the first
        /// MoveNext, not when this method is called.
        /// </summary>
        public IEnumerable<CsvRecord> EnumerateRecords(TextReader sourceReader)
        {
            Ensure.Argument.NotNull(sourceReader);

            var textSplitterSettings = new TextSplitterSettings
            {
                Separator = settings.Separator,
                EscapeChar = EscapeChar,
            };

            var textSplitter = new TextSplitter(textSplitterSettings);
            var textSplitterContext = new TextSplitterContext();

            // Reused for every record. CsvRecord copies the list, so the Clear after yield leaves
            // records already returned intact.
            var textFieldList = new List<string>();
            while (true)
            {
                var textLine = sourceReader.ReadLine();
                if (textLine == null)
                {
                    break;
                }
                // An empty line between records holds no record and is skipped; inside a quoted
                // field it is part of the field.
                if (textLine.Length <= 0 && !textSplitterContext.IsInToken)
                {
                    continue;
                }
                foreach (var textField in textSplitter.ParseNextLine(textSplitterContext, textLine))
                {
                    textFieldList.Add(textField);
                }
                // A record is complete only when a line ends outside a token; otherwise the next
                // line continues it.
                if (textSplitterContext.IsInToken != true)
                {
                    yield return new CsvRecord(textFieldList);
                    textFieldList.Clear();
                }
            }
            // Reached at end of stream while a quoted field was still open. The position is
            // reported 1-based, so the context values are taken as 0-based.
            if (textSplitterContext.IsInToken)
            {
                throw new InvalidDataException(string.Format(
                    Resources.ErrorMessages.CsvParserEndOfStreamInField,
                    textSplitterContext.LineNumber + 1,
                    textSplitterContext.CharNumber + 1));
            }
        }
    }

    /// <summary>
    /// CSV レコードを保持するクラスです。
    /// </summary>
    public class CsvRecord
    {
        public CsvRecord()
        {
            Fields = new List<string>();
        }

        public CsvRecord(IEnumerable<string> fields)
        {
            Fields = new List<string>(fields);
        }

        public IList<string> Fields { get; private set; }
    }
}
