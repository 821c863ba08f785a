/*
 * Declares two exception classes that add no state or behavior of their own; each constructor
 * hands its arguments straight to System.Exception, so catch blocks can tell them apart only by
 * type.
 */
using System;

namespace GitExternalStorage.Configs {
    public class ConfigYamlFormatException : Exception {
        public ConfigYamlFormatException()
        {

        }

        public ConfigYamlFormatException(string message) : base(message)
        {

        }

        /// <summary>
        /// Deserialization constructor; the base restores the message and inner exception from the
        /// serialized data.
        /// </summary>
        protected ConfigYamlFormatException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {

        }

        public ConfigYamlFormatException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }

    public class ConfigGitFormatException : Exception {

        public ConfigGitFormatException()
        {

        }

        public ConfigGitFormatException(string message) : base(message)
        {

        }

        /// <summary>
        /// Same deserialization path as the YAML exception.
        /// </summary>
        protected ConfigGitFormatException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {

        }

        public ConfigGitFormatException(string message, Exception innerException) : base(message, innerException)
        {

        }

    }
}
