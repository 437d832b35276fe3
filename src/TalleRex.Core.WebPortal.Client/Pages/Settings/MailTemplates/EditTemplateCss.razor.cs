/*
 * Blazor page for editing the CSS settings of one mail template setting, chosen by the
 * settingsName query value, for the user given by userId. OnInitializedAsync fills PackageId from
 * the menu defaults, loads the user, then loads Model for that user and SettingsName. It also
 * takes the page title from the localizer, using SettingsName as the key. SubmitAsync and
 * SubmitAndExitAsync send Model back through the same controller call under a spinner and show a
 * success or error toast; only SubmitAndExitAsync then returns to the mail template settings
 * index.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.MailTemplates;

[Authorize]
[Route("/settings/mailtemplates/edit-template-css")]
[Layout(typeof(MainLayout))]
public partial class EditTemplateCss
{
    #region Properties
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private IStringLocalizer<EditTemplateCss> Loc { get; set; } = null!;
    [Inject] private IMailTemplatesEditorController MailTemplateEditorController { get; set; } = null!;
    [Inject] private IUsersController UsersController { get; set; } = null!;
    [Inject] protected NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// Name of the settings.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "settingsName")]
    public string? SettingsName { get; set; }

    /// <summary>
    /// User identifier.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    /// <summary>
    /// Not a query parameter; filled from the menu defaults only when it is still null.
    /// </summary>
    public int? PackageId { get; set; }

    private SettingMailTemplateCssEditUi? Model { get; set; }

    /// <summary>
    /// Selected User.
    /// </summary>
    protected UserUi? SelectedUser { get; set; }
    /// <summary>
    /// True while a save request is in flight; both submit methods clear it after either outcome,
    /// because the reset sits outside the try/catch.
    /// </summary>
    private bool _isSaving = false;
    private SubmitButtonsPanel? _buttonsPanel;

    /// <summary>
    /// The module title based on <see cref="SettingsName"/>.
    /// </summary>
    private string ModuleTitle = null!;
    #endregion

    #region Users
    private async Task GetUsersAsync()
    {
        SelectedUser = await UsersController.GetUserInfo(UserId);
    }
    #endregion

    #region Events
    protected override async Task OnInitializedAsync()
    {
        var menuDefaults = await Menu.Defaults.Value;
        // ??= keeps any value already assigned and takes the menu default only when PackageId is
        // null.
        PackageId ??= menuDefaults.PackageId;

        // Must finish before the Model load, which uses the id in the returned SelectedUser rather
        // than the raw, possibly null, UserId query value.
        await GetUsersAsync();
        Model = await MailTemplateEditorController.GetMailTemplateCssSettings(SelectedUser!.UserId, SettingsName);

        // The resource key is the settings name itself; IStringLocalizer returns the key unchanged
        // when no resource matches it.
        ModuleTitle = Loc[SettingsName!];
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Saves and switches to the main screen.
    /// </summary>
    public async Task SubmitAndExitAsync()
    {
        try
        {
            _isSaving = true;
            // await using disposes the spinner when the try block exits, including on an
            // exception, so it closes before the catch toast appears.
            await using var _ = await JsHelper.ShowSpinner(JS, null, modal: false);
            await MailTemplateEditorController.SetMailTemplateCssSettings(SelectedUser!.UserId, SettingsName!, Model!);
            await JsHelper.ToastSuccess(JS, Loc["Message_SettingUpdateSuccess"], null, 5000);
            // Runs only after the save and the success toast; on failure the page stays open with
            // the user's edits still in Model.
            GoToHomePage();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e, Loc["Message_SettingUpdateFailed"]);
        }
        _isSaving = false;
    }

    /// <summary>
    /// Navigates to the main page.
    /// </summary>
    private void GoToHomePage()
    {
        // Passes the same UserId so the index opens for the user whose template was just edited.
        var googleUrl = UrlInfo.BuildUrl(Control.UserAccountMailTemplateSettings_Index, UserId);
        NavigationManager.NavigateTo(googleUrl);
    }
    #endregion

    #region Events
    /// <summary>
    /// Same save as SubmitAndExitAsync but stays on the page, so the user can keep editing after a
    /// successful save.
    /// </summary>
    private async Task SubmitAsync()
    {
        try
        {
            _isSaving = true;
            await using var _ = await JsHelper.ShowSpinner(JS, null, modal: false);
            await MailTemplateEditorController.SetMailTemplateCssSettings(SelectedUser!.UserId, SettingsName!, Model!);
            await JsHelper.ToastSuccess(JS, Loc["Message_SettingUpdateSuccess"]!, null, 5000);
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(JS, exception, Loc["Message_SettingUpdateFailed"]);
        }
        _isSaving = false;
    }
    #endregion
}
