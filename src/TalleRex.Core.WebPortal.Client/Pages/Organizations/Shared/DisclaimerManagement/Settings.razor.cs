/*
 * Fetches one disclaimer by OrgItemId and DisclaimerId when the component initializes and keeps it
 * in _model. Saving sends that model back through UpdateDisclaimer inside BackgroundActions, which
 * receives localized start and success messages. ExchangeOnline is not used here except to pass it
 * into the update call.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.DisclaimerManagement;

public partial class Settings : ComponentBase
{
    private ExchangeDisclaimerUi _model;
    [Parameter] public int DisclaimerId { get; set; }
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int PackageId { get; set; }
    [Parameter] public int UserId { get; set; }
    [Parameter] public Control RedirectControl { get; set; }
    [Parameter] public Control SettingsControl { get; set; }
    [Parameter] public Control UsersControl { get; set; }
    [Parameter] public bool ExchangeOnline { get; set; }
    [CascadingParameter] public BackgroundActions BackgroundActions { get; set; }

    [Inject] private IExchangeServerMailboxController Controller { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // _model stays null until this call returns, so any render before then sees no model.
        _model = await Controller.GetDisclaimer(OrgItemId, DisclaimerId);

        await base.OnInitializedAsync();
    }

    private async Task SubmitDisclaimer()
    {
        // The lambda reads _model when it runs, so the update sends whatever values the model
        // holds at that moment.
        await BackgroundActions.RunActionAsync(async () =>
        {
            await Controller.UpdateDisclaimer(OrgItemId, _model, ExchangeOnline);
        },
        LocalizationHelper.Localize(this, "Init.UpdateDisclaimer"),
        LocalizationHelper.Localize(this, "Success.UpdateDisclaimer"));
    }
}
