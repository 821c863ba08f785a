/*
 * Empty Git-specific layer between RepositoryBase and GitRepositoryCommand.
 */
namespace GitExternalRepository.Repository.Git
{
	public abstract class GitRepositoryBase : RepositoryBase
	{
	}
}
