/*
 * Writes Hyper-V log lines through Log, always putting "HyperV" before the message. Overloads that
 * take args format them first with the invariant culture, then pass the result as a format
 * argument. DebugCommand renders a cmdlet call as PowerShell-like text: Remove-Item with Path
 * "C:\x" and Recurse true logs as "Remove-Item -Path 'C:\x' -Recurse $True".
 */
using System;
using System.Globalization;
using System.Management.Automation.Runspaces;
using System.Text;
using TalleRex.Base.Log;

namespace TalleRex.Core.Providers.Virtualization.HyperV.Helpers;

public static class HyperVLog
{
    private const string LogPrefix = "HyperV";

    public static void LogStart(string message, params object[] args)
    {
        var formatted = string.Format(
            CultureInfo.InvariantCulture,
            message,
            args);

        Log.WriteStart("{0} {1}", LogPrefix, formatted);
    }

    public static void LogEnd(string message, params object[] args)
    {
        var formatted = string.Format(
            CultureInfo.InvariantCulture,
            message,
            args);

        Log.WriteEnd("{0} {1}", LogPrefix, formatted);
    }

    public static void LogInfo(string message)
    {
        // The message goes in as an argument, not as the format, so braces in it are never parsed
        // as placeholders.
        Log.WriteInfo("{0} {1}", LogPrefix, message);
    }

    public static void LogInfo(string message, params object[] args)
    {
        var formatted = string.Format(
            CultureInfo.InvariantCulture,
            message,
            args);

        Log.WriteInfo("{0} {1}", LogPrefix, formatted);
    }
    public static void LogWarning(string message)
    {
        Log.WriteWarning("{0} {1}", LogPrefix, message);
    }

    public static void LogError(
        string message,
        Exception ex)
    {
        Log.WriteError("HyperV " + message, ex);
    }

    public static void DebugCommand(Command command)
    {
        ArgumentNullException.ThrowIfNull(command);

        var builder = new StringBuilder(command.CommandText);

        foreach (CommandParameter param in command.Parameters)
        {
            // Strings are wrapped in single quotes and bools get a $ before True or False. Other
            // values, including null, are written bare.
            var format = (param.Value is string)
                ? " -{0} '{1}'"
                : (param.Value is bool)
                    ? " -{0} ${1}"
                    : " -{0} {1}";

            builder.AppendFormat(
                CultureInfo.InvariantCulture,
                format,
                param.Name,
                param.Value);
        }

        Log.WriteInfo("{0} {1}",
            LogPrefix,
            builder.ToString());
    }
}
