/*
 * Renders the new-certificate panel of a website's SSL settings: a heading and description picked
 * from two flags, plus a set of action buttons. When the certificate is flagged as not managed,
 * the buttons import or delete the existing certificate. Otherwise they ask the parent to switch
 * to the request-generation or Let's Encrypt tab, or open a modal that uploads a .pfx file with
 * its password. Initialization loads the package's web service provider and a quota to decide
 * whether the Let's Encrypt button appears, showing a spinner meanwhile. Each successful install,
 * import or delete raises OnSSLInstalled, and one shared flag marks every button busy during a
 * server call.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.SSL.Tabs.NewCertificate;

public class NewCertificate : ComponentBase
{
    /// <summary>
    /// Added as a bare attribute to each plain HTML element rendered here, including inside the raw
    /// markup string, so the component's scoped style rules can select them.
    /// </summary>
    private const string CssScope = "b-bv111wtbt4";

    /// <summary>
    /// Filled by the reference capture during rendering, so it is null until the first render has
    /// completed; the upload methods depend on the dialog having rendered.
    /// </summary>
    private ModalDialog _uploadCertificateModal;
    /// <summary>
    /// Written by the file input in the upload form and cleared each time the modal opens.
    /// </summary>
    private byte[] _fileData;
    private string _pfxPassword;
    /// <summary>
    /// Passed to all five action buttons, so any running action shows every button as loading.
    /// </summary>
    private bool _isButtonsLoading;
    /// <summary>
    /// Computed once in InitSettings and never recomputed, so a change in provider or quota shows
    /// only after the component is recreated.
    /// </summary>
    private bool _isLetsEncryptEnabled;
    /// <summary>
    /// True while InitSettings runs; it replaces the message and buttons with a spinner.
    /// </summary>
    private bool _isLoading;

    [Parameter]
    public WebsiteUi Website { get; set; }

    [Parameter]
    public bool IsCertificateInstalled { get; set; }

    /// <summary>
    /// Takes priority over IsCertificateInstalled when picking the heading and description, and
    /// alone decides which set of buttons is shown.
    /// </summary>
    [Parameter]
    public bool IsCertificateNotManaged { get; set; }

    [Parameter]
    public SslTabsUi SelectedTab { get; set; }

    /// <summary>
    /// Raised by ChangeSelectedTab; this component never assigns SelectedTab itself, so the parent
    /// must handle the change for the tab to switch.
    /// </summary>
    [Parameter]
    public EventCallback<SslTabsUi> SelectedTabChanged { get; set; }

    [Parameter]
    public EventCallback OnSSLInstalled { get; set; }

    [Inject]
    private MenuSingleton Menu { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private IStringLocalizer<NewCertificate> Loc { get; set; }

    [Inject]
    private IWebsiteController WebsiteController { get; set; }
    
    [Inject]
    private IPackageController PackageController { get; set; }
    
    [Inject]
    private IPackageQuotasController PackageQuotasController { get; set; }

    /// <summary>
    /// Each sequence number marks a fixed position in the tree so the renderer can match frames
    /// between renders; new frames need fresh unique numbers, not reused ones. The modal sits
    /// outside the loading branch, so it is rendered in both states.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "website-ssl-new-certificate");
        builder.AddAttribute(2, CssScope);
        if (_isLoading)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "website-ssl-inner-loading");
            builder.AddAttribute(5, "role", "status");
            builder.AddAttribute(6, "aria-live", "polite");
            builder.AddAttribute(7, CssScope);
            builder.OpenComponent<Spinner>(8);
            builder.AddComponentParameter(9, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "website-ssl-new-certificate-message");
            builder.AddAttribute(12, CssScope);
            builder.AddMarkupContent(13, "<i class=\"fas fa-shield-alt\" aria-hidden=\"true\" " + CssScope + "></i>\r\n            ");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, CssScope);
            builder.OpenElement(16, "h3");
            builder.AddAttribute(17, CssScope);
            builder.AddContent(18, GetHeading());
            builder.CloseElement();
            builder.AddMarkupContent(19, "\r\n                ");
            builder.OpenElement(20, "p");
            builder.AddAttribute(21, CssScope);
            builder.AddContent(22, GetDescription());
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(23, "\r\n        ");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "website-ssl-inner-actions");
            builder.AddAttribute(26, CssScope);
            // Not-managed certificates get import and delete; managed or absent ones get the
            // request, upload and optional Let's Encrypt buttons.
            if (IsCertificateNotManaged)
            {
                builder.OpenComponent<Button>(27);
                builder.AddComponentParameter(28, "Style", ButtonStyle.Primary);
                builder.AddComponentParameter(29, "IsLoading", _isButtonsLoading);
                builder.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create(this, ImportCertificate));
                builder.AddAttribute(31, "ChildContent", (RenderFragment)(content => content.AddContent(32, Loc["ImportExistingCertificate"].Value)));
                builder.CloseComponent();
                builder.AddMarkupContent(33, "\r\n                ");
                builder.OpenComponent<Button>(34);
                builder.AddComponentParameter(35, "Style", ButtonStyle.Danger);
                builder.AddComponentParameter(36, "IsLoading", _isButtonsLoading);
                builder.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create(this, DeleteCertificate));
                builder.AddAttribute(38, "ChildContent", (RenderFragment)(content => content.AddContent(39, Loc["DeleteCertificate"].Value)));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<Button>(40);
                builder.AddComponentParameter(41, "Style", ButtonStyle.Primary);
                builder.AddComponentParameter(42, "IsLoading", _isButtonsLoading);
                builder.AddComponentParameter(43, "OnClick", EventCallback.Factory.Create(this, () => ChangeSelectedTab(SslTabsUi.GenerateRequest)));
                builder.AddAttribute(44, "ChildContent", (RenderFragment)(content => content.AddContent(45, Loc["GenerateCSR"].Value)));
                builder.CloseComponent();
                builder.AddMarkupContent(46, "\r\n                ");
                builder.OpenComponent<Button>(47);
                builder.AddComponentParameter(48, "Style", ButtonStyle.Primary);
                builder.AddComponentParameter(49, "IsLoading", _isButtonsLoading);
                builder.AddComponentParameter(50, "OnClick", EventCallback.Factory.Create(this, OpenUploadCertificateModal));
                builder.AddAttribute(51, "ChildContent", (RenderFragment)(content => content.AddContent(52, Loc["UploadCertificate"].Value)));
                builder.CloseComponent();
                if (_isLetsEncryptEnabled)
                {
                    builder.OpenComponent<Button>(53);
                    builder.AddComponentParameter(54, "Class", "ml-1");
                    builder.AddComponentParameter(55, "Style", ButtonStyle.Primary);
                    builder.AddComponentParameter(56, "IsLoading", _isButtonsLoading);
                    builder.AddComponentParameter(57, "OnClick", EventCallback.Factory.Create(this, () => ChangeSelectedTab(SslTabsUi.InstallLetsEncryptCertificate)));
                    builder.AddAttribute(58, "ChildContent", (RenderFragment)(content => content.AddContent(59, Loc["InstallLetsEncrypt"].Value)));
                    builder.CloseComponent();
                }
            }
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(60, "\r\n\r\n");
        builder.OpenComponent<ModalDialog>(61);
        builder.AddComponentParameter(62, "CloseOnBackdropClick", true);
        builder.AddComponentParameter(63, "Title", Loc["UploadCertificate"].Value);
        builder.AddComponentParameter(64, "OkButtonCaption", Loc["Install"].Value);
        // Keeping the dialog open on OK lets UploadCertificate show a warning or an error inside
        // it and close it only after a successful install.
        builder.AddComponentParameter(65, "CloseOnOk", false);
        builder.AddComponentParameter(66, "OnOkButtonClick", EventCallback.Factory.Create(this, UploadCertificate));
        builder.AddAttribute(67, "ChildContent", (RenderFragment)BuildUploadForm);
        builder.AddComponentReferenceCapture(87, value => _uploadCertificateModal = (ModalDialog)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the modal's body. Its sequence numbers continue after the modal's own and stay
    /// distinct from them, and each input writes its value straight back into the matching field
    /// through its change callback.
    /// </summary>
    private void BuildUploadForm(RenderTreeBuilder builder)
    {
        builder.OpenElement(68, "div");
        builder.AddAttribute(69, "class", "website-ssl-upload-form");
        builder.AddAttribute(70, CssScope);
        builder.OpenComponent<EditorWithLabel>(71);
        builder.AddComponentParameter(72, "Label", Loc["File"].Value);
        builder.AddAttribute(73, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<InputFileExt>(74);
            content.AddComponentParameter(75, "Class", "website-ssl-file-input");
            content.AddComponentParameter(76, "Accept", ".pfx");
            content.AddComponentParameter(77, "FileData", _fileData);
            content.AddComponentParameter(78, "FileDataChanged", EventCallback.Factory.Create<byte[]>(this, value => _fileData = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(79, "\r\n        ");
        builder.OpenComponent<EditorWithLabel>(80);
        builder.AddComponentParameter(81, "Label", Loc["PFXPassword"].Value);
        builder.AddAttribute(82, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TextInput<string>>(83);
            content.AddComponentParameter(84, "Type", TextInputType.Password);
            content.AddComponentParameter(85, "Value", _pfxPassword);
            content.AddComponentParameter(86, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _pfxPassword = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Example: not managed false and installed true gives the InstallNew heading; both false gives
    /// NotInstalled; not managed true wins whatever the installed flag says.
    /// </summary>
    private string GetHeading() =>
        IsCertificateNotManaged
            ? Loc["NotManagedHeading"]
            : IsCertificateInstalled ? Loc["InstallNewHeading"] : Loc["NotInstalledHeading"];

    private string GetDescription() =>
        IsCertificateNotManaged
            ? Loc["NotManagedDescription"]
            : IsCertificateInstalled
                ? Loc["InstallNewDescription"]
                : Loc["NotInstalledDescription"];

    protected override async Task OnInitializedAsync()
    {
        await InitSettings();
        await base.OnInitializedAsync();
    }

    private async Task InitSettings()
    {
        try
        {
            // Set before the first await, so the render Blazor performs while initialization is
            // pending shows the spinner.
            _isLoading = true;
            var menu = await Menu.Defaults.Value;
            // A menu without a package id falls back to package 0.
            var packageId = menu.PackageId ?? 0;
            var serviceProviderTask = PackageController.GetPackageServiceProvider(packageId, ResourceGroupsUi.Web);
            var letsEncryptQuotaTask = PackageQuotasController.PackageHasQuota(packageId, Dto.Shared.Quota.QuotaUi.AllowIIS7CertificateFromLetsEncrypt);
            // Both requests run concurrently; the later awaits only read the results of tasks that
            // have already completed.
            await Task.WhenAll(serviceProviderTask, letsEncryptQuotaTask);
            // A null provider makes the lifted comparison false, so the button stays hidden.
            // Example: ProviderId 101 gives false whatever the quota says; 102 with the quota
            // present gives true.
            _isLetsEncryptEnabled = (await serviceProviderTask)?.ProviderId > 101 && await letsEncryptQuotaTask;
        }
        finally
        {
            // Runs even when a request throws, so the spinner clears; the exception still
            // propagates out of OnInitializedAsync.
            _isLoading = false;
        }
    }

    private async Task OpenUploadCertificateModal()
    {
        // Clears values from an earlier opening so the form starts empty and a stale file or
        // password cannot be submitted again.
        _fileData = null;
        _pfxPassword = null;
        await _uploadCertificateModal.OpenDialog();
    }

    private async Task UploadCertificate()
    {
        // Both a file and a non-blank password are required; when either is missing, the dialog
        // stays open with a warning and no request is sent.
        if (_fileData == null || string.IsNullOrWhiteSpace(_pfxPassword))
        {
            await JsHelper.ToastWarning(Js, Loc["UploadCertificateRequirements"]);
            return;
        }

        try
        {
            _isButtonsLoading = true;
            // Marks the dialog busy while the file is sent; the finally block clears this on
            // success and on failure.
            _uploadCertificateModal.SetInProcess(true);
            // A null Website sends id 0.
            await WebsiteController.InstallPfx(_fileData, Website?.Id ?? 0, _pfxPassword);
            await JsHelper.ToastSuccess(Js, Loc["InstallCertificateSuccess"], timeout: 5000);
            // The dialog closes only on success, before the parent is notified; on an exception it
            // stays open showing the error toast.
            await _uploadCertificateModal.Close();
            await OnSSLInstalled.InvokeAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, Loc["InstallCertificateError"]);
        }
        finally
        {
            _isButtonsLoading = false;
            _uploadCertificateModal.SetInProcess(false);
        }
    }

    /// <summary>
    /// Only forwards the requested tab to the parent through the callback.
    /// </summary>
    private async Task ChangeSelectedTab(SslTabsUi tab)
    {
        await SelectedTabChanged.InvokeAsync(tab);
    }
    
    private async Task ImportCertificate()
    {
        try
        {
            // No explicit re-render is needed here because nothing is awaited before this
            // assignment, so the render that follows the handler's first yield already shows the
            // buttons as loading.
            _isButtonsLoading = true;
            await WebsiteController.ImportCertificate(Website?.Id ?? 0);
            await JsHelper.ToastSuccess(Js, Loc["InstallCertificateSuccess"], timeout: 5000);
            await OnSSLInstalled.InvokeAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, Loc["InstallCertificateError"]);
        }
        finally
        {
            _isButtonsLoading = false;
        }
    }

    private async Task DeleteCertificate()
    {
        try
        {
            // Declining the confirmation skips the request entirely; the finally block still
            // resets the loading flag.
            if (await JsHelper.ConfirmYesNo(Js, Loc["DeleteCertificateConfirm"]))
            {
                _isButtonsLoading = true;
                // The confirmation await has already yielded and caused a render, so without this
                // call the buttons would not show as loading during the delete.
                StateHasChanged();
                // Sends the website id, or 0 when Website is null, with a newly constructed
                // SslCertificateUi whose properties are not set here.
                await WebsiteController.DeleteCertificate(Website?.Id ?? 0, new SslCertificateUi());
                await JsHelper.ToastSuccess(Js, Loc["DeleteCertificateSuccess"], timeout: 5000);
                await OnSSLInstalled.InvokeAsync();
            }
        }
        catch (Exception ex)
        {
            // Errors from the confirmation prompt, the delete request and the success toast all
            // end here with the same delete-error message.
            await ErrorHelper.ToastError(Js, ex, Loc["DeleteCertificateError"]);
        }
        finally
        {
            _isButtonsLoading = false;
        }
    }
}
