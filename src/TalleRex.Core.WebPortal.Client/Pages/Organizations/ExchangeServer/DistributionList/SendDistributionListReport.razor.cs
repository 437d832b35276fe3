/*
 * Route page that starts the distribution-lists report task for one organization and package,
 * taken from the orgItemId and packageId query values. It renders a "send-report-page" div holding
 * a PageContainerExt for the SpaceExchangeServer_DlistsReport control. Inside that container sits
 * a RunSendReportTask component, which gets the fixed schedule task id, both ids and the localized
 * "Task.SendReport" label.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DistributionList;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/distribution-lists/report")]
public class SendDistributionListReport : ComponentBase
{
    /// <summary>
    /// Both ids bind only from the query string; when a key is absent the value stays 0 and is
    /// passed on to the report task as 0.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "send-report-page");
        __builder.AddAttribute(2, "b-gxa5ua1i91");
        __builder.OpenComponent<PageContainerExt>(3);
        __builder.AddComponentParameter(4, "Control", RuntimeHelpers.TypeCheck<Control>(Control.SpaceExchangeServer_DlistsReport));
        __builder.AddComponentParameter(5, "ContainerClass", "");
        __builder.AddComponentParameter(6, "BodyClass", "send-report-body");
        __builder.AddAttribute(7, "ChildContent", (RenderFragment) (__builder2 =>
        {
            // This page only passes values through to RunSendReportTask, so changing the task id
            // string changes which scheduled task is requested.
            __builder2.OpenComponent<Pages.Organizations.Shared.RunSendReportTask>(8);
            __builder2.AddComponentParameter(9, "TaskId", "SCHEDULE_TASK_EXCHANGE_DISTRIBUTION_LISTS_REPORT");
            __builder2.AddComponentParameter(10, "OrgItemId", RuntimeHelpers.TypeCheck<int>(this.OrgItemId));
            __builder2.AddComponentParameter(11, "PackageId", RuntimeHelpers.TypeCheck<int>(this.PackageId));
            __builder2.AddComponentParameter(12, "ReportTaskName", RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize(this, "Task.SendReport")));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.CloseElement();
    }
}
