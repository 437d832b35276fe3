/*
 * Code-behind for a page that lists an asset's predecessors, lets the user view one in a modal and
 * replaces the current asset with a chosen one. On initialization it checks documentation access
 * for the asset in the `Id` query parameter. `GetPredecessorsAsync` supplies rows for the table.
 * `ShowPredecessor` opens the modal and loads one predecessor. `ReplaceCurrent` replaces the asset
 * after the user confirms, then navigates to the asset's edit page. A version counter, bumped on
 * every load, modal close and disposal, discards late responses, and `_isDisposed` stops toasts
 * and navigation once the page is gone.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets;

[Authorize]
public partial class Predecessors : IDisposable
{
    #region Private Fields

    /// <summary>
    /// Predecessor shown in the modal; null while it is loading, after a reset, or when its load
    /// failed.
    /// </summary>
    private AssetManagerAssetUi? _predecessor;
    private ModalDialog? _modal;
    private ISimpleTable? _table;
    private bool _hasAccess;
    private bool _loadFailed;
    /// <summary>
    /// Starts true so the page waits until the access check in `OnInitializedAsync` has finished.
    /// </summary>
    private bool _isLoading = true;
    private bool _isReplacing;
    private bool _isDisposed;
    private bool _isPredecessorLoading;
    /// <summary>
    /// Zero means no predecessor is open in the modal.
    /// </summary>
    private int _openedPredecessorId;
    /// <summary>
    /// Each load captures its own value of this counter and applies its result only if the value is
    /// still current.
    /// </summary>
    private int _predecessorVersion;

    #endregion

    #region Public Properties

    [Inject]
    public IJSRuntime Js { get; set; } = default!;

    [Inject]
    public IAssetManagerAssetsController AssetManagerAssetsController { get; set; } = default!;

    [Inject]
    public IDocAccessController DocAccessController { get; set; } = default!;

    [Inject]
    public NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    public IconsService Icons { get; set; } = default!;

    [Inject]
    public IMemoryCache MemoryCache { get; set; } = default!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    #endregion

    #region Protected Methods

    /// <summary>
    /// If the access check throws, `_hasAccess` stays false and a toast is shown; `_isLoading` is
    /// cleared either way.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _hasAccess = await DocAccessController.HasDocumentationAccess(DocItemType.Asset, Id);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// On failure the method sets `_loadFailed` and returns an empty array, so the table shows no
    /// rows. The flag is reset at the start of every call.
    /// </summary>
    private async Task<AssetManagerAssetPredecessorRow[]> GetPredecessorsAsync()
    {
        try
        {
            _loadFailed = false;
            return await AssetManagerAssetsController.GetAssetPredecessors(Id);
        }
        catch (Exception ex)
        {
            _loadFailed = true;
            await ErrorHelper.ToastError(Js, ex);
            return [];
        }
    }

    /// <summary>
    /// `_isReplacing` blocks a second replacement while one is running. It is cleared in `finally`,
    /// which also covers a cancelled confirmation.
    /// </summary>
    private async Task ReplaceCurrent(int predecessorId)
    {
        if (_isReplacing || _isDisposed)
            return;

        _isReplacing = true;
        try
        {
            // `_isDisposed` is checked again here because the user may leave the page while the
            // confirmation dialog is open.
            if (!await JsHelper.Confirm(Js, LocalizationHelper.Localize<Predecessors>(this, "ReplaceConfirmation"), "fal fa-repeat", true) || _isDisposed)
                return;

            // The spinner is disposed when the method leaves this scope, after navigation and the
            // toast or on an exception.
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
            await AssetManagerAssetsController.ReplaceCurrentAssetWithPredecessor(predecessorId);
            // The cached header for this user and asset is cleared so the edit page does not show
            // the data from before the replacement.
            AssetDetailsHeader.Invalidate(MemoryCache, UserId, Id);

            if (_isDisposed)
                return;

            NavigationManager.NavigateTo(
                UrlInfo.BuildUrl(
                    Control.DocumentationAssetManager_AssetEditGeneral,
                    UserId,
                    queryParams: new() { { QueryParam.Id, $"{Id}" } }),
                replace: false);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Predecessors>(this, "ReplacedSuccessfully"));
        }
        catch (Exception ex)
        {
            if (!_isDisposed)
                await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isReplacing = false;
        }
    }

    /// <summary>
    /// The old predecessor is cleared and the page re-rendered before the dialog opens, so the
    /// modal never shows the previous record.
    /// </summary>
    private async Task ShowPredecessor(int predecessorId)
    {
        if (_isDisposed)
            return;

        _openedPredecessorId = predecessorId;
        _predecessor = null;
        _isPredecessorLoading = true;
        StateHasChanged();
        await _modal!.OpenDialog();
        await LoadPredecessor();
    }

    /// <summary>
    /// Does nothing when no predecessor is open, for example after the modal was closed.
    /// </summary>
    private Task ReloadPredecessor()
    {
        if (_openedPredecessorId <= 0)
            return Task.CompletedTask;

        return LoadPredecessor();
    }

    /// <summary>
    /// For example, opening predecessor 5 sets the version to 1. A reload then sets it to 2. If the
    /// response for version 1 arrives after that, `IsCurrentPredecessor(1)` is false and the result
    /// is dropped. Closing the modal also advances the version.
    /// </summary>
    private async Task LoadPredecessor()
    {
        int predecessorId = _openedPredecessorId;
        int predecessorVersion = ++_predecessorVersion;

        _isPredecessorLoading = true;
        _predecessor = null;
        StateHasChanged();

        try
        {
            AssetManagerAssetUi predecessor = await AssetManagerAssetsController.GetAssetPredecessor(predecessorId);

            if (IsCurrentPredecessor(predecessorVersion))
                _predecessor = predecessor;
        }
        catch (Exception ex)
        {
            if (IsCurrentPredecessor(predecessorVersion))
                await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            if (IsCurrentPredecessor(predecessorVersion))
            {
                _isPredecessorLoading = false;
                StateHasChanged();
            }
        }
    }

    private void OnModalClosed()
    {
        ResetPredecessor();
    }

    private void ResetPredecessor()
    {
        // Advancing the version makes any load still in flight discard its result.
        _predecessorVersion++;
        _openedPredecessorId = 0;
        _predecessor = null;
        _isPredecessorLoading = false;
    }

    private bool IsCurrentPredecessor(int predecessorVersion)
    {
        return !_isDisposed && predecessorVersion == _predecessorVersion;
    }

    /// <summary>
    /// Does nothing after disposal, without access, or before the table reference has been set.
    /// </summary>
    private Task Reload()
    {
        if (_isDisposed || !_hasAccess || _table == null)
            return Task.CompletedTask;

        return _table.Reload();
    }

    /// <summary>
    /// Advancing the version drops pending predecessor loads, and clearing `_hasAccess` turns later
    /// `Reload` calls into no-ops.
    /// </summary>
    public void Dispose()
    {
        _isDisposed = true;
        _predecessorVersion++;
        _hasAccess = false;
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Null, empty and whitespace-only values are shown as an em dash.
    /// </summary>
    private static string DisplayValue(string? value)
    {
        if (!string.IsNullOrWhiteSpace(value))
            return value;

        return "—";
    }

    /// <summary>
    /// `ToLocalTime` converts UTC and unspecified kinds from UTC. `"d"` gives the current culture's
    /// short date pattern.
    /// </summary>
    private static string FormatDate(DateTime value)
    {
        return value.ToLocalTime().ToString("d", CultureInfo.CurrentCulture);
    }

    private static string FormatTime(DateTime value)
    {
        // `"T"` is the current culture's long time pattern, which includes seconds.
        return value.ToLocalTime().ToString("T", CultureInfo.CurrentCulture);
    }
    #endregion
}
