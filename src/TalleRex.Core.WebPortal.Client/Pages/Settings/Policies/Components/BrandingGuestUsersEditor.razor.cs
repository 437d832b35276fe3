/*
 * Code-behind for a Blazor component that receives a BrandingGuestUsersUi model from its parent as
 * a parameter.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

public partial class BrandingGuestUsersEditor : ComponentBase
{
    [Parameter]
    public BrandingGuestUsersUi Model { get; set; } = null!;
}
