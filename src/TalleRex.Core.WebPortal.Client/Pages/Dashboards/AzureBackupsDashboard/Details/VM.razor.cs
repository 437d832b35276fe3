/*
 * Code-behind exposing a VM properties object that the parent component supplies for rendering.
 */
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureBackupsDashboard.Details
{
    public partial class VM : ComponentBase
    {
        [Parameter] public Dto.Dashboards.Backups.Azure.VmPropertiesUi Properties { get; set; }
    }
}
