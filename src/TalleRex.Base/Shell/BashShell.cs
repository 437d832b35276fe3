namespace TalleRex.Base.Shell
{
    /// <summary>
    /// The Bourne-again shell: scripts are run as .sh files by bash.
    /// </summary>
    public class BashShell : OSShell
    {
        protected override string ScriptExtension => ".sh";
    }
}
