/*
 * Renders two rows of navigation tabs for the Azure security pages: the main tabs fill the left
 * side and tabs flagged IsFloatRight sit on the right. OnInitializedAsync gets the tab list from
 * the controller through the memory cache and splits it by IsFloatRight. It marks as active each
 * tab whose Key equals the name of SelectedTabType. BuildRenderTree passes both arrays to NavTabs,
 * which receive null until loading completes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity;

public class AzureSecurityTabs : ComponentBase
{
    [Parameter] [EditorRequired] public int PackageId { get; set; }

    [Parameter] [EditorRequired] public int OrgItemId { get; set; }

    [Parameter] public AzureSecurityTabType SelectedTabType { get; set; }

    [Inject] private IAzureSecurityTabsController TabsController { get; set; } = null!;
    [Inject] private IMemoryCache MemoryCache { get; set; } = null!;

    /// <summary>
    /// Both arrays stay null until OnInitializedAsync finishes, and they remain null if the load
    /// throws.
    /// </summary>
    private NavTabItem[]? _navTabItems;
    private NavTabItem[]? _navTabItemsOnRight;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex-grow-1");
        builder.OpenComponent<NavTabs>(4);
        builder.AddComponentParameter(5, "Items", _navTabItems);
        builder.AddComponentParameter(6, "Class", "mb-2");
        builder.CloseComponent();
        builder.CloseElement();
        // Adds the whitespace text node between the two columns.
        builder.AddMarkupContent(7, "\r\n    ");
        builder.OpenElement(8, "div");
        builder.OpenComponent<NavTabs>(9);
        builder.AddComponentParameter(10, "Items", _navTabItemsOnRight);
        builder.AddComponentParameter(11, "Class", "mb-2");
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // The cache key includes both the organization and the package, so each pair gets its own
        // entry. The cached value is the task itself, so concurrent or later callers within five
        // minutes share one controller call. A faulted task is removed so the next load retries.
        var cacheKey = $"AzureSecurityTabs_{OrgItemId}_{PackageId}";
        var cachedTask = MemoryCache.GetOrCreate(cacheKey, async entry =>
        {
            // With sliding expiration, each read of the entry restarts the five-minute window, so
            // a pair that is viewed often keeps its cached tabs.
            entry.SlidingExpiration = TimeSpan.FromMinutes(5);
            return await TabsController.GetAzureSecurityTabs(OrgItemId, PackageId);
        });
        TalleRex.Core.WebPortal.Dto.Common.TabItemUi[]? result;
        try
        {
            result = await cachedTask;
        }
        catch
        {
            MemoryCache.Remove(cacheKey);
            throw;
        }

        // The active flag is computed here rather than cached, so pages with different
        // SelectedTabType values can share one cached result. The Key comparison is exact and
        // case-sensitive.
        _navTabItems = result
            .Where(t => t.IsFloatRight == false)
            .Select(t =>
                new NavTabItem
                {
                    Text = t.Text,
                    Url = t.Url,
                    IsActive = t.Key == SelectedTabType.ToString()
                })
            .ToArray();
        
        _navTabItemsOnRight = result
            .Where(t => t.IsFloatRight)
            .Select(t =>
                new NavTabItem
                {
                    Text = t.Text,
                    Url = t.Url,
                    IsActive = t.Key == SelectedTabType.ToString()
                })
            .ToArray();

        // Requests a render with the newly built tab arrays.
        StateHasChanged();
    }
}
