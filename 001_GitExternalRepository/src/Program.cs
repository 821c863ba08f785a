/*
 * Runs the git-exrepo command line: it parses the arguments into one subcommand's parameters and
 * asks a factory for the matching command. That command then runs against the standard streams.
 * Any failure ends the process with exit code 1. Known error types print one line, while any other
 * exception also prints its full text as an internal error.
 */
using System;
using System.Text;
using GitExternalRepository.Commands;
using GitExternalRepository.Consoles;
using GitExternalRepository.Repository;
using Cyletec.Foundation.IO;

namespace GitExternalRepository
{
    class Program
    {
        class Parameters
        {
            [CommandLineSubCommand("add", Description = "Add an external repository and pin it to its HEAD revision.")]
            public AddCommand.Parameters AddCommandParameters { get; set; }

            [CommandLineSubCommand("init", Description = "Initialize external repositories.")]
            public InitCommand.Parameters InitCommandParameters { get; set; }

            [CommandLineSubCommand("update", Description = "Update external repositories to their revisions.")]
            public UpdateCommand.Parameters UpdateCommandParameters { get; set; }

            public object GetValidCommandParameters()
            {
                // The cast to object lets the ?? chain join three unrelated types. The first
                // non-null value wins in the order add, init, update, and the result is null when
                // none is set.
                return AddCommandParameters ?? (object)InitCommandParameters ?? UpdateCommandParameters;
            }
        }

        private static void Main(string[] args)
        {
            try
            {
                Execute(args);
            }
            catch (Exception exception)
            {
                // Collects the "Detail" entries from the whole inner-exception chain, because the
                // process and git layers each attach their own detail.
                var sb = new StringBuilder();
                // Walks from the outermost exception inward, so details join outer first with no
                // separator between them.
                for (Exception x = exception; x != null; x = x.InnerException)
                {
                    if (x.Data.Contains("Detail"))
                    {
                        sb.Append(x.Data["Detail"]);
                    }
                }

                // Only these three types count as expected failures; everything else, including
                // parser or null errors, gets the internal-error dump with the stack trace.
                if (exception is GitExternalRepositoryException || exception is RepositoryOperationFailedException || exception is AggregateException)
                {
                    Console.Error.WriteLine("Error : {0} {1}", exception.Message, sb.ToString());
                }
                else
                {
                    Console.Error.WriteLine("Internal error : {0} {1}", exception.Message, sb.ToString());
                    Console.Error.WriteLine(String.Empty);
                    Console.Error.WriteLine("== Exception ==");
                    Console.Error.WriteLine(String.Empty);
                    Console.Error.WriteLine(exception.ToString());
                }

                // Exiting here instead of rethrowing keeps the runtime's own unhandled-exception
                // report off the console.
                Environment.Exit(1);    // error exit.
            }
        }

        private static void Execute(string[] args)
        {
            var settings = new CommandLineParserSettings()
            {
                ApplicationName = "git-exrepo",
                ApplicationDescription = "Keep external git or svn repositories, each pinned to a revision, inside a git repository."
            };

            Parameters parameters;
            try
            {
                var parser = new CommandLineParser(settings);
                // Returns false when help was shown; then nothing runs and the exit code stays 0.
                if (!parser.ParseArgs(args, out parameters))
                {
                    return;
                }
            }
            catch (Exception)
            {
                // The parser has already printed the errors and the hint to use --help.
                Environment.Exit(1);    // error exit.
                // Environment.Exit does not return, but this return keeps the unassigned
                // parameters from being used below.
                return;
            }

            var commandParameters = parameters.GetValidCommandParameters();
            // The command is chosen by the runtime type of the parameters object, so each
            // parameters class must map to one command.
            var command = new CommandFactory().Create(commandParameters.GetType(), new StandardStreamConsole());
            // A false result becomes exit code 1; a true result lets Main return normally with
            // code 0.
            if (!command.Execute(commandParameters))
            {
                Environment.Exit(1);    // error exit.
            }
        }
    }
}
