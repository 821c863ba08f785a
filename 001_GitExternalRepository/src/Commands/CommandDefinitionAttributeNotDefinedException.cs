/*
 * Derives directly from Exception, not from GitExternalRepositoryException like the exstorage
 * exception, so a handler for that base type will not catch it. Each constructor only forwards its
 * arguments to the base.
 */
using System;
using System.Runtime.Serialization;

namespace GitExternalRepository.Commands
{
    /// <summary>
    /// Exception thrown when a command class does not define CommandDefinitionAttribute.
    /// </summary>
    public class CommandDefinitionAttributeNotDefinedException : Exception
    {
        public CommandDefinitionAttributeNotDefinedException()
        {
        }

        public CommandDefinitionAttributeNotDefinedException(string message) : base(message)
        {
        }

        /// <summary>
        /// Deserialization constructor, used when an instance is rebuilt from SerializationInfo.
        /// </summary>
        protected CommandDefinitionAttributeNotDefinedException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public CommandDefinitionAttributeNotDefinedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
