/*
 * Works out the page's user id when it starts, using the userId query value first and otherwise
 * the user id from the menu defaults.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.DexDashboard;

public partial class Index
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    [Inject]
    MenuSingleton Menu { get; set; } = null!;

    int? _userId;

    protected override async Task OnInitializedAsync()
    {
        // GetValueOrDefault turns an empty default into 0, so _userId is never null after this
        // line. It is set only once, so a later change to the query string does not update it.
        _userId = UserId ?? (await Menu.Defaults.Value).UserId.GetValueOrDefault();
        await base.OnInitializedAsync();
    }
}
