/*
 * Declares four unrelated exception types in the root namespace. Each is a direct subclass of
 * Exception with the usual four constructors and no extra state. Because none inherits from
 * another, catching one never catches the rest. Code that must handle all of them needs separate
 * catch clauses or a catch of Exception.
 */
using System;

namespace GitExternalStorage
{
    public class GitExternalStorageException : Exception
    {
        /// <summary>
        /// The parameterless form leaves Message as the runtime's default text naming the exception
        /// type.
        /// </summary>
        public GitExternalStorageException()
            : base()
        {
        }

        public GitExternalStorageException(string message)
            : base(message)
        {
        }

        protected GitExternalStorageException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// In this wrapping form, the original failure stays reachable through InnerException.
        /// </summary>
        public GitExternalStorageException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class HashedContentException : Exception
    {
        public HashedContentException()
            : base()
        {
        }

        public HashedContentException(string message)
            : base(message)
        {
        }

        protected HashedContentException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public HashedContentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
    
    /// <summary>
    /// The type has no error-code property, so any native error number is visible only if it is
    /// placed in the message or the inner exception.
    /// </summary>
    public class ProcessUtilityWin32Exception : Exception
    {
        public ProcessUtilityWin32Exception()
            : base()
        {
        }

        public ProcessUtilityWin32Exception(string message)
            : base(message)
        {
        }

        /// <summary>
        /// This serialization constructor restores the message and inner exception from
        /// SerializationInfo during deserialization.
        /// </summary>
        protected ProcessUtilityWin32Exception(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public ProcessUtilityWin32Exception(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Like the Win32 type, this holds no exit-code field, so a caller sees the exit code only
    /// through the message text.
    /// </summary>
    public class ProcessUtilityExitCodeNonZeroException : Exception
    {
        public ProcessUtilityExitCodeNonZeroException()
            : base()
        {
        }

        public ProcessUtilityExitCodeNonZeroException(string message)
            : base(message)
        {
        }

        protected ProcessUtilityExitCodeNonZeroException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public ProcessUtilityExitCodeNonZeroException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
