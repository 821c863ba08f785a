/*
 * Defines two exception types for the Git namespace. Each derives directly from Exception and adds
 * no fields, so callers can tell failures apart only by type and message.
 */
using System;

namespace GitExternalStorage.Git
{
    /// <summary>
    /// This type shares no base class with the other exception here, so a handler that catches this
    /// type does not catch GitRepositoryCommandFailedException.
    /// </summary>
    public class GitRepositoryCommandNotFoundException : Exception
    {
        public GitRepositoryCommandNotFoundException()
            : base()
        {
        }

        public GitRepositoryCommandNotFoundException(string message)
            : base(message)
        {
        }

        protected GitRepositoryCommandNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Keeps the caught exception as InnerException, so the original stack trace survives when
        /// it is wrapped.
        /// </summary>
        public GitRepositoryCommandNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class GitRepositoryCommandFailedException : Exception
    {
        public GitRepositoryCommandFailedException()
            : base()
        {
        }

        public GitRepositoryCommandFailedException(string message)
            : base(message)
        {
        }

        protected GitRepositoryCommandFailedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public GitRepositoryCommandFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
