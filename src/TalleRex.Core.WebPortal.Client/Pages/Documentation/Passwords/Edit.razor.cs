/*
 * Loads an existing documentation password for editing, keyed by five query values, and shows
 * either a password editor or a no-access view. When any of those values changes,
 * OnParametersSetAsync clears the state, asks the access controller whether the password may be
 * viewed, and only then fetches the model. Reveal permissions for the password value and MFA
 * secret are computed once from the current user in OnInitializedAsync. A context version counter,
 * bumped on every reload and on Dispose, is captured by the render delegates. Saves and value
 * reveals started for an older context, or after disposal, therefore return nothing and touch no
 * state. Saving sends the update and then navigates to the page chosen by GetRedirectPage.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/documentation/passwords/edit")]
public class Edit : ComponentBase, IDisposable
{
    /// <summary>
    /// Starts true so the first render shows the loading state before OnParametersSetAsync has run;
    /// _isSaving is kept separate so a save does not mark the page as loading.
    /// </summary>
    private bool _isLoading = true;
    private bool _isSaving;
    private bool _isDisposed;
    private int _contextVersion;
    /// <summary>
    /// The five query values last loaded; any difference triggers a full reload of access and
    /// model.
    /// </summary>
    private (int UserId, int PasswordId, int OrgItemId, int PackageId, int AccountId)? _loadedContext;

    private DocPasswordEditionModel? _model;
    private bool _hasAccess;
    /// <summary>
    /// Set once in OnInitializedAsync from the current user and passed to the editor; not
    /// recomputed when the query values change.
    /// </summary>
    private bool _canShowPasswordValue;
    private bool _canShowMfaSecret;



    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "passwordId")]
    public int PasswordId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }

    [Inject] private AuthStateProvider AuthStateProvider { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IDocPasswordsController DocPasswords { get; set; } = null!;
    [Inject] private IDocAccessController DocAccess { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Both values are captured per render so the reveal delegates and the save callback keep
        // targeting the password and context they were rendered for, even if parameters change
        // before they run.
        var contextVersion = _contextVersion;
        var passwordId = PasswordId;

        builder.OpenComponent<PasswordFormPage>(0);
        builder.AddComponentParameter(1, "Control", Control.DocumentationPasswords_Edit);
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading || _isSaving);
        builder.AddComponentParameter(3, "IsLoading", _isLoading);
        builder.AddAttribute(4, "HeaderContent", (RenderFragment)(headerBuilder =>
        {
            headerBuilder.OpenComponent<PasswordViewTabs>(5);
            headerBuilder.AddComponentParameter(6, "ActiveTab", PasswordViewTab.General);
            headerBuilder.AddComponentParameter(7, "UserId", UserId);
            headerBuilder.AddComponentParameter(8, "PasswordId", PasswordId);
            headerBuilder.CloseComponent();
        }));
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            // The no-access view is rendered whenever the model is null or access is false, which
            // also covers the loading phase and a failed load.
            if (_model is not null && _hasAccess)
            {
                contentBuilder.OpenComponent<PasswordEditor>(10);
                contentBuilder.AddComponentParameter(11, "Model", _model);
                contentBuilder.AddComponentParameter(12, "OnSave", EventCallback.Factory.Create<DocPasswordEditionModel>(this, () => OnSave(contextVersion)));
                contentBuilder.AddComponentParameter(13, "UserId", UserId);
                contentBuilder.AddComponentParameter(14, "GetValueAsync", new Func<PasswordRequestTypeUi, Task<string>>(type => GetValueAsync(passwordId, contextVersion, type)));
                contentBuilder.AddComponentParameter(15, "GetMfaSecretAsync", new Func<PasswordRequestTypeUi, Task<string>>(type => GetMfaSecret(passwordId, contextVersion, type)));
                contentBuilder.AddComponentParameter(16, "AllowRevealPassword", _canShowPasswordValue);
                contentBuilder.AddComponentParameter(17, "AllowRevealMfaSecret", _canShowMfaSecret);
                contentBuilder.AddComponentParameter(18, "IsCreation", false);
                contentBuilder.AddComponentParameter(19, "DetailsLayout", true);
                contentBuilder.AddComponentParameter(20, "FullWidthTags", true);
                contentBuilder.AddComponentParameter(21, "RedirectPage", GetRedirectPage());
                // Keyed by the context version so the editor is recreated, not reused, when
                // another password or context is loaded.
                contentBuilder.SetKey(contextVersion);
                contentBuilder.CloseComponent();
                return;
            }

            contentBuilder.OpenComponent<HasNoAccess>(22);
            contentBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        var authUser = await AuthStateProvider.GetCurrentUser();
        _canShowPasswordValue = DocRevealPermissions.CanShowPasswordValue(authUser);
        _canShowMfaSecret = DocRevealPermissions.CanShowMfaSecret(authUser);
    }

    protected override async Task OnParametersSetAsync()
    {
        var context = (UserId, PasswordId, OrgItemId, PackageId, AccountId);
        // The tuple is compared element by element; the first call always reloads because nothing
        // has been loaded yet.
        if (!_isDisposed && _loadedContext.HasValue && _loadedContext.Value == context)
        {
            return;
        }

        _loadedContext = context;
        // The incremented value is kept locally and compared after each await below; a newer
        // reload or Dispose makes this load drop its results.
        var contextVersion = ++_contextVersion;

        _isLoading = true;
        _isSaving = false;
        _hasAccess = false;
        _model = null;

        try
        {
            var hasAccess = await DocAccess.HasDocumentationAccess(DocItemType.Password, context.PasswordId);
            if (!IsCurrentContext(contextVersion))
            {
                return;
            }

            _hasAccess = hasAccess;
            // The model is fetched only after access is confirmed, and is assigned only if no
            // newer context has started meanwhile.
            if (_hasAccess)
            {
                var model = await DocPasswords.Get(context.PasswordId);
                if (IsCurrentContext(contextVersion))
                {
                    _model = model;
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are shown only for the current context; access may stay false and the model
            // stays null, so the no-access view appears.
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

    private async Task<string> GetValueAsync(int passwordId, int contextVersion, PasswordRequestTypeUi passwordRequestType)
    {
        // The context and access are checked before showing the spinner, again after it, and once
        // more after the fetch, so a reload or disposal at any point yields an empty string
        // instead of a value from another password.
        if (!IsCurrentContext(contextVersion) || !_hasAccess)
        {
            return string.Empty;
        }

        // await using disposes the spinner handle when the method exits, including when GetValue
        // throws; exceptions are not caught here and reach the caller.
        await using var spinner = await JsHelper.ShowSpinner(Js);

        if (!IsCurrentContext(contextVersion) || !_hasAccess)
        {
            return string.Empty;
        }

        var value = await DocPasswords.GetValue(passwordId, passwordRequestType);
        return IsCurrentContext(contextVersion) && _hasAccess ? value : string.Empty;
    }

    private async Task<string> GetMfaSecret(int passwordId, int contextVersion, PasswordRequestTypeUi passwordRequestType)
    {
        // Same three checks as GetValueAsync, applied to the MFA secret.
        if (!IsCurrentContext(contextVersion) || !_hasAccess)
        {
            return string.Empty;
        }

        await using var spinner = await JsHelper.ShowSpinner(Js);

        if (!IsCurrentContext(contextVersion) || !_hasAccess)
        {
            return string.Empty;
        }

        var value = await DocPasswords.GetMfaSecret(passwordId, passwordRequestType);
        return IsCurrentContext(contextVersion) && _hasAccess ? value : string.Empty;
    }


    private async Task OnSave(int contextVersion)
    {
        // Re-entry is blocked by _isSaving, and nothing is sent without access or a loaded model.
        if (_isSaving || !IsCurrentContext(contextVersion) || !_hasAccess || _model is null)
        {
            return;
        }

        var model = _model;
        model.UserId = UserId;
        // Computed before the await so it reflects the query values of this save, not ones set
        // during the call.
        var redirectPage = GetRedirectPage();

        // Set before the await so a second save request during the update is ignored by the guard
        // above.
        _isSaving = true;

        try
        {
            await DocPasswords.Update(model);
            if (IsCurrentContext(contextVersion))
            {
                NavigationManager.NavigateTo(redirectPage);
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
                _isSaving = false;
            }
        }
    }

    private bool IsCurrentContext(int contextVersion)
    {
        return !_isDisposed && contextVersion == _contextVersion;
    }

    public void Dispose()
    {
        _isDisposed = true;
        _contextVersion++;
        // Revoking access makes reveal calls still in progress return an empty string.
        _hasAccess = false;
        _model = null;
    }

    private string GetRedirectPage()
    {
        // A positive AccountId selects the account password list, built from OrgItemId, PackageId
        // and the account id as an invariant-culture query value (AccountId 42 gives "42");
        // otherwise, including 0 from a missing query value, the user's password list is used.
        if (AccountId > 0)
        {
            return UrlInfo.BuildUrl(
                Control.SpaceExchangeServer_UserViewPasswords,
                orgItemId: OrgItemId,
                packageId: PackageId,
                queryParams: new QueryParams
                {
                    { QueryParam.SpaceExchangeServer_All_AccountId, AccountId.ToString(CultureInfo.InvariantCulture) }
                });
        }

        return UrlInfo.BuildUrl(Control.DocumentationPasswords_Index, UserId);
    }
}
