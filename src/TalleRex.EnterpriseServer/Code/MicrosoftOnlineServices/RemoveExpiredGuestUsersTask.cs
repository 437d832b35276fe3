using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// SCHEDULE_TASK_REMOVE_EXPIRED_GUEST_USERS: the guest users whose expiry (set when they were invited or on the guest's
/// page) has passed are removed from the tenants of the space's organizations; the removed ones go to
/// EMAIL_ADDRESS_TO_NOTIFY.
/// </summary>
public class RemoveExpiredGuestUsersTask : MicrosoftOnlineScheduledTask
{
    public const string TaskId = "SCHEDULE_TASK_REMOVE_EXPIRED_GUEST_USERS";
    public static readonly string[] Parameters = ["EMAIL_ADDRESS_TO_NOTIFY"];

    private readonly IGuestUsersController _guests;

    public RemoveExpiredGuestUsersTask(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs, ITaskManager tasks, ISystemController system, IUserController users,
        IGuestUsersController guests)
        : base(db, security, orgs, tasks, system, users) => _guests = guests;

    protected override async Task Run(CancellationToken cancellation)
    {
        var rows = new List<string?[]>();
        await ForEachOrganization(0, cancellation, org =>
        {
            foreach (var guest in _guests.GetGuestUsers(org.Id).Where(g => g.ExpirationTime < DateTime.Now))
            {
                try
                {
                    _guests.RemoveGuestUser(org.Id, guest.UserPrincipalName, guest.ObjectId.ToString());
                    rows.Add([org.Name, guest.DisplayName, guest.EmailAddress ?? guest.UserPrincipalName, guest.ExpirationTime?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)]);
                }
                catch (Exception ex)
                {
                    Warn(guest.UserPrincipalName, $"The guest {guest.UserPrincipalName} of {org.Name} was not removed: {ex.Message}");
                }
            }
            return Task.CompletedTask;
        });
        Tasks.Write($"Expired guest users removed: {rows.Count}.");
        Send(Value("EMAIL_ADDRESS_TO_NOTIFY"), "AzureRemoveExpiredGuestUsersLetter", "Expired guest users removed", Table("Expired guest users removed", ["Organization", "Name", "E-mail", "Expired"], rows),
            new Dictionary<string, string> { ["Count"] = rows.Count.ToString(CultureInfo.InvariantCulture) });
    }
}
