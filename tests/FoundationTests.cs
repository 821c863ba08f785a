/*
 * Tests three parts of the foundation library: the older generic CommandLineParser that fills a
 * supplied object, the CsvParser record reader, and the Ensure guard methods. Each test checks
 * successful results as well as the exception or error reported for bad input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyletec.Foundation;
using Cyletec.Foundation.Contracts;
using Cyletec.Foundation.Text;
using Xunit;

namespace Tests
{
    public class FoundationTests
    {
        /// <summary>
        /// Parameter class with a help option and an optional list of files.
        /// </summary>
        public class OldParameters
        {
            [CommandLineOption('c', "count", Description = "How many.")]
            public int Count { get; set; }

            [CommandLineOption("force", Description = "Do it anyway.")]
            public bool Force { get; set; }

            [CommandLineHelpOption(Description = "Show the help.")]
            public bool Help { get; set; }

            [CommandLineValues(ValueName = "files", Description = "The files.")]
            public string[] Files { get; set; }
        }

        /// <summary>
        /// The files value is required, and -@ may be repeated to read several argument files.
        /// </summary>
        public class OldFileParameters
        {
            [CommandLineArgFileOption('@', Description = "Read arguments from a file.")]
            public string ArgFile { get; set; }

            [CommandLineOption("sizes", Description = "The sizes.")]
            public int[] Sizes { get; set; }

            [CommandLineValues(ValueName = "files", IsRequired = true, Description = "The files.")]
            public string[] Files { get; set; }
        }

        [Fact]
        public void OlderParserSetsOptionsAndValues()
        {
            var parser = new CommandLineParser<OldParameters>();
            var output = new OldParameters();
            // Values may surround options: a and b both land in Files, and -c takes 2 as its
            // argument.
            Assert.True(parser.ParseArgs(new[] { "-c", "2", "a", "--force", "b" }, output));
            Assert.Equal(2, output.Count);
            Assert.True(output.Force);
            Assert.Equal(new[] { "a", "b" }, output.Files);

            // ParseArgs returns a nullable bool, and --help makes it return null rather than true
            // or false.
            Assert.Null(parser.ParseArgs(new[] { "--help" }, new OldParameters()));

            var help = parser.CreateHelpText("tool", "A tool.");
            Assert.Contains("tool: A tool.", help);
            // In this parser's usage line, a bool long option shows as [--force=], and the help
            // option appears as -h.
            Assert.Contains("Usage: tool [-c<arg>] [--force=] [-h] [<files>...]", help);
            Assert.Contains("Arguments:", help);
            Assert.Contains("-c, --count <arg>", help);
            Assert.Contains("Do it anyway.", help);

            var first = Path.GetTempFileName();
            var second = Path.GetTempFileName();
            File.WriteAllLines(first, new[] { "a --sizes=1" });
            File.WriteAllLines(second, new[] { "b" });
            try
            {
                var files = new OldFileParameters();
                // Each argument file is read in turn, and the command-line --sizes=2 is appended
                // after the file's 1. The result is Sizes 1, 2 and Files a, b.
                Assert.True(new CommandLineParser<OldFileParameters>().ParseArgs(new[] { "-@", first, "-@", second, "--sizes=2" }, files));
                Assert.Equal(new[] { "a", "b" }, files.Files);
                Assert.Equal(new[] { 1, 2 }, files.Sizes);
            }
            finally
            {
                File.Delete(first);
                File.Delete(second);
            }

            var errors = new List<string>();
            // Errors accumulate instead of stopping at the first: the bad size and then the
            // missing required files are both reported, in that order.
            Assert.False(new CommandLineParser<OldFileParameters>().ParseArgs(new[] { "--sizes=x" }, new OldFileParameters(), info => errors.Add(info.ErrorMessage)));
            Assert.Equal(new[] { "The value 'x' cannot be set to 'sizes'.", "The value 'files' is required." }, errors);
        }

        /// <summary>
        /// Turns each record into an array of fields, so a whole result can be compared in one
        /// assertion.
        /// </summary>
        private static string[][] ReadCsv(string text)
        {
            return new CsvParser().EnumerateRecords(new StringReader(text)).Select(record => record.Fields.ToArray()).ToArray();
        }

        [Fact]
        public void CsvQuotedFieldsKeepSeparatorsAndDoubledQuotes()
        {
            Assert.Equal(new[] { new[] { "1", "xy", "3" } }, ReadCsv("1,\"xy\",3"));
            // A doubled quote becomes one quote and a quoted comma stays inside its field. A
            // trailing comma adds an empty last field.
            Assert.Equal(new[] { new[] { "a", "b", "c,d" }, new[] { "x\"y", "" } }, ReadCsv("a,b,\"c,d\"\n\"x\"\"y\","));
            // A newline inside quotes is kept, but it comes back as Environment.NewLine rather
            // than the raw newline.
            Assert.Equal(new[] { new[] { "multi" + Environment.NewLine + "line", "z" } }, ReadCsv("\"multi\nline\",z"));
            // The blank line between records yields no record, while blank lines inside quotes are
            // kept.
            Assert.Equal(new[] { new[] { "a" }, new[] { "b" + Environment.NewLine + Environment.NewLine + "c" } }, ReadCsv("a\n\n\"b\n\nc\"\n"));
            // An unclosed quote at the end of input throws InvalidDataException.
            Assert.Throws<InvalidDataException>(() => ReadCsv("1,\"open\n"));
        }

        [Fact]
        public void EnsureThrowsItsExceptionTypes()
        {
            Assert.Throws<ArgumentException>(() => Ensure.Argument.True(false));
            Assert.Throws<ArgumentNullException>(() => Ensure.Argument.NotNull(null));
            // Range rejects 3 with bounds 0 and 3, so the upper bound is exclusive; 2 passes
            // below.
            Assert.Throws<ArgumentOutOfRangeException>(() => Ensure.Argument.Range(3, 0, 3));
            Assert.Equal("bad", Assert.Throws<InvalidOperationException>(() => Ensure.Operation.True(false, "bad")).Message);
            Assert.Throws<InvalidOperationException>(() => Ensure.Operation.NotNull(null));
            Ensure.Argument.Range(2, 0, 3);
            // These calls with valid input must not throw, or the test fails.
            Ensure.Operation.StringIsNotNullOrEmpty("x");
        }
    }
}
