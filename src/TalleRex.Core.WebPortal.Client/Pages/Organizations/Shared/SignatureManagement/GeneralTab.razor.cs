/*
 * Backs the general tab of an email signature editor. On initialization it loads the signature for
 * SignatureId, or creates an empty one bound to OrgItemId. On submit it passes that model to
 * UpdateEmailSignature through the cascading BackgroundActions, with localized start, success and
 * error messages.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;

public partial class GeneralTab : ComponentBase
{
    private EmailSignatureUi? _model;

    // Bindings
    [Inject] public IOrganizationSignatureController SignatureController { get; set; } = null!;
    [Inject] protected NavigationManager NavigationManager { get; set; } = null!;

    // Parameters
    [Parameter] public int PackageId { get; set; }
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int UserId { get; set; }
    [Parameter] public int? SignatureId { get; set; }

    [Parameter] public Control RedirectControl { get; set; }

    [Parameter] public Control EditControl { get; set; }

    [Parameter] public Control UsersControl { get; set; }

    [CascadingParameter] private BackgroundActions? BackgroundActions { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // No try/catch surrounds this load, so a failing GetEmailSignatureById call propagates out
        // of initialization and _model stays null.
        _model = SignatureId.HasValue ? await SignatureController.GetEmailSignatureById(SignatureId.Value) : new EmailSignatureUi { OrgItemID = OrgItemId };
        await base.OnInitializedAsync();
    }

    private async Task SubmitAsync()
    {
        // Requires a BackgroundActions cascading value; the null-forgiving operator leaves a
        // missing one to throw here.
        await BackgroundActions!.RunActionAsync(async () =>
            {
                // Falls back to an empty EmailSignatureUi when _model is null, and the same update
                // call is made whether the signature was loaded or newly created.
                await SignatureController.UpdateEmailSignature(_model ?? new EmailSignatureUi());
            },
            LocalizationHelper.Localize<GeneralTab>(this, "Init.UpdateSignature")!,
            LocalizationHelper.Localize<GeneralTab>(this, "Success.UpdateSignature")!,
            LocalizationHelper.Localize<GeneralTab>(this, "Error.UpdateSignature")!);
    }
}
