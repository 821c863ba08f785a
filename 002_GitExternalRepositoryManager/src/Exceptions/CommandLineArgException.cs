/*
 * Marks a command-line parsing failure; the wrapping constructor reuses the inner exception's
 * message.
 */
using System;

namespace GitExternalRepositoryManager.Exceptions
{
    public class CommandLineArgException : Exception
    {
        public CommandLineArgException() : base()
        {
        }

        public CommandLineArgException(Exception innerException) : base(innerException.Message, innerException)
        {
        }
    }
}
