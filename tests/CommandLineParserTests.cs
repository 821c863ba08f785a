/*
 * Exercises CommandLineParser end to end: subcommand routing, short and long options, positional
 * and rest values, argument files, help and version text, error reporting and job lists. Each test
 * builds a parser through CreateParser, whose writers append into the help and error fields, and
 * the assertions inspect those strings or the parsed objects. xUnit creates a new instance for
 * each test, so these fields start empty per test. Within a test, they are reset before any
 * further parse whose output is checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cyletec.Foundation.IO;
using Xunit;

namespace Tests
{
    public class CommandLineParserTests
    {
        /// <summary>
        /// Parameters of the run subcommand. It has a flag, a string option, a long-only int
        /// option, an argument-file option, one positional value and a catch-all array for the
        /// remaining values.
        /// </summary>
        public class RunParameters
        {
            [CommandLineOption('v', "verbose", Description = "Print more.")]
            public bool Verbose { get; set; }

            [CommandLineOption('o', "output", Description = "The output file.")]
            public string Output { get; set; }

            [CommandLineOption("level", Description = "The level.")]
            public int Level { get; set; }

            /// <summary>
            /// The '@' option names a file whose lines are parsed as if they stood in its place;
            /// see ArgumentFileIsReadInPlace.
            /// </summary>
            [CommandLineArgFileOption('@', Description = "Read arguments from a file.")]
            public string ArgFile { get; set; }

            [CommandLineValue(0, ValueName = "file", Description = "The file to run.")]
            public string File { get; set; }

            [CommandLineValues(Description = "The rest.")]
            public string[] Rest { get; set; }
        }

        /// <summary>
        /// The root type holds only a subcommand. The run parameters are therefore reached through
        /// the Run property after "run" is parsed.
        /// </summary>
        public class RootParameters
        {
            [CommandLineSubCommand("run", Description = "Run a file.")]
            public RunParameters Run { get; set; }
        }

        /// <summary>
        /// When the parser settings give no name or version, the version output takes them from
        /// this attribute.
        /// </summary>
        [CommandLineParameter(ApplicationName = "jobs", Version = "9.9")]
        public class GlobalParameters
        {
            [CommandLineOption('q', "quiet", Description = "Print less.")]
            public bool Quiet { get; set; }
        }

        /// <summary>
        /// Parameters of each line in a job list. Sizes is an int array, which the error test uses
        /// to check conversion of repeated options.
        /// </summary>
        public class JobParameters
        {
            [CommandLineOption('n', "name", Description = "The name.")]
            public string Name { get; set; }

            [CommandLineValue(0, ValueName = "input", Description = "The input.")]
            public string Input { get; set; }

            [CommandLineOption("sizes", Description = "The sizes.")]
            public int[] Sizes { get; set; }
        }

        /// <summary>
        /// The settings writers append here, so a test can read everything written during a parse.
        /// </summary>
        private string help = string.Empty;
        private string error = string.Empty;
        /// <summary>
        /// Filled by the error actions passed to ParseArgs, with one message per reported error.
        /// </summary>
        private readonly List<string> errors = new List<string>();

        private CommandLineParser CreateParser()
        {
            // Each call returns a fresh parser, and its writers close over this test instance's
            // fields.
            return new CommandLineParser(new CommandLineParserSettings
            {
                ApplicationName = "tool",
                ApplicationDescription = "A tool.",
                Version = "1.2.3",
                HelpWriter = text => help += text,
                ErrorWriter = text => error += text,
            });
        }

        private RunParameters ParseRun(params string[] args)
        {
            // If parsing fails, the test fails with every collected error message; otherwise it
            // returns the run subcommand's parameters.
            Assert.True(CreateParser().ParseArgs(args, out RootParameters result, info => errors.Add(info.ErrorMessage)), string.Join("\n", errors));
            return result.Run;
        }

        [Fact]
        public void OptionsAndValuesAreSet()
        {
            // Trace: "run" picks the subcommand, -o takes "out.txt", "main.cs" fills value 0,
            // --level=3 converts to int 3 and -v sets the flag. Then "a" goes to Rest, and after
            // "--" even "-b" is a plain value. Options and values may interleave.
            var run = ParseRun("run", "-o", "out.txt", "main.cs", "--level=3", "-v", "a", "--", "-b");
            Assert.True(run.Verbose);
            Assert.Equal("out.txt", run.Output);
            Assert.Equal(3, run.Level);
            Assert.Equal("main.cs", run.File);
            Assert.Equal(new[] { "a", "-b" }, run.Rest);

            // Long forms also take a separate argument. Once File is filled, "g" lands in Rest.
            run = ParseRun("run", "--output", "x", "--verbose", "f", "g");
            Assert.Equal("x", run.Output);
            Assert.True(run.Verbose);
            Assert.Equal("f", run.File);
            Assert.Equal(new[] { "g" }, run.Rest);
        }

        [Fact]
        public void ArgumentFileIsReadInPlace()
        {
            var path = Path.GetTempFileName();
            // The file's first line is a comment and the second splits into an option and its
            // argument. The quotes keep the space inside "main file.cs".
            File.WriteAllLines(path, new[] { "# comment", "-o from-file.txt", "\"main file.cs\"" });
            try
            {
                // The file's arguments are inserted where -@ stands, so "rest" after it still goes
                // to Rest.
                var run = ParseRun("run", "-@", path, "rest");
                Assert.Equal("from-file.txt", run.Output);
                Assert.Equal("main file.cs", run.File);
                Assert.Equal(new[] { "rest" }, run.Rest);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void HelpShowsSubCommandsAndTheirElements()
        {
            // --help writes the help and returns false with a null result, so a caller does not go
            // on to run anything.
            Assert.False(CreateParser().ParseArgs(new[] { "--help" }, out RootParameters result));
            Assert.Null(result);
            Assert.Contains("tool: A tool.", help);
            Assert.Contains("Usage: tool <subcommand> [option]", help);
            Assert.Contains("Subcommands:", help);
            Assert.Contains("run            Run a file.", help);
            Assert.Contains("Use 'help <subcommand>' to see the help of a subcommand.", help);

            help = string.Empty;
            // "help run" shows the subcommand's own usage: each option in bracket form, then the
            // required value and the optional rest.
            Assert.False(CreateParser().ParseArgs(new[] { "help", "run" }, out result));
            Assert.Contains("Usage: run [-v] [-o<arg>] [--level=<arg>] [-@<arg>] <file> [<values>...]", help);
            Assert.Contains("Arguments:", help);
            Assert.Contains("-v, --verbose", help);
            Assert.Contains("Print more.", help);
            Assert.Contains("<file>", help);
            Assert.Contains("The file to run.", help);
        }

        [Fact]
        public void VersionIsWrittenToTheHelpWriter()
        {
            // The version goes to the help writer, not the error writer, as "name: version X"
            // followed by a newline.
            Assert.False(CreateParser().ParseArgs(new[] { "--version" }, out RootParameters _));
            Assert.Equal("tool: version 1.2.3" + Environment.NewLine, help);

            help = string.Empty;
            // This parser's settings have no name or version, so the text comes from the attribute
            // on GlobalParameters.
            Assert.False(new CommandLineParser(new CommandLineParserSettings { HelpWriter = text => help += text }).ParseArgs(new[] { "--version" }, out GlobalParameters _));
            Assert.Equal("jobs: version 9.9" + Environment.NewLine, help);
        }

        [Fact]
        public void ErrorsGoThroughTheErrorActionWithTheHelpHint()
        {
            // An unknown option fails the parse. The message reaches both the error action and the
            // error writer, and the writer also gets the hint to use --help.
            Assert.False(CreateParser().ParseArgs(new[] { "run", "--frob", "a.txt" }, out RootParameters result, info => errors.Add(info.ErrorMessage)));
            Assert.Null(result);
            Assert.Contains("Unknown option 'frob'.", errors);
            Assert.Contains("Unknown option 'frob'.", error);
            Assert.Contains("Use '--help' to see the usage.", error);

            errors.Clear();
            Assert.False(CreateParser().ParseArgs(new[] { "run" }, out result, info => errors.Add(info.ErrorMessage)));
            // With the required positional missing, exactly one error is reported.
            Assert.Equal(new[] { "The value 'file' is required." }, errors);

            errors.Clear();
            Assert.False(CreateParser().ParseArgs(new[] { "run", "--level=high", "f" }, out result, info => errors.Add(info.ErrorMessage)));
            // A non-numeric value for an int option is reported with both the value and the option
            // name.
            Assert.Equal(new[] { "The value 'high' cannot be set to 'level'." }, errors);

            errors.Clear();
            // Conversion is checked per item: the valid 1 passes, and only x is reported.
            Assert.False(CreateParser().ParseArgs(new[] { "--sizes=1", "--sizes=x", "f" }, out JobParameters _, info => errors.Add(info.ErrorMessage)));
            Assert.Equal(new[] { "The value 'x' cannot be set to 'sizes'." }, errors);

            // An empty argument list throws instead of returning false.
            Assert.Throws<ArgumentException>(() => CreateParser().ParseArgs(new string[0], out result));
        }

        [Fact]
        public void JobListGivesOneResultPerJob()
        {
            var path = Path.GetTempFileName();
            // The blank line is skipped, and an option may follow the value, so exactly two jobs
            // result.
            File.WriteAllLines(path, new[] { "-n first a.txt", "", "b.txt --name second" });
            try
            {
                // Options before --job-list fill the global parameters, and each non-blank line of
                // the file parses into one JobParameters.
                Assert.True(CreateParser().ParseArgsWithJobList(new[] { "-q", "--job-list", path }, out GlobalParameters global, out List<JobParameters> jobs));
                Assert.True(global.Quiet);
                Assert.Equal(2, jobs.Count);
                Assert.Equal(("first", "a.txt"), (jobs[0].Name, jobs[0].Input));
                Assert.Equal(("second", "b.txt"), (jobs[1].Name, jobs[1].Input));
            }
            finally
            {
                File.Delete(path);
            }

            // The finally block has already deleted the file, so the same path now tests the
            // missing-file error, this time given in the --job-list=path form.
            var exception = Assert.Throws<ArgumentException>(() => CreateParser().ParseArgsWithJobList(new[] { "--job-list=" + path }, out GlobalParameters _, out List<JobParameters> _));
            Assert.Equal(string.Format("The job list file '{0}' was not found.", path), exception.Message);
        }
    }
}
