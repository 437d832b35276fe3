/*
 * GetAccounts builds one flat list of selectable Exchange Online entries for an organization by
 * calling the proxy provider once for each enabled option flag, one call after another, and
 * mapping each source type onto the same Id, email and display-name shape tagged with a selector
 * group type. MailboxesOnly is checked first and short-circuits: only Graph mailboxes are
 * returned, sorted by name, and every other flag is ignored. Otherwise the sections are appended
 * in a fixed order with no sorting or de-duplication across them. The listing calls ask for
 * everything at once by starting at 0 and passing int.MaxValue as the count.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;

public class EOAccountsService : IScopedService
{
    private readonly IProxyProvider _proxyProvider;

    public EOAccountsService(IProxyProvider proxyProvider)
    {
        _proxyProvider = proxyProvider;
    }

    /// <summary>
    /// Each flag adds its own section independently, so a caller that sets no flags gets an empty
    /// array.
    /// </summary>
    public async Task<ExchangeOnlineAccount[]> GetAccounts(int orgItemId, EOAccountOptions options)
    {
        var resultItems = new List<ExchangeOnlineAccount>();

        // This branch uses the Graph mailbox call rather than GetExchangeOnlineAccountsAsync, and
        // its result alone is returned.
        if (options.MailboxesOnly)
        {
            var mailboxes = await this._proxyProvider.ExchangeOnline.GetExchangeOnlineMailboxesFromGraphAsync(orgItemId);
            // Sorting is case-insensitive and culture-invariant, so "alice" and "Bob" sort as A
            // before B; no other branch sorts its results.
            resultItems.AddRange(mailboxes.Select(x => new ExchangeOnlineAccount
                {
                    Id = x.ExternalDirectoryObjectId ?? x.UserPrincipalName,
                    PrimaryEmailAddress = x.PrimaryEmailAddress,
                    DisplayName = x.DisplayName,
                    SelectorGroupType = ExchangeOnlineAccountSelectorGroupType.Mailbox,
                })
                .OrderBy(m => m.DisplayName, StringComparer.InvariantCultureIgnoreCase));

            return resultItems.ToArray();
        }

        if (options.Mailboxes)
        {
            var mailboxes = (await this._proxyProvider.ExchangeOnline.GetExchangeOnlineAccountsAsync(orgItemId, string.Empty)).ToList();
            // AzureObjectId is used as the Id when present, and AccountName is used when it is
            // null or empty.
            resultItems.AddRange(mailboxes.Select(x => new ExchangeOnlineAccount
            {
                Id = string.IsNullOrEmpty(x.AzureObjectId) ? x.AccountName : x.AzureObjectId,
                PrimaryEmailAddress = x.PrimaryEmailAddress,
                DisplayName = x.DisplayName,
                SelectorGroupType = ExchangeOnlineAccountSelectorGroupType.Mailbox,
            }));
        }
        
        if (options.GuestUsers)
        {
            var guestUsers = (await this._proxyProvider.MicrosoftOnline.GetGuestUsersAsync(orgItemId)).ToList();
            // Guest users carry no separate identifier here, so the email address serves as both
            // the Id and the displayed address.
            resultItems.AddRange(guestUsers.Select(x => new ExchangeOnlineAccount
            {
                Id = x.EmailAddress,
                PrimaryEmailAddress = x.EmailAddress,
                DisplayName = x.DisplayName,
                SelectorGroupType = ExchangeOnlineAccountSelectorGroupType.GuestUsers,
            }));
        }

        // Both security-group flags share a single fetch, and the filters below remove the kind
        // that was not requested.
        if (options.SecurityGroups || options.DefaultSecurityGroups)
        {
            var allGroups = await this._proxyProvider.Organizations.GetOrganizationSecurityGroupsPagedAsync(orgItemId, string.Empty, string.Empty, string.Empty, 0, int.MaxValue, 0);
            var groups = allGroups.PageItems;

            // For example, with DefaultSecurityGroups true and SecurityGroups false, plain
            // security groups are dropped and default ones kept. Groups with any other account
            // type pass both filters.
            if (!options.SecurityGroups)
            {
                groups = groups.Where(x => x.AccountType != Providers.Base.HostedSolution.ExchangeAccountType.SecurityGroup).ToArray();
            }
            if (!options.DefaultSecurityGroups)
            {
                groups = groups.Where(x => x.AccountType != Providers.Base.HostedSolution.ExchangeAccountType.DefaultSecurityGroup).ToArray();
            }
            // Every group left after filtering is tagged SecurityGroup, including default security
            // groups.
            resultItems.AddRange(groups.Select(x => new ExchangeOnlineAccount
            {
                Id = x.AccountName.ToString(),
                PrimaryEmailAddress = x.PrimaryEmailAddress,
                DisplayName = x.DisplayName,
                SelectorGroupType = ExchangeOnlineAccountSelectorGroupType.SecurityGroup,
            }));
        }

        if (options.PublicFolders)
        {
            var publicFolders = await this._proxyProvider.ExchangeOnline.GetExchangeOnlinePublicFoldersAsync(orgItemId, string.Empty, string.Empty, string.Empty, 0, int.MaxValue);
            // Only mail-enabled public folders are offered, and they are shown with "-" as their
            // address.
            var pfolders = publicFolders.Items.Where(o => o.MailEnabled).ToArray();
            
            resultItems.AddRange(pfolders.Select(x => new ExchangeOnlineAccount
            {
                Id = x.MailRecipientGuid,
                PrimaryEmailAddress = "-",
                DisplayName = x.Name,
                SelectorGroupType = ExchangeOnlineAccountSelectorGroupType.PublicFolder,
            }));
        }

        if (options.DistributionLists)
        {
            var groups = await this._proxyProvider.ExchangeOnline.GetExchangeOnlineDistributionGroupsAsync(orgItemId, string.Empty, string.Empty, string.Empty, 0, int.MaxValue);
            var groupsItems = groups.Items.ToArray();
            resultItems.AddRange(groupsItems.Select(x => new ExchangeOnlineAccount
                {
                    Id = x.Name,
                    PrimaryEmailAddress = x.EmailAddress,
                    DisplayName = x.DisplayName,
                    SelectorGroupType = ExchangeOnlineAccountSelectorGroupType.DistributionGroup,
                }));
        }
        
        if (options.MailEnabledSecurityGroups)
        {
            // These groups are tagged GroupMailbox, not SecurityGroup, so they form a separate
            // group from the security groups above.
            var groups = await this._proxyProvider.ExchangeOnline.GetExchangeOnlineMailEnabledSecurityGroupsAsync(orgItemId, string.Empty, string.Empty, string.Empty, 0, int.MaxValue);
            var groupsItems = groups.Items.ToArray();
            resultItems.AddRange(groupsItems.Select(x => new ExchangeOnlineAccount
            {
                Id = x.Name,
                PrimaryEmailAddress = x.EmailAddress,
                DisplayName = x.DisplayName,
                SelectorGroupType = ExchangeOnlineAccountSelectorGroupType.GroupMailbox,
            }));
        }

        if (options.DynamicDistributionLists)
        {
            var groups = await this._proxyProvider.ExchangeOnline.GetExchangeOnlineDynamicDistributionGroupsAsync(orgItemId);
            var groupsItems = groups.ToArray();
            resultItems.AddRange(groupsItems.Select(x => new ExchangeOnlineAccount
                {
                    Id = x.Name,
                    PrimaryEmailAddress = x.PrimaryEmailAddress,
                    DisplayName = x.DisplayName,
                    SelectorGroupType = ExchangeOnlineAccountSelectorGroupType.DynamicDistributionGroup,
                })
            );
        }

        if (options.Contacts)
        {
            var contacts = await _proxyProvider.ExchangeOnline.GetMailContactsPagedAsync(orgItemId, string.Empty, string.Empty, string.Empty, 0, int.MaxValue);
            var contactItems = contacts.Items.ToArray();
            // The displayed address falls back from WindowsEmailAddress to PrimaryEmailAddress to
            // Alias, taking the first that is non-null.
            resultItems.AddRange(contactItems.Select(x => new ExchangeOnlineAccount
                {
                    Id = x.Id,
                    PrimaryEmailAddress = x.WindowsEmailAddress ?? x.PrimaryEmailAddress ?? x.Alias,
                    DisplayName = x.DisplayName,
                    WindowsEmailAddress = x.WindowsEmailAddress,
                    SelectorGroupType = ExchangeOnlineAccountSelectorGroupType.Contact,
                }));
        }

        // Sections keep the order of the checks above, and an object returned by more than one
        // source appears once for each source.
        return resultItems.ToArray();
    }
}
