/*
 * Exception type derived from GitRepositoryOperationFailedException, so any handler that catches
 * that base type also catches this one; each constructor simply forwards to the matching base
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace GitExternalRepositoryManager.Exceptions.Git
{
    // exit code of Git Program was not zero
    public class GitRepositoryCommandFailedException : GitRepositoryOperationFailedException
    {
        public GitRepositoryCommandFailedException() { }

        public GitRepositoryCommandFailedException(string message) : base(message) { }

        protected GitRepositoryCommandFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// The wrapped exception is kept as InnerException, so the original cause and its stack
        /// trace survive being rethrown under this type.
        /// </summary>
        public GitRepositoryCommandFailedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
