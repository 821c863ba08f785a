/*
 * Sibling of GitRepositoryCommandFailedException under the same base,
 * GitRepositoryOperationFailedException; callers can catch the base for any Git failure or this
 * type to handle just this case.
 */
using System;
using System.Runtime.Serialization;

namespace GitExternalRepositoryManager.Exceptions.Git
{
    // could not find in file system Git program (manager)
    public class GitRepositoryCommandNotFoundException : GitRepositoryOperationFailedException
    {
        public GitRepositoryCommandNotFoundException() { }

        public GitRepositoryCommandNotFoundException(string message) : base(message) { }

        /// <summary>
        /// Protected serialization constructor; the runtime calls it when deserializing the
        /// exception, restoring message and inner exception from the stored data.
        /// </summary>
        protected GitRepositoryCommandNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public GitRepositoryCommandNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }
}
