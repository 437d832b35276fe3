/*
 * Renders an authorized page that sends the Exchange Online distribution-lists report: the
 * `orgItemId` and `packageId` query values feed a `RunSendReportTask` component. That component
 * sits inside a `PageContainerExt` bound to the distribution-lists report control. A fixed task
 * identifier and a localized task name go along with the query values.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList
{
    [Layout(typeof(MainLayout))]
    [Route("/organizations/exchange-online/distribution-lists/send-report")]
    [Authorize]
    public class SendExchangeOnlineDistributionListsReport : ComponentBase
    {
        /// <summary>
        /// A missing `orgItemId` query value leaves this at the `int` default of 0, and that 0 is
        /// passed on unchanged.
        /// </summary>
        [SupplyParameterFromQuery(Name = "orgItemId")]
        [Parameter]
        public int OrgItemId { get; set; }

        [SupplyParameterFromQuery(Name = "packageId")]
        [Parameter]
        public int PackageId { get; set; }

        /// <summary>
        /// Sequence numbers are fixed literals, so the diff can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "send-report-page");
            builder.OpenComponent<PageContainerExt>(2);
            builder.AddComponentParameter(3, "Control", Control.SpaceExchangeServer_EoDlistsReport);
            builder.AddComponentParameter(4, "ContainerClass", "");
            builder.AddComponentParameter(5, "BodyClass", "send-report-body");
            // The nested fragment renders through its own builder, and it continues the numbering
            // from 7.
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<RunSendReportTask>(7);
                content.AddComponentParameter(8, "TaskId", "SCHEDULE_TASK_EXCHANGEONLINE_DISTRIBUTION_LISTS_REPORT");
                // The values are read when the fragment runs, so a query-string change reaches the
                // task component on the next render.
                content.AddComponentParameter(9, "OrgItemId", OrgItemId);
                content.AddComponentParameter(10, "PackageId", PackageId);
                content.AddComponentParameter(11, "ReportTaskName",
                    LocalizationHelper.Localize(this, "Send ExchangeOnlineDistributionsListReport"));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
