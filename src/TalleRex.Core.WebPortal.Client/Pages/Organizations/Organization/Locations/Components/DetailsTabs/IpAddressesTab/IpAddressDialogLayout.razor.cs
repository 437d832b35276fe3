using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Locations.Components.DetailsTabs.IpAddressesTab;

/// <summary>
/// Wraps the dialog content in a styled container.
/// </summary>
public partial class IpAddressDialogLayout : ComponentBase
{
    /// <summary>The dialog form content.</summary>
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    /// <summary>Optional CSS class for the layout wrapper.</summary>
    [Parameter]
    public string CssClass { get; set; }
}
