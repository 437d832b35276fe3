namespace TalleRex.Base.Shell
{
    /// <summary>
    /// A shell connected to another machine.
    /// </summary>
    public interface IRemoteShell : IOSShell
    {
        bool IsConnected { get; }
    }
}
