/*
 * Exception type deriving directly from Exception, so handlers for the Git exception types do not
 * catch it; its constructors only forward to the base ones.
 */
using System;
using System.Runtime.Serialization;

namespace GitExternalRepositoryManager.Exceptions.Utilities
{
    public class ProcessUtilityExitCodeNonZeroException : Exception
    {
        public ProcessUtilityExitCodeNonZeroException() { }

        public ProcessUtilityExitCodeNonZeroException(string message) : base(message) { }

        protected ProcessUtilityExitCodeNonZeroException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Keeps the causing exception as InnerException.
        /// </summary>
        public ProcessUtilityExitCodeNonZeroException(string message, Exception innerException) : base(message, innerException) { }
    }
}
