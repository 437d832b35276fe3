/*
 * Wraps shell execution results from OS package installs, adds the packages that failed, and lets
 * a result be tested directly as a bool.
 */
using TalleRex.Base.Shell;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Base.Installers.OSPackages
{
    [Serializable]
    public class PackageInstallerResult : ExecuteResult
    {
        public PackageInstallerResult() { }
        public PackageInstallerResult(IShellOutput res) : base(res) { }
        public PackageInstallerResult(IEnumerable<IShellOutput> set) : base(set) { }
        /// <summary>
        /// OfType passes each child result to the base constructor as an ExecuteResult and skips
        /// null entries.
        /// </summary>
        public PackageInstallerResult(IEnumerable<PackageInstallerResult> set) : base(set.OfType<ExecuteResult>()) { }

        public InstallerPackage[] FailedPackages { get; set; }

        /// <summary>
        /// Returns the inherited Success flag, so a result can be used directly in an if condition.
        /// </summary>
        public static implicit operator bool(PackageInstallerResult res) =>
            res.Success;
    }
}
