/*
 * Derives directly from Exception, so a handler for RepositoryOperationFailedException or
 * GitExternalRepositoryException will not catch it; every constructor just passes its arguments to
 * the base.
 */
using System;
using System.Runtime.Serialization;

namespace GitExternalRepository.Repository
{
    /// <summary>
    /// Exception when the repository definition attribute is not defined.
    /// </summary>
    public class RepositoryDefinitionAttributeNotDefined : Exception
    {
        public RepositoryDefinitionAttributeNotDefined()
        {
        }

        public RepositoryDefinitionAttributeNotDefined(string message) : base(message)
        {
        }

        protected RepositoryDefinitionAttributeNotDefined(SerializationInfo info, StreamingContext context) : base(info,
            context)
        {
        }

        /// <summary>
        /// Keeps the original error as InnerException so its stack trace is not lost.
        /// </summary>
        public RepositoryDefinitionAttributeNotDefined(string message, Exception innerException) : base(message,
            innerException)
        {
        }
    }
}
