/*
 * Blazor page that shows system security options and runs server-side security actions through the
 * injected settings controller. On init it loads a SecurityImprovementModel, and that model's
 * visibility flags decide which sections are rendered. Each action handler follows the same
 * pattern: set a busy flag, re-render, call the controller, show a toast, then clear the flag in
 * finally. Starting the extra-field encryption begins a 30-second polling timer that reloads the
 * model until the server stops reporting the job as running. Dispose stops the timer and blocks
 * any later restart.
 */
using System.Linq.Expressions;
using BlazorComponentBus;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SystemSettings;

/// <summary>
/// The render tree is built by hand in code instead of Razor markup. IDisposable lets the component
/// release its polling timer when it leaves the page.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/system-settings-security/index")]
public class Security : ComponentBase, IDisposable
{
    #region DI Injects

    [Inject]
    private AuthStateProvider Auth { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private ISystemSettingsSecurityController SystemSettingsSecurityController { get; set; }

    [Inject]
    private IStringLocalizer<Security> L { get; set; }

    #endregion

    #region Fields

    /// <summary>
    /// Null until the first load succeeds, and a null model renders only the spinner. Master key
    /// creation and field encryption replace it with the model the controller returns.
    /// </summary>
    private SecurityImprovementModel _model;
    /// <summary>
    /// Each busy flag feeds a Button's IsLoading. It is set to true before its controller call and
    /// reset in finally, so it clears even when the call throws.
    /// </summary>
    private bool _passwordsSaltGenerating;
    private bool _masterKeyCreating;
    private bool _convertingEncryption;
    private bool _convertingMoreFields;
    /// <summary>
    /// Non-null only while a background encryption job is being watched. StartTimer checks for
    /// null, so at most one timer exists at a time.
    /// </summary>
    private System.Threading.Timer _timer;
    /// <summary>
    /// Set by Dispose. StartTimer checks it, so a poll that finishes after disposal cannot create a
    /// new timer.
    /// </summary>
    private bool _disposed;

    #endregion

    #region Rendering

    /// <summary>
    /// Wraps the page in PageContainerExt with this page's control id and a View access check
    /// against the system settings control. The actual content is passed as the ChildContent
    /// fragment. Sequence numbers are fixed literals, which lets Blazor diff the tree between
    /// renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SystemSettings_Security);
        builder.AddComponentParameter(2, "ContainerClass", "");
        builder.AddComponentParameter(3, "AccessControl", Control.SystemSettings_Index);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderPageContent);
        builder.CloseComponent();
    }

    /// <summary>
    /// The whole form is bound to _model. The EditContext argument of the child fragment is
    /// ignored. The only submit button in the form is the master-key button, so a valid submit
    /// always goes to CreateMasterKey.
    /// </summary>
    private void RenderPageContent(RenderTreeBuilder builder)
    {
        if (_model == null)
        {
            builder.OpenComponent<Spinner>(6);
            builder.AddComponentParameter(7, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditForm>(8);
        builder.AddComponentParameter(9, "Model", _model);
        builder.AddComponentParameter(10, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, CreateMasterKey));
        builder.AddAttribute(11, "ChildContent", (RenderFragment<EditContext>)(_ => RenderFormContent));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each block is gated by its own flag from the server model. Several blocks can show at once,
    /// and they always appear in this order.
    /// </summary>
    private void RenderFormContent(RenderTreeBuilder builder)
    {
        // Password salting has no confirmation step. Its button calls SaltPasswordGenerate
        // directly.
        if (_model.SecuritySaltedPasswordsVisible)
        {
            builder.OpenComponent<EditorWithLabel>(12);
            builder.AddComponentParameter(13, "Label", (string)L["PasswordSaltLabel"]);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Button>(15);
                content.AddComponentParameter(16, "Type", ButtonType.Button);
                content.AddComponentParameter(17, "Style", ButtonStyle.Primary);
                content.AddComponentParameter(18, "IsLoading", _passwordsSaltGenerating);
                content.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create(this, SaltPasswordGenerate));
                content.AddAttribute(20, "ChildContent", (RenderFragment)(text => text.AddContent(21, (string)L["PasswordSaltGenerate"])));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // A status label only. It shows that encryption has already been converted.
        if (_model.SecurityConvertedEncryptionVisible)
        {
            builder.OpenComponent<EditorWithLabel>(22);
            builder.AddComponentParameter(23, "Label", (string)L["SecurityConvertedEncryptionLabel"]);
            builder.AddComponentParameter(24, "Class", "color-success-500 mb-2");
            builder.CloseComponent();
        }

        // Master key setup has three parts: a restore password with confirmation, a submit button,
        // and a warning note.
        if (_model.SecurityCreateEncryptionVisible)
        {
            builder.OpenComponent<EditorWithLabel>(25);
            builder.AddComponentParameter(26, "Label", (string)L["SecurityCreateEncryptionLabel"]);
            builder.AddComponentParameter(27, "Class", "mb-2");
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabel>(29);
            builder.AddComponentParameter(30, "Label", (string)L["RestorePasswordLabel"]);
            builder.AddComponentParameter(31, "Class", "mb-2");
            builder.AddAttribute(32, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<PasswordComponentFor>(33);
                content.AddComponentParameter(34, "PasswordPolicyType", PasswordPolicyType.Default);
                content.AddComponentParameter(35, "IsPasswordGenerate", true);
                // Password and ConfirmPassword are bound both ways through the Changed callbacks.
                // The Expression parameters tell form validation which model properties the inputs
                // belong to.
                content.AddComponentParameter(36, "Password", _model.PasswordString);
                content.AddComponentParameter(37, "PasswordChanged",
                    EventCallback.Factory.Create<string>(this, value => _model.PasswordString = value));
                content.AddComponentParameter(38, "PasswordExpression",
                    (Expression<Func<string>>)(() => _model.PasswordString));
                content.AddComponentParameter(39, "ConfirmPassword", _model.ConfirmPasswordString);
                content.AddComponentParameter(40, "ConfirmPasswordChanged",
                    EventCallback.Factory.Create<string>(this, value => _model.ConfirmPasswordString = value));
                content.AddComponentParameter(41, "ConfirmPasswordExpression",
                    (Expression<Func<string>>)(() => _model.ConfirmPasswordString));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<Button>(43);
            // A submit button, unlike the others. It runs EditForm validation before
            // CreateMasterKey is reached.
            builder.AddComponentParameter(44, "Type", ButtonType.Submit);
            builder.AddComponentParameter(45, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(46, "IsLoading", _masterKeyCreating);
            builder.AddAttribute(47, "ChildContent", (RenderFragment)(text => text.AddContent(48, (string)L["CreateMasterKey"])));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabel>(50);
            builder.AddComponentParameter(51, "Label", (string)L["EncryptionNote"]);
            builder.AddComponentParameter(52, "Class", "color-danger-500 mt-2");
            builder.CloseComponent();
        }

        // This block only links to the backup page. No controller call is made from here.
        if (_model.SecurityBackupEncryptionVisible)
        {
            builder.OpenComponent<EditorWithLabel>(53);
            builder.AddComponentParameter(54, "Label", (string)L["SecurityBackupEncryptionLabel1"]);
            builder.AddComponentParameter(55, "Class", "mb-0");
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabel>(57);
            builder.AddComponentParameter(58, "Label", (string)L["SecurityBackupEncryptionLabel2"]);
            builder.AddComponentParameter(59, "Class", "mb-2");
            builder.AddAttribute(60, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(61, "div");
                content.AddAttribute(62, "class", "w-100");
                content.OpenComponent<Button>(63);
                content.AddComponentParameter(64, "Type", ButtonType.Button);
                content.AddComponentParameter(65, "Style", ButtonStyle.Primary);
                content.AddComponentParameter(66, "OnClick", EventCallback.Factory.Create(this, BackupEncryption));
                content.AddAttribute(67, "ChildContent", (RenderFragment)(text => text.AddContent(68, (string)L["SecurityBackupEncryption"])));
                content.CloseComponent();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        if (_model.SecurityConvertEncryptionVisible)
        {
            builder.OpenComponent<EditorWithLabel>(69);
            builder.AddComponentParameter(70, "Label", (string)L["SecurityConvertEncryptionLabel"]);
            builder.AddComponentParameter(71, "Class", "mb-2");
            builder.AddAttribute(72, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(73, "div");
                content.AddAttribute(74, "class", "w-100");
                content.OpenComponent<Button>(75);
                content.AddComponentParameter(76, "Type", ButtonType.Button);
                content.AddComponentParameter(77, "Style", ButtonStyle.Primary);
                content.AddComponentParameter(78, "OnClick", EventCallback.Factory.Create(this, ConvertEncryption));
                content.AddComponentParameter(79, "IsLoading", _convertingEncryption);
                content.AddAttribute(80, "ChildContent", (RenderFragment)(text => text.AddContent(81, (string)L["SecurityConvertEncryption"])));
                content.CloseComponent();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        // The button is disabled whenever the server reports the action as not enabled.
        if (_model.SecurityConvertMoreFieldsVisible)
        {
            builder.OpenComponent<EditorWithLabel>(82);
            builder.AddComponentParameter(83, "Label", (string)L["ConvertMoreFieldsLabel1"]);
            builder.AddComponentParameter(84, "Class", "mb-1");
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabel>(86);
            builder.AddComponentParameter(87, "Label", (string)L["ConvertMoreFieldsLabel2"]);
            builder.AddComponentParameter(88, "Class", "mb-2");
            builder.AddAttribute(89, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(90, "div");
                content.AddAttribute(91, "class", "w-100");
                content.OpenComponent<Button>(92);
                content.AddComponentParameter(93, "Type", ButtonType.Button);
                content.AddComponentParameter(94, "Style", ButtonStyle.Primary);
                content.AddComponentParameter(95, "OnClick", EventCallback.Factory.Create(this, ConvertMoreFields));
                content.AddComponentParameter(96, "Disabled", !_model.ConvertMoreFieldsEnabled);
                // The spinner shows while the start request is pending and also while the server
                // reports the job as running. Each timer poll refreshes that flag, so the spinner
                // stays on across reloads.
                content.AddComponentParameter(97, "IsLoading", _convertingMoreFields || _model.IsEncryptMoreFieldsRunning);
                content.AddAttribute(98, "ChildContent", (RenderFragment)(text => text.AddContent(99, (string)L["ConvertMoreFields"])));
                content.CloseComponent();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }
    }

    #endregion

    #region Private

    /// <summary>
    /// Fetches a fresh model and decides whether polling should continue. If the job is running,
    /// StartTimer is called, and it does nothing when a timer already exists. If the job is not
    /// running and this call came from the timer, the job finished since the previous poll, so a
    /// success toast is shown and polling stops. For example, a job running when the page opens
    /// starts the timer; the poll at 30s still sees it running, and the poll at 60s sees it
    /// stopped, then toasts and stops. A null model counts as not running.
    /// </summary>
    private async Task LoadData(bool fromTimer)
    {
        try
        {
            _model = await SystemSettingsSecurityController.GetSecurityImprovementModel();

            if (_model?.IsEncryptMoreFieldsRunning == true)
            {
                StartTimer();
            }
            else if (fromTimer)
            {
                await Js.ToastSuccess(L["EncryptSensitiveDataSuccess"], timeout: 5000);
                StopTimer();
            }
            else
            {
                StopTimer();
            }

            StateHasChanged();
        }
        catch (Exception ex)
        {
            await Js.ToastError(ex, timeoutMs: 5000);
        }
    }

    /// <summary>
    /// Reached only through the form's valid submit, and only after the user accepts the confirm
    /// dialog; cancelling does nothing. Only PasswordString is sent, because the confirmation field
    /// serves the form alone. The returned model replaces the current one, so the visible sections
    /// switch on the next render.
    /// </summary>
    private async Task CreateMasterKey()
    {
        if (await Js.Confirm(L["MasterKeyCreatedConfirm"]))
        {
            _masterKeyCreating = true;
            StateHasChanged();

            try
            {
                _model = await SystemSettingsSecurityController.CreateMasterKey(_model.PasswordString);

                await Js.ToastSuccess(L["MasterKeyCreated"], timeout: 5000);
            }
            catch (Exception ex)
            {
                await Js.ToastError(ex, timeoutMs: 5000);
            }
            finally
            {
                _masterKeyCreating = false;
                StateHasChanged();
            }
        }
    }

    /// <summary>
    /// Salts all passwords on the server, then logs out the current session and navigates to this
    /// page's own URL. On failure the user stays on the page and sees an error toast.
    /// </summary>
    private async Task SaltPasswordGenerate()
    {
        _passwordsSaltGenerating = true;
        StateHasChanged();

        try
        {
            await SystemSettingsSecurityController.SaltAllPasswords();
            await Auth.Logout();

            var url = UrlInfo.BuildUrl(Control.SystemSettings_Security);
            NavigationManager.NavigateTo(url);
        }
        catch (Exception ex)
        {
            await Js.ToastError(ex, timeoutMs: 5000);
        }
        finally
        {
            _passwordsSaltGenerating = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Navigation only. Any backup work happens on the backup settings page.
    /// </summary>
    private void BackupEncryption()
    {
        var url = UrlInfo.BuildUrl(Control.SystemSettings_Backup);
        NavigationManager.NavigateTo(url);
    }

    /// <summary>
    /// After the user confirms, converts the encryption on the server. The model is not reloaded
    /// here.
    /// </summary>
    private async Task ConvertEncryption()
    {
        if (await Js.Confirm(L["SecurityConvertEncryptionConfirm"]))
        {
            _convertingEncryption = true;
            StateHasChanged();

            try
            {
                // Salted state is read before the conversion call. When passwords were not all
                // salted, the handler logs out and navigates back, as the salting flow does. The
                // success toast is shown in both cases.
                var salted = await SystemSettingsSecurityController.AreAllPasswordsSalted();
                await SystemSettingsSecurityController.ConvertEncryption();

                if (!salted)
                {
                    await Auth.Logout();
                    var url = UrlInfo.BuildUrl(Control.SystemSettings_Security);
                    NavigationManager.NavigateTo(url);
                }

                await Js.ToastSuccess(L["SecurityConvertEncryptionSuccess"], timeout: 5000);
            }
            catch (Exception ex)
            {
                await Js.ToastError(ex, timeoutMs: 5000);
            }
            finally
            {
                _convertingEncryption = false;
                StateHasChanged();
            }
        }
    }

    /// <summary>
    /// Starts the extra-field encryption on the server and takes the returned model. It then starts
    /// polling without checking the returned running flag. The first poll that sees the job stopped
    /// shows the completion toast.
    /// </summary>
    private async Task ConvertMoreFields()
    {
        if (await Js.Confirm(L["EncryptSensitiveDataConfirm"]))
        {
            _convertingMoreFields = true;
            StateHasChanged();

            try
            {
                _model = await SystemSettingsSecurityController.EncryptMoreFields();

                StartTimer();
                await Js.ToastSuccess(L["EncryptSensitiveDataStarted"], timeout: 5000);
            }
            catch (Exception ex)
            {
                await Js.ToastError(ex, timeoutMs: 5000);
            }
            finally
            {
                _convertingMoreFields = false;
                StateHasChanged();
            }
        }
    }

    #endregion

    #region IDisposable

    /// <summary>
    /// The flag is set first, so a timer callback still in progress cannot start a new timer after
    /// StopTimer runs.
    /// </summary>
    public void Dispose()
    {
        _disposed = true;
        StopTimer();
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// The initial load passes fromTimer false. A job that is not running then only stops the
    /// timer, and no completion toast is shown.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadData(false);
        await base.OnInitializedAsync();
    }

    #endregion

    #region Timer

    /// <summary>
    /// Idempotent. Setting the field to null lets StartTimer create a fresh timer later.
    /// </summary>
    private void StopTimer()
    {
        if (_timer != null)
        {
            _timer.Dispose();
            _timer = null;
        }
    }

    /// <summary>
    /// The first tick comes 30 seconds after start, then one every 30 seconds. The callback runs on
    /// a thread-pool thread and awaits LoadData(true), which decides on each tick whether to keep
    /// polling.
    /// </summary>
    private void StartTimer()
    {
        if (_timer == null && !_disposed)
        {
            _timer = new System.Threading.Timer(async _ =>
            {
                await LoadData(true);
            }, null, TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(30));
        }
    }
    #endregion
}
