/*
 * Renders the settings form for the "RenvedorPBX" service key inside a spinner wrapper shown once
 * Model is non-null. The form has a server URL editor, a secret API key input and a
 * test-connection button. Field edits flow straight into Model through ValueChanged callbacks, and
 * the API key input shares its use-existing state with the base class under the key "ApiKey". The
 * button runs TestConnectionHandler, which sends the current URL, key and use-existing flag to
 * ServiceController.TestRenvedorPbxConnection and reports the outcome as a toast. Errors during
 * initialisation and testing are shown as toasts instead of being thrown.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormGroups;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

/// <summary>
/// Registers this form under the service key "RenvedorPBX"; the key must match the one used to look up
/// settings components, or the form will not be found.
/// </summary>
[Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent.ServiceSettingsComponent("RenvedorPBX")]
public class RenvedorPbxSettings : BaseServiceSettingsComponent<RenvedorPbxSettingsUi>
{
    /// <summary>
    /// True only while a test call is in flight; it is bound to the button's IsLoading, and the
    /// finally block in TestConnectionHandler always resets it.
    /// </summary>
    private bool _isTesting = false;

    /// <summary>
    /// Wraps the base initialisation so an exception becomes an error toast instead of escaping the
    /// lifecycle method. If the base throws before Model is set, the form stays hidden, because
    /// rendering checks Model for null.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            await base.OnInitializedAsync();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JsRuntime, e);
        }
    }

    private async Task TestConnectionHandler()
    {
        // The flag is set and a render forced before the await, so the loading state appears while
        // the request runs.
        _isTesting = true;
        StateHasChanged();
        try
        {
            // Model is used without a null check, which holds because the handler is reached only
            // from the button, and the button is rendered only when Model is non-null. A null URL
            // or key is sent as an empty string, together with the current use-existing flag for
            // ApiKey.
            var result = await ServiceController.TestRenvedorPbxConnection(
                ServiceId,
                Model.ServerUrl ?? "",
                Model.ApiKey   ?? "",
                GetUseExisting(nameof(RenvedorPbxSettingsUi.ApiKey)));
            // A false result means the call completed but the test did not pass, which is shown as
            // the localized TestConnection_Failed message; an exception takes the catch path
            // instead.
            if (result)
            {
                await JsHelper.ToastSuccess(JsRuntime);
            }
            else
            {
                await JsHelper.ToastError(JsRuntime, this.Localize("TestConnection_Failed"));
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JsRuntime, e);
        }
        finally
        {
            // This runs after success, failure and exception alike, so the button does not stay in
            // its loading state. The explicit StateHasChanged re-renders right away, since
            // changing the field alone does not.
            _isTesting = false;
            StateHasChanged();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SpinnerWrapper>(0);
        builder.AddComponentParameter(1, "IsLoading", IsLoading);
        builder.AddComponentParameter(2, "DisplayLabel", true);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(spinnerContent =>
        {
            if (Model != null)
            {
                spinnerContent.OpenComponent<EditForm>(4);
                spinnerContent.AddComponentParameter(5, "Model", Model);
                spinnerContent.AddAttribute(6, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => formContent =>
                {
                    formContent.OpenComponent<EditorWithLabelFor<string>>(7);
                    formContent.AddComponentParameter(8, "For", (Expression<Func<string>>)(() => Model.ServerUrl));
                    formContent.AddAttribute(9, "ChildContent", (RenderFragment)(editorContent =>
                    {
                        editorContent.OpenComponent<TextInput<string>>(10);
                        // The placeholder is not written to Model, so an untouched field leaves
                        // ServerUrl as it was loaded, and a null value is sent to the test as an
                        // empty string.
                        editorContent.AddComponentParameter(11, "Placeholder", "https://your-pbx.mirtapbx.com/mirtapbx");
                        editorContent.AddComponentParameter(12, "Value", Model.ServerUrl);
                        editorContent.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.ServerUrl = value));
                        editorContent.CloseComponent();
                    }));
                    formContent.CloseComponent();
                    formContent.AddMarkupContent(14, "\r\n            ");

                    formContent.OpenComponent<FormGroup>(15);
                    formContent.AddAttribute(16, "ChildContent", (RenderFragment)(groupContent =>
                    {
                        groupContent.OpenComponent<SecretInputFor>(17);
                        groupContent.AddComponentParameter(18, "For", (Expression<Func<string>>)(() => Model.ApiKey));
                        // The ApiKey use-existing state is read and written with
                        // nameof(RenvedorPbxSettingsUi.ApiKey). TestConnectionHandler passes the
                        // same key to GetUseExisting, so the test uses whatever the toggle
                        // currently holds.
                        groupContent.AddComponentParameter(19, "UseExisting", GetUseExisting(nameof(RenvedorPbxSettingsUi.ApiKey)));
                        groupContent.AddComponentParameter(20, "UseExistingChanged", EventCallback.Factory.Create<bool>(this, v => SetUseExisting(nameof(RenvedorPbxSettingsUi.ApiKey), v)));
                        groupContent.AddComponentParameter(21, "ShowUseExisting", IsSecretStored(nameof(RenvedorPbxSettingsUi.ApiKey)));
                        groupContent.AddComponentParameter(22, "Value", Model.ApiKey);
                        groupContent.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.ApiKey = value));
                        groupContent.CloseComponent();
                    }));
                    formContent.CloseComponent();
                    formContent.AddMarkupContent(24, "\r\n            ");

                    formContent.OpenComponent<FormGroup>(25);
                    formContent.AddAttribute(26, "ChildContent", (RenderFragment)(groupContent =>
                    {
                        groupContent.OpenComponent<Button>(27);
                        // Creating the callback with this as receiver runs the async handler and
                        // re-renders this component when the handler completes.
                        groupContent.AddComponentParameter(28, "OnClick", EventCallback.Factory.Create(this, TestConnectionHandler));
                        groupContent.AddComponentParameter(29, "Style", ButtonStyle.Secondary);
                        groupContent.AddComponentParameter(30, "Type", ButtonType.Button);
                        groupContent.AddComponentParameter(31, "IsLoading", _isTesting);
                        groupContent.AddAttribute(32, "ChildContent", (RenderFragment)(buttonContent =>
                        {
                            buttonContent.AddContent(33, this.Localize("TestConnection"));
                        }));
                        groupContent.CloseComponent();
                    }));
                    formContent.CloseComponent();
                }));
                // The rendered EditForm is stored in Form; no capture happens while Model is null.
                spinnerContent.AddComponentReferenceCapture(34, form => Form = (EditForm)form);
                spinnerContent.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
