using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Scheduling;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline;

/// <summary>
/// The work of SCHEDULE_TASK_EMPTY_DISTRIBUTION_LISTS_REPORT: the Exchange Online distribution groups without members of
/// the organization that ORGANIZATION_ITEM_ID names (every organization of the space for 0), with their managers, in the
/// EmptyDistributionListsLetter to EMAIL_ADDRESS_TO_NOTIFY or the notification groups; with ASSIGN_MANAGER_AS_MEMBER an
/// empty group's managers become its members (each told in the AddManagerAsMemberOfEmptyGroupLetter). An organization whose
/// general settings ask for it gets its own groups at its address (EmptyDistributionListsLetterCustomerLevel), and each
/// group's managers their group (EmptyDistributionListsLetterGroupManagerLevel), on the day of the week that the settings
/// name (any day when none). A group or organization that fails is a warning.
/// </summary>
public class EmptyDistributionListsReportTask(IExchangeOnlineController online, IOrganizationController organizations, EnterpriseServerContext db,
    ISystemController system, IUserController users, SecurityContext security, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_EMPTY_DISTRIBUTION_LISTS_REPORT";
    public static readonly string[] Parameters = ["ORGANIZATION_ITEM_ID=0", "EMAIL_ADDRESS_TO_NOTIFY", "ASSIGN_MANAGER_AS_MEMBER:Boolean=false"];

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var assign = schedule.Flag("ASSIGN_MANAGER_AS_MEMBER");
        var rows = new List<string?[]>();
        foreach (var org in schedule.Organizations(organizations, tasks, "ORGANIZATION_ITEM_ID"))
        {
            cancellation.ThrowIfCancellationRequested();
            var own = new List<string?[]>();
            var orgSettings = organizations.GetOrganizationGeneralSettings(org.Id);
            try
            {
                foreach (var group in online.GetExchangeOnlineDistributionGroups(org.Id, null!, null!, null!, 0, int.MaxValue).Items ?? [])
                {
                    var identity = group.EmailAddress ?? group.Name;
                    var settings = online.GetDistributionGroupGeneralSettings(org.Id, identity);
                    if (settings?.Members?.Count > 0)
                        continue;
                    var managers = (settings?.ManagedBy ?? []).Select(m => m.PrimaryEmailAddress).Where(m => !string.IsNullOrEmpty(m)).ToList();
                    var outcome = "Empty";
                    if (assign && managers.Count > 0)
                    {
                        try
                        {
                            foreach (var manager in managers)
                                online.AddDistributionGroupMember(org.Id, identity, manager);
                            outcome = "Its managers were made members";
                            Letter(schedule, string.Join(";", managers), "AddManagerAsMemberOfEmptyGroupLetter", $"You were made a member of {group.DisplayName ?? group.Name}",
                                org.Name, [[org.Name, group.DisplayName ?? group.Name, group.EmailAddress, string.Join("; ", managers), outcome]]);
                        }
                        catch (Exception ex) when (ex is not UnauthorizedAccessException)
                        {
                            outcome = $"Its managers were not made members: {ex.Message}";
                            tasks.WriteWarning(Scheduler.Source, schedule.TaskId, identity, $"The managers of {identity} were not made its members: {ex.Message}", $"ITEM_ID={org.Id}");
                        }
                    }
                    own.Add([org.Name, group.DisplayName ?? group.Name, group.EmailAddress, string.Join("; ", managers), outcome]);
                    if (orgSettings?.SendEmptyDistributionListsNotificationToGroupManager == true && Today(orgSettings.SendEmptyDistributionListsNotificationToGroupManagerAtDayOfWeek) && managers.Count > 0)
                        Letter(schedule, string.Join(";", managers), "EmptyDistributionListsLetterGroupManagerLevel", $"The distribution list {group.DisplayName ?? group.Name} has no members",
                            org.Name, [own[^1]]);
                }
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                tasks.WriteWarning(Scheduler.Source, schedule.TaskId, org.Name, $"The distribution groups of {org.Name} were not read: {ex.Message}", $"ITEM_ID={org.Id}");
            }
            rows.AddRange(own);
            if (orgSettings?.NotifyAboutEmptyDistributionListsEnabled == true && !string.IsNullOrWhiteSpace(orgSettings.NotifyAboutEmptyDistributionListsEmailAddressToNotify)
                && Today(orgSettings.NotifyAboutEmptyDistributionListsAtDayOfWeek) && own.Count > 0)
                Letter(schedule, orgSettings.NotifyAboutEmptyDistributionListsEmailAddressToNotify, "EmptyDistributionListsLetterCustomerLevel", $"Empty distribution lists of {org.Name}: {own.Count}", org.Name, own);
        }
        tasks.Write($"{rows.Count} empty distribution group(s).");
        Letter(schedule, schedule.Text("EMAIL_ADDRESS_TO_NOTIFY"), "EmptyDistributionListsLetter", $"Empty distribution lists: {rows.Count}", null, rows);
        return Task.CompletedTask;
    }

    /// <summary>The settings' day of the week (System.DayOfWeek's number) is today, or none is set.</summary>
    private static bool Today(int? day) => day == null || day == (int)DateTime.Now.DayOfWeek;

    private void Letter(ScheduleInfo schedule, string? to, string template, string subject, string? organization, List<string?[]> groups) =>
        ReportLetter.Send(db, system, users, security, tasks, schedule, to, template, subject, ReportLetter.Table(["Organization", "Group", "E-mail address", "Managers", "Outcome"], groups),
            new Dictionary<string, string> { ["Organization"] = organization ?? "", ["Group"] = groups.Count == 1 ? groups[0][1] ?? "" : "", ["Count"] = groups.Count.ToString() });
}
