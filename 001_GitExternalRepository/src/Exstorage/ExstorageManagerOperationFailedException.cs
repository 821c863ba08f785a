/*
 * Reports a failed exstorage setup for a child repository. Because it is a
 * GitExternalRepositoryException, handlers for that base type also catch it. Each constructor only
 * forwards its arguments to the base.
 */
using System;
using System.Runtime.Serialization;

namespace GitExternalRepository.Exstorage
{
    /// <summary>
    /// Exception thrown when setting up exstorage in a child repository fails.
    /// </summary>
    public class ExstorageManagerOperationFailedException : GitExternalRepositoryException
    {
        public ExstorageManagerOperationFailedException()
        {
        }

        public ExstorageManagerOperationFailedException(string message) : base(message)
        {
        }

        protected ExstorageManagerOperationFailedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ExstorageManagerOperationFailedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
