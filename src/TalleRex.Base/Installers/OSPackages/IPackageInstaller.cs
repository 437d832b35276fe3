using System.Collections.Generic;
using TalleRex.Base.Shell;

namespace TalleRex.Base.Installers.OSPackages
{
    /// <summary>
    /// Installs, upgrades and removes packages of an operating system package manager and manages
    /// its package sources.
    /// </summary>
    public interface IPackageInstaller
    {
        /// <summary>The package sources the package manager is set up with.</summary>
        IEnumerable<InstallerFeed> Feeds { get; }

        /// <summary>An installer of the same kind with a shell of its own.</summary>
        IPackageInstaller Open();

        PackageInstallerResult Install(params InstallerPackage[] packages);

        /// <summary>True when every package is installed (in its version, when one is given).</summary>
        bool IsInstalled(params InstallerPackage[] packages);

        PackageInstallerResult Uninstall(params InstallerPackage[] packages);

        PackageInstallerResult Upgrade(params InstallerPackage[] packages);

        ExecuteResult AddFeeds(params InstallerFeed[] feeds);

        ExecuteResult RemoveFeeds(params InstallerFeed[] feeds);

        /// <summary>The id and version of each package as its source offers it.</summary>
        IEnumerable<InstallerPackage> Info(params InstallerPackage[] packages);
    }
}
