/*
 * Defines two transport exceptions, each a bare Exception subclass told apart only by type and
 * message, so the file-not-found and path-not-found cases can be caught separately.
 */
using System;

namespace GitExternalStorage.Transports
{
    public class TransportFileNotFoundException : Exception
    {
        public TransportFileNotFoundException()
            : base()
        {
        }

        public TransportFileNotFoundException(string message)
            : base(message)
        {
        }

        protected TransportFileNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public TransportFileNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// This type is unrelated to TransportFileNotFoundException by inheritance, so a catch of one
    /// lets the other propagate.
    /// </summary>
    public class TransportPathNotFoundException : Exception
    {
        public TransportPathNotFoundException()
            : base()
        {
        }

        public TransportPathNotFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// This is the deserialization entry point. Being protected, it is reached through the
        /// serialization machinery or from derived types.
        /// </summary>
        protected TransportPathNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public TransportPathNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
