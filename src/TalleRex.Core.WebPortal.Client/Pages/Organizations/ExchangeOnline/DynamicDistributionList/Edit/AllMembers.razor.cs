/*
 * Backs a page listing the recipients of one dynamic distribution group. On initialization it
 * loads the group itself by OrgItemId and Identity when an identity is present, then continues
 * with the base initialization. FetchAsync asks the controller for the group's recipient accounts,
 * keeps them in _accounts, triggers a re-render and returns the same array.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList.Edit;

[Route("/organizations/exchange-online/dynamic-distribution-list/all-members")]
[Authorize]
[Layout(typeof(MainLayout))]
public partial class AllMembers : EditBase
{
    /// <summary>
    /// Last recipient list loaded by FetchAsync; null until the first fetch completes.
    /// </summary>
    private EOAccount[]? _accounts;
    /// <summary>
    /// Stays null when Identity is null, because the group lookup is skipped then.
    /// </summary>
    private ExchangeOnlineDynamicDistributionGroupUi? _model;

    [Inject] private IExchangeOnlineAccountController EOAccountsController { get; set; }

    private EOAccountOptions GetOptions(bool distributionListsEnabled, bool mailboxesEnabled)
    {
        return new EOAccountOptions()
        {
            DistributionLists = distributionListsEnabled,
            Mailboxes = mailboxesEnabled,
        };
    }

    private async Task<EOAccount[]> FetchAsync()
    {
        // Load all members
        _accounts = await Controller.GetDynamicDistributionGroupRecipients(OrgItemId, Identity);

        // Re-renders so markup reading _accounts shows the new list, not only the caller receiving
        // the return value.
        StateHasChanged();

        return _accounts;
    }

    protected override async Task InitializeAsync()
    {
        // Without an identity there is no group to look up, so _model is left null.
        if(Identity != null)
        {
            // Load dynamic distribution list
            _model = await Controller.GetExchangeOnlineDynamicDistributionListByIdentity(OrgItemId, Identity);
        }

        // Runs after the group lookup, so _model is already set when the base initialization
        // continues.
        await base.InitializeAsync();
    }
}
