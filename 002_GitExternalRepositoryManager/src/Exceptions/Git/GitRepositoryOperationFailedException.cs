/*
 * Common base for both Git exception types in this namespace, deriving directly from Exception;
 * catching it covers the command-failed and command-not-found cases as well as its own.
 */
using System;
using System.Runtime.Serialization;

namespace GitExternalRepositoryManager.Exceptions.Git
{
    // something unexpected occured against Git
    public class GitRepositoryOperationFailedException : Exception
    {
        public GitRepositoryOperationFailedException() { }

        public GitRepositoryOperationFailedException(string message) : base(message) { }

        protected GitRepositoryOperationFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Pass the underlying error here so it stays reachable through InnerException.
        /// </summary>
        public GitRepositoryOperationFailedException(string message, Exception innerException) : base(message, innerException) { }
    }
}
