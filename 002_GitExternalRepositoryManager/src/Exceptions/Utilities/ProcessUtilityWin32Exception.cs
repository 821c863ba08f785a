/*
 * Exception type deriving directly from Exception and unrelated to
 * ProcessUtilityExitCodeNonZeroException, so each needs its own catch clause; constructors forward
 * unchanged to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace GitExternalRepositoryManager.Exceptions.Utilities
{
    // exception propagated from file system (path was not found or so...)
    public class ProcessUtilityWin32Exception : Exception
    {
        public ProcessUtilityWin32Exception() { }

        public ProcessUtilityWin32Exception(string message) : base(message) { }

        protected ProcessUtilityWin32Exception(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Preserves the original error as InnerException.
        /// </summary>
        public ProcessUtilityWin32Exception(string message, Exception innerException) : base(message, innerException) { }
    }
}
