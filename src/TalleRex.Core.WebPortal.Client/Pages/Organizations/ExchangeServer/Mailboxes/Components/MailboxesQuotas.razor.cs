/*
 * Loads the quota state shown for an organization's mailboxes: whether service levels and
 * journaling are available for the package, and the organization's Exchange statistics. The three
 * calls run one after another in OnInitializedAsync. Any failure is shown as an error toast
 * instead of propagating.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;

public partial class MailboxesQuotas
{
    [Parameter, EditorRequired] public int PackageId { get; set; }
    [Parameter, EditorRequired] public int OrgItemId { get; set; }
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private IMailboxesController MailboxesController { get; set; } = null!;
    [Inject] private IExchangeOnlineSharedController ExchangeSharedController { get; set; } = null!;
    [Inject] private IExchangeServerMailboxController ExchangeController { get; set; } = null!;
    
    private OrganizationStatisticsUi _organizationStatistics = null!;
    private bool _statisticsLoading;

    private bool _serviceLevelsEnabled;
    private bool _journalingEnabled;
    
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Cleared only after all three calls succeed; when one throws, the later ones are
            // skipped and the flag is left set.
            _statisticsLoading = true;
            _serviceLevelsEnabled = await MailboxesController.ServiceLevelsEnabled(PackageId);
            _journalingEnabled = await ExchangeSharedController.CheckJournalingQuota(PackageId);
            _organizationStatistics = await ExchangeController.GetExchangeServerStatisticsByOrganization(OrgItemId);
            _statisticsLoading = false;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        // Reached whether or not the loads succeeded, since the catch swallows the exception.
        await base.OnInitializedAsync();
    }

    private static string GetServiceLevelQuotaDescription(Dto.Packages.QuotaValueInfoUi serviceLevel)
    {
        // For example, a description of "Gold mailboxes" gives "Gold mailboxes in this
        // Organization:".
        return $"{serviceLevel.QuotaDescription} in this Organization:";
    }
}
