/*
 * Serves /settings/applications/edit by reading two optional integers from the query string and
 * passing them unchanged, with the edit and index Control constants, to ApplicationsEditShared.
 * The page makes no choice of its own between the two keys, and ApplicationsEditShared works out
 * which record, if any, to edit.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Devices;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Devices;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/applications/edit")]
public class ApplicationsEdit : ComponentBase
{
    /// <summary>
    /// Filled from the query key "id"; it stays null when the key is missing or cannot be read as
    /// an int.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public int? Id { get; set; }
    
    /// <summary>
    /// Filled from the query key "IntuneAppId"; it may be set alone, together with Id, or not at
    /// all.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "IntuneAppId")]
    public int? IntuneAppId { get; set; }
    
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        builder.OpenComponent<ApplicationsEditShared>(0);
        // nameof keeps the parameter names equal to these property names, so
        // ApplicationsEditShared must declare parameters called Id and IntuneAppId.
        builder.AddComponentParameter(1, nameof(Id), Id);
        builder.AddComponentParameter(2, nameof(IntuneAppId), IntuneAppId);
        builder.AddComponentParameter(3, "Control", Control.DevicesApplications_Edit);
        builder.AddComponentParameter(4, "ParentControl", Control.DevicesApplications_Index);
        builder.CloseComponent();
    }
}
