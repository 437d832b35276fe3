/*
 * Declares the parameters a quota progress bar receives from its parent: the package and quota
 * type that identify the quota, its used and allocated values, two behavior flags, child content
 * to show, and a click callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;

namespace TalleRex.Core.WebPortal.Client.Shared.Quotas;

public class ProgressBar : ComponentBase
{
    [Parameter] public long PackageId { get; set; } = 0;
    [Parameter] public long QuotaTypeId { get; set; } = 0;
    [Parameter] public long QuotaUsedValue { get; set; } = 0;
    [Parameter] public long QuotaValue { get; set; } = 0;
    [Parameter] public bool QuotaCanBeIncreased { get; set; }
    [Parameter] public bool QuotaDashboardMode { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public EventCallback<MouseEventArgs> OnClick { get; set; }
}
