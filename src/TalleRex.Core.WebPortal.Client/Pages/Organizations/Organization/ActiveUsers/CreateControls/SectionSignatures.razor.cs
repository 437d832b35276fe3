/*
 * Sets the new user's email and reply signature choices from the organization's signature settings
 * when the component starts. Settings passed in as a parameter are used as they are, and only when
 * none are given are they fetched by OrgItemId.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

public partial class SectionSignatures
{
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public OrgUserCreationModel Model { get; set; }
    [Parameter] public EmailSignatureSettingsUi SignatureSettings { get; set; }

    [Inject] public IOrganizationSignatureController SignatureController { get; set; }
    [Inject] public IJSRuntime Js { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            SignatureSettings ??= await SignatureController.GetEmailSignatureSettings(OrgItemId);
        }
        catch (Exception ex)
        {
            // A failed fetch is shown as a toast and leaves SignatureSettings null, so the early
            // return below skips the defaults.
            await ErrorHelper.ToastError(Js, ex);
        }

        if (SignatureSettings == null)
        {
            return;
        }

        // Only IDs the user has not already chosen are filled in, and existing values are kept.
        Model.EmailSignatureId ??= SignatureSettings.SignatureId;
        Model.ReplySignatureId ??= SignatureSettings.ReplySignatureId;

        await base.OnInitializedAsync();
    }
}
