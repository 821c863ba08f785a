/*
 * Shares the RepositoryOperationFailedException base with SvnRepositoryCommandFailedException, so
 * a handler for the base cannot tell them apart unless it checks the concrete type; its
 * constructors add nothing beyond forwarding.
 */
using System;
using System.Runtime.Serialization;

namespace GitExternalRepository.Repository.Svn
{
    /// <summary>
    /// Exception thrown when a svn command is not found.
    /// </summary>
    public class SvnRepositoryCommandNotFoundException : RepositoryOperationFailedException
    {
        /// <summary>
        /// Leaves Message as the default text supplied by Exception.
        /// </summary>
        public SvnRepositoryCommandNotFoundException()
        {
        }

        public SvnRepositoryCommandNotFoundException(string message) : base(message)
        {
        }

        protected SvnRepositoryCommandNotFoundException(SerializationInfo info, StreamingContext context) : base(info,
            context)
        {
        }

        public SvnRepositoryCommandNotFoundException(string message, Exception innerException) : base(message,
            innerException)
        {
        }
    }
}
