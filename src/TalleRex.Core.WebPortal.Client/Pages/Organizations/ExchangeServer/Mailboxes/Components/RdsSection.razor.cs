/*
 * Copies the RDS collection ids held by this component into the shared user-creation model when
 * PopulateModel is called, so an empty selection leaves the model with an empty list.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;

public partial class RdsSection : ComponentBase
{
    private int[] _collections = [];

    [Parameter] [EditorRequired] public required OrgUserCreationModel Model { get; set; }

    [Parameter] [EditorRequired] public int OrgItemId { get; set; }

    public void PopulateModel()
    {
        if (Model == null) return;

        // Assigns a new list each time, replacing whatever RdsCollections held before rather than
        // appending to it.
        Model.RdsCollections = _collections.Select(x => new UserRdsCollectionCreationModel
        {
            Id = x
        }).ToList();
    }
}
