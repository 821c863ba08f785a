/*
 * Two serializable exception types for git process failures, both derived from
 * RepositoryOperationFailedException so that callers can catch either through the base type.
 * GitCommandUtils raises GitRepositoryCommandFailedException when git exits non-zero and
 * GitRepositoryCommandNotFoundException when a ProcessUtilityWin32Exception occurs. Callers in
 * this document that catch only the first type let the second propagate.
 */
using System;
using System.Runtime.Serialization;

namespace GitExternalRepository.Repository.Git
{
	[Serializable]
	public class GitRepositoryCommandFailedException : RepositoryOperationFailedException
	{
		public GitRepositoryCommandFailedException()
			: base()
		{
		}

		public GitRepositoryCommandFailedException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Serialization constructor that restores state through the base type.
		/// </summary>
		protected GitRepositoryCommandFailedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public GitRepositoryCommandFailedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	[Serializable]
	public class GitRepositoryCommandNotFoundException : RepositoryOperationFailedException
	{
		public GitRepositoryCommandNotFoundException()
			: base()
		{
		}

		public GitRepositoryCommandNotFoundException(string message)
			: base(message)
		{
		}

		protected GitRepositoryCommandNotFoundException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public GitRepositoryCommandNotFoundException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
