/*
 * Blazor page that loads one certificate by the certificateId query value and shows it in a
 * CertificateEditor, with callbacks to save it and to fetch its password or certificate bytes.
 * OnInitializedAsync reads the password-reveal permission once. OnParametersSetAsync reloads only
 * when the (UserId, CertificateId) pair changes: it checks documentation access first and fetches
 * the model only if access is granted. Each load and each Dispose increments _contextVersion.
 * Every async path captures the version it started with and, after each await, drops its result,
 * toast or state change unless IsCurrentContext still matches, so a late reply for a previous
 * certificate cannot overwrite the current one.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Certificates;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates;

/// <summary>
/// Page with editing or watching the certificate details.
/// </summary>
[Route("/documentation/certificates/edit")]
[Layout(typeof(MainLayout))]
[Authorize]
public class Edit : ComponentBase, IDisposable
{
    public PageContainerExt _container;

    /// <summary>
    /// Starts true so the first render, which happens while initialization is still awaiting, shows
    /// the spinner instead of the no-access panel.
    /// </summary>
    private bool _isLoading = true;

    private DocCertificateEditionModel _model;

    /// <summary>
    /// Gets or sets id id of the user with password.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Gets or sets id id of the certificate.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "certificateId")]
    public int CertificateId { get; set; }

    private bool _hasAccess;

    private bool _isDisposed;

    /// <summary>
    /// Increases on every new load and on Dispose; any async work holding an older number is
    /// treated as stale.
    /// </summary>
    private int _contextVersion;

    /// <summary>
    /// Null until the first load, so the first parameter pass always loads; later passes compare
    /// the whole pair with tuple equality.
    /// </summary>
    private (int UserId, int CertificateId)? _loadedContext;

    private bool _canShowCertificatePassword;

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private IDocCertificatesController DocCertificates { get; set; }

    [Inject]
    private IDocAccessController DocAccess { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Copied into locals so the callbacks close over the id and version current at this
        // render. An editor rendered for certificate 5 at version 2 keeps passing 5 and 2 even
        // after the page has moved on, and IsCurrentContext then rejects those calls.
        var contextVersion = _contextVersion;
        var certificateId = CertificateId;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "certificate-edit-page");
        builder.AddAttribute(2, "b-ip77woe8hy");
        builder.OpenComponent<PageContainerExt>(3);
        builder.AddComponentParameter(4, "Control", Control.DocumentationCertificates_Edit);
        builder.AddComponentParameter(5, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(6, "ContainerClass", "");
        builder.AddComponentParameter(7, "Class", "certificate-edit-panel");
        builder.AddComponentParameter(8, "BodyClass", "certificate-edit-body");
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<CertificateViewTabs>(10);
            content.AddComponentParameter(11, "ActiveTab", CertificateViewTab.General);
            content.AddComponentParameter(12, "UserId", UserId);
            content.AddComponentParameter(13, "CertificateId", CertificateId);
            content.CloseComponent();

            // Returning here ends only this fragment; the tabs above are still rendered.
            if (_isLoading)
            {
                content.OpenElement(14, "div");
                content.AddAttribute(15, "class", "certificate-edit-loading");
                content.AddAttribute(16, "b-ip77woe8hy");
                content.OpenComponent<Spinner>(17);
                content.AddComponentParameter(18, "DisplayLabel", true);
                content.CloseComponent();
                content.CloseElement();
                return;
            }

            if (_model is not null && _hasAccess)
            {
                content.OpenElement(19, "div");
                content.AddAttribute(20, "class", "certificate-edit-content");
                content.AddAttribute(21, "b-ip77woe8hy");
                content.OpenComponent<CertificateEditor>(22);
                content.AddComponentParameter(23, "Model", _model);
                content.AddComponentParameter(24, "OnSave", EventCallback.Factory.Create<DocCertificateEditionModel>(this, () => OnSave(certificateId, contextVersion)));
                content.AddComponentParameter(25, "UserId", UserId);
                content.AddComponentParameter(26, "GetPasswordValueAsync", new Func<PasswordRequestTypeUi, Task<string>>(type => GetPasswordValueAsync(certificateId, contextVersion, type)));
                content.AddComponentParameter(27, "AllowRevealPassword", _canShowCertificatePassword);
                content.AddComponentParameter(28, "GetCertificateValueAsync", new Func<Task<byte[]>>(() => GetCertificateValueAsync(certificateId, contextVersion)));
                content.AddComponentParameter(29, "IsCreation", false);
                content.AddComponentParameter(30, "FullWidthTags", true);
                content.AddComponentParameter(31, "AccessAddButtonStyle", ButtonStyle.Secondary);
                content.AddComponentParameter(32, "ConstrainFields", true);
                content.AddComponentParameter(33, "FileName", CertHelper.GetFileName(certificateId));
                // Keying the editor by version makes Blazor throw away the old editor instance and
                // create a new one when the context changes, rather than reuse one that still
                // holds the previous certificate's internal state.
                content.SetKey(contextVersion);
                content.CloseComponent();
                content.CloseElement();
                return;
            }

            // When loading has finished, access was granted but the model is null (for example
            // because Get threw), neither branch matches and only the tabs are shown.
            if (!_hasAccess)
            {
                content.OpenComponent<HasNoAccess>(34);
                content.CloseComponent();
            }
        }));
        builder.AddComponentReferenceCapture(35, value => _container = (PageContainerExt)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // ComponentBase awaits this before the first OnParametersSetAsync, so the permission is
        // already known when the editor is first rendered.
        _canShowCertificatePassword = DocRevealPermissions.CanShowCertificatePassword(await AuthStateProvider.GetCurrentUser());
    }

    protected override async Task OnParametersSetAsync()
    {
        var context = (UserId, CertificateId);
        // A re-render with unchanged query values, for example UserId 3 and CertificateId 8 again,
        // leaves the loaded model untouched.
        if (_isDisposed || _loadedContext == context)
        {
            return;
        }

        _loadedContext = context;
        // After this increment, any earlier load or callback that still holds the old number fails
        // IsCurrentContext.
        var contextVersion = ++_contextVersion;
        _isLoading = true;
        _hasAccess = false;
        // Clearing access and model together keeps the previous certificate's data from being
        // rendered while the new one loads.
        _model = null;

        try
        {
            var hasAccess = await DocAccess.HasDocumentationAccess(DocItemType.Certificate, context.CertificateId);
            // Across the await, the parameters may have changed or the page may have been
            // disposed; a stale result is dropped without touching any state.
            if (!IsCurrentContext(contextVersion))
            {
                return;
            }

            _hasAccess = hasAccess;

            if (_hasAccess)
            {
                var model = await DocCertificates.Get(context.CertificateId);
                if (IsCurrentContext(contextVersion))
                {
                    _model = model;
                }
            }
        }
        catch (Exception ex)
        {
            // Errors from a superseded load are swallowed so they cannot raise a toast on another
            // certificate's page.
            if (IsCurrentContext(contextVersion))
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
        finally
        {
            // Only the load that is still current may clear the flag; otherwise a stale load would
            // hide the spinner of a newer one.
            if (IsCurrentContext(contextVersion))
            {
                _isLoading = false;
            }
        }
    }

    /// <summary>
    /// Returns an empty string when the call is stale or access is missing. This is checked three
    /// times: before showing the spinner, after it appears and after the server replies. If the
    /// call captured version 3 and the user switches certificates, raising the version to 4, the
    /// fetched value is discarded.
    /// </summary>
    private async Task<string> GetPasswordValueAsync(int certificateId, int contextVersion, PasswordRequestTypeUi passwordRequestType)
    {
        if (!IsCurrentContext(contextVersion) || !_hasAccess)
        {
            return string.Empty;
        }

        // The helper may return null, hence the guarded dispose below; disposing the handle is
        // what removes the spinner.
        var spinner = await JsHelper.ShowSpinner(Js);
        try
        {
            if (!IsCurrentContext(contextVersion) || !_hasAccess)
            {
                return string.Empty;
            }

            var value = await DocCertificates.GetPasswordValue(certificateId, passwordRequestType);
            return IsCurrentContext(contextVersion) && _hasAccess ? value : string.Empty;
        }
        finally
        {
            if (spinner is not null)
            {
                await spinner.DisposeAsync();
            }
        }
    }

    /// <summary>
    /// Same three-point staleness check as the password fetch, returning an empty array instead of
    /// the certificate bytes.
    /// </summary>
    private async Task<byte[]> GetCertificateValueAsync(int certificateId, int contextVersion)
    {
        if (!IsCurrentContext(contextVersion) || !_hasAccess)
        {
            return Array.Empty<byte>();
        }

        var spinner = await JsHelper.ShowSpinner(Js);
        try
        {
            if (!IsCurrentContext(contextVersion) || !_hasAccess)
            {
                return Array.Empty<byte>();
            }

            var value = await DocCertificates.GetCertificateValue(certificateId);
            return IsCurrentContext(contextVersion) && _hasAccess ? value : Array.Empty<byte>();
        }
        finally
        {
            if (spinner is not null)
            {
                await spinner.DisposeAsync();
            }
        }
    }

    private async Task OnSave(int certificateId, int contextVersion)
    {
        if (!IsCurrentContext(contextVersion) || !_hasAccess || _model is null)
        {
            return;
        }

        // Holds the same object, not a copy, so a reload that sets _model to null during the await
        // cannot turn the update into a null send.
        var snapshotModel = _model;
        snapshotModel.UserId = UserId;
        _isLoading = true;
        try
        {
            await DocCertificates.Update(snapshotModel);
            if (IsCurrentContext(contextVersion))
            {
                // Skipped if the page was disposed or the parameters changed while the update was
                // in flight.
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationCertificates_Index, UserId));
            }
        }
        catch (Exception ex)
        {
            if (IsCurrentContext(contextVersion))
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
        finally
        {
            if (IsCurrentContext(contextVersion))
            {
                _isLoading = false;
            }
        }
    }

    private bool IsCurrentContext(int contextVersion) =>
        !_isDisposed &&
        contextVersion == _contextVersion;

    /// <summary>
    /// Incrementing the version here makes every pending load or callback see itself as stale once
    /// its await returns.
    /// </summary>
    public void Dispose()
    {
        _isDisposed = true;
        _contextVersion++;
        _hasAccess = false;
        _model = null;
    }
}
