using System.Diagnostics;
using System.Reflection;
using TalleRex.Base.Installers.OSPackages;
using TalleRex.Base.Installers.Plugins;
using TalleRex.Base.OS.Contracts;
using TalleRex.Base.Shell;

namespace TalleRex.Base.OS
{
    /// <summary>
    /// What the local operating systems share: shells and installers are made on first use and
    /// then kept, so settings made on them (e.g. output callbacks) last.
    /// </summary>
    public abstract class LocalOperatingSystem : ILocalOperatingSystem
    {
        private PowerShell powerShell;
        private ChocolateyInstaller chocolatey;
        private PluginInstaller pluginInstaller;
        private ITalleRexInstaller setup;

        public abstract WindowsVersions WindowsVersion { get; }
        public abstract Guid? GetMachineGuid();
        public abstract string GetMachineSid();

        public abstract IOSShell DefaultShell { get; }
        public virtual CmdShell Cmd => null;
        public virtual BashShell Bash => null;
        public virtual PowerShell PowerShell => powerShell ??= new PowerShell();

        public abstract TraceListener LogTraceListener(EventLog eventLog, string source = null);

        /// <summary>Chocolatey, the package manager the installers drive.</summary>
        public virtual IPackageInstaller Installer => Chocolatey;
        public virtual ChocolateyInstaller Chocolatey => chocolatey ??= new ChocolateyInstaller(DefaultShell.Open());
        public virtual PluginInstaller PluginInstaller => pluginInstaller ??= new PluginInstaller();

        /// <summary>
        /// The first type named by an <see cref="InstallerAttribute"/> of a loaded assembly that is
        /// an <see cref="ITalleRexInstaller"/>.
        /// </summary>
        public virtual ITalleRexInstaller Setup =>
            setup ??= AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetCustomAttributes<InstallerAttribute>())
                .Select(a => a.Installer)
                .Where(t => t != null && typeof(ITalleRexInstaller).IsAssignableFrom(t))
                .Select(t => (ITalleRexInstaller)Activator.CreateInstance(t))
                .FirstOrDefault();
    }
}
