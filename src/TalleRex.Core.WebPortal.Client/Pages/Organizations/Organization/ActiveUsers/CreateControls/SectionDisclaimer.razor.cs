/*
 * Fetches the organization's email disclaimer settings on initialization and uses them to
 * preselect a default disclaimer in the shared creation model.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;

using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

public partial class SectionDisclaimer : ComponentBase
{
    private ExchangeDisclaimerSettingsUi _settings;
    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public OrgUserCreationModel Model { get; set; }

    [Inject]
    private IExchangeServerMailboxController Controller { get; set; }

    [Inject]
    public IJSRuntime Js { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _settings = await Controller.GetOrganizationEmailDisclaimerSettings(OrgItemId);
        }
        catch (Exception e)
        {
            // On failure _settings stays null, so the check below ends initialization without
            // touching the model.
            await Js.ToastError(e);
        }

        if (_settings == null) return;
        // This only fills an empty choice: a DisclaimerId already set, for example 7, is kept,
        // while null becomes the organization's DefaultDisclaimerId.
        Model.DisclaimerId ??= _settings.DefaultDisclaimerId;


        await base.OnInitializedAsync();
    }
}
