using TalleRex.Base.Installers.OS;
using TalleRex.Base.Installers.OSPackages;

namespace TalleRex.Base.Installers
{
    /// <summary>
    ///     Class Installer.
    /// </summary>
    public class Installer
    {
        /// <summary>
        ///     Gets the operating system package installer.
        /// </summary>
        /// <value>The operating system package installer.</value>
        public static IPackageInstaller OS => global::TalleRex.Base.OS.Runtime.OS.Installer;

        /// <summary>
        ///     Gets the setup.
        /// </summary>
        /// <value>The setup.</value>
        public static TalleRex.ITalleRexInstaller Setup => global::TalleRex.Base.OS.Runtime.OS.Setup;

        /// <summary>
        ///     Gets the plugins.
        /// </summary>
        /// <value>The plugins.</value>
        public static Plugins.PluginInstaller Plugins => global::TalleRex.Base.OS.Runtime.OS.PluginInstaller;
    }
}
