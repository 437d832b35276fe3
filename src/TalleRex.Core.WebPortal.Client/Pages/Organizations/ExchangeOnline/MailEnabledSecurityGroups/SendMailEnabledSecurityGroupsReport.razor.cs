/*
 * Renders a page, restricted to authorized users, at the send-report route. It places a
 * RunSendReportTask component inside a PageContainerExt bound to the mail-enabled security groups
 * report control. The organization item and package ids are read from the query string and passed
 * through unchanged, with a fixed task id and a localized task name. The page keeps no state
 * beyond those two ids.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.MailEnabledSecurityGroups
{

    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/exchange-online/mail-enabled-security-groups/send-report")]
    public class SendMailEnabledSecurityGroupsReport : ComponentBase
    {
        /// <summary>
        /// Filled from the orgItemId query key; when the key is absent the default 0 is what
        /// reaches the task component.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        [Parameter, SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Sequence numbers let the renderer match elements between renders, so each must stay
            // unique and constant for its position.
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "send-report-page");
            __builder.AddAttribute(2, "b-l5f9mf8m3x");
            __builder.OpenComponent<PageContainerExt>(3);
            __builder.AddComponentParameter(4, "Control", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Shared.Consts.Control>(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_EoMailEnabledSecurityGroupsReport));
            __builder.AddComponentParameter(5, "ContainerClass", "");
            __builder.AddComponentParameter(6, "BodyClass", "send-report-body");
            // The task component appears only where PageContainerExt renders its ChildContent.
            __builder.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<RunSendReportTask>(8);
                __builder2.AddComponentParameter(9, "TaskId", "SCHEDULE_TASK_EXCHANGEONLINE_MESG_REPORT");
                __builder2.AddComponentParameter(10, "OrgItemId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(OrgItemId));
                __builder2.AddComponentParameter(11, "PackageId", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(PackageId));
                // The task name is looked up through LocalizationHelper, keyed by this page type
                // and the given text.
                __builder2.AddComponentParameter(12, "ReportTaskName", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(LocalizationHelper.Localize<SendMailEnabledSecurityGroupsReport>(this,"Send MailEnabledSecurityGroupsReport", null)));
                __builder2.CloseComponent();
            }
            ));
            // Closes run in reverse order of opening: container first, then the outer div.
            __builder.CloseComponent();
            __builder.CloseElement();
        }
    }
}
