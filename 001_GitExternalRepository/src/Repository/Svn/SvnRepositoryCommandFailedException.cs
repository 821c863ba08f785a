/*
 * Derives from RepositoryOperationFailedException rather than Exception, so a caller can handle it
 * either specifically or together with other repository operation failures; every constructor
 * forwards unchanged to that base.
 */
using System;
using System.Runtime.Serialization;

namespace GitExternalRepository.Repository.Svn
{
    /// <summary>
    /// Exception thrown when a svn command fails.
    /// </summary>
    public class SvnRepositoryCommandFailedException : RepositoryOperationFailedException
    {
        public SvnRepositoryCommandFailedException()
        {
        }

        public SvnRepositoryCommandFailedException(string message) : base(message)
        {
        }

        protected SvnRepositoryCommandFailedException(SerializationInfo info, StreamingContext context) : base(info,
            context)
        {
        }

        /// <summary>
        /// Passes the underlying error through as InnerException for the caller to inspect.
        /// </summary>
        public SvnRepositoryCommandFailedException(string message, Exception innerException) : base(message,
            innerException)
        {
        }
    }
}
