/*
 * Reads and updates which groups an organization's accounts belong to. It merges on-premises
 * Exchange, Exchange Online and Microsoft 365 sources. GetAccountOptions turns a package's groups
 * and quotas into option flags, and GetAccountTypes maps those flags to the search types
 * GetAccounts sends to the server before it appends online groups and guests. GetUserMemberOf
 * narrows the flags for one user and gathers that user's groups, often with parallel lookups.
 * SaveUserMemberOf uses that result as the old state, diffs it against the requested list and
 * applies removals, then additions, per source. Online lookup failures are written to the audit
 * log as warnings and do not stop the call, but security-group add errors are thrown at the end.
 */
using System.Collections.Concurrent;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using ExchangeAccountType = TalleRex.Providers.Base.HostedSolution.ExchangeAccountType;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;

public class AccountsService : IScopedService
{
    /// <summary>
    /// Gives access to the Exchange Server, Exchange Online, Microsoft Online, Organizations and
    /// Auth calls, and to the audit log that takes the warnings.
    /// </summary>
    private readonly IProxyProvider _proxyProvider;
    /// <summary>
    /// Supplies the cached package context whose groups and quotas decide the default account
    /// options.
    /// </summary>
    private readonly PackageContextService _packageContextService;
    public AccountsService(IProxyProvider proxyProvider, PackageContextService packageContextService)
    {
        _proxyProvider = proxyProvider;
        _packageContextService = packageContextService;
    }

    public async Task<ExchangeAccountOptions> GetAccountOptions(int packageId)
    {
        // The context comes from a cache, so a quota change may not show here until the cached
        // entry is replaced.
        PackageContext cntx = await _packageContextService.GetCachedPackageContext(packageId);
        // Only these five flags are set from the package. The others keep the defaults of
        // ExchangeAccountOptions and are left to the caller. Online distribution lists, Microsoft
        // 365 groups and mail-enabled security groups all depend on the same group check.
        return new ExchangeAccountOptions
        {
            DistributionLists = cntx.HasGroup("Exchange") && cntx.CheckQuota("Exchange2007.DistributionLists"),
            OnlineDistributionLists = cntx.HasGroup("MicrosoftOnlineServices"),
            SecurityGroups = cntx.CheckQuota("HostedSolution.SecurityGroups"),
            Microsoft365Groups = cntx.HasGroup("MicrosoftOnlineServices"),
            MailEnabledSecurityGroups = cntx.HasGroup("MicrosoftOnlineServices")
        };
    }

    /// <summary>
    /// Builds the type filter for the on-premises search. Online distribution lists, online
    /// mail-enabled security groups, Microsoft 365 groups and guests never appear here, because
    /// GetAccounts fetches them from their own sources. If every flag is false, the list is empty.
    /// </summary>
    internal static List<ExchangeAccountType> GetAccountTypes(ExchangeAccountOptions options)
    {
        List<ExchangeAccountType> accountTypes = new List<ExchangeAccountType>();

        if (options.Mailboxes)
        {
            accountTypes.Add(ExchangeAccountType.Mailbox);
        }
        if (options.Users)
        {
            // The Users flag adds two types, so a Users-only option set gives a list of two
            // entries, User then OCSUser.
            accountTypes.Add(ExchangeAccountType.User);
            accountTypes.Add(ExchangeAccountType.OCSUser);
        }
        if (options.Contacts)
        {
            accountTypes.Add(ExchangeAccountType.Contact);
        }
        if (options.DistributionLists)
        {
            accountTypes.Add(ExchangeAccountType.DistributionList);
        }
        if (options.Rooms)
        {
            accountTypes.Add(ExchangeAccountType.Room);
        }
        if (options.Equipments)
        {
            accountTypes.Add(ExchangeAccountType.Equipment);
        }
        if (options.SecurityGroups)
        {
            accountTypes.Add(ExchangeAccountType.SecurityGroup);
        }
        if (options.SharedMailboxs)
        {
            accountTypes.Add(ExchangeAccountType.SharedMailbox);
        }
        if (options.DefaultSecurityGroups)
        {
            accountTypes.Add(ExchangeAccountType.DefaultSecurityGroup);
        }
        if (options.PublicFolders)
        {
            accountTypes.Add(ExchangeAccountType.PublicFolder);
        }
        return accountTypes;
    }

    public async Task<ExchangeAccount[]> GetAccounts(int orgItemId, ExchangeAccountOptions options)
    {
        List<ExchangeAccountType> accountTypes = GetAccountTypes(options);
        // A null search result becomes an empty list, so the later filters and unions always have
        // a list to work on.
        List<ExchangeAccount> accounts = (await _proxyProvider.ExchangeServer.SearchAccountsByTypesAsync(orgItemId, accountTypes.ToArray(), string.Empty, string.Empty, string.Empty))?.ToList() ?? new List<ExchangeAccount>();
        
        // This filter only runs on the server search results. The online groups and guests added
        // below are never filtered by it.
        if (options.O365AccountsOnly)
        {
            accounts = accounts.Where(x => x.IsO365Account && !string.IsNullOrEmpty(x.AzureObjectId)).ToList();
        }
        
        if (options.OnlineDistributionLists)
        {
            // Each online source has its own try block. If one service fails, only a warning is
            // logged, and the accounts gathered so far are still returned with the other sources.
            try
            {
                var odl = await _proxyProvider.ExchangeOnline.GetExchangeOnlineDistributionGroupsAsync(orgItemId, null, null, null, 0, int.MaxValue);
                // Online groups become ExchangeAccount entries with no account id. The group's
                // Name becomes AccountName, and AccountType marks the source.
                var odlAccounts = odl.Items.Select(d => new ExchangeAccount
                {
                    DisplayName = d.DisplayName,
                    AccountName = d.Name,
                    AccountType = ExchangeAccountType.OnlineDistributionList,
                    PrimaryEmailAddress = d.EmailAddress
                });
                accounts = accounts.Union(odlAccounts).ToList();
            }
            catch (Exception ex)
            {
                await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Warning, AuditLogSource.WebDAV, "GetAccounts", null, ex.Message);
            }
        }
        
        if (options.MailEnabledSecurityGroups)
        {
            try
            {
                var mess = await _proxyProvider.ExchangeOnline.GetExchangeOnlineMailEnabledSecurityGroupsAsync(orgItemId, null, null, null, 0, int.MaxValue);
                var messAccounts = mess.Items.Select(d => new ExchangeAccount
                {
                    DisplayName = d.DisplayName,
                    AccountName = d.Name,
                    AccountType = ExchangeAccountType.OnlineMailEnabledSecurityGroup,
                    PrimaryEmailAddress = d.EmailAddress
                });
                accounts = accounts.Union(messAccounts).ToList();
            }
            catch (Exception ex)
            {
                await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Warning, AuditLogSource.WebDAV, "AccountsService_GetAccounts", null, ex.Message);
            }
        }
        
        if (options.Microsoft365Groups)
        {
            try
            {
                var m365Groups = await _proxyProvider.MicrosoftOnline.GetAllMicrosoft365GroupsAsync(orgItemId);
                // MailNickname becomes the account name here, while GetUserMemberOf falls back to
                // DisplayName when the nickname is null.
                var m365Accounts = m365Groups.Select(d => new ExchangeAccount
                {
                    DisplayName = d.DisplayName,
                    AccountName = d.MailNickname,
                    AccountType = ExchangeAccountType.Microsoft365Group,
                    PrimaryEmailAddress = d.Mail
                });
                accounts = accounts.Union(m365Accounts).ToList();
            }
            catch (Exception ex)
            {
                await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Warning, AuditLogSource.WebDAV, "GetAccounts", null, ex.Message);
            }
        }
        
        if (options.GuestUsers)
        {
            try
            {
                var guests = await _proxyProvider.MicrosoftOnline.GetGuestUsersAsync(orgItemId);
                // Guests have no separate account name in this mapping, so DisplayName fills both
                // AccountName and DisplayName. Only guests also carry UserPrincipalName.
                var guestAccounts = guests.Select(x => new ExchangeAccount
                {
                    AccountName = x.DisplayName,
                    PrimaryEmailAddress = x.EmailAddress,
                    DisplayName = x.DisplayName,
                    AccountType = ExchangeAccountType.Guest,
                    UserPrincipalName = x.UserPrincipalName
                });
                accounts = accounts.Union(guestAccounts).ToList();
            }
            catch (Exception ex)
            {
                await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Warning, AuditLogSource.WebDAV, "GetAccounts", null, ex.Message);
            }
        }
        
        return accounts.ToArray();
    }

    /// <summary>
    /// Returns the groups one account belongs to, drawn from every source that stays enabled once
    /// the flags are narrowed for this user. Order is not defined, because results are collected in
    /// a ConcurrentBag from parallel loops.
    /// </summary>
    public async Task<ExchangeAccount[]> GetUserMemberOf(int orgItemId, int accountId, ExchangeAccountOptions options)
    {
        var user = await _proxyProvider.Organizations.GetAccountByIdAsync(accountId);
        // The && stops early, so the Exchange Online license lookup only runs for O365 accounts.
        bool hasExchangeOnline = user.IsO365Account && await CheckExchangeOnlineLicenseExists(orgItemId, accountId);
        // The flags are narrowed in place. Online lists and mail-enabled security groups need an
        // O365 account with an Exchange Online license. Microsoft 365 groups need only an O365
        // account. On-premises distribution lists apply only to mailbox, room and equipment
        // accounts. For example, a User account that is not O365 keeps only SecurityGroups.
        options.OnlineDistributionLists &= hasExchangeOnline;
        options.MailEnabledSecurityGroups &= hasExchangeOnline;
        options.Microsoft365Groups = options.Microsoft365Groups && user.IsO365Account;
        options.DistributionLists = options.DistributionLists && (user.AccountType == ExchangeAccountType.Mailbox || user.AccountType == ExchangeAccountType.Room || user.AccountType == ExchangeAccountType.Equipment);

        // A ConcurrentBag is needed because the Parallel.ForEachAsync bodies below add to it from
        // several threads at once.
        var groupsList = new ConcurrentBag<ExchangeAccount>();

        if (options.DistributionLists)
        {
            var distributionLists = await _proxyProvider.ExchangeServer.GetDistributionListsByMemberAsync(orgItemId, accountId);
            foreach (var item in distributionLists)
            {
                groupsList.Add(item);
            }
        }

        if (options.SecurityGroups)
        {
            var securityGroups = await _proxyProvider.Organizations.GetSecurityGroupsByMemberFastAsync(orgItemId, accountId);
            foreach (var item in securityGroups)
            {
                groupsList.Add(item);
            }
        }

        if (options.OnlineDistributionLists || options.MailEnabledSecurityGroups)
        {
            try
            {
                // The mailbox's DistributionGroups are the group addresses used below, both to
                // look up each group and to classify it.
                var mbx = await _proxyProvider.ExchangeOnline.GetMailboxMemberOfAsync(orgItemId, user.UserPrincipalName);
                var emailAddresses = mbx.DistributionGroups;
                // Uses a case-insensitive set, so "Team@x" and "team@x" count as one
                // classification key.
                var mailEnabledSecurityGroupEmails = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                
                // The full list of mail-enabled security groups is fetched only when that flag is
                // on and the mailbox belongs to at least one group. If this fetch fails, the set
                // stays empty, and every group then falls to the distribution-list branch.
                if (options.MailEnabledSecurityGroups && emailAddresses.Count > 0)
                {
                    try
                    {
                        var messPage = await _proxyProvider.ExchangeOnline.GetExchangeOnlineMailEnabledSecurityGroupsAsync(orgItemId, null, null, null, 0, int.MaxValue);
                        foreach (var m in messPage.Items.Where(x => !string.IsNullOrEmpty(x.EmailAddress)))
                        {
                            mailEnabledSecurityGroupEmails.Add(m.EmailAddress);
                        }
                    }
                    catch (Exception ex)
                    {
                        await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Warning, AuditLogSource.WebDAV, "AccountsService_GetUserMemberOf", null, "Failed to load Mail-Enabled Security Groups list for classification: " + ex.Message);
                    }
                }

                // An exception thrown by one group lookup ends this whole loop and goes to the
                // outer catch. Groups already added stay in the result, and the rest are skipped.
                await Parallel.ForEachAsync(emailAddresses, async (emailAddress, ct) =>
                {
                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }
                    var group = await _proxyProvider.ExchangeOnline.GetDistributionGroupAsync(orgItemId, emailAddress);
                    // A group counts as a mail-enabled security group if either its returned
                    // primary address or the address it was looked up by is in the set. With
                    // MailEnabledSecurityGroups on and OnlineDistributionLists off, a group that
                    // does not match is dropped.
                    if (mailEnabledSecurityGroupEmails.Contains(group.PrimaryEmailAddress ?? string.Empty) ||
                        mailEnabledSecurityGroupEmails.Contains(emailAddress))
                    {
                        if (options.MailEnabledSecurityGroups)
                        {
                            groupsList.Add(new ExchangeAccount
                            {
                                DisplayName = group.DisplayName,
                                AccountName = group.DisplayName,
                                PrimaryEmailAddress = group.PrimaryEmailAddress,
                                AccountType = ExchangeAccountType.OnlineMailEnabledSecurityGroup
                            });
                        }
                    }
                    else if (options.OnlineDistributionLists)
                    {
                        groupsList.Add(new ExchangeAccount
                        {
                            DisplayName = group.DisplayName,
                            AccountName = group.DisplayName,
                            PrimaryEmailAddress = group.PrimaryEmailAddress,
                            AccountType = ExchangeAccountType.OnlineDistributionList
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Warning, AuditLogSource.WebDAV, "AccountsService_GetUserMemberOf", null, "Failed to load Online Distribution Lists / Mail-Enabled Security Groups membership: " + ex.Message);
            }
        }

        if (options.Microsoft365Groups)
        {
            try
            {
                // Membership is found by reading each group's member list, so the cost grows with
                // the number of groups in the organization.
                var m365Groups = await _proxyProvider.MicrosoftOnline.GetAllMicrosoft365GroupsAsync(orgItemId);
                await Parallel.ForEachAsync(m365Groups, async (group, ct) =>
                {
                    if (ct.IsCancellationRequested)
                    {
                        return;
                    }
                    // Each group has its own try block, so one failing member lookup is logged and
                    // the other groups are still checked.
                    try
                    {
                        var groupMembers = await _proxyProvider.MicrosoftOnline.GetGroupMembersAsync(orgItemId, group.DisplayName);
                        // A member matches on UPN or primary address, compared case-insensitively.
                        // A field that is empty on the user is skipped, so an empty UPN can never
                        // match an empty UPN.
                        if (groupMembers is not null && groupMembers.Any(m => 
                            (!string.IsNullOrEmpty(user.UserPrincipalName) && string.Equals(m.UserPrincipalName, user.UserPrincipalName, StringComparison.OrdinalIgnoreCase)) ||
                            (!string.IsNullOrEmpty(user.PrimaryEmailAddress) && string.Equals(m.PrimaryEmailAddress, user.PrimaryEmailAddress, StringComparison.OrdinalIgnoreCase))))
                        {
                            groupsList.Add(new ExchangeAccount
                            {
                                DisplayName = group.DisplayName,
                                AccountName = group.MailNickname ?? group.DisplayName,
                                PrimaryEmailAddress = group.Mail,
                                AccountType = ExchangeAccountType.Microsoft365Group
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Warning, AuditLogSource.WebDAV, "AccountsService_GetUserMemberOf", null, $"Failed to check Microsoft 365 Group '{group.DisplayName}' membership: {ex.Message}");
                    }
                });
            }
            catch (Exception ex)
            {
                await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Warning, AuditLogSource.WebDAV, "AccountsService_GetUserMemberOf", null, "Failed to load Microsoft 365 Groups membership: " + ex.Message);
            }
        }

        return groupsList.ToArray();
    }

    /// <summary>
    /// Brings the account's group memberships into line with accounts. It reads the current state
    /// first through GetUserMemberOf, then removes, then adds. Security-group add errors are
    /// collected and thrown at the end, after every other step has run.
    /// </summary>
    public async Task SaveUserMemberOf(int orgItemId, int accountId, ExchangeAccountOptions options, ExchangeAccount[] accounts)
    {
        ExchangeAccount[] oldGroupsArray = await GetUserMemberOf(orgItemId, accountId, options);
        // This snapshot is also used later as the old state for the Microsoft 365 diff.
        var oldGroups = new ConcurrentBag<ExchangeAccount>(oldGroupsArray);

        // The requested groups are keyed by AccountName. The ConcurrentDictionary constructor
        // throws when two entries share a name or one has a null name.
        var newGroups = new ConcurrentDictionary<string, ExchangeAccountType>(accounts.Select(x => KeyValuePair.Create(x.AccountName, x.AccountType)));

        // Process removals
        await Parallel.ForEachAsync(oldGroups, async (oldGroup, ct) =>
        {
            if (ct.IsCancellationRequested)
            {
                return;
            }
            // A group that is both old and requested needs no change. Removing it from newGroups
            // here leaves only new groups for the additions loop.
            if (newGroups.ContainsKey(oldGroup.AccountName))
            {
                newGroups.TryRemove(oldGroup.AccountName, out _);
                return;
            }

            // Only on-premises distribution lists and security groups are changed in this loop.
            // Other types fall through and are handled by their own blocks further down.
            switch (oldGroup.AccountType)
            {
                case ExchangeAccountType.DistributionList:
                    await _proxyProvider.ExchangeServer.DeleteDistributionListMemberAsync(orgItemId, oldGroup.AccountName, accountId);
                    break;
                case ExchangeAccountType.SecurityGroup:
                    await _proxyProvider.Organizations.DeleteObjectFromSecurityGroupAsync(orgItemId, accountId, oldGroup.AccountName);
                    break;
            }
        });

        // A failed security-group add does not stop the other additions. Its error code is kept
        // here and raised once all changes are done.
        var securityGroupErrors = new ConcurrentBag<int>();

        // Process additions
        await Parallel.ForEachAsync(newGroups, async (newGroup, ct) =>
        {
            if (ct.IsCancellationRequested)
            {
                return;
            }
            // Requested online and Microsoft 365 entries also remain in newGroups, but no case
            // matches them, so nothing is done for them here.
            switch (newGroup.Value)
            {
                case ExchangeAccountType.DistributionList:
                    await _proxyProvider.ExchangeServer.AddDistributionListMemberAsync(orgItemId, newGroup.Key, accountId);
                    break;
                case ExchangeAccountType.SecurityGroup:
                    int result = await _proxyProvider.Organizations.AddObjectToSecurityGroupAsync(orgItemId, accountId, newGroup.Key);
                    if (ApiExceptionHelper.IsError(result))
                    {
                        securityGroupErrors.Add(result);
                    }
                    break;
            }
        });

        if (options.OnlineDistributionLists || options.MailEnabledSecurityGroups)
        {
            var user = await _proxyProvider.Organizations.GetAccountByIdAsync(accountId);
            var mbx = await _proxyProvider.ExchangeOnline.GetMailboxMemberOfAsync(orgItemId, user.UserPrincipalName);
            var distributionGroups = mbx.DistributionGroups;
            // The requested Exchange Online set is the primary addresses of the online
            // distribution lists and mail-enabled security groups in accounts that have a
            // non-blank address. The current mailbox groups go into the same payload with it.
            var newDistributionGroups = accounts.Where(x => !string.IsNullOrWhiteSpace(x.PrimaryEmailAddress) && (x.AccountType == ExchangeAccountType.OnlineDistributionList || x.AccountType == ExchangeAccountType.OnlineMailEnabledSecurityGroup)).Select(x => x.PrimaryEmailAddress).ToList();
            ExchangeOnlineMailboxMemberOfUpdate payload = new ExchangeOnlineMailboxMemberOfUpdate
            {
                DistributionGroups = distributionGroups,
                NewDistributionGroups = newDistributionGroups
            };
            await _proxyProvider.ExchangeOnline.SaveMailboxMemberOfAsync(orgItemId, user.UserPrincipalName, payload);
        }

        if (options.Microsoft365Groups)
        {
            var userAccount = await _proxyProvider.Organizations.GetAccountByIdAsync(accountId);
            // Only these four identity fields are copied, because IsSameUser compares them and the
            // same object is appended as the new member.
            var user = new ExchangeAccount
            {
                AccountName = userAccount.AccountName,
                DisplayName = userAccount.DisplayName,
                PrimaryEmailAddress = userAccount.PrimaryEmailAddress,
                UserPrincipalName = userAccount.UserPrincipalName
            };
            // The diff uses AccountName and ignores case. For example, old {A, B} and requested
            // {b, C} give toRemove {A} and toAdd {C}.
            var oldM365Groups = oldGroups.Where(x => x.AccountType == ExchangeAccountType.Microsoft365Group).ToList();
            var newM365Groups = accounts.Where(x => x.AccountType == ExchangeAccountType.Microsoft365Group).ToList();

            var toRemove = oldM365Groups.Where(o => !newM365Groups.Any(n => string.Equals(n.AccountName, o.AccountName, StringComparison.OrdinalIgnoreCase))).ToList();
            var toAdd = newM365Groups.Where(n => !oldM365Groups.Any(o => string.Equals(o.AccountName, n.AccountName, StringComparison.OrdinalIgnoreCase))).ToList();

            // A group's members are set as a whole list, so removing the user means reading the
            // members, filtering the user out and writing the rest back.
            await Parallel.ForEachAsync(toRemove, async (group, ct) =>
            {
                if (ct.IsCancellationRequested)
                {
                    return;
                }
                try
                {
                    var groupMembers = await _proxyProvider.MicrosoftOnline.GetGroupMembersAsync(orgItemId, group.DisplayName);
                    var updatedMembers = (groupMembers ?? Array.Empty<ExchangeAccount>()).Where(m => !IsSameUser(m, user)).ToArray();
                    await _proxyProvider.MicrosoftOnline.SetGroupMembersAsync(orgItemId, group.DisplayName, updatedMembers);
                }
                catch (Exception ex)
                {
                    await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Warning, AuditLogSource.WebDAV, "AccountsService_SaveUserMemberOf", null, $"Failed to remove user from Microsoft 365 Group '{group.DisplayName}': {ex.Message}");
                }
            });
            // Additions start only after every removal has finished, because this second loop is
            // awaited after the first.
            await Parallel.ForEachAsync(toAdd, async (group, ct) =>
            {
                if (ct.IsCancellationRequested)
                {
                    return;
                }
                try
                {
                    var groupMembers = await _proxyProvider.MicrosoftOnline.GetGroupMembersAsync(orgItemId, group.DisplayName) ?? Array.Empty<ExchangeAccount>();
                    // If the user is already a member, the group is left as it is, so no duplicate
                    // member is written.
                    if (groupMembers.Any(m => IsSameUser(m, user)))
                    {
                        return;
                    }
                    var updatedMembers = groupMembers.Concat(new[] { user }).ToArray();
                    await _proxyProvider.MicrosoftOnline.SetGroupMembersAsync(orgItemId, group.DisplayName, updatedMembers);
                }
                catch (Exception ex)
                {
                    await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Warning, AuditLogSource.WebDAV, "AccountsService_SaveUserMemberOf", null, $"Failed to add user to Microsoft 365 Group '{group.DisplayName}': {ex.Message}");
                }
            });
        }

        // When several adds failed, only one code is raised. A ConcurrentBag does not define which
        // one TryPeek returns.
        if (securityGroupErrors.TryPeek(out int errorCode))
        {
            throw ApiExceptionHelper.CreateApiException(errorCode);
        }
    }

    /// <summary>
    /// Two accounts count as the same if any one of UPN, primary address or account name is
    /// non-empty on both and equal ignoring case. The fields are tried in that order. For example,
    /// different UPNs with the same address still match, and a null argument never matches.
    /// </summary>
    private static bool IsSameUser(ExchangeAccount a, ExchangeAccount b)
    {
        if (a is null || b is null)
        {
            return false;
        }

        if (!string.IsNullOrEmpty(a.UserPrincipalName) && !string.IsNullOrEmpty(b.UserPrincipalName) &&
            string.Equals(a.UserPrincipalName, b.UserPrincipalName, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        if (!string.IsNullOrEmpty(a.PrimaryEmailAddress) && !string.IsNullOrEmpty(b.PrimaryEmailAddress) &&
            string.Equals(a.PrimaryEmailAddress, b.PrimaryEmailAddress, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        if (!string.IsNullOrEmpty(a.AccountName) && !string.IsNullOrEmpty(b.AccountName) &&
            string.Equals(a.AccountName, b.AccountName, StringComparison.OrdinalIgnoreCase))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Looks up the offer for each license in parallel and returns true if any offer has a resource
    /// group named exactly "ExchangeOnline". With no licenses, the bag stays empty and the result
    /// is false.
    /// </summary>
    private async Task<bool> CheckExchangeOnlineLicenseExists(int orgItemId, int accountId)
    {
        var userLicences = await _proxyProvider.MicrosoftOnline.GetUserO365LicensesAsync(orgItemId, accountId, false, false);
        var results = new ConcurrentBag<bool>();
        await Parallel.ForEachAsync(userLicences, async (item, ct) =>
        {
            if (ct.IsCancellationRequested)
            {
                return;
            }
            string? offerId = item?.OfferId;
            var offer = await _proxyProvider.MicrosoftOnline.GetO365OfferByIdAsync(offerId);
            bool result = offer != null && offer.ResourceGroups.Any(r => r.Name == "ExchangeOnline");
            results.Add(result);
        });
        // Each lookup adds its own result, so a single matching offer is enough to return true.
        return results.Any(x => x);
    }
}
