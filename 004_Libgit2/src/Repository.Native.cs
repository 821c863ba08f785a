using System;
using System.Runtime.InteropServices;

namespace Libgit2
{
    /// <summary>
    /// The native block that holds libgit2's git_repository*.
    /// </summary>
    internal struct RepositoryHolder
    {
        public IntPtr Repository;
    }

    public partial class Repository
    {
        [DllImport("git2")]
        private static extern void git_repository_free(IntPtr repository);

        /// <summary>
        /// Frees the held repository and its holder, then nulls the pointer, so a second call does
        /// nothing.
        /// </summary>
        private unsafe void ReleaseRepository()
        {
            if (m_pRepository == null)
            {
                return;
            }

            if (m_pRepository->Repository != IntPtr.Zero)
            {
                git_repository_free(m_pRepository->Repository);
            }
            NativeMemory.Free(m_pRepository);
            m_pRepository = null;
        }
    }
}
