/*
 * Entry point that parses the command line into subcommand parameters, dispatches to the matching
 * command, and turns every escaping exception into a message on standard error and exit code 1.
 * Tool errors print their message plus the collected Detail values. Parse errors exit without
 * printing anything here. Anything else is reported as an internal error with the full exception
 * text.
 */
using System;
using System.Linq;
using System.Text;
using GitExternalRepositoryManager.Commands;
using GitExternalRepositoryManager.Exceptions;
using Cyletec.Foundation.IO;

namespace GitExternalRepositoryManager
{
    class Program
    {
        class Parameters
        {
            [CommandLineSubCommand("init", Description = "Initialize external repositories.")]
            public InitCommand.Parameters InitCommandParameters { get; set; }

            /// <summary>
            /// Returns the init parameters; if these are null, the type check in Execute fails and
            /// a parse failure is reported.
            /// </summary>
            public object GetValidCommandParameters()
            {
                return InitCommandParameters;
            }
        }

        private static void Main(string[] args)
        {
            try
            {
                Execute(args);
            }
            catch (GitExternalRepositoryManagerException exception)
            {
                var sb = new StringBuilder();
                // Walks the inner-exception chain outward to inward and concatenates every Detail
                // value with no separator, so the git command line is followed by the process exit
                // code and its stderr text.
                for (Exception x = exception; x != null; x = x.InnerException)
                {
                    if (x.Data.Contains("Detail"))
                    {
                        sb.Append(x.Data["Detail"]);
                    }
                }

                Console.Error.WriteLine("Error : {0} {1}", exception.Message, sb.ToString());

                Environment.Exit(1);    // error exit.
            }
            catch (CommandLineArgException)
            {
                // Nothing is printed here; only the exit code signals the parse failure.
                Environment.Exit(1);    // error exit.
            }
            catch (Exception exception)
            {
                var sb = new StringBuilder();
                for (Exception x = exception; x != null; x = x.InnerException)
                {
                    if (x.Data.Contains("Detail"))
                    {
                        sb.Append(x.Data["Detail"]);
                    }
                }

                Console.Error.WriteLine("Internal error : {0} {1}", exception.Message, sb.ToString());
                Console.Error.WriteLine(String.Empty);
                Console.Error.WriteLine("== Exception ==");
                Console.Error.WriteLine(String.Empty);
                Console.Error.WriteLine(exception.ToString());

                Environment.Exit(1);    // error exit.
            }
        }

        private static void Execute(string[] args)
        {
            var settings = new CommandLineParserSettings()
            {
                ApplicationName = "git-exrepo-m",
                ApplicationDescription = "Manage git-exrepo."
            };

            Parameters parameters;
            try
            {
                var parser = new CommandLineParser(settings);
                if (!parser.ParseArgs(args, out parameters))
                {
                    // If help displayed, parameters is null.
                    return;
                }
            }
            catch(Exception exception)
            {
                // Any parser failure is wrapped so Main can tell it apart from command errors.
                throw new CommandLineArgException(exception);
            }

            var command = parameters.GetValidCommandParameters();
            // A null result also fails this check and lands in the else branch.
            if (command is InitCommand.Parameters)
            {
                new InitCommand().Execute(command as InitCommand.Parameters);
            }
            else
            {
                throw new GitExternalRepositoryManagerException("Failed to parse a command.");
            }
        }
    }
}
