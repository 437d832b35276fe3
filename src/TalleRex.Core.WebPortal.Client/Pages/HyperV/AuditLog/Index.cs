/*
 * Shows the general audit log for Hyper-V virtual machines. It wraps the shared account audit log
 * component in a page container tied to the VDC audit log control, and passes the source "VPS" to
 * it. The query-bound PackageId is never read while this page builds its render tree.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using AuditLogComponent = TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog.AuditLog;
using MainLayout = TalleRex.Core.WebPortal.Client.Shared.MainLayout;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.AuditLog
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/hyper-v/virtual-machines/general-audit-log")]
    public class Index : ComponentBase
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are literal constants so the renderer's diff can match frames from
            // one render to the next; they must never be computed at runtime.
            builder.OpenComponent<PageContainerExt>(0);
            builder.AddComponentParameter(1, "Control", Control.SpaceVPS2016_VdcAuditLog);
            builder.AddComponentParameter(2, "ContainerClass", "");
            // The lambda runs only when the container renders its child content, and then it
            // writes into the container's own builder.
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<AuditLogComponent>(4);
                content.AddComponentParameter(5, "Source", "VPS");
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
