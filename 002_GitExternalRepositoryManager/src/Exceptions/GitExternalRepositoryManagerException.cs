/*
 * Exception type deriving straight from Exception, outside the Git hierarchy; being internal, it
 * can be thrown and caught only inside this assembly.
 */
using System;
using System.Runtime.Serialization;

namespace GitExternalRepositoryManager.Exceptions
{
    internal class GitExternalRepositoryManagerException : Exception
    {
        public GitExternalRepositoryManagerException() { }

        public GitExternalRepositoryManagerException(string message) : base(message) { }

        /// <summary>
        /// Used by the runtime to rebuild the exception from serialized data.
        /// </summary>
        protected GitExternalRepositoryManagerException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public GitExternalRepositoryManagerException(string message, Exception innerException) : base(message, innerException) { }
    }
}
