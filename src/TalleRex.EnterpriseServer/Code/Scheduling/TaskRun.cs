using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.Scheduling;

/// <summary>A schedule's parameters as its panel stores them, and the organizations that a run covers.</summary>
internal static class TaskRun
{
    /// <summary>The parameter's value (<see cref="ScheduleTaskLetters.Value"/>; its Flag and Number read it too).</summary>
    public static string Text(this ScheduleInfo schedule, string id) => schedule.Value(id);

    /// <summary>
    /// The organization that the parameter names (by item id or organization id) among those of the schedule's space and
    /// the spaces below it; all of them when it names none ("0" or empty, the panels' "all"). An unknown one is a warning.
    /// </summary>
    public static List<Organization> Organizations(this ScheduleInfo schedule, IOrganizationController organizations, ITaskManager tasks, string id)
    {
        var all = organizations.GetOrganizations(schedule.PackageId, true);
        var wanted = schedule.Text(id);
        if (wanted is "" or "0")
            return all;
        var found = all.Where(o => o.Id.ToString(CultureInfo.InvariantCulture) == wanted || string.Equals(o.OrganizationId, wanted, StringComparison.OrdinalIgnoreCase)).ToList();
        if (found.Count == 0)
            tasks.WriteWarning(Scheduler.Source, schedule.TaskId, wanted, $"The organization {wanted} is not one of the space's organizations: nothing was done.", $"{id}={wanted}");
        return found;
    }
}
