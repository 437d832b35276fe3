using System;
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Base.Shell
{
    /// <summary>
    /// What one or more shell commands wrote and how they ended, kept after the shell has moved on
    /// to other commands.
    /// </summary>
    [Serializable]
    public class ExecuteResult : IShellOutput
    {
        public ExecuteResult() { }

        /// <summary>A copy of the shell's last command output.</summary>
        public ExecuteResult(IShellOutput res)
        {
            Outputs = res.Outputs;
            Errors = res.Errors;
            OutputsAndErrors = res.OutputsAndErrors;
            ExitCode = res.ExitCode;
        }

        /// <summary>
        /// The outputs of several commands one after the other; the exit code is the first that is
        /// not 0, so the set succeeds only when every command did.
        /// </summary>
        public ExecuteResult(IEnumerable<IShellOutput> set)
        {
            var list = set.ToList();
            Outputs = string.Concat(list.Select(r => r.Outputs));
            Errors = string.Concat(list.Select(r => r.Errors));
            OutputsAndErrors = string.Concat(list.Select(r => r.OutputsAndErrors));
            ExitCode = list.Select(r => r.ExitCode).FirstOrDefault(c => c != 0);
        }

        public string Outputs { get; set; }
        public string Errors { get; set; }
        public string OutputsAndErrors { get; set; }
        public int ExitCode { get; set; }
        public bool Success => ExitCode == 0;
    }
}
