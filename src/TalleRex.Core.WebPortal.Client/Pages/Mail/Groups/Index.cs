/*
 * Lists the mail groups of the package given by the `packageId` query value and requires an
 * authorized user. On initialization it asks AuthStateProvider for the current user and keeps the
 * result in LoggedUser for rendering.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Package;
using TalleRex.Core.WebPortal.Components;

using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Groups;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/mail/groups/index")]
public partial class Index : ComponentBase
{
    [Inject] private AuthStateProvider AuthStateProvider { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Null until OnInitializedAsync finishes, and stays null when GetCurrentUser returns no user.
    /// </summary>
    private AuthUser? LoggedUser { get; set; }

    protected override async Task OnInitializedAsync()
    {
        LoggedUser = await AuthStateProvider.GetCurrentUser();
    }
}
