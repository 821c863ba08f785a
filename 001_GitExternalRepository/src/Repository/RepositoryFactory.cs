/*
 * Builds a repository object for a requested RepositoryType. It scans this assembly's concrete
 * RepositoryBase subclasses for one whose attribute names that type.
 */
using System;
using System.Linq;

namespace GitExternalRepository.Repository
{
    public class RepositoryFactory
    {
        /// <summary>
        /// Creates the repository class whose RepositoryDefinitionAttribute names the type, with the
        /// path as its working directory.
        /// </summary>
        public RepositoryBase Create(RepositoryType repositoryType, string path)
        {
            // If several classes name the same type, the first one found wins. Classes without the
            // attribute are skipped.
            var type = Utils.GetInheritedClasses<RepositoryBase>().FirstOrDefault(x =>
            {
                var attr = (RepositoryDefinitionAttribute)Attribute.GetCustomAttribute(x, typeof(RepositoryDefinitionAttribute));
                return attr != null && attr.RepositoryType == repositoryType;
            });
            if (type == null)
            {
                throw new RepositoryNotDefinedException(string.Format("No repository is defined for the type '{0}'.", repositoryType));
            }
            // The chosen class needs a public constructor that takes the path string, or
            // CreateInstance throws.
            return (RepositoryBase)Activator.CreateInstance(type, path);
        }
    }
}
