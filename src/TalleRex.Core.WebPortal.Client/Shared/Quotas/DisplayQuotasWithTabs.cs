/*
 * Renders a package's quota groups as a row of clickable tabs, with the quotas of the selected
 * group listed below them. GetQuotasAsync fetches the groups from the ExternalQuotaGroups delegate
 * when it is set, and from the injected package quotas controller otherwise. It keeps only groups
 * that have at least one quota and pulls the selected tab index back into range. While the
 * filtered list is null a spinner is shown, and an empty list leaves just the outer panel.
 * Clicking a tab changes ActiveTabIndex, which picks the group rendered below.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Core.WebPortal.Client.Shared.Quotas;

public class DisplayQuotasWithTabs : ComponentBase
{
    [Parameter]
    public int PackageId { get; set; }
    [Parameter]
    public Func<Task<List<DataSetQuotaGroupUi>>> ExternalQuotaGroups { get; set; }
    [Parameter]
    public bool ExcludeOverridenQuotas { get; set; }

    [Inject]
    private IPackageQuotasController PackageQuotasController { get; set; }

    /// <summary>
    /// Unfiltered result of the last fetch; rendering reads only FilteredQuotaGroups.
    /// </summary>
    public List<DataSetQuotaGroupUi> QuotaGroups { get; set; }
    /// <summary>
    /// Null means not loaded yet and drives the spinner; after a fetch it holds only groups with
    /// quotas, unless the source returned null.
    /// </summary>
    private List<DataSetQuotaGroupUi> FilteredQuotaGroups { get; set; }
    /// <summary>
    /// Index into FilteredQuotaGroups, not QuotaGroups, so it counts only groups that have quotas.
    /// </summary>
    private int ActiveTabIndex { get; set; } = 0;
    /// <summary>
    /// PackageId used by the last fetch; OnParametersSetAsync compares against it to tell whether
    /// the package changed.
    /// </summary>
    private int _loadedPackageId;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "panel");

        if (FilteredQuotaGroups == null)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "panel-content");
            builder.OpenComponent<Spinner>(6);
            builder.AddComponentParameter(7, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
        }
        else if (FilteredQuotaGroups.Any())
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "tab-navigation");
            for (int i = 0; i < FilteredQuotaGroups.Count; i++)
            {
                var group = FilteredQuotaGroups[i];
                // The for-loop variable is shared across iterations, so without this copy every
                // tab's click lambda would see the final value of i (the list count) and no tab
                // would be selectable.
                int index = i;
                if (group != null)
                {
                    builder.OpenElement(11, "div");
                    // Gives "tab-item active" for the selected tab and "tab-item " for the others.
                    builder.AddAttribute(12, "class", "tab-item " + (ActiveTabIndex == index ? "active" : ""));
                    builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetActiveTab(index)));
                    builder.AddAttribute(14, "title", group.GroupTitle);
                    builder.AddContent(16, group.GroupTitle);
                    builder.CloseElement();
                }
            }
            builder.CloseElement();

            // Rechecks the index so a stale ActiveTabIndex cannot index past the list; a selected
            // group without quotas renders nothing below the tabs.
            if (FilteredQuotaGroups != null && FilteredQuotaGroups.Any() && ActiveTabIndex >= 0 && ActiveTabIndex < FilteredQuotaGroups.Count)
            {
                var activeGroup = FilteredQuotaGroups[ActiveTabIndex];
                if (activeGroup != null && activeGroup.Quotas?.Count > 0)
                {
                    builder.OpenElement(17, "div");
                    builder.AddAttribute(18, "class", "panel-container show");
                    builder.OpenElement(20, "div");
                    builder.AddAttribute(21, "class", "panel-content");

                    foreach (var quota in activeGroup.Quotas ?? Enumerable.Empty<QuotaValueInfoUi>())
                    {
                        builder.OpenComponent<FormGroup>(23);
                        builder.AddComponentParameter(24, "Class", "row mb-md-2 quota");
                        // The fragment captures the foreach variable, which is fresh on each
                        // iteration, so every row renders its own quota.
                        builder.AddAttribute(25, "ChildContent", (RenderFragment)(content =>
                        {
                            content.OpenElement(26, "label");
                            content.AddAttribute(27, "class", "col-md-3 quota-label");
                            content.OpenComponent<QuotaTitle>(29);
                            content.AddComponentParameter(30, "Title", quota.QuotaTitle);
                            content.AddComponentParameter(31, "DisplayColon", true);
                            content.CloseComponent();
                            content.CloseElement();

                            content.OpenElement(33, "div");
                            content.AddAttribute(34, "class", "col-md-7 quota-value");
                            content.OpenComponent<QuotaViewer>(36);
                            content.AddComponentParameter(37, "QuotaValue", quota.QuotaAllocatedValue);
                            content.AddComponentParameter(38, "QuotaName", quota.QuotaName);
                            content.AddComponentParameter(39, "PackageId", PackageId);
                            content.AddComponentParameter(40, "QuotaUsedValue", quota.QuotaUsedValue);
                            content.AddComponentParameter(41, "QuotaUsedOthersValue", -1);
                            content.AddComponentParameter(42, "QuotaTypeId", quota.QuotaTypeId);
                            // Remaining amount is allocated minus used, for example 10 - 4 = 6; an
                            // allocation of -1 is passed through as -1 instead of being subtracted
                            // from.
                            content.AddComponentParameter(43, "QuotaAvailable", quota.QuotaAllocatedValue != -1 ? quota.QuotaAllocatedValue - quota.QuotaUsedValue : -1);
                            content.AddComponentParameter(44, "ShowQuotaLabelIcon", true);
                            content.CloseComponent();
                            content.CloseElement();
                        }));
                        builder.CloseComponent();
                    }

                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
        }

        builder.CloseElement();
    }

    /// <summary>
    /// When PackageId is 0 or less nothing is fetched, so FilteredQuotaGroups stays null and the
    /// spinner keeps showing. A successful load here records _loadedPackageId, so the
    /// OnParametersSetAsync call that follows skips a second fetch unless the result was null.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (PackageId > 0)
        {
            await GetQuotasAsync();
        }
        await base.OnInitializedAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        // This reloads while nothing is loaded yet, or when PackageId differs from the one last
        // loaded. Other later parameter changes do not fetch again.
        if (PackageId > 0 && (FilteredQuotaGroups == null || PackageId != _loadedPackageId))
        {
            await GetQuotasAsync();
        }
        await base.OnParametersSetAsync();
    }

    private async Task GetQuotasAsync()
    {
        // Recorded before the awaits so the PackageId comparison refers to the package this fetch
        // was started for.
        _loadedPackageId = PackageId;
        if(ExternalQuotaGroups != null)
        {
            QuotaGroups = await ExternalQuotaGroups();
        }
        else
        {
            QuotaGroups = await PackageQuotasController.GetQuotas(PackageId, ExcludeOverridenQuotas);
        }
        // A null QuotaGroups yields a null filtered list, which keeps the spinner visible instead
        // of an empty panel.
        FilteredQuotaGroups = QuotaGroups?.Where(g => g.Quotas?.Count > 0).ToList();

        if (FilteredQuotaGroups == null || FilteredQuotaGroups.Count == 0)
        {
            ActiveTabIndex = 0;
        }
        else if (ActiveTabIndex >= FilteredQuotaGroups.Count)
        {
            ActiveTabIndex = FilteredQuotaGroups.Count - 1;
        }
    }

    private async Task SetActiveTab(int tabIndex)
    {
        // Out-of-range indices and clicks on the already-active tab are ignored, so no state
        // change or render is requested for them.
        if (FilteredQuotaGroups != null && tabIndex >= 0 && tabIndex < FilteredQuotaGroups.Count && ActiveTabIndex != tabIndex)
        {
            ActiveTabIndex = tabIndex;
            await InvokeAsync(StateHasChanged);
        }
    }
}
