namespace AUXControlPlugIn
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// The static field exists once per closed generic type, so each TExtension has its own
    /// instance. Initialize must run before GetInstance.
    /// </summary>
    internal class ExtensionDiscovery<TExtension>
    {
        [ImportMany]
        private IEnumerable<TExtension> extensionsFound;

        private Dictionary<string, TExtension> namedExtensions;

        private static ExtensionDiscovery<TExtension> instance;

        /// <summary>
        /// Each call replaces the previous instance and scans the folder again; the new instance
        /// is published only once its extensions are found, so GetInstance never returns one
        /// whose Extensions is still null.
        /// </summary>
        public static void Initialize(string folderName)
        {
            if (!Directory.Exists(folderName))
            {
                throw new ArgumentException(string.Format("The folder '{0}' does not exist.", Path.GetFullPath(folderName)));
            }

            var discovery = new ExtensionDiscovery<TExtension>();
            discovery.FindExtensions(folderName);
            instance = discovery;
        }

        public static ExtensionDiscovery<TExtension> GetInstance()
        {
            if (instance == null)
            {
                throw new InvalidOperationException("The Extension Discovery class has not been initialized.");
            }

            return instance;
        }

        private void FindExtensions(string folderName)
        {
            var catalog = new DirectoryCatalog(folderName);
            var container = new CompositionContainer(catalog);

            var batch = new CompositionBatch();
            batch.AddPart(this);

            container.Compose(batch);

            // Extensions are keyed by ToString(); two that return the same string make
            // ToDictionary throw ArgumentException.
            this.namedExtensions = this.extensionsFound.ToDictionary(p => p.ToString());
        }

        /// <summary>
        /// Gets the discovered extension by name.
        /// </summary>
        /// <value>Returns the extension by name or default(TExtension) if the extension name is null or empty.</value>
        /// <exception cref="KeyNotFoundException">Could not find the requested extension.</exception>
        public TExtension this[string extension]
        {
            get
            {
                if (string.IsNullOrEmpty(extension))
                {
                    return default(TExtension);
                }
                else
                {
                    return Extensions[extension];
                }
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so changes affect every holder of the instance.
        /// </summary>
        public Dictionary<string, TExtension> Extensions
        {
            get
            {
                return namedExtensions;
            }
        }
    }
}
