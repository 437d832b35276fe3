using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.ActiveUsersRequests;

/// <summary>
/// One user request as its details page shows it: the listed request, the fields it was submitted
/// with (name to value), and the reason given when it was declined.
/// </summary>
public class ActiveUserRequestDetailsUi : PendingActiveUserRequestUi
{
    public Dictionary<string, string> PayloadFields { get; set; } = [];

    public string RejectionReason { get; set; }
}
