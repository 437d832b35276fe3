/*
 * Blazor component code-behind whose only state is the DpmPropertiesUi object handed down by its
 * parent.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureBackupsDashboard.Details;

public partial class DPM
{
    /// <summary>
    /// Set by the parent through Blazor parameter binding, so it is replaced whenever the parent
    /// re-renders with a new value.
    /// </summary>
    [Parameter] 
    public required DpmPropertiesUi Properties { get; set; }
}
