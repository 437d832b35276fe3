/*
 * Shows an email summary letter for the package given by the "packageId" query parameter and lets
 * the user send it. Initialization loads the package, redirects to the space home page if it does
 * not exist, and otherwise fetches the letter model for the package owner's user id, then fills in
 * the letter body. LoadContent pushes that body into the iframe through JS interop. HandleSubmit
 * sends the letter to the To and Cc addresses, and _isLoading and _isSending are reset in finally
 * blocks.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics;

using Components;
using Components.FormControls;
using Components.Helpers;
using Controllers.Packages;
using Dto.Packages;
using Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;
using Shared;

[Authorize]
[Layout(typeof(Shared.MainLayout))]
public partial class SpaceSummaryLetter
{
    [Inject]
    private IInnerJS<SpaceSummaryLetter> innerJs { get; set; }

    [Inject]
    private NavigationManager Nav { get; set; }

    [Inject]
    private IPackageController PackageController { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    private SpaceSummaryLetterUi _model = new();

    [Parameter] [SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }

    private bool _isLoading;
    private bool _isSending;

    ElementReference _iframeRef;

    /// <summary>
    /// The check only needs a non-empty address containing "@", so "a@" passes.
    /// </summary>
    private bool _isFormValid()
    {
        return !string.IsNullOrEmpty(_model.To) && _model.To.Contains("@");
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;
            var package = await PackageController.GetPackage(PackageId);

            if (package is null)
            {
                RedirectSpaceHomePage();
                return;
            }

            // This replaces the whole model, so anything set on the earlier model is discarded
            // here.
            _model = await PackageController.GetPackageSummaryLetter(package.UserId);

            // BindLetter runs after the model swap on purpose, because running it earlier would
            // let the assignment above wipe out the fetched body.
            await BindLetter();
        }
        catch (Exception e)
        {
            await JsHelper.ToastError(JS, e.Message);
        }
        finally
        {
            _isLoading = false;
        }

        await base.OnInitializedAsync();
    }

    private async Task BindLetter()
    {
        try
        {
            _model.EmailContent = await PackageController.GetEvaluatedPackageTemplateBody(PackageId);

            if (string.IsNullOrEmpty(_model.EmailContent))
            {
                _model.EmailContent = LocalizationHelper.Localize<SpaceSummaryLetter>(this, "EmptyBody");
            }
        }
        catch (Exception e)
        {
            // On failure the exception text becomes the letter body, so it shows where the letter
            // would appear.
            _model.EmailContent = e.ToString();
        }
    }

    private async Task LoadContent()
    {
        // An empty body leaves the iframe untouched, and _iframeRef has to be bound by a render
        // before this runs.
        if (string.IsNullOrEmpty(_model.EmailContent))
        {
            return;
        }

        await innerJs.InnerInvokeVoidAsync("setIFrameContent", _iframeRef, _model.EmailContent);
    }

    private void RedirectSpaceHomePage()
    {
        Nav.RedirectTo(RedirectUrl());
    }

    public async Task HandleSubmit()
    {
        try
        {
            _isSending = true;

            if (string.IsNullOrEmpty(_model.To))
            {
                await JsHelper.ToastError(JS, LocalizationHelper.Localize<SpaceSummaryLetter>(this, "EMAIL_FIELD_IS_EMPTY"));
                // Returning inside try still runs finally, which clears _isSending.
                return;
            }

            // A null Cc is sent as an empty string, and both addresses are trimmed.
            await PackageController.SendPackageSummaryLetter(PackageId, _model.To.Trim(), (_model.Cc ?? string.Empty).Trim());

            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<SpaceSummaryLetter>(this, "Success.SPACE_LETTER_SEND"));
        }
        catch (Exception e)
        {
            await JsHelper.ToastError(JS, LocalizationHelper.Localize<SpaceSummaryLetter>(this, "Error.SPACE_LETTER_SEND"));
        }
        finally
        {
            _isSending = false;
        }
    }

    public async ValueTask DisposeAsync()
    {
        await ((IAsyncDisposable)innerJs).DisposeAsync();
    }

    private string RedirectUrl() => UrlInfo.BuildUrl(Consts.Control.SpaceHome_Index, packageId: PackageId);
}
