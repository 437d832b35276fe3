/*
 * Loads the documents policy for UserId when the component starts and saves it on submit, each
 * time replacing Model with what the controller returns. IsLoading is set for the whole load and
 * reset in finally, so a failed load still ends the loading state, and the failure is shown as a
 * localized toast rather than thrown.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Documentation;

public partial class DocumentsPolicy : ControlBase<DocumentsPolicyUi>
{
    [Inject]
    private MenuSingleton Menu { get; set; } = null!;

    [Inject]
    private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;

        try
        {
            Model = await PoliciesController.GetDocumentsPolicySettings(UserId);

            // Base initialization runs only after the model has loaded; if the load throws, it is
            // skipped.
            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, Loc["Message_SettingsLoadingFailed"], 5000);
        }
        finally
        {
            IsLoading = false;
        }
    }

    protected override async Task HandleSubmit()
    {
        // The model the controller returns replaces the edited one, and the menu items are updated
        // only after the save returns.
        Model = await PoliciesController.SaveDocumentsPolicySettings(UserId, Model);

        Menu.UpdateMenuItems();
    }
}
