/*
 * Renders a panel of quota groups for one package, each group as a header followed by one row per
 * quota that shows the quota's title and a QuotaViewer. The groups come from the
 * ExternalQuotaGroups callback when one is given, and otherwise from the package quotas controller
 * queried with PackageId and ExcludeOverridenQuotas. They are loaded once on initialization and
 * reloaded only when PackageId or ExcludeOverridenQuotas changes, with the last-loaded values kept
 * in two fields for that comparison. Until the first load finishes, QuotaGroups is null and a
 * spinner is shown instead.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.Quotas;

public class DisplayQuotas : ComponentBase
{
    [Inject] private IPackageQuotasController PackageQuotasController { get; set; }
    [Inject] private IStringLocalizer<DisplayQuotas> loc { get; set; }

    [Parameter] public int PackageId { get; set; }

    [Parameter] public Func<Task<List<DataSetQuotaGroupUi>>> ExternalQuotaGroups { get; set; }

    [Parameter] public bool ExcludeOverridenQuotas { get; set; }

    /// <summary>
    /// Null means not loaded yet, and BuildRenderTree shows the spinner in that state.
    /// </summary>
    public List<DataSetQuotaGroupUi> QuotaGroups { get; set; }

    /// <summary>
    /// Parameter values used for the last load, compared in OnParametersSetAsync to detect a
    /// change.
    /// </summary>
    private int _previousPackageId;

    private bool _previousExcludeOverridenQuotas;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "panel");
        if (QuotaGroups == null)
        {
            __builder.OpenComponent<Components.FormControls.Spinner>(2);
            __builder.AddComponentParameter(3, "DisplayLabel", true);
            __builder.CloseComponent();
        }

        // The null-coalescing keeps the loop empty while loading. A group is skipped only when its
        // Quotas list exists and is empty. With a null Quotas the lifted comparison yields false,
        // its negation is true, and the header is still rendered with no rows.
        foreach (var quotaGroup in QuotaGroups ?? Enumerable.Empty<DataSetQuotaGroupUi>())
            if (!(quotaGroup.Quotas?.Count < 1))
            {
                __builder.OpenElement(4, "div");
                // Only groups whose GroupId equals the first group's keep the plain header class,
                // and every other group gets rounded-0 appended.
                __builder.AddAttribute(5, "class",
                    $"panel-hdr bg-primary-500 bg-gradient {(quotaGroup.GroupId == QuotaGroups?.First().GroupId ? string.Empty : "rounded-0")}");
                __builder.OpenElement(6, "h2");
                __builder.AddContent(7, quotaGroup.GroupTitle);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(8, "\r\n        ");
                __builder.OpenElement(9, "div");
                __builder.AddAttribute(10, "class", "panel-container show");
                __builder.OpenElement(11, "div");
                __builder.AddAttribute(12, "class", "panel-content");
                foreach (var quota in quotaGroup.Quotas ?? Enumerable.Empty<QuotaValueInfoUi>())
                {
                    __builder.OpenComponent<Components.FormGroups.FormGroup>(13);
                    __builder.AddComponentParameter(14, "Class", "row mb-md-2");
                    __builder.AddComponentParameter(15, "ChildContent", (RenderFragment)((__builder2) => {
                        __builder2.OpenElement(16, "label");
                        __builder2.AddAttribute(17, "class", "col-md-3 text-md-right");
                        __builder2.OpenComponent<QuotaTitle>(18);
                        __builder2.AddComponentParameter(19, "Title", quota.QuotaTitle);
                        __builder2.AddComponentParameter(20, "DisplayColon", true);
                        __builder2.CloseComponent();
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(21, "\r\n                        ");
                        __builder2.OpenElement(22, "div");
                        __builder2.AddAttribute(23, "class", "col-md-7");
                        __builder2.OpenComponent<QuotaViewer>(24);
                        __builder2.AddComponentParameter(25, "QuotaValue", quota.QuotaAllocatedValue);
                        __builder2.AddComponentParameter(26, "QuotaName", quota.QuotaName);
                        __builder2.AddComponentParameter(27, "PackageId", PackageId);
                        __builder2.AddComponentParameter(28, "QuotaUsedValue", quota.QuotaUsedValue);
                        // -1 tells QuotaViewer there is no usage elsewhere, so its label counts
                        // only this package's usage.
                        __builder2.AddComponentParameter(29, "QuotaUsedOthersValue", -1);
                        __builder2.AddComponentParameter(30, "QuotaTypeId", quota.QuotaTypeId);
                        // An allocation of -1 marks unlimited and is passed through as -1;
                        // otherwise available is allocated minus used, for example 10 allocated
                        // and 3 used gives 7.
                        __builder2.AddComponentParameter(31, "QuotaAvailable", quota.QuotaAllocatedValue != -1
                            ? quota.QuotaAllocatedValue - quota.QuotaUsedValue
                            : -1);
                        __builder2.CloseComponent();
                        __builder2.CloseElement();
                    }));
                    __builder.CloseComponent();
                }

                __builder.CloseElement();
                __builder.CloseElement();
            }

        __builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        await GetQuotasAsync();
        // Recording the loaded values here stops the OnParametersSetAsync call that follows
        // initialization from fetching the same data a second time.
        _previousPackageId = PackageId;
        _previousExcludeOverridenQuotas = ExcludeOverridenQuotas;

        await base.OnInitializedAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Only these two parameters trigger a reload, so a new ExternalQuotaGroups delegate on its
        // own does not.
        if (_previousPackageId != PackageId || _previousExcludeOverridenQuotas != ExcludeOverridenQuotas)
        {
            await GetQuotasAsync();
            _previousPackageId = PackageId;
            _previousExcludeOverridenQuotas = ExcludeOverridenQuotas;
            StateHasChanged();
        }

        await base.OnParametersSetAsync();
    }

    private async Task GetQuotasAsync()
    {
        // The callback takes precedence, and the controller is queried only when no callback is
        // supplied.
        QuotaGroups = ExternalQuotaGroups != null
            ? await ExternalQuotaGroups()
            : await PackageQuotasController.GetQuotas(PackageId, ExcludeOverridenQuotas);
    }
}
