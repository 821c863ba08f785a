/*
 * Derives straight from Exception and adds no fields, so the message and optional inner exception
 * passed to the constructors are the only data it carries.
 */
using System;
using System.Runtime.Serialization;

namespace GitExternalRepository.Repository
{
    /// <summary>
    /// Exception thrown when no repository is defined.
    /// </summary>
    public class RepositoryNotDefinedException : Exception
    {
        public RepositoryNotDefinedException()
        {
        }

        public RepositoryNotDefinedException(string message) : base(message)
        {
        }

        /// <summary>
        /// Protected so derived types can chain to it when deserializing.
        /// </summary>
        protected RepositoryNotDefinedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public RepositoryNotDefinedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
