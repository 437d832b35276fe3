/*
 * Serves the web portal's Exchange public-folder screens by forwarding each request to the
 * enterprise server proxy and mapping the results to UI objects. GetPublicFolders reads the
 * organization and its public-folder accounts, then builds a tree rooted at the organization from
 * each folder's backslash path, and returns that tree with a flat list of the folders.
 * GetParentFolders supplies the choices for InitializeCreateModel, which picks the organization
 * root as the default parent. Write operations pass their int result to ApiExceptionHelper, so an
 * error result surfaces as an exception; MailEnabledVisible alone reads package quotas instead of
 * the proxy.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.ExchangeServer;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.HostedSolution;
using ExchangeAccountType = TalleRex.Providers.Base.HostedSolution.ExchangeAccountType;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer
{
    public class PublicFoldersService : IScopedService
    {
        /// <summary>
        /// Used only by MailEnabledVisible to read the package's quota settings; every other member
        /// goes through _proxyProvider.
        /// </summary>
        private readonly PackageContextService _packageContextService;
        private readonly IProxyProvider _proxyProvider;

        public PublicFoldersService(IProxyProvider proxyProvider, PackageContextService packageContextService)
        {
            _proxyProvider = proxyProvider;
            _packageContextService = packageContextService;
        }

        /// <summary>
        /// Returns a tree and a flat list built from the same account fetch. Folders whose path
        /// finds no parent are left out of the tree but still appear in Folders.
        /// </summary>
        public async Task<PublicFolderListUi> GetPublicFolders(int orgItemId)
        {
            var organization = await _proxyProvider.Organizations.GetOrganizationAsync(orgItemId);
            // The root node stands for the organization itself: its Id is the organization Id
            // rather than an account Id, and its SplittedPath has length 1. No node has length 0,
            // so the parent search never attaches the root anywhere.
            List<PublicFolderNode> nodes = new()
            {
                new()
                {
                    Id = organization.Id,
                    IsRootNode = true,
                    Text = organization.OrganizationId,
                    Path = $"\\{organization.OrganizationId}",
                    SplittedPath = new[] { organization.OrganizationId },
                    ChildNodes = Array.Empty<PublicFolderNode>()
                }
            };
            var folderAccounts = await _proxyProvider.ExchangeServer
                .GetAccountsAsync(orgItemId, ExchangeAccountType.PublicFolder);

            // Holds the root plus one node per folder account; parents are looked up here, while
            // only the root list in nodes is returned, so the rest of the tree is reachable only
            // through ChildNodes.
            var pfNodes = new List<PublicFolderNode>() { nodes[0] };

            foreach (var folder in folderAccounts)
            {
                // The first character of DisplayName is dropped before splitting, so the name must
                // be non-empty and is expected to start with a separator. For "\Org\A\B" this
                // gives ["Org","A","B"], Text "B" and depth 3.
                var splittedPath = folder.DisplayName[1..].Split("\\");
                pfNodes.Add(new()
                {
                    Text = splittedPath[^1],
                    Id = folder.AccountId,
                    Path = folder.DisplayName,
                    ChildNodes = Array.Empty<PublicFolderNode>(),
                    SplittedPath = folder.DisplayName[1..].Split("\\")
                });
            }

            // OrderBy is a stable sort, so nodes at the same depth keep the account list's order,
            // and that order becomes their order in the parent's ChildNodes.
            var sortedNodes = pfNodes.OrderBy(n => n.SplittedPath!.Length);

            foreach (var node in sortedNodes)
            {
                if (node.SplittedPath is not null)
                {
                    // Parent is a node one level shallower whose path prefixes this one, compared
                    // ignoring case. Only the root node has an empty Path-prefix issue avoided:
                    // root Path is "\Org", so top-level folders "\Org\A" match it. Only the first
                    // match is used; the prefix includes the trailing separator, so "\Org\Ab\X"
                    // does not attach under "\Org\A".
                    var parent = Array.Find(pfNodes.ToArray(), r => r.SplittedPath is not null && r.SplittedPath.Length == node.SplittedPath.Length - 1 && node.Path.StartsWith(r.Path + "\\", StringComparison.InvariantCultureIgnoreCase));
                    if (parent is not null)
                    {
                        // ChildNodes is replaced with a new array rather than changed in place.
                        // The parent holds a reference to node, so children attached to node
                        // afterward still show up under this parent.
                        parent.ChildNodes = parent.ChildNodes?.Append(node).ToArray();
                    }
                }
            }

            // Nodes carries only the root, whose ChildNodes now hold the built hierarchy; Folders
            // maps every account, whether or not it was attached.
            PublicFolderListUi publicFolderList = new()
            {
                Nodes = nodes.ToArray(),
                Folders = folderAccounts.ToArray(a => a.ToExchangeAccountUi())
            };

            return publicFolderList;
        }

        /// <summary>
        /// The list starts with the organization root path "\Org", followed by each folder's
        /// DisplayName in the order the proxy returned them. The result is therefore never empty.
        /// </summary>
        public async Task<string[]> GetParentFolders(int orgItemId)
        {
            var organization = await _proxyProvider.Organizations.GetOrganizationAsync(orgItemId);
            var folderAccounts = await _proxyProvider.ExchangeServer.GetAccountsAsync(orgItemId, ExchangeAccountType.PublicFolder);

            var parentFolders = new List<string>();
            parentFolders.Add($"\\{organization.OrganizationId}");
            parentFolders.AddRange(folderAccounts.Select(a => a.DisplayName));
            return parentFolders.ToArray();
        }

        public async Task DeletePublicFolders(int orgItemId, int[] accountIds)
        {
            var result = await _proxyProvider.ExchangeServer.DeletePublicFoldersAsync(orgItemId, accountIds);
            ApiExceptionHelper.ThrowApiExceptionIfError(result);
        }

        /// <summary>
        /// Index 0 is always the organization root added by GetParentFolders, so a new folder
        /// defaults to the top level.
        /// </summary>
        public async Task<PublicFolderCreateUi> InitializeCreateModel(int packageId, int orgItemId)
        {
            var parentFolders = await GetParentFolders(orgItemId);
            return new PublicFolderCreateUi()
            {
                MailEnabledVisible = await MailEnabledVisible(packageId),
                ParentFoders = parentFolders,
                ParentFolder = parentFolders[0]
            };
        }

        public async Task<int> CreatePublicFolder(int orgItemId, PublicFolderCreateUi model)
        {
            var result = await _proxyProvider.ExchangeServer.CreatePublicFolderAsync(orgItemId, model.ParentFolder, model.FolderName,
                model.MailEnabled, model.AccountName, model.Domain);
            // The returned value is the same result just checked, so callers only receive it when
            // the helper did not throw.
            ApiExceptionHelper.ThrowApiExceptionIfError(result);

            return result;
        }

        /// <summary>
        /// Visibility follows the package quota named "Exchange2007.MailEnabledPublicFolders", read
        /// from the cached package context.
        /// </summary>
        public async Task<bool> MailEnabledVisible(int packageId)
        {
            var packageContext = await _packageContextService.GetCachedPackageContext(packageId, true);
            return packageContext.IsQuotaEnabled("Exchange2007.MailEnabledPublicFolders");
        }

        public async Task<PublicFolderUi> GetGeneralSettings(int orgItemId, int publicFolderId)
        {
            var publicFolder = await _proxyProvider.ExchangeServer.GetPublicFolderGeneralSettingsAsync(orgItemId, publicFolderId);
            return publicFolder.ToPublicFolderUi();
        }

        public async Task UpdateGeneralSettings(int orgItemId, int publicFolderId, PublicFolderUi model)
        {
            // A null Accounts list is sent as an empty array, so the proxy always receives an
            // array of mapped accounts.
            var result = await _proxyProvider.ExchangeServer.SetPublicFolderGeneralSettingsAsync(orgItemId, publicFolderId, model.Name,
                model.HideFromAddressBook, (model.Accounts ?? Array.Empty<ExchangeAccountUi>()).ToArray(a => a.ToExchangeAccount()));

            ApiExceptionHelper.ThrowApiExceptionIfError(result);
        }

        public async Task<ExchangeEmailAddressUi[]> GetEmailAddresses(int orgItemId, int publicFolderId)
        {
            var emailAddresses = await _proxyProvider.ExchangeServer.GetPublicFolderEmailAddressesAsync(orgItemId, publicFolderId);
            return emailAddresses.ToArray(a => a.ToExchangeEmailAddressUi());
        }

        public async Task DisableMailPublicFolder(int orgItemId, int publicFolderId)
        {
            var result = await _proxyProvider.ExchangeServer.DisableMailPublicFolderAsync(orgItemId, publicFolderId);
            ApiExceptionHelper.ThrowApiExceptionIfError(result);
        }

        public async Task MailEnable(int orgItemId, int publicFolderId, PublicFolderMailEnableUi model)
        {
            var result = await _proxyProvider.ExchangeServer.EnableMailPublicFolderAsync(orgItemId, publicFolderId, model.AccountName, model.Domain);
            ApiExceptionHelper.ThrowApiExceptionIfError(result);
        }

        public async Task SetPrimaryEmailAddress(int orgItemId, int publicFolderId, string address)
        {
            var result = await _proxyProvider.ExchangeServer.SetPublicFolderPrimaryEmailAddressAsync(orgItemId, publicFolderId, address);
            ApiExceptionHelper.ThrowApiExceptionIfError(result);
        }

        public async Task AddEmailAddress(int orgItemId, int publicFolderId, string address)
        {
            var result = await _proxyProvider.ExchangeServer.AddPublicFolderEmailAddressAsync(orgItemId, publicFolderId, address);
            ApiExceptionHelper.ThrowApiExceptionIfError(result);
        }

        public async Task DeleteEmailAddresses(int orgItemId, int publicFolderId, string[] addresses)
        {
            var result = await _proxyProvider.ExchangeServer.DeletePublicFolderEmailAddressesAsync(orgItemId, publicFolderId, addresses);
            ApiExceptionHelper.ThrowApiExceptionIfError(result);
        }

        /// <summary>
        /// Mail-flow settings map into the same PublicFolderUi type as the general settings, so one
        /// model serves both screens.
        /// </summary>
        public async Task<PublicFolderUi>  GetMailFlowSettings(int orgItemId, int publicFolderId)
        {
            var publicFolder = await _proxyProvider.ExchangeServer.GetPublicFolderMailFlowSettingsAsync(orgItemId, publicFolderId);
            return publicFolder.ToPublicFolderUi();
        }

        public async Task UpdateMailFlowSettings(int orgItemId, int publicFolderId, PublicFolderUi model)
        {
            // Only AccountName is taken from each accept and reject entry. A null list becomes an
            // empty array, so the call always sends arrays.
            var result = await _proxyProvider.ExchangeServer.SetPublicFolderMailFlowSettingsAsync(orgItemId, publicFolderId,
                model.AcceptAccounts?.Select(a => a.AccountName).ToArray() ?? Array.Empty<string>(),
                model.RejectAccounts?.Select(r => r.AccountName).ToArray() ?? Array.Empty<string>(), model.RequireSenderAuthentication);
            ApiExceptionHelper.ThrowApiExceptionIfError(result);
        }
    }
}
