/*
 * Loads one quota of a package from the package quotas controller when the component initializes,
 * and renders it as a labeled quota viewer. LoadQuota stores the result in _quota. On failure it
 * shows a toast through the JS runtime and leaves _quota as it was, so on first load nothing is
 * rendered. BuildRenderTree emits nothing until _quota is set. It then nests a QuotaViewer inside
 * a FlexLabel, passing the allocated value as QuotaValue and the remaining amount as
 * QuotaAvailable.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Shared.Quotas;

public class Quota : ComponentBase
{
    /// <summary>
    /// Null until the first successful load; rendering is gated on it.
    /// </summary>
    private QuotaValueInfoUi? _quota;

    [Inject]
    public IJSRuntime Js { get; set; }

    [Inject]
    public IPackageQuotasController PackageQuotasController { get; set; }

    [Parameter] public int PackageId { get; set; }
    [Parameter] public string Label { get; set; }
    [Parameter] public QuotaUi QuotaType { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await LoadQuota();
    }

    /// <summary>
    /// Calling this outside the component lifecycle or an event handler does not re-render by
    /// itself, so the caller must trigger a render for the new value to appear.
    /// </summary>
    public async Task LoadQuota()
    {
        try
        {
            _quota = await PackageQuotasController.GetQuota(PackageId, QuotaType);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_quota != null)
        {
            // The Body fragment runs later, during rendering, so it reads this non-null local and
            // not the field.
            var quota = _quota;
            builder.OpenComponent<FlexLabel>(0);
            builder.AddComponentParameter(1, "Label", Label);
            builder.AddAttribute(2, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<QuotaViewer>(3);
                body.AddComponentParameter(4, "QuotaTypeId", quota.QuotaTypeId);
                body.AddComponentParameter(5, "QuotaUsedValue", quota.QuotaUsedValue);
                // Example: allocated 10 and used 4 give QuotaAvailable 6 below.
                body.AddComponentParameter(6, "QuotaValue", quota.QuotaAllocatedValue);
                body.AddComponentParameter(7, "PackageId", PackageId);
                // What is left of a limited quota; -1 (unlimited) drops the "available" text.
                body.AddComponentParameter(8, "QuotaAvailable", quota.QuotaAllocatedValue != -1 ? quota.QuotaAllocatedValue - quota.QuotaUsedValue : -1);
                body.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
