namespace Cyletec.Foundation.IO
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// This represents settings of the command line argument parser.
    /// </summary>
    public class CommandLineParserSettings
    {
        /// <summary>
        /// Application name assigned flag.
        /// </summary>
        private bool isAppNameAssigned = false;

        /// <summary>
        /// Application description assigned flag.
        /// </summary>
        private bool isAppDescAssigned = false;

        /// <summary>
        /// Version assigned flag.
        /// </summary>
        private bool isVersionAssigned = false;

        /// <summary>
        /// Application name.
        /// </summary>
        private string appName = string.Empty;

        /// <summary>
        /// Application description.
        /// </summary>
        private string appDescription = string.Empty;

        /// <summary>
        /// Version.
        /// </summary>
        private string version = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandLineParserSettings"/> class.
        /// </summary>
        public CommandLineParserSettings()
        {
            // Set default action
            this.HelpWriter = helpMessage =>
            {
                Console.Out.Write(helpMessage);
            };

            this.ErrorWriter = errorMessage =>
            {
                Console.Error.Write(errorMessage);
            };

            // GetEntryAssembly can be null, for example under some hosts, so the defaults stay
            // empty.
            var assembly = System.Reflection.Assembly.GetEntryAssembly();
            if (assembly != null)
            {
                // Set the values from the entry assembly. The fields are set directly, so these
                // defaults are not marked as assigned and a parameter attribute can replace them.
                this.appName = assembly.ManifestModule.Name;
                var assemblyDesc = assembly.GetCustomAttribute<AssemblyDescriptionAttribute>();
                this.appDescription = assemblyDesc != null ? assemblyDesc.Description : string.Empty;

                // The version set an assembly file version may not be preferable,
                // so it will be set by the version that the product version is set because it is usable from now on.
                this.version = FileVersionInfo.GetVersionInfo(assembly.Location).ProductVersion;
            }
        }

        /// <summary>
        /// Gets or sets method that outputs usage text.
        /// </summary>
        public Action<string> HelpWriter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets method that outputs error text.
        /// </summary>
        public Action<string> ErrorWriter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the application name.
        /// </summary>
        public string ApplicationName
        {
            get
            {
                return appName ?? string.Empty;
            }

            set
            {
                // Any explicit assignment, even of null, marks the field as assigned so
                // UpdateFromParamAttribute will not overwrite it.
                this.isAppNameAssigned = true;
                this.appName = value;
            }
        }

        /// <summary>
        /// Gets or sets the application description.
        /// </summary>
        public string ApplicationDescription
        {
            get
            {
                return this.appDescription ?? string.Empty;
            }

            set
            {
                this.isAppDescAssigned = true;
                this.appDescription = value;
            }
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        public string Version
        {
            get
            {
                return this.version ?? string.Empty;
            }

            set
            {
                this.isVersionAssigned = true;
                this.version = value;
            }
        }

        /// <summary>
        /// Update values from CommandLineParamAttribute of the specified parameter type.
        /// </summary>
        /// <param name="paramType">A type of Command line parameter.</param>
        internal void UpdateFromParamAttribute(Type paramType)
        {
            var attribute = paramType.GetCustomAttribute<CommandLineParameterAttribute>();
            if (attribute != null)
            {
                // Attribute values replace the entry assembly's defaults, but not values that the
                // caller assigned.
                if (attribute.ApplicationName != null && !this.isAppNameAssigned)
                {
                    this.appName = attribute.ApplicationName;
                }

                if (attribute.ApplicationDescription != null && !this.isAppDescAssigned)
                {
                    this.appDescription = attribute.ApplicationDescription;
                }

                if (attribute.Version != null && !this.isVersionAssigned)
                {
                    this.version = attribute.Version;
                }
            }
        }
    }
}
