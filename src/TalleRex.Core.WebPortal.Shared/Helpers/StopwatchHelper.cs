/*
 * Reports the elapsed milliseconds of a named step to the console, appends the same text to the
 * model's StopwatchLog when a model is given, then restarts the stopwatch so each call times the
 * step since the previous call, e.g. "Load: 1,234ms;".
 */
using System.Diagnostics;

using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Shared.Helpers;

public static class StopwatchHelper
{
    public static string Log(this Stopwatch stopwatch, string messageTitle) => Log(stopwatch, messageTitle, null);

    public static string Log(this Stopwatch stopwatch, string messageTitle, OrgUserOffice365Model? model)
    {
        var msg = $"{messageTitle}: {stopwatch.ElapsedMilliseconds:N0}ms;";

        Console.WriteLine(msg);

        if (model != null)
            model.StopwatchLog += msg;

        stopwatch.Restart();

        return msg;
    }
}
