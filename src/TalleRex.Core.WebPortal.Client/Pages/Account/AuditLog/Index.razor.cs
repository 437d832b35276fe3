/*
 * Binds the userId and refId query-string values to parameters of the audit-log page, which
 * requires an authenticated user.
 */
using TalleRex.Core.WebPortal.Client.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/audit-log/index")]
public partial class Index
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "refId")]
    public string RefId { get; set; }
}
