using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// What the Microsoft 365 task kinds (devices, Intune, Autopilot, partner relationships, subscriptions, agreements)
/// share: the organizations a run covers (their parameters and letters: <see cref="ScheduleTaskLetters"/>, <see cref="ReportLetter"/>).
/// </summary>
internal static class M365ScheduledTask
{
    /// <summary>
    /// The Microsoft 365 organizations (joined to a tenant) that the run's user reaches, in the schedule's space for
    /// a space owner's kind; one organization when the panel names it by its item id or organization id ("" or 0: all).
    /// </summary>
    public static List<Organization> Organizations(IOrganizationController orgs, SecurityContext security, ScheduleInfo schedule, string? organization, bool inSpaceOnly)
    {
        var all = orgs.GetOrganizationsWithO365Settings(security.EffectiveUserId)
            .Where(o => !inSpaceOnly || o.PackageId == schedule.PackageId).ToList();
        if (string.IsNullOrEmpty(organization) || organization == "0")
            return all;
        var chosen = all.Where(o => string.Equals(o.OrganizationId, organization, StringComparison.OrdinalIgnoreCase) || o.Id.ToString(CultureInfo.InvariantCulture) == organization).ToList();
        if (chosen.Count == 0)
            throw new InvalidOperationException($"The organization {organization} is not a Microsoft 365 organization that this schedule reaches.");
        return chosen;
    }
}
