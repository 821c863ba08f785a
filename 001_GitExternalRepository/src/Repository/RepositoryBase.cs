using System;
using System.Collections.Generic;

namespace GitExternalRepository.Repository
{
    /// <summary>
    /// Base of the repository commands; each concrete class carries a RepositoryDefinitionAttribute
    /// naming its repository type.
    /// </summary>
    public abstract class RepositoryBase
    {
        public abstract void Init();

        /// <summary>
        /// Whether the metadata can live apart from the working directory.
        /// </summary>
        public abstract bool CanSeparateMetaDirectory();

        public abstract void Clone(string url, string revision);

        public abstract void Clone(string url, string revision, string gitDirectory);

        public abstract void Clone(string url, CloneCheckoutOption cloneCheckoutOption);

        public abstract void Clone(string url, CloneCheckoutOption cloneCheckoutOption, string gitDirectory);

        public abstract void Open();

        public abstract string GetMetaDirectory();

        public abstract string GetRepositoryRoot();

        public abstract string GetRepositoryRootUrl();

        public abstract bool IsInsideRepository();

        public abstract bool IsRepositoryRoot();

        public abstract string GetConfig(string name);

        public abstract void SetConfig(string name, string value);

        public abstract string GetRevision(string reference);

        public abstract string GetHeadRevision();

        public abstract void Add(string filepath);

        public abstract void Commit(string message);

        public abstract void Checkout(string revision, bool force);

        public abstract void Clean();

        public abstract IEnumerable<string> GetHeadTree();

        public abstract bool IsMetaDirectory();

        public RepositoryDefinitionAttribute GetRepositoryDefinitionAttribute()
        {
            var attribute = (RepositoryDefinitionAttribute)Attribute.GetCustomAttribute(this.GetType(), typeof(RepositoryDefinitionAttribute));
            if (attribute == null)
            {
                throw new RepositoryDefinitionAttributeNotDefined(string.Format("The class {0} does not define RepositoryDefinitionAttribute.", this.GetType().Name));
            }
            return attribute;
        }

        public RepositoryType GetRepositoryType()
        {
            return this.GetRepositoryDefinitionAttribute().RepositoryType;
        }
    }

    public enum RepositoryType
    {
        Git,
        Svn,
    }

    /// <summary>
    /// None clones without checking out; Head checks out the remote HEAD.
    /// </summary>
    public enum CloneCheckoutOption
    {
        None,
        Head,
    }

    /// <summary>
    /// Names the repository type of a RepositoryBase class; only one per class, and not inherited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class RepositoryDefinitionAttribute : Attribute
    {
        public RepositoryType RepositoryType { get; private set; }

        public RepositoryDefinitionAttribute(RepositoryType repositoryType)
        {
            RepositoryType = repositoryType;
        }
    }
}
