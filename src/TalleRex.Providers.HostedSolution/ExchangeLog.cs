using System;
using System.Globalization;
using System.Management.Automation.Runspaces;
using System.Text;
using TalleRex.Base.Log;

namespace TalleRex.Providers.HostedSolution;

/// <summary>
/// Log lines of the Exchange providers, each prefixed with "Exchange"; DebugInfo and DebugCommand
/// go to the info level.
/// </summary>
public static class ExchangeLog
{
    private const string LogPrefix = "Exchange";

    public static void LogStart(string message, params object[] args)
    {
        Log.WriteStart("{0} {1}", LogPrefix, Format(message, args));
    }

    public static void LogEnd(string message, params object[] args)
    {
        Log.WriteEnd("{0} {1}", LogPrefix, Format(message, args));
    }

    public static void LogInfo(string message, params object[] args)
    {
        Log.WriteInfo("{0} {1}", LogPrefix, Format(message, args));
    }

    public static void LogWarning(string message, params object[] args)
    {
        Log.WriteWarning("{0} {1}", LogPrefix, Format(message, args));
    }

    public static void LogError(Exception ex)
    {
        Log.WriteError(LogPrefix, ex);
    }

    public static void LogError(string message, Exception ex)
    {
        Log.WriteError(LogPrefix + " " + message, ex);
    }

    public static void DebugInfo(string message, params object[] args)
    {
        LogInfo(message, args);
    }

    /// <summary>
    /// Writes the command as a PowerShell line: strings quoted, booleans as $True/$False.
    /// </summary>
    public static void DebugCommand(Command cmd)
    {
        ArgumentNullException.ThrowIfNull(cmd);

        var builder = new StringBuilder(cmd.CommandText);
        foreach (CommandParameter param in cmd.Parameters)
        {
            var format = param.Value is string ? " -{0} '{1}'" : param.Value is bool ? " -{0} ${1}" : " -{0} {1}";
            builder.AppendFormat(CultureInfo.InvariantCulture, format, param.Name, param.Value);
        }
        Log.WriteInfo("{0} {1}", LogPrefix, builder.ToString());
    }

    /// <summary>
    /// Without arguments the message is kept as is, so braces in it never throw.
    /// </summary>
    private static string Format(string message, object[] args)
    {
        return args == null || args.Length == 0 ? message : string.Format(CultureInfo.InvariantCulture, message, args);
    }
}
