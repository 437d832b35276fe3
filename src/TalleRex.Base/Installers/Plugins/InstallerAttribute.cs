using System;

namespace TalleRex.Base.Installers.Plugins
{
    /// <summary>
    /// Installer Attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class InstallerAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstallerAttribute"/> class.
        /// </summary>
        /// <param name="installer">The installer.</param>
        public InstallerAttribute(Type installer)
        {
            // The attribute targets assemblies and allows repeats, so one assembly can name
            // several installer types. Only the type is stored; nothing is created here.
            Installer = installer;
        }

        /// <summary>
        /// Gets or sets the installer.
        /// </summary>
        /// <value>The installer.</value>
        public Type Installer { get; set; }
    }
}
