/*
 * Shows how many items the runspace cache holds, with icons to clean expired items and to refresh
 * the count. The count is fetched on initialization, from the refresh icon, after each cleanup and
 * through the public Refresh. Two flags drive the render. While a cleanup runs, both icons give
 * way to a spinner. While a count request runs, the refresh icon is replaced by an empty
 * placeholder so it can't be clicked again. Each operation calls StateHasChanged around its await
 * so the flag changes reach the screen.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Shared;

[Authorize]
public class RunspaceCacheIndicator : ComponentBase
{
    /// <summary>
    /// Last successfully fetched count, which stays 0 until the first request succeeds.
    /// </summary>
    private int _cacheItemsCount;
    private bool _isClearingCache;
    private bool _isCountRequesting;

    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IStringLocalizer<RunspaceCacheIndicator> L { get; set; } = null!;
    [Inject] private IExchangeOnlineSharedController ExchangeOnlineSharedController { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", L["Items in RunSpaces cache"].Value);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(3, "span");
            content.AddAttribute(4, "class", "runspace-cache-count");
            content.AddContent(5, _cacheItemsCount);
            content.CloseElement();
            // Cleanup state takes precedence over count state. During cleanup neither icon is
            // offered, so no refresh can start from this row mid-cleanup.
            if (!_isClearingCache)
            {
                content.OpenElement(6, "i");
                content.AddAttribute(7, "title", L["Clean expired cache items"].Value);
                content.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CleanExpiredCache));
                content.AddAttribute(9, "class", "fas fa-broom fa-fw ml-2");
                content.CloseElement();
                if (!_isCountRequesting)
                {
                    content.OpenElement(10, "i");
                    content.AddAttribute(11, "title", L["Refresh"].Value);
                    content.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RequestCacheItemsCount));
                    content.AddAttribute(13, "class", "fas fa-repeat fa-fw ml-2");
                    content.CloseElement();
                }
                else
                {
                    // An empty fixed-width icon with the same margin holds the refresh icon's slot
                    // so the row doesn't shift.
                    content.AddMarkupContent(14, "<i class='fas fa-fw ml-2'></i>");
                }
            }
            else
            {
                content.OpenComponent<Spinner>(15);
                content.AddComponentParameter(16, "Class", "ml-2");
                content.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        await RequestCacheItemsCount();
    }

    private async Task RequestCacheItemsCount()
    {
        _isCountRequesting = true;
        // An explicit re-render is needed because this method also runs from the public Refresh,
        // which isn't a UI event handler and so gets no automatic re-render.
        StateHasChanged();
        try
        {
            _cacheItemsCount = await ExchangeOnlineSharedController.CountOfCachedRunspaceItems();
        }
        catch (Exception ex)
        {
            // On failure the error is toasted with a localized message, and the count keeps its
            // previous value.
            await ErrorHelper.ToastError(Js, ex, L["Error while getting count of cached items"], 5000);
        }
        finally
        {
            _isCountRequesting = false;
            StateHasChanged();
        }
    }

    private async Task CleanExpiredCache()
    {
        // Declining the confirmation returns before any flag changes or any server call.
        if (!await JsHelper.Confirm(Js, L["Are you sure you want to clean expired items from RunSpaces cache?"])) return;

        _isClearingCache = true;
        StateHasChanged();
        try
        {
            await ExchangeOnlineSharedController.ClearExpiredItemsOfCache();
            // Re-reads the count after cleanup so the display reflects the removed items. If the
            // cleanup throws, this read is skipped and the old number stays.
            _cacheItemsCount = await ExchangeOnlineSharedController.CountOfCachedRunspaceItems();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, L["Error while cleaning expired items from RunSpaces cache"], 5000);
        }
        finally
        {
            _isClearingCache = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Public entry point for other components that hold a reference to this one and want to
    /// re-query the count. It shares the flag handling of the refresh icon.
    /// </summary>
    public async Task Refresh()
    {
        await RequestCacheItemsCount();
    }
}
