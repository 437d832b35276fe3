/*
 * Blazor page for editing the HTML footer shared by a user's mail templates. OnInitializedAsync
 * fills PackageId from the menu defaults, loads the user and that user's footer settings, and
 * copies the stored HtmlBody into _htmlContent, which holds the footer HTML until a save.
 * SubmitAsync and SubmitAndExitAsync both go through SaveAsync under a spinner and report the
 * result with a toast; only SubmitAndExitAsync then navigates back to the settings index.
 * SaveAsync runs the HTML through the TemplateHelper steps, writes it into Model, clears the
 * editor's sanitized flag and sends Model to the controller.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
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
[Route("/settings/mailtemplates/edit-template-footer")]
[Layout(typeof(MainLayout))]
public partial class EditTemplateFooter
{
    #region Properties

    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private IStringLocalizer<EditTemplateFooter> Loc { get; set; } = null!;
    [Inject] private IMailTemplatesEditorController MailTemplateEditorController { get; set; } = null!;
    [Inject] private IUsersController UsersController { get; set; } = null!;
    [Inject] protected NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// User identifier.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    /// <summary>
    /// Not a query parameter; filled from the menu defaults only when still null.
    /// </summary>
    public int? PackageId { get; set; }

    private SettingMailTemplateFooterEditUi? Model { get; set; }

    /// <summary>
    /// Selected User.
    /// </summary>
    protected UserUi? SelectedUser { get; set; }
    /// <summary>
    /// Set while a save runs; cleared after success or failure because the reset is outside the
    /// try/catch.
    /// </summary>
    private bool _isSaving = false;
    private SubmitButtonsPanel? _buttonsPanel;
    private readonly IHtmlSanitizer _mailTemplateSanitizer = new MailTemplateSanitizer();
    /// <summary>
    /// Holds the footer HTML. It starts from Model.HtmlBody and reaches Model again only in
    /// SaveAsync, so edits are not in Model until a save.
    /// </summary>
    private string? _htmlContent;
    /// <summary>
    /// SaveAsync dereferences this with !, so a save assumes the editor component has been rendered
    /// and its reference captured.
    /// </summary>
    private CustomizedHtmlEditor? _customizedHtmlEditor;
    /// <summary>
    /// Placeholder tokens, each wrapped in '#', ten entries to match the initial capacity; static,
    /// so every page instance shares one list.
    /// </summary>
    private static readonly List<string> _availableVariables = new(10)
    {
        "#CompanyName#",
        "#Address1#",
        "#Address2#",
        "#City#",
        "#State#",
        "#Zipcode#",
        "#Country#",
        "#Phone#",
        "#Fax#",
        "#LogoUrl#"
    };

    #endregion

    #region Events
    protected override async Task OnInitializedAsync()
    {
        var menuDefaults = await Menu.Defaults.Value;
        PackageId ??= menuDefaults.PackageId;

        // The footer is loaded by the id in the returned SelectedUser, not by the raw UserId query
        // value, so this lookup must complete first.
        SelectedUser = await UsersController.GetUserInfo(UserId);
        Model = await MailTemplateEditorController.GetMailTemplateFooterSettings(SelectedUser.UserId);
        _htmlContent = Model.HtmlBody;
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
            // The spinner is disposed when the try block exits, even on an exception, before the
            // error toast is shown.
            await using var _ = await JsHelper.ShowSpinner(Js, null, modal: false);
            await SaveAsync();
            await JsHelper.ToastSuccess(Js, Loc["Message_SettingUpdateSuccess"], null, 5000);
            // Reached only when SaveAsync did not throw; on failure the page stays open with
            // _htmlContent intact.
            GoToHomePage();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, Loc["Message_SettingUpdateFailed"]);
        }
        _isSaving = false;
    }

    /// <summary>
    /// Navigates to the main page.
    /// </summary>
    private void GoToHomePage()
    {
        // Passes the same UserId so the index reopens for the edited user.
        var googleUrl = UrlInfo.BuildUrl(Control.UserAccountMailTemplateSettings_Index, UserId);
        NavigationManager.NavigateTo(googleUrl);
    }
    #endregion

    #region Events
    /// <summary>
    /// Same save path as SubmitAndExitAsync, without leaving the page.
    /// </summary>
    private async Task SubmitAsync()
    {
        try
        {
            _isSaving = true;
            await using var _ = await JsHelper.ShowSpinner(Js, null, modal: false);
            await SaveAsync();
            await JsHelper.ToastSuccess(Js, Loc["Message_SettingUpdateSuccess"]!, null, 5000);
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception, Loc["Message_SettingUpdateFailed"]);
        }
        _isSaving = false;
    }
    #endregion

    #region Methods
    private async Task SaveAsync()
    {
        // Null or empty content is stored as string.Empty. Otherwise the nested calls run
        // innermost first: RemoveDoubleSSInStyle, then AddDoubleSSInStyle, then FixAdTemplate on
        // that result.
        Model!.HtmlBody = !string.IsNullOrEmpty(_htmlContent) ? TemplateHelper.FixAdTemplate(TemplateHelper.AddDoubleSSInStyle(TemplateHelper.RemoveDoubleSSInStyle(_htmlContent))) : string.Empty;

        // Clears the editor's sanitized flag once the content has been copied into Model. This
        // happens before the request is sent, so the flag is reset even if the request fails.
        if (_customizedHtmlEditor!.IsSanitized)
        {
            _customizedHtmlEditor!.ResetIsSanitized();
        }

        // Sends the whole Model, with the HtmlBody just normalized above, to be stored for
        // SelectedUser.
        await MailTemplateEditorController.SetMailTemplateFooterSettings(SelectedUser!.UserId, Model);
    }
    #endregion
}
