/*
 * Routable page in the main layout, shown only to authorized users, that takes the virtual machine
 * and package identifiers from the query string.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.EditTabs
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/hyper-v/virtual-machines/audit-log")]
    public partial class AuditLogs : ComponentBase
    {
        /// <summary>
        /// Filled from the "id" query value and left at 0 when that value is absent.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int Id { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }
    }
}
