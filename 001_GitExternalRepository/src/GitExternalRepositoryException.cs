/*
 * Defines an exception type deriving directly from Exception, carrying an optional message and
 * inner cause; each constructor only forwards its arguments to the matching base constructor.
 */
using System;
using System.Runtime.Serialization;

namespace GitExternalRepository
{
    /// <summary>
    /// Exception thrown from GitExternalRepository
    /// </summary>
    public class GitExternalRepositoryException : Exception
    {
        public GitExternalRepositoryException()
        {
        }

        public GitExternalRepositoryException(string message) : base(message)
        {
        }

        /// <summary>
        /// Used when restoring the exception from serialized data.
        /// </summary>
        protected GitExternalRepositoryException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public GitExternalRepositoryException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
