/*
 * Blazor component code-behind that exposes one Microsoft365BackupPropertiesUi object received
 * from its parent.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureBackupsDashboard.Details;

public partial class Microsoft365Backup
{
    /// <summary>
    /// Filled by Blazor parameter binding from the parent, not by a constructor or object
    /// initializer.
    /// </summary>
    [Parameter] 
    public required Microsoft365BackupPropertiesUi Properties { get; set; }
}
