/*
 * Lists skillset update requests in a table that can be filtered by status. OnInitialized builds
 * the status dropdown once. Choosing an option stores its key in _statusFilter and reloads the
 * table. Reviewing a row navigates in-app to the review page with the request id, and each status
 * string maps to a badge CSS class.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy.SkillsetUpdateRequests;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/policies/skillset-definition-policy/update-requests")]
public partial class Index : ComponentBase
{
    [Inject]
    public ISkillsetDefinitionsController SkillsetDefinitionsController { get; set; } = null!;

    [Inject]
    public NavigationManager NavigationManager { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Starts as "Pending", so the first view shows pending requests; null stands for all statuses.
    /// </summary>
    private string? _statusFilter = "Pending";
    private readonly List<DropdownItem<string?>> _statusesList = new();
    /// <summary>
    /// Stays null until the table reference is assigned, which is why OnStatusChanged checks it
    /// before reloading.
    /// </summary>
    private SimpleTable<SkillsetUpdateRequestUi>? _table;

    protected override void OnInitialized()
    {
        // The null key makes this entry mean no status filter.
        _statusesList.Add(new DropdownItem<string?>(null, this.Localize("AllStatuses")));
        _statusesList.Add(new DropdownItem<string?>("Pending", this.Localize("Pending")));
        _statusesList.Add(new DropdownItem<string?>("Approved", this.Localize("Approved")));
        _statusesList.Add(new DropdownItem<string?>("Rejected", this.Localize("Rejected")));

        base.OnInitialized();
    }

    private async Task OnStatusChanged(DropdownItem<string?> item)
    {
        // Set before the reload, so the filter already holds the new choice when the table
        // reloads.
        _statusFilter = item.Key;
        if (_table is not null)
        {
            await _table.Reload();
        }
    }

    private void ReviewRequest(int requestId)
    {
        // Uses the invariant culture so the id text in the query string does not depend on the
        // current culture.
        var queryParams = new QueryParams()
        {
            { QueryParam.Id, requestId.ToString(CultureInfo.InvariantCulture) }
        };

        // Passes UserId along with the id query parameter, and forceLoad false keeps this a
        // client-side navigation without a full page reload.
        NavigationManager.NavigateTo(
            UrlInfo.BuildUrl(Control.UserAccountPolicySettings_SkillsetUpdateRequestReview, UserId, null, null, queryParams),
            forceLoad: false);
    }

    /// <summary>
    /// The match is case-sensitive, so null, "pending" or any other value falls back to
    /// badge-secondary.
    /// </summary>
    private static string GetStatusBadgeClass(string? status) => status switch
    {
        "Pending" => "badge-warning",
        "Approved" => "badge-success",
        "Rejected" => "badge-danger",
        _ => "badge-secondary"
    };
}
