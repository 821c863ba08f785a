using System.Collections.Generic;
using Cyletec.Foundation.IO;
using Xunit;

namespace Tests
{
    public class CommandLineParserTests
    {
        public class RunParameters
        {
            [CommandLineOption('v', "verbose", Description = "Print more.")]
            public bool Verbose { get; set; }

            [CommandLineValue(0, ValueName = "file", Description = "The file to run.")]
            public string File { get; set; }
        }

        public class RootParameters
        {
            [CommandLineSubCommand("run", Description = "Run a file.")]
            public RunParameters Run { get; set; }
        }

        private static (bool, RootParameters, string, string, List<string>) Parse(params string[] args)
        {
            string help = string.Empty, error = string.Empty;
            var errors = new List<string>();
            var parser = new CommandLineParser(new CommandLineParserSettings
            {
                ApplicationName = "tool",
                ApplicationDescription = "A tool.",
                HelpWriter = text => help += text,
                ErrorWriter = text => error += text,
            });
            var succeeded = parser.ParseArgs(args, out RootParameters result, info => errors.Add(info.ErrorMessage));
            return (succeeded, result, help, error, errors);
        }

        [Fact]
        public void HelpShowsSubCommandsAndTheirElements()
        {
            var (succeeded, _, help, _, _) = Parse("--help");
            Assert.False(succeeded);
            Assert.Contains("tool: A tool.", help);
            Assert.Contains("Usage: tool <subcommand> [option]", help);
            Assert.Contains("Subcommands:", help);
            Assert.Contains("run            Run a file.", help);

            (succeeded, _, help, _, _) = Parse("help", "run");
            Assert.False(succeeded);
            Assert.Contains("Usage: run [-v] <file>", help);
            Assert.Contains("Arguments:", help);
            Assert.Contains("-v, --verbose", help);
            Assert.Contains("Print more.", help);
            Assert.Contains("<file>", help);
            Assert.Contains("The file to run.", help);
        }

        [Fact]
        public void UnknownOptionIsReportedWithTheHelpHint()
        {
            var (succeeded, result, _, error, errors) = Parse("run", "--frob", "a.txt");
            Assert.False(succeeded);
            Assert.Null(result);
            Assert.Contains("Unknown option 'frob'.", errors);
            Assert.Contains("Unknown option 'frob'.", error);
            Assert.Contains("Use '--help' to see the usage.", error);
        }
    }
}
