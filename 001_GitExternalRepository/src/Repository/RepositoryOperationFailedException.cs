/*
 * Serves as the base type of both svn exceptions, so catching it also catches
 * SvnRepositoryCommandFailedException and SvnRepositoryCommandNotFoundException; its constructors
 * only forward to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace GitExternalRepository.Repository
{
    /// <summary>
    /// Exception thrown when the external repository operation (svn, git) fails.
    /// </summary>
    public class RepositoryOperationFailedException : Exception
    {
        public RepositoryOperationFailedException()
        {
        }

        public RepositoryOperationFailedException(string message) : base(message)
        {
        }

        /// <summary>
        /// Protected and chained to by the svn subclasses' own deserialization constructors.
        /// </summary>
        protected RepositoryOperationFailedException(SerializationInfo info, StreamingContext context) : base(info,
            context)
        {
        }

        public RepositoryOperationFailedException(string message, Exception innerException) : base(message,
            innerException)
        {
        }
    }
}
