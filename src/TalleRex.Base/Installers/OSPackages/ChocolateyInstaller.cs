using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using TalleRex.Base.Shell;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.OS;

namespace TalleRex.Base.Installers.OSPackages
{
    /// <summary>
    ///     Class ChocolateyInstaller.
    /// </summary>
    public class ChocolateyInstaller : PackageInstaller
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChocolateyInstaller"/> class.
        /// </summary>
        public ChocolateyInstaller()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChocolateyInstaller"/> class.
        /// </summary>
        /// <param name="shell">The shell.</param>
        public ChocolateyInstaller(IOSShell shell) : base(shell)
        {
        }

        /// <summary>
        /// Gets or sets the current directory.
        /// </summary>
        /// <value>The current directory.</value>
        public virtual string CurrentDirectory { get; set; }

        /// <summary>
        /// Opens the specified installer.
        /// </summary>
        /// <param name="installer">The installer.</param>
        /// <exception cref="System.NotSupportedException"></exception>
        public IPackageInstaller Open(Installers installer)
        {
            // This class does not support opening by a specific installer kind; it always throws.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Default installer for the PackageInstaller
        /// </summary>
        public override Installers DefaultInstaller => Installers.Choco;

    }

    /// <summary>
    ///     Class Chocolatey.
    /// </summary>
    public static class Chocolatey
    {
        /// <summary>
        /// Gets the chocolatey installer.
        /// </summary>
        /// <value>The chocolatey.</value>
        static ChocolateyInstaller Choco => global::TalleRex.Base.OS.Runtime.OS.Chocolatey;

        /// <summary>
        /// Gets the feeds.
        /// </summary>
        /// <value>The feeds.</value>
        public static IEnumerable<InstallerFeed> Feeds => Choco.Feeds;

        /// <summary>
        /// Opens this instance.
        /// </summary>
        /// <returns>IPackageInstaller.</returns>
        public static IPackageInstaller Open()
        {
            // Every member forwards to the one instance the OS runtime provides, so all callers
            // share that installer and its feeds.
            return Choco.Open();
        }

        /// <summary>
        /// Installs the specified packages.
        /// </summary>
        /// <param name="packages">The packages.</param>
        /// <returns>PackageInstallerResult.</returns>
        public static PackageInstallerResult Install(params InstallerPackage[] packages)
        {
            return Choco.Install(packages);
        }

        /// <summary>
        /// Determines whether the specified packages is installed.
        /// </summary>
        /// <param name="packages">The packages.</param>
        /// <returns><c>true</c> if the specified packages is installed; otherwise, <c>false</c>.</returns>
        public static bool IsInstalled(params InstallerPackage[] packages)
        {
            return Choco.IsInstalled(packages);
        }

        /// <summary>
        /// Uninstalls the specified packages.
        /// </summary>
        /// <param name="packages">The packages.</param>
        /// <returns>PackageInstallerResult.</returns>
        public static PackageInstallerResult Uninstall(params InstallerPackage[] packages)
        {
            return Choco.Uninstall(packages);
        }

        /// <summary>
        /// Upgrades the specified packages.
        /// </summary>
        /// <param name="packages">The packages.</param>
        /// <returns>PackageInstallerResult.</returns>
        public static PackageInstallerResult Upgrade(params InstallerPackage[] packages)
        {
            return Choco.Upgrade(packages);
        }
        /// <summary>
        /// Adds the feeds.
        /// </summary>
        /// <param name="feeds">The feeds.</param>
        /// <returns>ExecuteResult.</returns>
        public static ExecuteResult AddFeeds(params InstallerFeed[] feeds)
        {
            // Plain strings passed here become UrlFeed instances through InstallerFeed's implicit
            // conversion.
            return Choco.AddFeeds(feeds);
        }

        /// <summary>
        /// Removes the feeds.
        /// </summary>
        /// <param name="feeds">The feeds.</param>
        /// <returns>ExecuteResult.</returns>
        public static ExecuteResult RemoveFeeds(params InstallerFeed[] feeds)
        {
            return Choco.RemoveFeeds(feeds);
        }
        /// <summary>
        /// Infoes the specified packages.
        /// </summary>
        /// <param name="packages">The packages.</param>
        /// <returns>IEnumerable&lt;InstallerPackage&gt;.</returns>
        public static IEnumerable<InstallerPackage> Info(params InstallerPackage[] packages)
        {
            return Choco.Info(packages);
        }
    }

    /// <summary>
    ///     Class FeedKey.
    /// </summary>
    /// <seealso cref="InstallerFeed" />
    public class FeedKey : InstallerFeed
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FeedKey"/> class.
        /// </summary>
        public FeedKey()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedKey"/> class.
        /// </summary>
        /// <param name="obj">The object.</param>
        public FeedKey(object obj) : base(obj)
        {
            
        }

        /// <summary>
        /// Gets or sets the file.
        /// </summary>
        /// <value>The file.</value>
        public string File { get; set; }
        /// <summary>
        /// Gets or sets the server.
        /// </summary>
        /// <value>The server.</value>
        public string Server { get; set; }
        /// <summary>
        /// Gets or sets the keys.
        /// </summary>
        /// <value>The keys.</value>
        public string Keys { get; set; }
        /// <summary>
        /// Gets the native identifier.
        /// </summary>
        /// <value>The native identifier.</value>
        public override string NativeId => Keys;
    }

    /// <summary>
    ///     Class InstallerFeed.
    /// </summary>
    /// <seealso cref="InstallOptions" />
    [KnownType(typeof(UrlFeed))]
    [KnownType(typeof(FeedKey))]
    public abstract class InstallerFeed : InstallOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstallerFeed"/> class.
        /// </summary>
        public InstallerFeed()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallerFeed"/> class.
        /// </summary>
        /// <param name="obj">The object.</param>
        public InstallerFeed(object obj) : base(obj)
        {
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="System.String" /> to <see cref="InstallerFeed" />.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator InstallerFeed(string url)
        {
            // A bare string is always treated as a URL feed. Key-based feeds have to be built as
            // FeedKey.
            return new UrlFeed { Url = url };
        }
    }

    /// <summary>
    ///     Class InstallOptions.
    /// </summary>
    /// <seealso cref="InstallerPackage" />
    [Serializable]
    [DataContract]
    [KnownType(typeof(UrlFeed))]
    [KnownType(typeof(FeedKey))]
    public class InstallOptions : InstallerPackage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstallOptions"/> class.
        /// </summary>
        public InstallOptions()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallOptions"/> class.
        /// </summary>
        /// <param name="obj">The object.</param>
        public InstallOptions(object obj)
        {
            // Every public property of obj becomes a setting, so an anonymous object like new { y
            // = true, log_file = "out.txt" } yields two settings.
            Parse(obj);
        }

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        /// <value>The settings.</value>
        public Dictionary<string, object> Settings { get; set; }

        /// <summary>
        /// Gets the parameter format.
        /// </summary>
        /// <value>The parameter format.</value>
        protected virtual string ParameterFormat => " /{0} {1}";

        /// <summary>
        /// Gets the native identifier.
        /// </summary>
        /// <value>The native identifier.</value>
        public override string NativeId
        {
            get
            {
                // A true Boolean adds its bare key, and a false one adds nothing. Any other value
                // becomes " /key value" with underscores changed to dashes. For example, { y =
                // true, log_file = "out.txt" } gives "y /log-file out.txt", because the parts are
                // joined with no separator.
                return string.Join("",
                    (Settings ?? new Dictionary<string, object>()).Select(
                        s =>
                            (s.Value as bool?) != null
                                ? (bool) s.Value ? s.Key : ""
                                : string.Format(ParameterFormat, s.Key.Replace("_", "-"), s.Value)));
            }
        }

        /// <summary>
        /// Parses the specified opts.
        /// </summary>
        /// <param name="opts">The opts.</param>
        /// <returns>InstallOptions.</returns>
        protected InstallOptions Parse(object opts)
        {
            // Parse replaces earlier settings instead of merging with them.
            if (Settings == null)
                Settings = new Dictionary<string, object>();
            Settings.Clear();
            foreach (var i in opts.GetType()
                .GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                               System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.SetProperty))
            {
                // A null property value is stored as null and later formats as " /key " with an
                // empty value.
                Settings[i.Name] = i.GetValue(opts, null);
            }
            return this;
        }
    }

    /// <summary>
    ///     Class InstallerPackage.
    /// </summary>
    /// <seealso cref="WPIProduct" />
    [Serializable]
    [DataContract]
    [KnownType(typeof(InstallOptions))]
    [KnownType(typeof(UrlFeed))]
    [KnownType(typeof(FeedKey))]
    public class InstallerPackage : WPIProduct
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstallerPackage"/> class.
        /// </summary>
        public InstallerPackage()
        {
            // The default ProductId is the class name with "InstallPackage" or "Package" removed.
            // For example, both GitInstallPackage and GitPackage give "Git", and InstallerPackage
            // itself gives "Installer".
            ProductId = GetType().Name.Replace("InstallPackage", "").Replace("Package", "");
        }

        public InstallerPackage(WPIProduct p)
        {
            ProductId = p.ProductId;
            Author = p.Author;
            AuthorUri = p.AuthorUri;
            DownloadedLocation = p.DownloadedLocation;
            EulaUrl = p.EulaUrl;
            FileSize = p.FileSize;
            Installer = Installer;
            IsInstalled = p.IsInstalled;
            IsUpgrade = p.IsUpgrade;
            Link = p.Link;
            Logo = p.Logo;
            LongDescription = p.LongDescription;
            Published = p.Published;
            Summary = p.Summary;
            Title = p.Title;
            Version = p.Version;
        }

        /// <summary>
        /// Gets or sets the options.
        /// </summary>
        /// <value>The settings.</value>
        public virtual InstallOptions Options { get; set; }

        /// <summary>
        /// Gets or sets the required feeds.
        /// </summary>
        public virtual ICollection<InstallerFeed> RequiredFeeds { get; set; } = new System.Collections.ObjectModel.Collection<InstallerFeed>();

        /// <summary>
        /// Gets or sets the installer.
        /// </summary>
        /// <value>The installer.</value>
        public Installers Installer { get; set; }

        /// <summary>
        /// Gets the native identifier.
        /// </summary>
        /// <value>The native identifier.</value>
        public virtual string NativeId => ProductId;

        /// <summary>
        /// Performs an implicit conversion from <see cref="System.String" /> to <see cref="InstallerPackage" />.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>The result of the conversion.</returns>
        public static implicit operator InstallerPackage(string id)
        {
            // The default constructor first sets ProductId from the type name, and this
            // initializer then replaces it with the given id.
            return new InstallerPackage {ProductId = id};
        }
    }
}
