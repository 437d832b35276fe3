/*
 * Base component for home-widget tabs. It holds the user, package and organization-item ids, the
 * widget settings and the menu controls that a parent passes in. BuildUrl combines those ids with
 * a control to produce a link through UrlInfo.BuildUrl.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;

public class BaseTab : ComponentBase
{
    [Inject]
    public IPackageQuotasController PackageQuotasController { get; set; }
    
    [Parameter]
    public int UserId { get; set; }
    
    [Parameter]
    public int? PackageId { get; set; }
        
    [Parameter]
    public int? OrgItemId { get; set; }

    [Parameter]
    public WidgetSettingsUi Settings { get; set; } 
    
    /// <summary>
    /// Defaults to an empty set, so a tab that gets no menu items can still enumerate this
    /// collection without a null check.
    /// </summary>
    [Parameter]
    public HashSet<Control> MenuItems { get; set; } = new HashSet<Control>();

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

    }

     /// <summary>
     /// PackageId and OrgItemId may be null and are passed through unchanged, along with UserId.
     /// </summary>
     protected string BuildUrl(Control control)
     {
        return UrlInfo.BuildUrl(
            control,
            UserId,
            PackageId,
            OrgItemId);
     }
}
