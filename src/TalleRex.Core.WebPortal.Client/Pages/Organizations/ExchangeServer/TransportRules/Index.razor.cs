/*
 * Blazor page that lists an organization's Exchange transport rules and lets the user delete
 * rules, move a selected rule up or down, and open the edit page. Exchange statistics are fetched
 * on initialization and again after each delete, and they decide whether the create button is
 * enabled. Delete and move requests go through the cascaded BackgroundActions with localized start
 * and success messages, then reload the table. Any exception is shown to the user as an error
 * toast rather than thrown.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/transport-rules/index")]
public partial class Index : ComponentBase
{
    /// <summary>
    /// Read from the orgItemId query string; every controller call and the edit URL use it.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [CascadingParameter]
    public BackgroundActions BackgroundActions { get; set; }

    [Inject]
    private ITransportRulesController Controller { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private IExchangeServerMailboxController MailboxController { get; set; }

    /// <summary>
    /// Null until the first load finishes, and stays null if that load throws.
    /// </summary>
    private OrganizationStatisticsUi _organizationStatistics;
    private bool _statisticsLoading;
    /// <summary>
    /// The methods still test this field for null before using it, despite the null-forgiving
    /// initializer.
    /// </summary>
    private SimpleTable<TransportRuleRow> _table = null!;

    protected override async Task OnInitializedAsync()
    {
        _statisticsLoading = true;
        try
        {
            _organizationStatistics = await MailboxController.GetExchangeServerStatisticsByOrganization(OrgItemId);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        // Cleared even when loading failed, so the page stops showing the spinner; with no
        // statistics the quota viewer is left out and the create button stays disabled.
        _statisticsLoading = false;
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Links to the edit page, passing the rule identity as the Id query parameter alongside the
    /// package and organization ids.
    /// </summary>
    private string GetEditPage(string identity)
    {
        QueryParams queries = new()
        {
            { QueryParam.Id, identity }
        };
        string url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_TransportRulesEdit,
            packageId: PackageId,
            orgItemId: OrgItemId,
            queryParams: queries);
        return url;
    }

    private async Task Delete(TransportRuleRow rule)
    {
        // Cancelling the confirmation returns before any request is sent.
        if (!await JsHelper.Confirm(Js, LocalizationHelper.Localize<Index>(this, "Confirm.Delete")))
            return;
        try
        {
            await BackgroundActions.RunActionAsync(async () =>
            {
                await Controller.DeleteRule(OrgItemId, rule.Id!.ToString()!);
            },
                LocalizationHelper.Localize<Index>(this, "Init.DeleteRule"),
                LocalizationHelper.Localize<Index>(this, "Success.DeleteRule"));
            // Statistics are fetched again after the reload because deleting a rule lowers the
            // created count, which can re-enable the create button.
            if (_table != null)
            {
                await _table.Reload();
                _statisticsLoading = true;
                // The finally clears the loading flag if this fetch throws; the exception then
                // reaches the outer catch and is toasted.
                try
                {
                    _organizationStatistics = await MailboxController.GetExchangeServerStatisticsByOrganization(OrgItemId);
                }
                finally
                {
                    _statisticsLoading = false;
                }
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task MoveUp()
    {
        // False selects the upward direction in MoveRule.
        await MoveRule(false);
    }

    private async Task MoveDown()
    {
        await MoveRule(true);
    }

    private async Task MoveRule(bool moveDown)
    {
        if (_table == null)
            return;
        try
        {
            await BackgroundActions.RunActionAsync(async () =>
            {
                // Only the first selected row is moved; the move buttons are enabled only when
                // exactly one row is selected.
                await Controller.MoveRule(OrgItemId, _table.Selected[0].Id!.ToString()!, moveDown);
            },
                LocalizationHelper.Localize<Index>(this, "Init.MoveRule"),
                LocalizationHelper.Localize<Index>(this, "Success.MoveRule"));
            if (_table != null)
            {
                await _table.Reload();
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private bool IsMoveButtonDisabled()
    {
        return _table == null
            ||
            _table.Selected.Count != 1;
    }

    private bool IsCreateButtonDisabled()
    {
        // Statistics are null until loaded or when loading fails, so the button stays disabled in
        // those cases instead of reading a null object.
        if (_statisticsLoading || _organizationStatistics == null)
            return true;
        // Allocated 5 with created 5 disables the button, while allocated -1 never does, whatever
        // the created count.
        return _organizationStatistics.AllocatedTransportRules > -1
           && _organizationStatistics.CreatedTransportRules >= _organizationStatistics.AllocatedTransportRules;
    }
}
