/*
 * Shows an asset's title header, with its icon, name and status labels, plus an Actions dropdown
 * for users who may update assets. On initialization it loads the asset through the shared memory
 * cache, storing the pending task rather than the result so that components asking for the same
 * user and asset at once share one request. Nothing is rendered until that load succeeds. Choosing
 * the replace action asks the user whether to copy data from the original, then navigates to the
 * add-asset page with the replaced id and that answer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using AssetDispositionStatusUi = TalleRex.Core.WebPortal.Dto.AssetManager.AssetDispositionStatusUi;
using AssetDispositionSubStatusUi = TalleRex.Core.WebPortal.Dto.AssetManager.AssetDispositionSubStatusUi;
using AssetManagerAssetUi = TalleRex.Core.WebPortal.Dto.AssetManager.AssetManagerAssetUi;
using Control = TalleRex.Core.WebPortal.Shared.Consts.Control;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;

/// <summary>
/// Implements IDisposable only to set a flag that stops navigation after an awaited confirmation if
/// the component has already been removed.
/// </summary>
public class AssetDetailsHeader : ComponentBase, IDisposable
{
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IMemoryCache MemoryCache { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IAssetManagerAssetsController AssetManagerAssetsController { get; set; } = null!;
    [Inject] private ILogger<AssetDetailsHeader> Logger { get; set; } = null!;

    private AssetManagerAssetUi? _asset = null;
    private bool _disposed;


    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Rendering nothing while the asset is null also covers a failed load, since the catch in
        // OnInitializedAsync leaves the field unset.
        if (_asset is not null)
        {
            // Using this approach to avoid a blank space pushing content down before the asset is loaded
            __builder.OpenElement(0, "header");
            __builder.AddAttribute(1, "class", "asset-details-header");

            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "asset-details-icon");
            __builder.OpenElement(4, "i");
            __builder.AddAttribute(5, "class", IconsHelper.Class(Control.DocumentationAssetManager_AssetIndex.Icon));
            __builder.AddAttribute(6, "aria-hidden", "true");
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "class", "asset-details-heading");
            __builder.OpenElement(9, "h1");
            __builder.AddContent(10, _asset.Name);
            __builder.CloseElement();

            __builder.OpenElement(11, "div");
            __builder.AddAttribute(12, "class", "asset-details-statuses");
            __builder.OpenElement(13, "span");
            __builder.AddAttribute(14, "class", "asset-details-status");
            __builder.AddContent(15, LocalizationHelper.Localize(_asset.DispositionStatus));
            __builder.CloseElement();
            // A sub-status label is added only when the main status allows one and a sub-status
            // value is present; either condition alone renders nothing.
            if (_asset.DispositionStatus.ShowDispositionSubStatus())
            {
                if (_asset.DispositionSubStatus.HasValue)
                {
                    __builder.OpenElement(16, "span");
                    __builder.AddAttribute(17, "class", "asset-details-status");
                    __builder.AddContent(18, LocalizationHelper.Localize(_asset.DispositionSubStatus.Value));
                    __builder.CloseElement();
                }
            }
            if (!_asset.IsActive)
            {
                __builder.OpenElement(19, "span");
                __builder.AddAttribute(20, "class", "asset-details-status");
                __builder.AddContent(21, LocalizationHelper.Localize<AssetDetailsHeader>(this, "Inactive"));
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.CloseElement();

            // The actions dropdown is wrapped in Authorize with Update access, so users without
            // that right see the header without any actions.
            __builder.OpenComponent<Authorize>(22);
            __builder.AddAttribute(23, "Control", Control.DocumentationAssetManager_AssetIndex);
            __builder.AddAttribute(24, "Access", (AuthAccessType?)AuthAccessType.Update);
            __builder.AddAttribute(25, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(addAccess => __builder2 =>
            {
                __builder2.OpenElement(26, "div");
                __builder2.AddAttribute(27, "class", "asset-details-actions");
                __builder2.OpenComponent<DropdownSelector<string>>(28);
                __builder2.AddAttribute(29, "Items", ReplaceActions);
                __builder2.AddAttribute(30, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, OnActionSelected));
                __builder2.AddAttribute(31, "DefaultLabel", LocalizationHelper.Localize<AssetDetailsHeader>(this, "Actions"));
                __builder2.AddAttribute(32, "HideCheckmarks", true);
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();

            __builder.CloseElement();
        }
    }

    [Parameter]
    [EditorRequired]
    public int UserId { get; set; }
    [Parameter]
    [EditorRequired]
    public int AssetId { get; set; }
    /// <summary>
    /// Builds a new one-item array on each access; its "replace" value is the only action
    /// OnActionSelected handles.
    /// </summary>
    private DropdownSelectorItem<string>[] ReplaceActions => new[]
    {
        new DropdownSelectorItem<string>("replace", LocalizationHelper.Localize<AssetDetailsHeader>(this, "ReplaceAsset")),
    };

    protected override async Task OnInitializedAsync()
    {
        // Copied to a local so the cache factory and the error log use the id this load started
        // with, even if the parameter is reassigned during the await.
        var assetId = AssetId;
        var cacheKey = CacheKey(UserId, assetId);
        Task<AssetManagerAssetUi>? assetTask = null;
        try
        {
            // The cached value is the Task itself, so a second caller within the sliding window
            // reuses the in-flight or completed request. Each read resets the 5-minute expiry.
            assetTask = MemoryCache.GetOrCreate(cacheKey, entry =>
            {
                entry.SlidingExpiration = TimeSpan.FromMinutes(5);
                return AssetManagerAssetsController.GetAsset(assetId);
            })!;
            // A faulted task rethrows here, and the catch below handles it.
            _asset = await assetTask!;
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Failed to load asset {AssetId} for user {UserId}", assetId, UserId);
            // Removes the entry only if it still holds this failed task, so it never drops a newer
            // entry another caller stored in the meantime. Without the removal, the faulted task
            // would keep being served until it expired.
            if (assetTask is not null && MemoryCache.Get(cacheKey) == assetTask)
                MemoryCache.Remove(cacheKey);
        }
    }

    /// <summary>
    /// Value-tuple key compared by value; including the component type keeps these entries apart
    /// from other cache users keyed on the same two ids.
    /// </summary>
    private static object CacheKey(int userId, int assetId) => (typeof(AssetDetailsHeader), userId, assetId);

    /// <summary>
    /// Lets other code drop the cached asset, for example after editing it, so the next header
    /// instance reloads it.
    /// </summary>
    public static void Invalidate(IMemoryCache cache, int userId, int assetId)
    {
        cache.Remove(CacheKey(userId, assetId));
    }

    private async Task OnActionSelected(string action)
    {
        if (action is not "replace")
            return;

        var copyDataFromOrigin = await JsHelper.ConfirmYesNo(Js, LocalizationHelper.Localize<AssetDetailsHeader>(this, "ConfirmCopyDataFromOrigin"),
            "fal fa-repeat", true);

        // The confirmation waits on the user, so the component may be gone by the time it returns.
        if (_disposed)
            return;

        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetAdd, UserId, queryParams: new QueryParams
        {
            { QueryParam.DocumentationAssets_ReplaceId, $"{AssetId}" },
            { QueryParam.DocumentationAssets_CopyDataFromOrigin, $"{copyDataFromOrigin}" },
        }));
    }

    public void Dispose() => _disposed = true;
}
