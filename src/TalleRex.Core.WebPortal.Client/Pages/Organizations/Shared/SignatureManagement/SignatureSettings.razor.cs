/*
 * Loads an organization's email signature settings when the component initializes and hands them
 * to the parent through SettingsLoaded. It saves them back whenever the default or reply default
 * signature changes or the form is submitted. Every save goes through SetSignaturesSettings, which
 * runs the update inside the cascaded BackgroundActions with localized start, success and error
 * messages.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;

public partial class SignatureSettings : ComponentBase
{
    [Parameter]
    public int PackageId { get; set; }
    [Parameter]
    public int OrgItemId { get; set; }
    [Parameter]
    public int UserId { get; set; }
    [Parameter]
    public bool IsOrganization { get; set; }
    [Parameter]
    public EventCallback<EmailSignatureSettingsUi> SettingsLoaded { get; set; }
    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; } = default!;
    [Inject]
    public IOrganizationSignatureController SignatureController { get; set; } = null!;
    [Inject]
    protected NavigationManager NavigationManager { get; set; } = null!;
    private EmailSignatureSettingsUi? _settings;
    private bool _isUpdating = false;
    private SubmitButtonsPanel? _submitButtons;
    protected override async Task OnInitializedAsync()
    {
        var settings = await SignatureController.GetEmailSignatureSettings(OrgItemId);
        _settings = settings;
        // A missing default signature id becomes 0 before the parent sees the settings, so the
        // parent gets a number rather than null; the reply id is left as loaded.
        _settings.SignatureId ??= 0;
        await SettingsLoaded.InvokeAsync(_settings);
        await base.OnInitializedAsync();
    }

    private async Task SubmitDefaultSignatureAsync()
    {
        // _isUpdating is true only while the save is being awaited.
        _isUpdating = true;
        await SetSignaturesSettings();
        _isUpdating = false;

        // The null-forgiving operator assumes the buttons panel reference is assigned before a
        // submit. Only the save-and-exit button leads on to the home page for this user and
        // package.
        if (_submitButtons!.IsSaveAndExitSubmit)
        {
            var url = UrlInfo.BuildUrl(Control.Home_Index, UserId, PackageId);
            NavigationManager.NavigateTo(url);
        }
    }

    /// <summary>
    /// The reply flag chooses which of the two defaults changes. For example, (7, true) sets
    /// ReplySignatureId to 7 and leaves SignatureId alone, then the whole settings object is saved.
    /// </summary>
    public async Task SetDefaultClicked(int signatureId, bool reply)
    {
        // Until initialization has stored the settings, a click changes and saves nothing.
        if (_settings is null)
            return;

        if (reply)
        {
            _settings.ReplySignatureId = signatureId;
        }
        else
        {
            _settings.SignatureId = signatureId;
        }

        await SetSignaturesSettings();
    }

    private async Task SetSignaturesSettings()
    {
        await BackgroundActions.RunActionAsync(
            async () =>
            {
                // If settings were never loaded, a new empty settings object is sent in place of
                // null.
                await SignatureController.UpdateOrganizationSignatureSettings(OrgItemId, _settings ?? new EmailSignatureSettingsUi(), false);
            },
            LocalizationHelper.Localize<SignatureSettings>(this, "Init.UpdateDefaultSignature"),
            LocalizationHelper.Localize<SignatureSettings>(this, "Success.UpdateDefaultSignature"),
            LocalizationHelper.Localize<SignatureSettings>(this, "Error.UpdateDefaultSignature")
        );
    }
}
