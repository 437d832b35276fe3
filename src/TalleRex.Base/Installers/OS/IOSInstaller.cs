using TalleRex.Base.Shell;

namespace TalleRex.Base.Installers.OS
{
    /// <summary>
    /// An installer of operating system features; what its last command wrote is its
    /// <see cref="IShellOutput"/>.
    /// </summary>
    public interface IOSInstaller : IShellOutput
    {
    }
}
