namespace TalleRex.Base.Shell
{
    /// <summary>
    /// The Windows command interpreter: scripts are run as .cmd files by cmd.exe.
    /// </summary>
    public class CmdShell : OSShell
    {
        protected override string ScriptExtension => ".cmd";
    }
}
