/*
 * Holds the credential type that adds a Base64 PFX for app-only sign-in and releases the inherited
 * certificate on disposal. Also holds a static logging facade that adds the "ExchangeOnline"
 * prefix to every message before passing it to the shared Log writer.
 */
using TalleRex.Base.Log;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using Newtonsoft.Json;
using System;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security.Authentication;
using TalleRex.Base.Shell;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;

#pragma warning disable 1591
namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    public class ExchangeOnlineCredentialsCore
        : ExchangeOnlineCredentials, IDisposable
    {
        /// <summary>
        /// A Base64-encoded PFX certificate to be used as app-only authentication.
        /// </summary>
        public string TenantCertificateBase64 { get; set; }

        /// <summary>
        /// Releases only the inherited TenantCertificate, when set. The Base64 string holds no
        /// resources.
        /// </summary>
        public void Dispose()
        {
            TenantCertificate?.Dispose();
        }
    }
    public static class ExchangeOnlineLog
    {
        /// <summary>
        /// The prefix is a mutable static field, so changing it affects every later message from
        /// every caller.
        /// </summary>
        public static string LogPrefix = "ExchangeOnline";
        public static void LogStart(string message, params object[] args)
        {
            // The message is a composite format string: literal braces must be doubled, and a
            // placeholder with no matching argument throws FormatException before anything is
            // logged.
            var msg = string.Format(message, args);
            Log.WriteStart("{0} {1}", LogPrefix, msg);
        }

        public static void LogEnd(string message, params object[] args)
        {
            string msg = string.Format(message, args);
            Log.WriteEnd("{0} {1}", LogPrefix, msg);
        }
        public static void LogInfo(string message, params object[] args)
        {
            var msg = string.Format(message, args);
            Log.WriteInfo("{0} {1}", LogPrefix, msg);
        }
        public static void LogWarning(string message, params object[] args)
        {
            var msg = string.Format(message, args);
            Log.WriteWarning("{0} {1}", LogPrefix, msg);
        }
        /// <summary>
        /// The prefix alone becomes the message text, so the log entry carries only the exception
        /// details.
        /// </summary>
        public static void LogError(Exception ex)
        {
            Log.WriteError(LogPrefix, ex);
        }
        public static void LogError(string message, Exception ex)
        {
            Log.WriteError(LogPrefix + " " + message, ex);
        }
        /// <summary>
        /// Writes through WriteInfo, so its output looks the same as LogInfo's.
        /// </summary>
        public static void DebugInfo(string message, params object[] args)
        {
            var msg = string.Format(message, args);
            Log.WriteInfo("{0} {1}", LogPrefix, msg);
        }
    }
}
