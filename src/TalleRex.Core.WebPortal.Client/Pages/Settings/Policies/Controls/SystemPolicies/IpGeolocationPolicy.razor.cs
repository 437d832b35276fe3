/*
 * Loads the user's IP geolocation policy into the form model, then checks whether an Azure Maps
 * token can be obtained so the page can show access status. On submit, the model returned by the
 * save call replaces the local one, and the token check runs again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.SystemPolicies;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.SystemPolicies;

public partial class IpGeolocationPolicy : ControlBase<IpGeolocationPolicyUi>
{
    [Inject]
    protected ISystemPoliciesController PoliciesController { get; set; } = null!;

    [Inject]
    IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; } = null!;

    [Inject]
    IJSRuntime JS { get; set; } = null!;

    [Inject]
    ISystemSettingsController SystemSettings { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;
        try
        {
            // Model and the token status are both set before the base initialization runs.
            Model = await PoliciesController.GetIpGeolocationPolicyPolicySettings(UserId);

            await CheckAzureMapsAccess();

            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"], 5000);
        }
        finally
        {
            // Runs after success or failure, so the loading state is always cleared.
            IsLoading = false;
        }
    }

    protected override async Task HandleSubmit()
    {
        // Exceptions from saving are not caught here.
        Model = await PoliciesController.SaveIpGeolocationPolicyPolicySettings(UserId, Model);
        await CheckAzureMapsAccess();
    }

    private string? _sasError;
    private DateTime? _sasValidUntil;

    private async Task CheckAzureMapsAccess()
    {
        try
        {
            var token = await SystemSettings.GetAzureMapsToken();
            // A null token gives the localized no-answer text, and an empty Token with Error "x"
            // gives "x".
            _sasError = string.IsNullOrEmpty(token?.Token) ? (token?.Error ?? this.Localize("Status_NoAnswer")) : null;
            // Expiry is kept only with a token, so the two fields are never both set.
            _sasValidUntil = _sasError is null ? token?.ExpiresOn : null;
        }
        catch (Exception ex)
        {
            _sasError = $"{this.LocalizeFormat("Status_CheckFailed", ex.Message)}";
            _sasValidUntil = null;
        }
    }
}
