/*
 * Partial Razor component class whose only parameter lets a parent pass in file share properties.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureBackupsDashboard.Details;

public partial class AzureFileShare 
{
    [Parameter]
    public AzureFileSharePropertiesUi Properties { get; set; }
}
