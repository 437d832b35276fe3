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
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline;

/// <summary>
/// The work of SCHEDULE_TASK_MAILBOX_ACCOUNTS_MAINTENANCE on the Exchange Online mailboxes of the organization that
/// ORGANIZATION_ID names (every organization of the space for 0) that have a panel account: the account of a shared, room
/// or equipment mailbox is disabled (DISABLE_SHARED/ROOM/EQUIPMENT_MAILBOXES), an account whose type is not its
/// mailbox's takes the mailbox's (CHANGE_ACCOUNT_TYPE), a user mailbox's account is given SERVICE_LEVEL_ID
/// (ENFORCE_SERVICE_LEVEL), and a shared, room or equipment mailbox that holds a licence is named (LICENSE_VERIFICATION).
/// TEST_MODE changes nothing and reports what would change, in the MailboxAccountsMaintenanceLetter to
/// EMAIL_ADDRESS_TO_NOTIFY or the notification groups. A mailbox that fails is a warning.
/// </summary>
public class MailboxAccountsMaintenanceTask(IExchangeOnlineController online, IOrganizationController organizations, EnterpriseServerContext db,
    ISystemController system, IUserController users, SecurityContext security, ITaskManager tasks) : Scheduler.IScheduleTaskWork
{
    public const string TaskId = "SCHEDULE_TASK_MAILBOX_ACCOUNTS_MAINTENANCE";
    public static readonly string[] Parameters = ["TEST_MODE:Boolean=true", "ORGANIZATION_ID:Integer=0", "EMAIL_ADDRESS_TO_NOTIFY", "DISABLE_SHARED_MAILBOXES:Boolean=false",
        "DISABLE_ROOM_MAILBOXES:Boolean=false", "DISABLE_EQUIPMENT_MAILBOXES:Boolean=false", "CHANGE_ACCOUNT_TYPE:Boolean=false", "ENFORCE_SERVICE_LEVEL:Boolean=false",
        "SERVICE_LEVEL_ID:Integer=0", "SERVICE_LEVEL_NAME", "LICENSE_VERIFICATION:Boolean=false"];

    public Task DoWork(ScheduleInfo schedule, CancellationToken cancellation)
    {
        var test = schedule.Flag("TEST_MODE");
        var disable = new Dictionary<ExchangeOnlineRecipientTypeDetails, bool>
        {
            [ExchangeOnlineRecipientTypeDetails.SharedMailbox] = schedule.Flag("DISABLE_SHARED_MAILBOXES"),
            [ExchangeOnlineRecipientTypeDetails.RoomMailbox] = schedule.Flag("DISABLE_ROOM_MAILBOXES"),
            [ExchangeOnlineRecipientTypeDetails.EquipmentMailbox] = schedule.Flag("DISABLE_EQUIPMENT_MAILBOXES"),
        };
        var level = schedule.Flag("ENFORCE_SERVICE_LEVEL") ? schedule.Number("SERVICE_LEVEL_ID") : 0;
        var rows = new List<string?[]>();
        foreach (var org in schedule.Organizations(organizations, tasks, "ORGANIZATION_ID"))
        {
            cancellation.ThrowIfCancellationRequested();
            try
            {
                var accounts = db.ExchangeAccounts.Where(a => a.ItemID == org.Id).ToDictionary(a => a.AccountID);
                foreach (var mailbox in online.GetExchangeOnlineMailboxes(org.Id, "", null!, null!, null!, 0, int.MaxValue).Items ?? [])
                {
                    if (!accounts.TryGetValue(mailbox.AccountId, out var account))
                        continue;
                    var upn = mailbox.UserPrincipalName;
                    void Change(string what, Action action) =>
                        rows.Add([org.Name, upn, mailbox.TypeDetails.ToString(), what, test ? "Test mode: not changed" : Run(schedule, upn, action)]);

                    if (disable.GetValueOrDefault(mailbox.TypeDetails) && account.DisabledByCustomer != true)
                        Change("Disable the account", () => organizations.DisableOrganizationUserAccount(org.Id, upn));
                    var type = mailbox.TypeDetails switch
                    {
                        ExchangeOnlineRecipientTypeDetails.SharedMailbox => ExchangeAccountType.SharedMailbox,
                        ExchangeOnlineRecipientTypeDetails.RoomMailbox => ExchangeAccountType.Room,
                        ExchangeOnlineRecipientTypeDetails.EquipmentMailbox => ExchangeAccountType.Equipment,
                        _ => ExchangeAccountType.Mailbox,
                    };
                    if (schedule.Flag("CHANGE_ACCOUNT_TYPE") && account.AccountType != (int)type && !(type == ExchangeAccountType.Mailbox && account.AccountType == (int)ExchangeAccountType.User))
                        Change($"Change the account's type from {(ExchangeAccountType)account.AccountType} to {type}", () => Check(online.SetMailboxType(org.Id, upn, (int)type)));
                    if (level > 0 && mailbox.TypeDetails == ExchangeOnlineRecipientTypeDetails.UserMailbox && account.LevelID != level)
                        Change($"Set the service level {schedule.Text("SERVICE_LEVEL_NAME")}", () => Check(organizations.SetUserServiceLevel(org.Id, account.AccountID, level)));
                    if (schedule.Flag("LICENSE_VERIFICATION") && mailbox.IsLicensed && mailbox.TypeDetails != ExchangeOnlineRecipientTypeDetails.UserMailbox)
                        rows.Add([org.Name, upn, mailbox.TypeDetails.ToString(), "Holds a licence that its kind of mailbox does not need", "Reported"]);
                }
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                tasks.WriteWarning(Scheduler.Source, schedule.TaskId, org.Name, $"The mailboxes of {org.Name} were not read: {ex.Message}", $"ITEM_ID={org.Id}");
            }
        }
        tasks.Write($"{rows.Count} mailbox account change(s){(test ? " found (test mode: nothing was changed)" : "")}.");
        ReportLetter.Send(db, system, users, security, tasks, schedule, schedule.Text("EMAIL_ADDRESS_TO_NOTIFY"), "MailboxAccountsMaintenanceLetter",
            $"Mailbox accounts maintenance{(test ? " (test mode)" : "")}: {rows.Count}", ReportLetter.Table(["Organization", "Mailbox", "Kind", "Change", "Outcome"], rows));
        return Task.CompletedTask;
    }

    private static void Check(int result)
    {
        if (result < 0)
            throw new InvalidOperationException($"The service answered {result}.");
    }

    private string Run(ScheduleInfo schedule, string mailbox, Action action)
    {
        try
        {
            action();
            return "Done";
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            tasks.WriteWarning(Scheduler.Source, schedule.TaskId, mailbox, $"{mailbox} was not changed: {ex.Message}", "");
            return $"Failed: {ex.Message}";
        }
    }
}
