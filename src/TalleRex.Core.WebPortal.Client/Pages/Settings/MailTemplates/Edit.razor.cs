/*
 * A routed Blazor page that loads one named mail template setting for a user, lets it be edited,
 * and saves it back or resets it to defaults. OnInitializedAsync resolves the user, fetches the
 * template model and prepares the HTML body for the editor. The render tree is built by hand from
 * nested RenderFragments instead of markup. Most fields write straight into Model through
 * ValueChanged callbacks. The HTML body is the exception: it stays in _htmlContent until
 * SubmitAsync converts it back onto Model. Saving, resetting and the button loading states all
 * depend on Model, _htmlContent and the editor and button panel references captured during
 * rendering.
 */
using System;
using System.Linq.Expressions;
using System.Net.Mail;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Web;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.MailTemplates
{
    /// <summary>
    /// Only authenticated users reach the page; settingsName and userId come from the query string.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/settings/mailtemplates/edit")]
    public class Edit : ComponentBase
    {
        /// <summary>
        /// A single sanitizer instance per page, handed to the HTML editor on every render so the
        /// same object is reused.
        /// </summary>
        private readonly IHtmlSanitizer _mailTemplateSanitizer = new MailTemplateSanitizer();

        [Inject] private IJSRuntime Js { get; set; }

        [Inject] private MenuSingleton Menu { get; set; }


        [Inject] private IconsService Icons { get; set; }

        /// <summary>
        /// Selects the template on the server and also serves as the localization key for the panel
        /// title.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "settingsName")] public string SettingsName { get; set; }
        /// <summary>
        /// Nullable and passed as is to GetUserInfo, the HTML editor and the return URL, while the
        /// template calls use SelectedUser.UserId instead.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "userId")] public int? UserId { get; set; }
        /// <summary>
        /// Not bound from the query; OnInitializedAsync fills it from the menu defaults when it has
        /// no value.
        /// </summary>
        public int? PackageId { get; set; }

        protected UserUi SelectedUser { get; set; }

        /// <summary>
        /// Null until OnInitializedAsync finishes loading, and BuildPanelContent shows a spinner
        /// for as long as it is null.
        /// </summary>
        private SettingMailTemplateItemEditUi Model;
        /// <summary>
        /// Drives the loading state of the two save buttons; _saveSucceeded is cleared at the start
        /// of every SubmitAsync and set only after the success toast.
        /// </summary>
        private bool _isSaving = false;
        private bool _saveSucceeded = false;
        [Inject] private IStringLocalizer<Edit> Loc { get; set; }

        [Inject] private IMailTemplatesEditorController MailTemplateEditorController { get; set; }

        [Inject] private IUsersController UsersController { get; set; }

        /// <summary>
        /// Filled by reference capture in BuildFieldsColumn; its IsSaveAndExitSubmit decides which
        /// save button shows as loading.
        /// </summary>
        private SubmitButtonsPanel _buttonsPanel;
        /// <summary>
        /// Stores whatever GetUserInfo returns for the query UserId, including when that id is
        /// null.
        /// </summary>
        private async Task GetUsersAsync()
        {
            SelectedUser = await UsersController.GetUserInfo(UserId);
        }
        /// <summary>
        /// The user must be loaded before the template, because the template request uses
        /// SelectedUser.UserId.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            MenuDefaults defaults = await Menu.Defaults.Value;
            if (!PackageId.HasValue)
                PackageId = defaults.PackageId;

            await GetUsersAsync();

            Model = await MailTemplateEditorController.GetMailTemplateSettings(SelectedUser.UserId, SettingsName);
            // Keeps the server HTML exactly as received, before any editor conversion.
            _htmlContentOrig = Model.HtmlBody;

            // The editor gets the body after RemoveDoubleSSInStyle and then FixAdTemplate, and a
            // null or empty body becomes an empty string.
            _htmlContent = !string.IsNullOrEmpty(Model.HtmlBody)
                ? TemplateHelper.FixAdTemplate(TemplateHelper.RemoveDoubleSSInStyle(Model.HtmlBody))
                : string.Empty;

            // A missing resource makes IStringLocalizer return the key itself, so the title falls
            // back to the raw settings name.
            _moduleTitle = Loc[SettingsName];
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// The editor's working copy, which reaches Model.HtmlBody only in SubmitAsync.
        /// </summary>
        private string? _htmlContent;
        private string? _htmlContentOrig;

        private string? _moduleTitle;

        [Inject] protected NavigationManager NavigationManager { get; set; }
        [Inject] protected IAuthController AuthController { get; set; }

        /// <summary>
        /// Set by reference capture; it stays null until the editor renders, which happens only
        /// once Model is loaded.
        /// </summary>
        private CustomizedHtmlEditor _customizedHtmlEditor;

        /// <summary>
        /// SubmitAsync catches its own errors and only shows a toast, so this navigates away only
        /// when the save succeeded.
        /// </summary>
        public async Task SubmitAndExitAsync()
        {
            await SubmitAsync();
            if (_saveSucceeded)
                GoToHomePage();
        }

        private void GoToHomePage()
        {
            // Built from the query UserId, not from SelectedUser, and used by both cancel and
            // save-and-exit.
            string url = UrlInfo.BuildUrl(Control.UserAccountMailTemplateSettings_Index, UserId);
            NavigationManager.NavigateTo(url);
        }

        private async Task SubmitAsync()
        {
            // Cleared first so that a failed save after an earlier success cannot leave the flag
            // true.
            _saveSucceeded = false;
            try
            {
                // This return happens before _isSaving is raised, so skipping the reset at the end
                // still leaves the flag false.
                if (Model == null)
                    return;
                _isSaving = true;

                // await using disposes the spinner when the try block exits, on success or on a
                // thrown exception.
                await using GlobalSpinner _ = await JsHelper.ShowSpinner(Js);

                // The conversion runs RemoveDoubleSSInStyle, then AddDoubleSSInStyle, then
                // FixAdTemplate, so Remove always runs before Add whatever form the editor
                // returned; empty content is stored as an empty string.
                Model.HtmlBody = !string.IsNullOrEmpty(_htmlContent)
                    ? TemplateHelper.FixAdTemplate(TemplateHelper.AddDoubleSSInStyle(TemplateHelper.RemoveDoubleSSInStyle(_htmlContent)))
                    : string.Empty;
                // The editor's sanitized flag is cleared before the server call, so it is reset
                // even if the save then fails.
                if (_customizedHtmlEditor.IsSanitized)
                {
                    _customizedHtmlEditor.ResetIsSanitized();
                }
                // Updated before the server call, so it holds the converted body even when
                // SetMailTemplateSettings throws.
                _htmlContentOrig = Model.HtmlBody;

                await MailTemplateEditorController.SetMailTemplateSettings(SelectedUser.UserId, Model);

                await JsHelper.ToastSuccess(Js, Loc["Message_SettingUpdateSuccess"]);
                // Reached only when neither the save nor the toast threw.
                _saveSucceeded = true;
            }
            catch (Exception e)
            {
                // The exception is swallowed after the toast, which is why SubmitAndExitAsync
                // checks _saveSucceeded instead of relying on an exception.
                await ErrorHelper.ToastError(Js, e, Loc["Message_SettingUpdateFailed"]);
            }
            // Runs after both success and a caught failure, so the next render shows both buttons
            // idle again.
            _isSaving = false;
        }

        /// <summary>
        /// The server reset runs first and the defaults are fetched afterwards. Only the body,
        /// text, SMS, priority and subject fields are copied, so Enable, From, To, CC and the other
        /// flags keep their current form values. _isSaving is not touched here.
        /// </summary>
        private async Task ResetSettingsToDefaultAsync()
        {
            try
            {
                await using GlobalSpinner _ = await JsHelper.ShowSpinner(Js);
                await MailTemplateEditorController.ResetMailTemplateSettings(SelectedUser.UserId, SettingsName);
                SettingMailTemplateItemEditUi defaultTemplate = await MailTemplateEditorController.GetDefaultMailTemplateSettings(SelectedUser.UserId, SettingsName);

                // When no defaults come back, the server has already been reset but the form keeps
                // its old values.
                if (defaultTemplate != null)
                {
                    Model.HtmlBody = defaultTemplate.HtmlBody;
                    Model.TextBody = defaultTemplate.TextBody;
                    Model.SmsBody = defaultTemplate.SmsBody;
                    Model.Priority = defaultTemplate.Priority;
                    Model.Subject = defaultTemplate.Subject;

                    _customizedHtmlEditor.ResetIsSanitized();

                    _htmlContentOrig = Model.HtmlBody;

                    _htmlContent = !string.IsNullOrEmpty(Model.HtmlBody)
                        ? TemplateHelper.FixAdTemplate(TemplateHelper.RemoveDoubleSSInStyle(Model.HtmlBody))
                        : string.Empty;

                    // Re-renders through the dispatcher so the editor and inputs pick up the new
                    // Model and _htmlContent.
                    await InvokeAsync(StateHasChanged);
                }
                else
                {
                    return;
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e, Loc["Message_SettingUpdateFailed"]);
            }
        }

        /// <summary>
        /// The outer Panel uses the title and the icon of the edit-settings control and delegates
        /// its body to BuildPanelContent.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Panel>(0);
            builder.AddComponentParameter(1, "Title", _moduleTitle);
            builder.AddComponentParameter(2, "IconClass", IconsHelper.Class(Control.UserAccountMailTemplateSettings_EditSettings.Icon));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildPanelContent);
            builder.CloseComponent();
        }

        private void BuildPanelContent(RenderTreeBuilder builder)
        {
            // Shows the spinner until the template has loaded, which also keeps the field builders
            // from reading a null Model.
            if (Model == null)
            {
                builder.OpenComponent<Spinner>(0);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(1);
            builder.AddComponentParameter(2, "Model", Model);
            // Form submission runs SubmitAsync with the EditContext ignored.
            builder.AddComponentParameter(3, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
            // The EditContext argument is discarded; every render builds the same form content.
            builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out a row with the fields in a ten-column cell and the variable list in a
        /// two-column cell.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormGroup>(0);
            builder.AddComponentParameter(1, "Class", "row mb-0");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<FormGroup>(3);
                row.AddComponentParameter(4, "Class", "col-md-10 pl-3");
                row.AddAttribute(5, "ChildContent", (RenderFragment)BuildFieldsColumn);
                row.CloseComponent();

                row.OpenComponent<FormGroup>(6);
                row.AddComponentParameter(7, "Class", "col-md-2 text-wrap");
                row.AddAttribute(8, "ChildContent", (RenderFragment)BuildVariablesColumn);
                row.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each field is wrapped in its own region, so the helpers can reuse sequence numbers
        /// internally. Skipping an optional field therefore does not shift the sequence numbers of
        /// the fields after it.
        /// </summary>
        private void BuildFieldsColumn(RenderTreeBuilder builder)
        {
            // Each helper receives the expression for the label, the current value and a setter
            // that writes back into Model.
            AddCheckBox(builder, 0, () => Model.Enable, Model.Enable, value => Model.Enable = value);
            if (Model.IsResellerEnableVisible)
                AddCheckBox(builder, 1, () => Model.ResellerEnable, Model.ResellerEnable, value => Model.ResellerEnable = value);

            AddTextEditor(builder, 2, () => Model.From, Model.From, value => Model.From = value);
            if (Model.IsToVisible)
                AddTextEditor(builder, 3, () => Model.To, Model.To, value => Model.To = value);
            AddTextEditor(builder, 4, () => Model.CC, Model.CC, value => Model.CC = value);
            AddTextEditor(builder, 5, () => Model.Subject, Model.Subject, value => Model.Subject = value);

            builder.OpenRegion(6);
            // The label is typed on a nullable MailPriority, and the dropdown reports nullable
            // values that are written straight into Model.Priority.
            builder.OpenComponent<EditorWithLabelFor<MailPriority?>>(0);
            builder.AddComponentParameter(1, "For", (Expression<Func<MailPriority?>>)(() => Model.Priority));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<DropdownEnum<MailPriority>>(3);
                editor.AddComponentParameter(4, "Value", Model.Priority);
                editor.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<MailPriority?>(this, value => Model.Priority = value));
                editor.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();

            if (Model.IsDocumentProtectedVisible)
                AddCheckBox(builder, 7, () => Model.IsDocumentProtected, Model.IsDocumentProtected, value => Model.IsDocumentProtected = value, "mt-3 mb-3");

            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(8);
            builder.AddComponentParameter(9, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(10, "IconClass", "ni ni-refresh");
            builder.AddComponentParameter(11, "Class", "mb-3 mt-3");
            // Invokes the reset flow, which replaces the template fields with server defaults
            // without saving the rest of the form.
            builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create(this, ResetSettingsToDefaultAsync));
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(content =>
                content.AddContent(14, LocalizationHelper.Localize<Edit>(this, "ResetToDefault", null))));
            builder.CloseComponent();

            if (Model.IsNotificationDaysVisible)
                AddTextEditor(builder, 15, () => Model.NoitificationDays, Model.NoitificationDays, value => Model.NoitificationDays = value);

            builder.OpenRegion(16);
            builder.OpenComponent<EditorWithLabelFor<string>>(0);
            builder.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => Model.HtmlBody));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<CustomizedHtmlEditor>(3);
                editor.AddComponentParameter(4, "HtmlSanitizer", _mailTemplateSanitizer);
                editor.AddComponentParameter(5, "MinHeight", "270px");
                editor.AddComponentParameter(6, "UserId", UserId);
                // The editor shows and edits _htmlContent, not Model.HtmlBody; SubmitAsync copies
                // it across after conversion.
                editor.AddComponentParameter(7, "Value", _htmlContent);
                editor.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _htmlContent = value));
                // The captured instance is what SubmitAsync and ResetSettingsToDefaultAsync use to
                // clear the sanitized flag.
                editor.AddComponentReferenceCapture(9, component => _customizedHtmlEditor = (CustomizedHtmlEditor)component);
                editor.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();

            AddTextAreaEditor(builder, 17, () => Model.TextBody, Model.TextBody, value => Model.TextBody = value);
            if (Model.IsSmsBodyVisible)
                AddTextAreaEditor(builder, 18, () => Model.SmsBody, Model.SmsBody, value => Model.SmsBody = value);

            builder.OpenComponent<SubmitButtonsPanel>(19);
            builder.AddComponentParameter(20, "ClearContainerStyle", true);
            builder.AddComponentParameter(21, "ShowSaveButton", true);
            builder.AddComponentParameter(22, "ShowSaveAndExitButton", true);
            builder.AddComponentParameter(23, "OnSaveAndExitClick", EventCallback.Factory.Create(this, SubmitAndExitAsync));
            builder.AddComponentParameter(24, "ShowCancelAndExitButton", true);
            builder.AddComponentParameter(25, "OnCancelAndExitClick", EventCallback.Factory.Create(this, GoToHomePage));
            // While a save is running, exactly one of the two buttons shows as loading; when no
            // save is running, neither does.
            builder.AddComponentParameter(26, "IsSaveLoading", _isSaving && !_buttonsPanel.IsSaveAndExitSubmit);
            builder.AddComponentParameter(27, "IsSaveAndExitLoading", _isSaving && _buttonsPanel.IsSaveAndExitSubmit);
            builder.AddComponentReferenceCapture(28, component => _buttonsPanel = (SubmitButtonsPanel)component);
            builder.CloseComponent();
        }

        private void BuildVariablesColumn(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabel>(0);
            builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<Edit>(this, "AvailableVariables", null));
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(list =>
            {
                list.OpenElement(3, "ul");
                list.AddAttribute(4, "class", "text-break text-wrap");
                // Renders one list item per available variable, in the order the model supplies
                // them.
                foreach (string variable in Model.AvailableVariables)
                {
                    list.OpenElement(5, "li");
                    list.AddContent(6, variable);
                    list.CloseElement();
                }
                list.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// When cssClass is null the Class parameter is omitted, leaving the checkbox's default
        /// styling.
        /// </summary>
        private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue, string cssClass = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CheckBoxFor<bool>>(0);
            if (cssClass != null)
                builder.AddComponentParameter(1, "Class", cssClass);
            builder.AddComponentParameter(2, "For", field);
            builder.AddComponentParameter(3, "Value", value);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Generic over the field type, so both string fields and NoitificationDays go through the
        /// same TextInput path.
        /// </summary>
        private void AddTextEditor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, TValue value, Action<TValue> setValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
            builder.AddComponentParameter(1, "For", field);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextInput<TValue>>(3);
                editor.AddComponentParameter(4, "Value", value);
                editor.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
                editor.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void AddTextAreaEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value, Action<string> setValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<EditorWithLabelFor<string>>(0);
            builder.AddComponentParameter(1, "For", field);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextAreaInput>(3);
                // Every text area is given a fixed height of ten rows.
                editor.AddComponentParameter(4, "Rows", (int?)10);
                editor.AddComponentParameter(5, "Value", value);
                editor.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
                editor.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
