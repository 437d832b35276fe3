/*
 * Prefills the model's two notification recipient addresses when the section initializes. With a
 * positive LocationId, both fields get the primary email of the Exchange account that manages that
 * organization location. Otherwise both get the signed-in user's email.
 */
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;

public partial class SetupLettersSection: ComponentBase
{
    [Parameter, EditorRequired]
    public OrgUserCreationModel Model { get; set; }
        
    [Parameter, EditorRequired]
    public int OrgItemId { get; set; }
        
    [Parameter, EditorRequired]
    public int LocationId { get; set; }
    
    [Inject]
    private ILocationsController LocationsController { get; set; }

    [Inject]
    private IExchangeServerMailboxController MailboxController { get; set; }

    [Inject]
    private IUsersController UsersController { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Creates a model if none was bound, so the assignments below cannot hit null. That fresh
        // model is not passed back to the parent.
        Model ??= new ();

        if (LocationId > 0)
        {
            var location = await LocationsController.GetOrganizationLocation(OrgItemId, LocationId);
            // The calls run in sequence because the location supplies ManagerAccountId, which
            // picks the Exchange account whose address is used.
            var locationManager = await MailboxController.GetExchangeAccount(OrgItemId, location.ManagerAccountId);

            Model.SendEmailSetupInstructions = locationManager.PrimaryEmailAddress;
            Model.SendWelcomeUserEmail = locationManager.PrimaryEmailAddress;
        }
        else
        {
            var currentUser = await UsersController.GetCurrentUserInfo();

            Model.SendEmailSetupInstructions = currentUser.Email;
            Model.SendWelcomeUserEmail = currentUser.Email;
        }

        await base.OnInitializedAsync();
    }
}
