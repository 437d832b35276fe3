using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Base.Shell;

namespace TalleRex.Base.Installers.OSPackages
{
    /// <summary>
    /// Drives the package manager of <see cref="DefaultInstaller"/> through its command line:
    /// each call runs the program in <see cref="Shell"/> and reads its machine-readable output
    /// (Chocolatey's <c>--limit-output</c>: one <c>field|field|...</c> line per item).
    /// </summary>
    public class PackageInstaller : IPackageInstaller
    {
        public PackageInstaller() : this(global::TalleRex.Base.OS.Runtime.OS.DefaultShell.Open())
        {
        }

        public PackageInstaller(IOSShell shell)
        {
            Shell = shell;
        }

        /// <summary>The shell the package manager runs in.</summary>
        public IOSShell Shell { get; protected set; }

        /// <summary>The package manager this installer drives.</summary>
        public virtual Installers DefaultInstaller => Installers.Choco;

        /// <summary>The package manager's program.</summary>
        protected virtual string Program => "choco";

        public virtual IPackageInstaller Open()
        {
            var installer = (PackageInstaller)MemberwiseClone();
            installer.Shell = Shell.Open();
            return installer;
        }

        /// <summary>The sources as <see cref="UrlFeed"/>s named by their <see cref="TalleRex.Providers.Base.OS.WPIProduct.Title"/>.</summary>
        public virtual IEnumerable<InstallerFeed> Feeds =>
            Lines(Run("source list --limit-output"))
                .Select(f => new UrlFeed { ProductId = f[0], Title = f[0], Url = f.Length > 1 ? f[1] : null })
                .ToList();

        public virtual PackageInstallerResult Install(params InstallerPackage[] packages)
        {
            // The sources the packages need come first, once each.
            var required = packages.Where(p => p.RequiredFeeds != null).SelectMany(p => p.RequiredFeeds).ToList();
            if (required.Count > 0)
            {
                var present = Feeds.Select(f => f.NativeId).ToList();
                var missing = required.Where(f => !present.Contains(f.NativeId, StringComparer.OrdinalIgnoreCase))
                    .GroupBy(f => f.NativeId).Select(g => g.First()).ToArray();
                if (missing.Length > 0)
                {
                    var feeds = AddFeeds(missing);
                    if (!feeds.Success)
                    {
                        return new PackageInstallerResult(feeds) { FailedPackages = packages };
                    }
                }
            }
            return ForEach(packages, InstallArguments);
        }

        public virtual bool IsInstalled(params InstallerPackage[] packages)
        {
            var installed = Lines(Run("list --limit-output"))
                .Select(f => (Id: f[0], Version: f.Length > 1 ? f[1] : null))
                .ToList();
            return packages.All(p => installed.Any(i =>
                string.Equals(i.Id, p.NativeId, StringComparison.OrdinalIgnoreCase) &&
                (string.IsNullOrEmpty(p.Version) || i.Version == p.Version)));
        }

        public virtual PackageInstallerResult Uninstall(params InstallerPackage[] packages) =>
            ForEach(packages, p => $"uninstall {p.NativeId} -y");

        public virtual PackageInstallerResult Upgrade(params InstallerPackage[] packages) =>
            ForEach(packages, p => $"upgrade {p.NativeId} -y" + Options(p));

        public virtual ExecuteResult AddFeeds(params InstallerFeed[] feeds) =>
            new ExecuteResult(feeds.Select(f =>
            {
                Run(f is FeedKey key
                    ? $"apikey add --source=\"{key.Server}\" --api-key=\"{key.Keys}\""
                    : $"source add --name=\"{FeedName(f)}\" --source=\"{f.NativeId}\"");
                return new ExecuteResult(Shell);
            }).ToList());

        public virtual ExecuteResult RemoveFeeds(params InstallerFeed[] feeds) =>
            new ExecuteResult(feeds.Select(f =>
            {
                Run(f is FeedKey key
                    ? $"apikey remove --source=\"{key.Server}\""
                    : $"source remove --name=\"{FeedName(f)}\"");
                return new ExecuteResult(Shell);
            }).ToList());

        public virtual IEnumerable<InstallerPackage> Info(params InstallerPackage[] packages) =>
            packages.SelectMany(p => Lines(Run($"info {p.NativeId} --limit-output")))
                .Select(f => new InstallerPackage
                {
                    ProductId = f[0],
                    Version = f.Length > 1 ? f[1] : null,
                    Installer = DefaultInstaller
                })
                .ToList();

        /// <summary>
        /// The install command of a package: its id, its version when one is given, and its
        /// <see cref="InstallerPackage.Options"/> as further arguments.
        /// </summary>
        protected virtual string InstallArguments(InstallerPackage package) =>
            $"install {package.NativeId} -y" +
            (string.IsNullOrEmpty(package.Version) ? "" : $" --version=\"{package.Version}\"") +
            Options(package);

        private static string Options(InstallerPackage package)
        {
            var options = package.Options?.Settings != null ? package.Options.NativeId.Trim() : "";
            return options.Length > 0 ? " " + options : "";
        }

        /// <summary>
        /// A source's name: its title, else the host of its URL.
        /// </summary>
        protected static string FeedName(InstallerFeed feed) =>
            !string.IsNullOrEmpty(feed.Title) ? feed.Title
            : Uri.TryCreate(feed.NativeId, UriKind.Absolute, out var uri) ? uri.Host
            : feed.NativeId;

        /// <summary>
        /// Runs one command per package; the packages whose command fails are the result's
        /// <see cref="PackageInstallerResult.FailedPackages"/>.
        /// </summary>
        private PackageInstallerResult ForEach(InstallerPackage[] packages, Func<InstallerPackage, string> arguments)
        {
            var results = new List<IShellOutput>();
            var failed = new List<InstallerPackage>();
            foreach (var package in packages)
            {
                Run(arguments(package));
                results.Add(new ExecuteResult(Shell));
                if (!Shell.Success)
                {
                    failed.Add(package);
                }
            }
            return new PackageInstallerResult(results) { FailedPackages = failed.ToArray() };
        }

        private string Run(string arguments) => Shell.Execute(Program, arguments);

        /// <summary>The item lines of limited output (those with a '|'), split at '|'.</summary>
        private static IEnumerable<string[]> Lines(string output) =>
            (output ?? "").Split('\n')
                .Select(l => l.Trim())
                .Where(l => l.Contains('|'))
                .Select(l => l.Split('|'));
    }
}
