/*
 * Loads a user's password manager policy settings into the form model on initialization and shows
 * an error toast if loading fails. On submit it saves the model through the documentation policies
 * controller and replaces it with the returned settings. A flag toggles an info panel, and a
 * static list supplies the dropdown options for generated password length.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Documentation;

public partial class PasswordManagerPolicy : ControlBase<PasswordManagerPolicyUi>
{
    private bool showPasswordManagerInfo;

    [Inject]
    protected Controllers.Settings.Policies.IDocumentationPoliciesController PoliciesController { get; set; } = null!;

    [Inject]
    private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; } = null!;

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    /// <summary>
    /// Built once from SupportedLengths, with invariant-culture labels so the digits don't change
    /// with the user's locale.
    /// </summary>
    private static readonly DropdownSelectorItem<int>[] GeneratePasswordLengthOptions =
        Dto.Documentation.Passwords.PasswordGenerationOptionsUi.SupportedLengths
            .Select(length => new DropdownSelectorItem<int>(
                length,
                length.ToString(System.Globalization.CultureInfo.InvariantCulture))
            )
            .ToArray();

    private void ShowPasswordManagerInfo()
    {
        showPasswordManagerInfo = true;
    }

    private void HidePasswordManagerInfo()
    {
        showPasswordManagerInfo = false;
    }

    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;

        try
        {
            Model = await PoliciesController.GetPasswordManagerPolicySettings(UserId);

            // Base initialization runs only after Model is set, and is skipped if the load throws.
            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(
                JS,
                ex,
                Loc["Message_SettingsLoadingFailed"],
                5000);
        }
        finally
        {
            // Runs on both success and failure, so loading never stays switched on.
            IsLoading = false;
        }
    }

    protected override async Task HandleSubmit()
    {
        // The returned settings replace Model, so the form shows what was saved.
        Model = await PoliciesController.SavePasswordManagerPolicySettings(
            UserId,
            Model);
    }
}
