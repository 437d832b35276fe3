namespace TalleRex.Base.Shell
{
    /// <summary>
    /// What the last command of a shell wrote and how it ended.
    /// </summary>
    public interface IShellOutput
    {
        /// <summary>STDOUT of the last command.</summary>
        string Outputs { get; }

        /// <summary>STDERR of the last command.</summary>
        string Errors { get; }

        /// <summary>STDOUT and STDERR of the last command, in the order they were written.</summary>
        string OutputsAndErrors { get; }

        /// <summary>Exit code of the last command; 0 is a success.</summary>
        int ExitCode { get; }

        bool Success { get; }
    }
}
