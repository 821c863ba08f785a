using System;
using System.Runtime.Serialization;

namespace GitExternalRepository
{
    /// <summary>
    /// Exception thrown when the process returns a exit code of non-zero value.
    /// </summary>
    /// This indicates that the process failed.
    public class ProcessUtilityExitCodeNonZeroException : Exception
    {
        /// <summary>
        /// Derives directly from Exception, so handlers for GitExternalRepositoryException or
        /// RepositoryOperationFailedException do not catch it.
        /// </summary>
        public ProcessUtilityExitCodeNonZeroException()
        {
        }

        public ProcessUtilityExitCodeNonZeroException(string message): base(message)
        {
        }

        protected ProcessUtilityExitCodeNonZeroException(SerializationInfo info, StreamingContext context) : base(info,
            context)
        {
        }

        /// <summary>
        /// Pass the underlying error as innerException so the failed run keeps its cause.
        /// </summary>
        public ProcessUtilityExitCodeNonZeroException(string message, Exception innerException) : base(message,
            innerException)
        {
        }
    }
}
