using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Microsoft.PowerShell;
using TalleRex.Base.Extensions;
using TalleRex.Base.Log;
using TalleRex.Base.OS;
using Newtonsoft.Json.Linq;

namespace TalleRex.Base.Shell
{
    /// <summary>
    /// Wraps a PowerShell runspace, either local or remote over WSMan; local Execute and Run fall
    /// through to the base shell, remote ones go through a pipeline on the runspace.
    /// </summary>
    public class PowerShell : OSShell, IOSShell, IShellOutput, IRemoteShell, IDisposable
    {
        /// <summary>
        /// One mebibyte, 1048576 bytes; 32 * MB sets the 33554432-byte receive limits for remote
        /// sessions.
        /// </summary>
        private const int MB = 1048576;

        protected override string ScriptExtension
        {
            get
            {
                return ".ps1";
            }
        }

        public bool IsRemote { get; }
        public Runspace RunSpace { get; private set; }
        public InitialSessionState Session
        {
            get
            {
                return RunSpace.InitialSessionState;
            }
        }

        /// <summary>
        /// A local runspace built from the default session state.
        /// </summary>
        public PowerShell(params string[] modules) : this(RunspaceFactory.CreateRunspace(InitialSessionState.CreateDefault()), modules)
        {
        }

        /// <summary>
        /// IsRemote is set only by this constructor, so it marks runspaces created from connection
        /// info.
        /// </summary>
        public PowerShell(RunspaceConnectionInfo connection, params string[] modules) : this(RunspaceFactory.CreateRunspace(connection), modules)
        {
            IsRemote = true;
        }

        /// <summary>
        /// Takes ownership of the runspace: it is opened here and closed by Dispose.
        /// </summary>
        public PowerShell(Runspace rs, params string[] modules)
        {
            RunSpace = rs;
            // For a local runspace, execution policy and modules are set on the initial session state
            // before Open, since changes made to it after the runspace is opened do not reach that session.
            if (rs.ConnectionInfo == null)
            {
                Session.ExecutionPolicy = ExecutionPolicy.Unrestricted;
                Session.ImportPSModule(modules);
            }
            // Opening can throw; in that case no variables are set and the caller gets the
            // exception.
            rs.Open();
            //call to remove the confirmation prompt
            rs.SessionStateProxy.SetVariable("ConfirmPreference", "none");
        }

        /// <summary>
        /// Closes the runspace only when it is open and then drops it; a second call returns early
        /// because RunSpace is already null.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (RunSpace == null)
                {
                    return;
                }
                if (RunSpace.RunspaceStateInfo.State == RunspaceState.Opened)
                {
                    RunSpace.Close();
                }
                RunSpace = null;
            }
            catch (System.Exception ex)
            {
                Log.Log.WriteError("Runspace error", ex);
            }
        }

        public override string Execute(string filePath, string args, string outputFile = null, bool append = false)
        {
            if (!IsRemote)
            {
                return base.Execute(filePath, args, outputFile, append);
            }
            // A remote Command made from a string is a single command name, so with arguments the
            // quoted path and the arguments are sent together as a script.
            if (!string.IsNullOrEmpty(args))
            {
                filePath = "& " + PowerShellQuote.Literal(filePath) + " " + args;
            }
            Command cmd = new Command(filePath, !string.IsNullOrEmpty(args));
            // Errors in the pipeline are logged as warnings, not thrown, because this overload
            // runs with throwOnErr false.
            Collection<PSObject> output = Run(cmd);
            return string.Join(Environment.NewLine, output.Select(o => o?.ToString()));
        }

        public override string Run(string scriptcontent, string outputFile = null, bool append = false)
        {
            if (!IsRemote)
            {
                return base.Run(scriptcontent, outputFile, append);
            }
            // The second argument marks the text as a script rather than a command name, so a
            // whole multi-line script can be sent.
            Command cmd = new Command(scriptcontent, true);
            Collection<PSObject> output = Run(cmd);
            return string.Join(Environment.NewLine, output.Select(o => o?.ToString()));
        }

        /// <summary>
        /// Opens a WSMan session to url and checks it with a short probe command; throws
        /// IOException when the probe does not return "test".
        /// </summary>
        public static PowerShell Remote(string url, string user, string password = null, string certificateFile = null)
        {
            Uri uri = new Uri(url);
            System.Security.SecureString sec = new System.Security.SecureString();
            // A null password becomes an empty secure string, so a credential can still be built.
            foreach (char c in password ?? string.Empty)
            {
                sec.AppendChar(c);
            }
            WSManConnectionInfo winRMConnection;
            // When a certificate file is given, it is used in place of user and password, and the
            // password is ignored.
            if (certificateFile != null)
            {
                winRMConnection = new WSManConnectionInfo(uri);
                winRMConnection.CertificateThumbprint = certificateFile;
            }
            else
            {
                PSCredential pssc = new PSCredential(user, sec);
                winRMConnection = new WSManConnectionInfo(uri);
                winRMConnection.Credential = pssc;
            }

            winRMConnection.AuthenticationMechanism = AuthenticationMechanism.Default;
            // These timeouts are the total milliseconds of each TimeSpan returned by the extension
            // method.
            winRMConnection.CancelTimeout = (int)4.Minutes().TotalMilliseconds;
            winRMConnection.IdleTimeout = (int)20.Minutes().TotalMilliseconds;
            winRMConnection.MaximumConnectionRedirectionCount = 10;
            // Caps each command's received data and each received object at 32 MB; bigger results
            // fail on the remote call.
            winRMConnection.MaximumReceivedDataSizePerCommand = 32 * MB;
            winRMConnection.MaximumReceivedObjectSize = 32 * MB;
            winRMConnection.OpenTimeout = (int)1.Minutes().TotalMilliseconds;
            winRMConnection.OperationTimeout = (int)20.Minutes().TotalMilliseconds;

            PowerShell rs = new PowerShell(winRMConnection);
            try
            {
                // Only the first output object is compared to "test", so any extra output is ignored.
                string suc = rs.Run(new Command("Write-Output test", true)).FirstOrDefault()?.ToString();
                if (suc != "test")
                {
                    throw new IOException("Cannot connet to remote Computer.");
                }
            }
            catch
            {
                rs.Dispose();
                throw;
            }
            return rs;
        }

        /// <summary>
        /// True for every remote instance; the runspace's state is not checked.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return IsRemote;
            }
        }

        /// <summary>
        /// Each Open builds a new instance with its own runspace, which the caller must dispose.
        /// </summary>
        public PowerShell Open(params string[] modules)
        {
            return new PowerShell(modules);
        }

        public PowerShell Open(RunspaceConnectionInfo connection, params string[] modules)
        {
            return new PowerShell(connection, modules);
        }

        public virtual Collection<PSObject> Run(IEnumerable<Command> pipelineCommands)
        {
            return Run(false, pipelineCommands.ToArray());
        }

        public virtual Collection<PSObject> Run(IEnumerable<string> pipelineCommands)
        {
            return Run(pipelineCommands.Select(c => new Command(c)));
        }

        public virtual Collection<PSObject> Run(params Command[] pipelineCommands)
        {
            return Run(false, pipelineCommands);
        }

        public virtual Collection<PSObject> RunOrThrow(params Command[] pipelineCommands)
        {
            return Run(true, pipelineCommands);
        }

        /// <summary>
        /// Adds all commands to one pipeline so each command's output feeds the next, in the order
        /// given.
        /// </summary>
        public virtual Collection<PSObject> Run(bool throwOnErr, params Command[] pipelineCommands)
        {
            Log.Log.WriteStart("ExecuteShellCommand");

            var errors = new System.Collections.Generic.List<object>();
            Collection<PSObject> rt = null;
            using (Pipeline pipe = RunSpace.CreatePipeline())
            {
                foreach (Command cmd in pipelineCommands)
                {
                    pipe.Commands.Add(cmd);
                }

                // Invoke throws on terminating errors; the errors gathered below are the
                // non-terminating ones.
                rt = pipe.Invoke();

                if (pipe.Error != null && pipe.Error.Count > 0)
                {
                    // NonBlockingRead drains the errors already in the reader without waiting for
                    // more.
                    foreach (object e in pipe.Error.NonBlockingRead())
                    {
                        errors.Add(e);
                        string msg = $"Invoke error: {e}";
                        if (!throwOnErr)
                        {
                            Log.Log.WriteWarning(msg);
                        }
                    }
                }
            }

            // Throws only after the pipeline is disposed, and only with the errors of this call;
            // WriteEnd is skipped when it throws.
            if (throwOnErr)
                ExceptionIfErrors(errors);

            Log.Log.WriteEnd("ExecuteShellCommand");
            return rt;
        }

        private static void ExceptionIfErrors(System.Collections.Generic.List<object> errors)
        {
            if (errors != null && errors.Count > 0)
                throw new PowerShellException(errors);
        }
    }

    /// <summary>
    /// Carries the raw error records from a pipeline; the message joins their text with "; ".
    /// </summary>
    public class PowerShellException : System.Exception
    {
        public System.Collections.Generic.List<object> Errors { get; }

        public PowerShellException(System.Collections.Generic.IEnumerable<object> errors)
            : base("Invoke error: " + string.Join("; ", errors.Select(e => e.ToString())))
        {
            // Copies the errors into a new list, so later changes to the caller's sequence are not
            // reflected here.
            Errors = new System.Collections.Generic.List<object>();
            Errors.AddRange(errors);
        }
    }

    /// <summary>
    /// Quoting helpers for embedding values into PowerShell scripts.
    /// </summary>
    public static class PowerShellQuote
    {
        /// <summary>
        /// Wraps a value in single quotes as a literal PowerShell string.
        /// </summary>
        public static string Literal(object value)
        {
            return "'" + InSingleQuotes(value) + "'";
        }

        /// <summary>
        /// Escapes a value for use inside a double-quoted PowerShell string.
        /// </summary>
        public static string InDoubleQuotes(object value)
        {
            string text = AsText(value);
            if (text.Length == 0)
            {
                return text;
            }

            // Each escaped character adds a backtick; the extra 4 is only a starting capacity, not
            // a limit.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(text.Length + 4);
            foreach (char c in text)
            {
                // Typographic double quotes end a double-quoted string in PowerShell as well, so
                // they are escaped along with backtick and $, which would otherwise begin an
                // escape or an expansion.
                if (IsDoubleQuote(c) || c == '`' || c == '$')
                {
                    sb.Append('`');
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Escapes a value for use inside a single-quoted string that is itself
        /// embedded in a double-quoted PowerShell string.
        /// </summary>
        public static string InSingleQuotesInDoubleQuotes(object value)
        {
            // Straight and typographic quotes are doubled here; InDoubleQuotes then escapes the result, e.g.
            // a'b becomes a''b.
            return InDoubleQuotes(DoubleSingleQuotes(AsText(value), true));
        }

        /// <summary>
        /// Escapes a value for use inside a single-quoted PowerShell string;
        /// straight and typographic single quotes are doubled.
        /// </summary>
        public static string InSingleQuotes(object value)
        {
            return DoubleSingleQuotes(AsText(value), true);
        }

        /// <summary>
        /// Renders a value for a literal empbedding to PowerShell.
        /// Culture-invariant; a null value is an empty string.
        /// </summary>
        private static string AsText(object value)
        {
            return System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)
                ?? string.Empty;
        }

        /// <summary>
        /// Doubles the single quotes in a string so that the string can be
        /// wrapped in single quotes. When typographic is false, straight quotes
        /// only.
        /// </summary>
        /// <param name="text">The string to process.</param>
        /// <param name="typographic">If set, single quotes match typographics as well.</param>
        private static string DoubleSingleQuotes(string text, bool typographic)
        {
            if (text.Length == 0)
            {
                return text;
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder(text.Length + 4);
            foreach (char c in text)
            {
                sb.Append(c);
                // A quote is doubled by repeating that same character, so a typographic quote
                // stays typographic, e.g. it’s becomes it’’s.
                if (c == '\'' || typographic && IsSingleQuote(c))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        private static bool IsSingleQuote(char c)
        {
            // U+2018 through U+201B: the typographic single quote marks.
            return c == '\'' || c >= 0x2018 && c <= 0x201B;
        }

        private static bool IsDoubleQuote(char c)
        {
            // U+201C through U+201E: the typographic double quote marks.
            return c == '"' || c >= 0x201C && c <= 0x201E;
        }

        /// <summary>
        /// Quotes a list's values as a quoted list.
        /// </summary>
        public static string List(System.Collections.Generic.IEnumerable<string> values)
        {
            // Both a null sequence and an empty sequence become $null, since no array literal is
            // made for zero items.
            if (values == null)
            {
                return "$null";
            }
            System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
            foreach (string value in values)
            {
                parts.Add(Literal(value));
            }
            if (parts.Count == 0)
            {
                return "$null";
            }
            // Items are joined with commas and no spaces, for example 'a','b'.
            return string.Join(",", parts);
        }
    }
}
