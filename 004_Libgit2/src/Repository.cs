/*
 * Disposes a repository wrapper holding a working-directory path and an unmanaged pointer; the
 * public Dispose() calls the protected overload with true.
 */
using System;

namespace Libgit2
{
    public partial class Repository : IDisposable
    {
        private string m_WorkingDirectory;
        private unsafe RepositoryHolder* m_pRepository;

        protected virtual void Dispose(bool disposing)
        {
            // ReleaseRepository runs only when disposing is true.
            if (disposing)
            {
                ReleaseRepository();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
