using System;

namespace TalleRex.Base.Shell
{
    /// <summary>
    /// A shell of the operating system that runs commands and scripts.
    /// </summary>
    public interface IOSShell : IShellOutput
    {
        Action<int> OnProgress { get; set; }

        /// <summary>Called with each line the command writes to STDOUT.</summary>
        Action<string> OnOutput { get; set; }

        /// <summary>Called with each line the command writes to STDERR.</summary>
        Action<string> OnError { get; set; }

        /// <summary>A new shell of the same kind, with no output yet.</summary>
        IOSShell Open();

        /// <summary>
        /// Runs a program with arguments and returns its STDOUT; the output is also written to
        /// <paramref name="outputFile"/> when one is given.
        /// </summary>
        string Execute(string cmd, string args, string outputFile = null, bool append = false);

        /// <summary>
        /// Runs a script of this shell's language and returns its STDOUT.
        /// </summary>
        string Run(string scriptcontent, string outputFile = null, bool append = false);
    }
}
