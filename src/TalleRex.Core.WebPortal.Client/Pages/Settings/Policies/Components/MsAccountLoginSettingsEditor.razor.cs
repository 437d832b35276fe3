/*
 * Edits the Microsoft account login settings model and, each time parameters are set, fills in a
 * missing redirect URI built from the app's base address.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

public partial class MsAccountLoginSettingsEditor : ComponentBase
{
    [Parameter]
    public MsAccountLoginSettingsUi Model { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private IStringLocalizer<MsAccountLoginSettingsUi> L { get; set; } = null!;

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        // An existing URI is kept, so only a null or empty value is replaced.
        if (Model != null && string.IsNullOrEmpty(Model.RedirectUri))
        {
            // TrimEnd removes the base address's trailing slash so the joined path does not
            // contain a double slash.
            var redirectUri = NavigationManager.BaseUri.TrimEnd('/') + "/api/Auth/ExternalLoginCallback";
            Model.RedirectUri = redirectUri;
        }
    }
}
