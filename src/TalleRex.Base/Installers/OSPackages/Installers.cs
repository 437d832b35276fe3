namespace TalleRex.Base.Installers.OSPackages
{
    /// <summary>
    /// The package managers a <see cref="PackageInstaller"/> drives.
    /// </summary>
    public enum Installers
    {
        /// <summary>Chocolatey (choco.exe).</summary>
        Choco
    }
}
