/*
 * Keeps the model's location in step with the chosen location and passes the loaded location
 * details to the parent. LocationChanged handles a pick from the UI and raises OnLocationChanged.
 * ApplyOrganizationUser copies an existing user's location and manager rule without raising it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;

public partial class LocationSection
{
    [Inject] protected ILocationsController Controller { get; set; } = null!;
    [Inject] protected IJSRuntime Js { get; set; } = null!;
    [Parameter] public EventCallback<OrganizationLocationUi?> OnLocationChanged { get; set; }
    [Parameter] public OrgUserCreationModel Model { get; set; } = null!;
    [Parameter] public int OrgItemId { get; set; }

    public async Task LocationChanged(int locationId)
    {
        if (Model is null || locationId == Model.Location)
        {
            return;
        }
        // The spinner stays up until the method ends, so it covers both the lookup and the
        // parent's callback.
        await using var spinner = await JsHelper.ShowSpinner(Js);
        // Set before the lookup, so the model keeps the new id even if the lookup throws.
        Model.Location = locationId;

        var location = await Controller.GetOrganizationLocation(OrgItemId, locationId);

        await OnLocationChanged.InvokeAsync(location);
    }

    public async Task ApplyOrganizationUser(OrganizationUserUi? user)
    {
        if (Model is null || user is null || !user.OrganizationLocationId.HasValue)
        {
            return;
        }

        var location = await Controller.GetOrganizationLocation(OrgItemId, user.OrganizationLocationId.Value);
        // A location excluded from the manager requirement turns RequireManager off; otherwise it
        // is turned on.
        Model.CreationOptions.RequireManager = !location.ExcludeFromManagerRequirement;

        Model.Location = user.OrganizationLocationId.Value;
        StateHasChanged();
    }
}
