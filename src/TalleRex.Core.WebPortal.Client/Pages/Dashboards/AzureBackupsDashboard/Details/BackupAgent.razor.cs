/*
 * Partial Razor component class whose single parameter carries backup agent properties supplied by
 * a parent component.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureBackupsDashboard.Details;

public partial class BackupAgent {
    /// <summary>
    /// Has no initializer, so it stays null until a parent sets it.
    /// </summary>
    [Parameter]
    public BackupAgentPropertiesUi Properties { get; set; }
}
