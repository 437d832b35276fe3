namespace TalleRex
{
    /// <summary>
    /// The setup of TalleRex's own components on the local machine. An assembly offers one by
    /// naming its type in an <see cref="TalleRex.Base.Installers.Plugins.InstallerAttribute"/>;
    /// <see cref="TalleRex.Base.OS.Runtime.OS"/>.Setup makes it.
    /// </summary>
    public interface ITalleRexInstaller
    {
    }
}
