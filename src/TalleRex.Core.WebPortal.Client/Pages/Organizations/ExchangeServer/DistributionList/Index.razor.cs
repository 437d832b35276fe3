/*
 * Code-behind for an authorized Blazor page that lists an organization's distribution lists in a
 * paged table and lets the user edit, delete and import them. The orgItemId and packageId query
 * parameters drive everything: they build the table filter, load the journaling quota and
 * statistics, and scope each controller call. The table pulls pages through
 * GetDistributionListsPaged, which merges its own paging filter with the page's Filter. Delete and
 * import reload the table afterwards, and messages from child actions are shown as toasts.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Import;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DistributionList;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/distribution-lists/index")]
public partial class Index
{
    // Variables
    private SimpleTable<DistributionListRow> _table = null!;
    /// <summary>
    /// Set once in OnInitialized and merged into every paged request, so a change to its fields
    /// only shows after the table reloads.
    /// </summary>
    private DistributionListTableFilter Filter { get; set; } = null!;

    // Services
    [Inject] private IExchangeServerDistributionListController Controller { get; set; } = null!;
    [Inject] private IInnerJS<Index> Js { get; set; } = null!;
    [Inject] private IExchangeServerMailboxController MailboxController { get; set; } = null!;
    [Inject] private IExchangeOnlineSharedController ExchangeSharedController { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Holds no value until the statistics call in OnInitializedAsync returns; _statisticsLoading
    /// is true while that call is pending.
    /// </summary>
    private OrganizationStatisticsUi _organizationStatistics = null!;
    private bool _journalingEnabled;
    private bool _statisticsLoading;

    protected override void OnInitialized()
    {
        // Blazor sets the query parameters before OnInitialized runs, so OrgItemId is already
        // filled when the filter is built.
        SetFilter();
        base.OnInitialized();
    }

    protected override async Task OnInitializedAsync()
    {
        // Set before the awaits because Blazor renders at the first await, so that render can show
        // a loading state.
        _statisticsLoading = true;
        _journalingEnabled = await ExchangeSharedController.CheckJournalingQuota(PackageId);
        _organizationStatistics = await MailboxController.GetExchangeServerStatisticsByOrganization(OrgItemId);
        _statisticsLoading = false;
        await base.OnInitializedAsync();
    }

    private async Task<SimpleTablePagedData<DistributionListRow>> GetDistributionListsPaged(
        SimpleTablePagedFilter filter)
    {
        try
        {
            // filter.ToDto(Filter) combines the table's paging with the organization, account type
            // and location criteria. StateHasChanged re-renders the parts of the page that depend
            // on the returned page.
            var data = await Controller.GetDistributionListsPaged(filter.ToDto(Filter)).ForSimpleTable();
            StateHasChanged();
            return data;
        }
        catch (Exception ex)
        {
            // On failure the error is toasted and an empty page is returned, so the table shows no
            // rows instead of the exception reaching it.
            await ErrorHelper.ToastError(Js, ex);
            return new SimpleTablePagedData<DistributionListRow>();
        }
    }

    private void SetFilter()
    {
        // Location starts at -1, and the account type is fixed to distribution lists.
        Filter = new DistributionListTableFilter
        {
            OrgItemId = OrgItemId,
            AccountType = ExchangeAccountType.DistributionList,
            Location = -1
        };
    }

    private async Task OnLocationChanged()
    {
        // Location changes reload with false, while delete and import pass true.
        await _table.Reload(false);
    }

    private DistributionListRow[] GetSelectedItems()
    {
        return _table.Selected.ToArray();
    }

    private async Task OnActionsMessage(MessageEventArgs arg)
    {
        // Each message type maps to a toast that stays for 5000 ms. An error with an exception
        // goes through ErrorHelper so the exception is reported. Success messages show nothing
        // here.
        switch (arg.Type)
        {
            case MessageType.Error:
                if (arg.Exception is not null)
                {
                    await ErrorHelper.ToastError(Js, arg.Exception, arg.Message, 5000);
                }
                else
                {
                    await Components.Helpers.JsHelper.ToastError(Js, arg.Message, null, 5000);
                }

                break;

            case MessageType.Warning:
                await Components.Helpers.JsHelper.ToastWarning(Js, arg.Message, null, 5000);
                break;

            case MessageType.Information:
                await Components.Helpers.JsHelper.ToastInfo(Js, arg.Message, null, 5000);
                break;
            case MessageType.Success:
                break;
        }
    }

    private async Task<string> GetNotes(int accountId)
    {
        return await Controller.GetDistributionGroupNotes(OrgItemId, accountId);
    }

    private async Task DeleteDistributionList(DistributionListRow? distributionList)
    {
        // If the user declines, nothing else runs and no spinner is shown.
        if (await Components.Helpers.JsHelper.Confirm(Js, LocalizationHelper.Localize<Index>(this, "Delete.Confirm")))
        {
            var spinner =
                await Components.Helpers.JsHelper.ShowSpinner(
                    Js, LocalizationHelper.Localize<Index>(this, "Init.Delete"));
            try
            {
                // A null row, or a row without a primary email address, skips the delete without
                // any message. The finally block still disposes the spinner.
                if (distributionList != null && distributionList.PrimaryEmailAddress != null)
                {
                    await Controller.DeleteDistributionList(OrgItemId, distributionList.AccountId);
                    // The reload runs before the success toast, so the deleted row is gone when
                    // the toast appears.
                    await _table.Reload(true);
                    await Components.Helpers.JsHelper.ToastSuccess(
                        Js, LocalizationHelper.Localize<Index>(this, "Success.Delete"), null, 5000);
                    StateHasChanged();
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                if (spinner is not null) await spinner.DisposeAsync();
            }
        }
    }

    private string GetEditPage(DistributionListRow? context)
    {
        // With a null context, both the name and the Id query values are null. AccountId is passed
        // as text.
        return UrlInfo.BuildUrl(Control.SpaceExchangeServer_DlistSettings, packageId: PackageId,
            orgItemId: OrgItemId, queryParams: new()
            {
                { QueryParam.SpaceExchangeServer_DistributionList_Name, context?.PrimaryEmailAddress },
                { QueryParam.Id, context?.AccountId.ToString() }
            });
    }

    private async Task OnImportFinished(MessageEventArgs message)
    {
        // The message text comes from the import control, and the reload then shows the imported
        // lists.
        await Components.Helpers.JsHelper.ToastSuccess(Js, message.Message, null, 5000);
        await _table.Reload(true);
    }
}
