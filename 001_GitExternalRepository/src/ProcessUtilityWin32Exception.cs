using System;
using System.Runtime.Serialization;

namespace GitExternalRepository
{
    /// <summary>
    /// Exception thrown when ProcessUtility throws a Win32Exception.
    /// </summary>
    /// This operation means we could not start the process due to it not being installed/not found. So this is not of
    /// the type GitExternalRepositoryException since this is not a operational failure in the process.
    public class ProcessUtilityWin32Exception : Exception
    {
        /// <summary>
        /// Derives from Exception rather than GitExternalRepositoryException, so a handler for that
        /// type lets a missing tool pass through.
        /// </summary>
        public ProcessUtilityWin32Exception()
        {
        }

        public ProcessUtilityWin32Exception(string message) : base(message)
        {
        }

        protected ProcessUtilityWin32Exception(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Wrap the original Win32Exception as innerException to keep its native error code.
        /// </summary>
        public ProcessUtilityWin32Exception(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
