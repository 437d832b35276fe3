using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// What the Microsoft 365 task kinds (devices, Intune, Autopilot, partner relationships, subscriptions, agreements)
/// share: a schedule's parameters as their panels store them, the organizations a run covers, and its letter.
/// </summary>
internal static class M365ScheduledTask
{
    public static string Text(this ScheduleInfo schedule, string id) =>
        schedule.Parameters?.FirstOrDefault(p => string.Equals(p.ParameterId, id, StringComparison.OrdinalIgnoreCase))?.ParameterValue?.Trim() ?? string.Empty;

    public static int Number(this ScheduleInfo schedule, string id) =>
        int.TryParse(schedule.Text(id), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;

    public static bool Flag(this ScheduleInfo schedule, string id) => bool.TryParse(schedule.Text(id), out var on) && on;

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

    /// <summary>
    /// Mails the run's report to the addresses given (';' or ',' apart), else to the users of the schedule's notification
    /// groups: the mail template named after the kind gives the subject and body when the space's owner set them
    /// ([Items] in its body takes the list), else the report's own; false when there was no one to send it to.
    /// </summary>
    public static bool Mail(ISystemController system, IUserController users, EnterpriseServerContext db, SecurityContext security, ScheduleInfo schedule,
        string addresses, string template, string subject, string intro, IEnumerable<string> items)
    {
        var to = ScheduleTaskLetters.Recipients(db, schedule, addresses, ';', ',').Split(';', StringSplitOptions.RemoveEmptyEntries);
        if (to.Length == 0)
            return false;
        var list = "<ul>" + string.Concat(items.Select(i => "<li>" + WebUtility.HtmlEncode(i) + "</li>")) + "</ul>";
        var mail = users.GetMailTemplate(security.EffectiveUserId, template);
        var body = string.IsNullOrWhiteSpace(mail?.HtmlBody) ? $"<p>{WebUtility.HtmlEncode(intro)}</p>{list}" : mail.HtmlBody.Replace("[Items]", list);
        var result = system.SendMail(null!, string.Join(";", to), string.IsNullOrWhiteSpace(mail?.Subject) ? subject : mail.Subject, body, true, null!);
        if (result < 0)
            throw new InvalidOperationException($"The letter to {string.Join(", ", to)} was not sent ({result}).");
        return true;
    }
}
