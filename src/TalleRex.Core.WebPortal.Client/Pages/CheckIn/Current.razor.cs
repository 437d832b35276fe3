/*
 * Sets up the check-in page: it works out which optional tabs the user may see and which tab opens
 * first. On initialization it checks PTO access first, then approval-history access. Each check
 * may move the active tab away from CheckIn, but only while it is still CheckIn. So the first
 * check that switches wins, and a PTO request in the query takes precedence over approval history.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.CheckIn;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/checkin/current")]
public partial class Current : ComponentBase
{
    [Inject]
    private ICheckInController CheckInController { get; set; } = null!;

    [Inject]
    private IPtoRequestController PtoRequestController { get; set; } = null!;

    [Inject]
    private AuthStateProvider Auth { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int? AccountId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int? RequestId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "ids")]
    public string? RequestIdsRaw { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "type")]
    public string? Type { get; set; }

    private bool _hasAccessToApprovalHistoryTab = false;
    private bool _hasPtoAccess = false;
    private Tabs _activeTab = Tabs.CheckIn;
    private int[]? _requestIds;

    private enum Tabs
    {
        CheckIn,
        CheckInTrackingHistory,
        ApprovalHistory,
        PTO
    }

    protected override async Task OnInitializedAsync()
    {
        await CheckPTO();
        await CheckApprovalHistory();

        StateHasChanged();
        await base.OnInitializedAsync();
    }

    private async Task CheckPTO()
    {
        // Check PTO Access
        RoleAccessTypeUi ptoAccess = await PtoRequestController.GetRoleAccessToPtoRequest();
        // Either the Read or the FullAccess flag grants the PTO tab; other flags on their own do
        // not.
        _hasPtoAccess = ptoAccess.HasFlag(RoleAccessTypeUi.Read) || ptoAccess.HasFlag(RoleAccessTypeUi.FullAccess);

        if (Type == "pto" && _hasPtoAccess && _activeTab == Tabs.CheckIn)
        {
            _activeTab = Tabs.PTO;
        }
    }

    private async Task CheckApprovalHistory()
    {
        // Approval History Logic
        if (!string.IsNullOrEmpty(RequestIdsRaw))
        {
            // Entries that are not integers are dropped rather than failing, so "3, x,7" yields
            // [3, 7], and input where every entry fails yields an empty array.
            _requestIds = RequestIdsRaw.Split(',', StringSplitOptions.RemoveEmptyEntries)
                                       .Select(s => int.TryParse(s.Trim(), out var val) ? val : (int?)null)
                                       .Where(x => x.HasValue)
                                       .Select(x => x!.Value)
                                       .ToArray();
        }

        AuthUser currentUser = await Auth.GetCurrentUser();

        bool isAuth = (await CheckInController.GetAuthorizers()).Any(x => x == currentUser.UserId);
        // Requestor status comes only from the query string: a single id, or at least one parsed
        // id in ids. An empty parsed array leaves it false unless id is set.
        bool isRequestor = RequestId != null || _requestIds?.Length > 0;

        if ((isAuth || isRequestor))
        {
            _hasAccessToApprovalHistoryTab = true;
            // Only requestors are switched to the tab; authorizers without ids see the tab but
            // stay on CheckIn.
            if (isRequestor && _activeTab == Tabs.CheckIn) 
            {
                _activeTab = Tabs.ApprovalHistory;
            }
        }
    }
}
