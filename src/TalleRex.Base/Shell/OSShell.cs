using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace TalleRex.Base.Shell
{
    /// <summary>
    /// Runs commands as processes of the local machine and keeps what the last one wrote. A script
    /// is written to a temporary file with the shell's <see cref="ScriptExtension"/> and run by the
    /// program for that kind of script.
    /// </summary>
    public abstract class OSShell : IOSShell, IShellOutput
    {
        private StringBuilder outputs = new StringBuilder();
        private StringBuilder errors = new StringBuilder();
        private StringBuilder outputsAndErrors = new StringBuilder();

        /// <summary>
        /// Extension of this shell's script files, e.g. ".ps1".
        /// </summary>
        protected abstract string ScriptExtension { get; }

        public Action<int> OnProgress { get; set; }
        public Action<string> OnOutput { get; set; }
        public Action<string> OnError { get; set; }

        public string Outputs { get { lock (outputsAndErrors) { return outputs.ToString(); } } }
        public string Errors { get { lock (outputsAndErrors) { return errors.ToString(); } } }
        public string OutputsAndErrors { get { lock (outputsAndErrors) { return outputsAndErrors.ToString(); } } }
        public int ExitCode { get; private set; }
        public bool Success => ExitCode == 0;

        /// <summary>
        /// A copy of this shell, with its callbacks and settings, but no output yet.
        /// </summary>
        public virtual IOSShell Open()
        {
            var shell = (OSShell)MemberwiseClone();
            shell.outputs = new StringBuilder();
            shell.errors = new StringBuilder();
            shell.outputsAndErrors = new StringBuilder();
            shell.ExitCode = 0;
            return shell;
        }

        /// <summary>
        /// Starts <paramref name="filePath"/> with <paramref name="args"/>, waits for it to end and
        /// returns its STDOUT. Output of a previous command is dropped first.
        /// </summary>
        public virtual string Execute(string filePath, string args, string outputFile = null, bool append = false)
        {
            lock (outputsAndErrors)
            {
                outputs.Clear();
                errors.Clear();
                outputsAndErrors.Clear();
            }

            var info = new ProcessStartInfo(filePath, args ?? string.Empty)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = true
            };

            using (var process = new Process { StartInfo = info })
            {
                process.OutputDataReceived += (sender, e) => Append(e.Data, false);
                process.ErrorDataReceived += (sender, e) => Append(e.Data, true);
                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                process.WaitForExit();
                ExitCode = process.ExitCode;
            }

            if (!string.IsNullOrEmpty(outputFile))
            {
                if (append)
                {
                    File.AppendAllText(outputFile, OutputsAndErrors);
                }
                else
                {
                    File.WriteAllText(outputFile, OutputsAndErrors);
                }
            }

            return Outputs;
        }

        /// <summary>
        /// Writes the script to a temporary file, runs it and deletes the file again.
        /// </summary>
        public virtual string Run(string scriptcontent, string outputFile = null, bool append = false)
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ScriptExtension);
            File.WriteAllText(file, scriptcontent);
            try
            {
                var (command, arguments) = ScriptCommand(file);
                return Execute(command, arguments, outputFile, append);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The program and arguments that run a script file of this shell.
        /// </summary>
        protected virtual (string Command, string Arguments) ScriptCommand(string scriptFile)
        {
            switch (ScriptExtension)
            {
                case ".ps1":
                    return (OperatingSystem.IsWindows() ? "powershell.exe" : "pwsh", $"-NoProfile -NonInteractive -ExecutionPolicy Bypass -File \"{scriptFile}\"");
                case ".cmd":
                case ".bat":
                    return ("cmd.exe", $"/c \"{scriptFile}\"");
                default:
                    return ("bash", $"\"{scriptFile}\"");
            }
        }

        private void Append(string line, bool isError)
        {
            // A null line marks the end of the stream.
            if (line == null)
            {
                return;
            }

            lock (outputsAndErrors)
            {
                (isError ? errors : outputs).AppendLine(line);
                outputsAndErrors.AppendLine(line);
            }

            (isError ? OnError : OnOutput)?.Invoke(line);
        }
    }
}
