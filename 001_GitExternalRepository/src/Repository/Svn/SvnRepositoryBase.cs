/*
 * Abstract base that places Subversion command classes under RepositoryBase without adding state
 * or behavior.
 */
namespace GitExternalRepository.Repository.Svn
{
    public abstract class SvnRepositoryBase : RepositoryBase
    {
        protected SvnRepositoryBase()
        {
        }
    }
}
