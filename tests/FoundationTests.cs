using System;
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

        [Fact]
        public void OlderParserSetsOptionsAndValues()
        {
            var parser = new CommandLineParser<OldParameters>();
            var output = new OldParameters();
            Assert.True(parser.ParseArgs(new[] { "-c", "2", "a", "--force", "b" }, output));
            Assert.Equal(2, output.Count);
            Assert.True(output.Force);
            Assert.Equal(new[] { "a", "b" }, output.Files);

            Assert.Null(parser.ParseArgs(new[] { "--help" }, new OldParameters()));

            var help = parser.CreateHelpText("tool", "A tool.");
            Assert.Contains("tool: A tool.", help);
            Assert.Contains("Usage: tool [-c<arg>] [--force=] [-h] [<files>...]", help);
            Assert.Contains("Arguments:", help);
            Assert.Contains("-c, --count <arg>", help);
            Assert.Contains("Do it anyway.", help);
        }

        private static string[][] ReadCsv(string text)
        {
            return new CsvParser().EnumerateRecords(new StringReader(text)).Select(record => record.Fields.ToArray()).ToArray();
        }

        [Fact]
        public void CsvQuotedFieldsKeepSeparatorsAndDoubledQuotes()
        {
            Assert.Equal(new[] { new[] { "1", "xy", "3" } }, ReadCsv("1,\"xy\",3"));
            Assert.Equal(new[] { new[] { "a", "b", "c,d" }, new[] { "x\"y", "" } }, ReadCsv("a,b,\"c,d\"\n\"x\"\"y\","));
            Assert.Equal(new[] { new[] { "multi" + Environment.NewLine + "line", "z" } }, ReadCsv("\"multi\nline\",z"));
            Assert.Throws<InvalidDataException>(() => ReadCsv("1,\"open\n"));
        }

        [Fact]
        public void EnsureThrowsItsExceptionTypes()
        {
            Assert.Throws<ArgumentException>(() => Ensure.Argument.True(false));
            Assert.Throws<ArgumentNullException>(() => Ensure.Argument.NotNull(null));
            Assert.Throws<ArgumentOutOfRangeException>(() => Ensure.Argument.Range(3, 0, 3));
            Assert.Equal("bad", Assert.Throws<InvalidOperationException>(() => Ensure.Operation.True(false, "bad")).Message);
            Assert.Throws<InvalidOperationException>(() => Ensure.Operation.NotNull(null));
            Ensure.Argument.Range(2, 0, 3);
            Ensure.Operation.StringIsNotNullOrEmpty("x");
        }
    }
}
