/*
 * Sets the page's user id once, when it starts, from the userId query value, or else from the menu
 * defaults with 0 as the fallback; packageId comes straight from the query.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.DiskSpaceDashboard;

public partial class Index
{
    [Inject]
    MenuSingleton Menu { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    /// <summary>
    /// This is not nullable, so it is 0 when the query string has no packageId.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    int? _userId;

    protected override async Task OnInitializedAsync()
    {
        // The menu defaults are awaited only when the query gives no userId.
        _userId = UserId ?? (await Menu.Defaults.Value).UserId.GetValueOrDefault();
        await base.OnInitializedAsync();
    }
}
