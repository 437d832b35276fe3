/*
 * Gives client code an implementation of IActiveUsersIndexController that does no work locally.
 * Every method posts its arguments to a fixed route under
 * Organizations/Organization/ActiveUsers/ActiveUsersIndex and returns whatever the inherited Post
 * or PostNullable helper yields. Each operation comes as a pair: a short form, and a form that
 * also takes a nullable CancellationToken and a TimeSpan timeout and passes both to the helper.
 * The class keeps no fields of its own, so the calls share no state here beyond what ProxyBase
 * holds, and none has to come before another. Methods with several values wrap them in an
 * anonymous object, while several single-value methods send the bare value as the body.
 */
using System;
using System.Net.Http;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Demo;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.ActiveUsersRequests;
using TalleRex.Core.WebPortal.Dto.Shared;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using System.Threading;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers;
/// <summary>
/// Implements the same interface it passes as ProxyBase's type argument, so callers written against
/// IActiveUsersIndexController can receive this proxy where a server-side implementation would
/// otherwise go. The last segment of every route equals the name of the method that calls it, which
/// is the pattern to follow when adding an operation.
/// </summary>
public class ActiveUsersIndexProxy:ProxyBase<IActiveUsersIndexController>, IActiveUsersIndexController
{
    /// <summary>
    /// Only hands the HTTP client factory and the NavigationManager to ProxyBase; any client
    /// creation or address handling happens there, not in this class.
    /// </summary>
    public ActiveUsersIndexProxy(IHttpClientFactory httpClientFactory, Microsoft.AspNetCore.Components.NavigationManager navigationManager): base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// Posts the request data together with the six filter values. The anonymous object carries
    /// each argument under its parameter's own name, so renaming a property changes what is sent.
    /// </summary>
    public async Task<OrganizationUsersDto> GetUsers(RequestData requestData, int orgItemId, int packageId, int selectedUserId, int locationId, string userStatus, string selectedAccountIds)
        => await Post<OrganizationUsersDto>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetUsers", new { requestData = requestData, orgItemId = orgItemId, packageId = packageId, selectedUserId = selectedUserId, locationId = locationId, userStatus = userStatus, selectedAccountIds = selectedAccountIds });

        /// <summary>
        /// Sends the same request as the short overload. The token and timeout are passed on
        /// exactly as received, null included, and how null is handled is decided inside Post.
        /// </summary>
        public async Task<OrganizationUsersDto> GetUsers(RequestData requestData, int orgItemId, int packageId, int selectedUserId, int locationId, string userStatus, string selectedAccountIds, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<OrganizationUsersDto>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetUsers", new { requestData = requestData, orgItemId = orgItemId, packageId = packageId, selectedUserId = selectedUserId, locationId = locationId, userStatus = userStatus, selectedAccountIds = selectedAccountIds }, cancellationToken, timeout);

    /// <summary>
    /// Adds department and jobTitle to the GetUsers filter set but sends no RequestData. The reply
    /// is read as UsersWithAdditionalFiltersUi rather than OrganizationUsersDto.
    /// </summary>
    public async Task<UsersWithAdditionalFiltersUi> GetAllUsersWithAdditionalFilters(int orgItemId, int packageId, int selectedUserId, int locationId, string userStatus, string selectedAccountIds, string department, string jobTitle)
        => await Post<UsersWithAdditionalFiltersUi>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetAllUsersWithAdditionalFilters", new { orgItemId = orgItemId, packageId = packageId, selectedUserId = selectedUserId, locationId = locationId, userStatus = userStatus, selectedAccountIds = selectedAccountIds, department = department, jobTitle = jobTitle });

        /// <summary>
        /// Long form of the extended filter query; all eight filter values go out in the same
        /// anonymous object as the short form.
        /// </summary>
        public async Task<UsersWithAdditionalFiltersUi> GetAllUsersWithAdditionalFilters(int orgItemId, int packageId, int selectedUserId, int locationId, string userStatus, string selectedAccountIds, string department, string jobTitle, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<UsersWithAdditionalFiltersUi>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetAllUsersWithAdditionalFilters", new { orgItemId = orgItemId, packageId = packageId, selectedUserId = selectedUserId, locationId = locationId, userStatus = userStatus, selectedAccountIds = selectedAccountIds, department = department, jobTitle = jobTitle }, cancellationToken, timeout);

    /// <summary>
    /// Sends the same six filter values as GetUsers, without RequestData and without the department
    /// and job title filters, and reads the reply as an OrganizationUsersDto.
    /// </summary>
    public async Task<OrganizationUsersDto> GetAllUsersDtoWithAdditionalFilters(int orgItemId, int packageId, int selectedUserId, int locationId, string userStatus, string selectedAccountIds)
        => await Post<OrganizationUsersDto>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetAllUsersDtoWithAdditionalFilters", new { orgItemId = orgItemId, packageId = packageId, selectedUserId = selectedUserId, locationId = locationId, userStatus = userStatus, selectedAccountIds = selectedAccountIds });

        public async Task<OrganizationUsersDto> GetAllUsersDtoWithAdditionalFilters(int orgItemId, int packageId, int selectedUserId, int locationId, string userStatus, string selectedAccountIds, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<OrganizationUsersDto>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetAllUsersDtoWithAdditionalFilters", new { orgItemId = orgItemId, packageId = packageId, selectedUserId = selectedUserId, locationId = locationId, userStatus = userStatus, selectedAccountIds = selectedAccountIds }, cancellationToken, timeout);

    /// <summary>
    /// Only three values are sent here: the organization item, the status text and
    /// locationForFilter. That property name differs from the locationId used by the filter methods
    /// above, so the two are not interchangeable in the body.
    /// </summary>
    public async Task<OrganizationUserUi[]> GetUsersAll(int orgItemId, string userStatus, int locationForFilter)
        => await Post<OrganizationUserUi[]>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetUsersAll", new { orgItemId = orgItemId, userStatus = userStatus, locationForFilter = locationForFilter });

        public async Task<OrganizationUserUi[]> GetUsersAll(int orgItemId, string userStatus, int locationForFilter, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<OrganizationUserUi[]>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetUsersAll", new { orgItemId = orgItemId, userStatus = userStatus, locationForFilter = locationForFilter }, cancellationToken, timeout);

    /// <summary>
    /// Looks up one service level by its id within a package, while GetServiceLevels below asks for
    /// the whole set for a package.
    /// </summary>
    public async Task<ServiceLevelUi> GetServiceLevel(int levelId, int packageId)
        => await Post<ServiceLevelUi>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetServiceLevel", new { levelId = levelId, packageId = packageId });

        public async Task<ServiceLevelUi> GetServiceLevel(int levelId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ServiceLevelUi>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetServiceLevel", new { levelId = levelId, packageId = packageId }, cancellationToken, timeout);

    /// <summary>
    /// Unlike most methods, packageId is posted as the bare int rather than wrapped in an object,
    /// so the body carries no field name for it.
    /// </summary>
    public async Task<ServiceLevelUi[]> GetServiceLevels(int packageId)
        => await Post<ServiceLevelUi[]>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetServiceLevels", packageId);

        public async Task<ServiceLevelUi[]> GetServiceLevels(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ServiceLevelUi[]>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetServiceLevels", packageId, cancellationToken, timeout);

    /// <summary>
    /// The user array itself is the whole body, with no organization or package id alongside it, so
    /// each entry has to carry whatever the route needs. One array of icon results comes back for
    /// the whole batch.
    /// </summary>
    public async Task<ActiveUsersIconResultUi[]> GetExchangeOnlineIconsBatch(OrganizationUserUi[] users)
        => await Post<ActiveUsersIconResultUi[]>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetExchangeOnlineIconsBatch", users);

        public async Task<ActiveUsersIconResultUi[]> GetExchangeOnlineIconsBatch(OrganizationUserUi[] users, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ActiveUsersIconResultUi[]>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetExchangeOnlineIconsBatch", users, cancellationToken, timeout);

    /// <summary>
    /// Wraps nine values that describe one account in a single object, and reads the reply as a
    /// plain string.
    /// </summary>
    public async Task<string> GetOffice356Icon(int packageId, int orgItemId, bool isO365Account, int accountStatus, string userPrincipalName, int accountId, bool external, bool isO365PasswordSynced, bool o365WrongAccount)
        => await Post<string>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetOffice356Icon", new { packageId = packageId, orgItemId = orgItemId, isO365Account = isO365Account, accountStatus = accountStatus, userPrincipalName = userPrincipalName, accountId = accountId, external = external, isO365PasswordSynced = isO365PasswordSynced, o365WrongAccount = o365WrongAccount });

        public async Task<string> GetOffice356Icon(int packageId, int orgItemId, bool isO365Account, int accountStatus, string userPrincipalName, int accountId, bool external, bool isO365PasswordSynced, bool o365WrongAccount, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<string>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetOffice356Icon", new { packageId = packageId, orgItemId = orgItemId, isO365Account = isO365Account, accountStatus = accountStatus, userPrincipalName = userPrincipalName, accountId = accountId, external = external, isO365PasswordSynced = isO365PasswordSynced, o365WrongAccount = o365WrongAccount }, cancellationToken, timeout);

    /// <summary>
    /// Posts exactly the same nine values as GetOffice356Icon, but to its own route, and reads the
    /// reply as an IconModelUi instead of a string.
    /// </summary>
    public async Task<IconModelUi> GetOffice356IconModel(int packageId, int orgItemId, bool isO365Account, int accountStatus, string userPrincipalName, int accountId, bool external, bool isO365PasswordSynced, bool o365WrongAccount)
        => await Post<IconModelUi>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetOffice356IconModel", new { packageId = packageId, orgItemId = orgItemId, isO365Account = isO365Account, accountStatus = accountStatus, userPrincipalName = userPrincipalName, accountId = accountId, external = external, isO365PasswordSynced = isO365PasswordSynced, o365WrongAccount = o365WrongAccount });

        public async Task<IconModelUi> GetOffice356IconModel(int packageId, int orgItemId, bool isO365Account, int accountStatus, string userPrincipalName, int accountId, bool external, bool isO365PasswordSynced, bool o365WrongAccount, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<IconModelUi>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetOffice356IconModel", new { packageId = packageId, orgItemId = orgItemId, isO365Account = isO365Account, accountStatus = accountStatus, userPrincipalName = userPrincipalName, accountId = accountId, external = external, isO365PasswordSynced = isO365PasswordSynced, o365WrongAccount = o365WrongAccount }, cancellationToken, timeout);

    /// <summary>
    /// Wraps the user array together with the package and organization ids; the results come back
    /// as ActiveUsersOffice365LicensesResultUi entries.
    /// </summary>
    public async Task<ActiveUsersOffice365LicensesResultUi[]> GetOffice365LicensesBatch(int packageId, int orgItemId, OrganizationUserUi[] users)
        => await Post<ActiveUsersOffice365LicensesResultUi[]>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetOffice365LicensesBatch", new { packageId = packageId, orgItemId = orgItemId, users = users });

        public async Task<ActiveUsersOffice365LicensesResultUi[]> GetOffice365LicensesBatch(int packageId, int orgItemId, OrganizationUserUi[] users, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ActiveUsersOffice365LicensesResultUi[]>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetOffice365LicensesBatch", new { packageId = packageId, orgItemId = orgItemId, users = users }, cancellationToken, timeout);

    /// <summary>
    /// Sends a whole OrganizationUserUi object next to the organization id, rather than just an
    /// account id, and returns the icon as a string.
    /// </summary>
    public async Task<string> GetOneDriveUsageIcon(int orgItemId, OrganizationUserUi user)
        => await Post<string>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetOneDriveUsageIcon", new { orgItemId = orgItemId, user = user });

        public async Task<string> GetOneDriveUsageIcon(int orgItemId, OrganizationUserUi user, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<string>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetOneDriveUsageIcon", new { orgItemId = orgItemId, user = user }, cancellationToken, timeout);

    /// <summary>
    /// Takes the same arguments as GetOneDriveUsageIcon and returns an IconModelUi instead of a
    /// string.
    /// </summary>
    public async Task<IconModelUi> GetOneDriveUsageIconModel(int orgItemId, OrganizationUserUi user)
        => await Post<IconModelUi>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetOneDriveUsageIconModel", new { orgItemId = orgItemId, user = user });

        public async Task<IconModelUi> GetOneDriveUsageIconModel(int orgItemId, OrganizationUserUi user, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<IconModelUi>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetOneDriveUsageIconModel", new { orgItemId = orgItemId, user = user }, cancellationToken, timeout);

    /// <summary>
    /// Batch form of the OneDrive usage icon. It takes the organization id but no package id,
    /// unlike the Office 365 and connector batches.
    /// </summary>
    public async Task<ActiveUsersIconResultUi[]> GetOneDriveUsageIconsBatch(int orgItemId, OrganizationUserUi[] users)
        => await Post<ActiveUsersIconResultUi[]>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetOneDriveUsageIconsBatch", new { orgItemId = orgItemId, users = users });

        public async Task<ActiveUsersIconResultUi[]> GetOneDriveUsageIconsBatch(int orgItemId, OrganizationUserUi[] users, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ActiveUsersIconResultUi[]>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetOneDriveUsageIconsBatch", new { orgItemId = orgItemId, users = users }, cancellationToken, timeout);

    /// <summary>
    /// Has the same argument shape as GetOffice365LicensesBatch; only the route and the result type
    /// ActiveUsersConnectorLicensesResultUi differ.
    /// </summary>
    public async Task<ActiveUsersConnectorLicensesResultUi[]> GetConnectorLicenseIconsBatch(int packageId, int orgItemId, OrganizationUserUi[] users)
        => await Post<ActiveUsersConnectorLicensesResultUi[]>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetConnectorLicenseIconsBatch", new { packageId = packageId, orgItemId = orgItemId, users = users });

        public async Task<ActiveUsersConnectorLicensesResultUi[]> GetConnectorLicenseIconsBatch(int packageId, int orgItemId, OrganizationUserUi[] users, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ActiveUsersConnectorLicensesResultUi[]>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetConnectorLicenseIconsBatch", new { packageId = packageId, orgItemId = orgItemId, users = users }, cancellationToken, timeout);

    /// <summary>
    /// Identifies the account by its id, together with the package and organization, and returns
    /// its state as OrganizationUserStateUi.
    /// </summary>
    public async Task<OrganizationUserStateUi> GetDisplayNameContent(int accountId, int packageId, int orgItemId)
        => await Post<OrganizationUserStateUi>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetDisplayNameContent", new
        {
            accountId = accountId,
            packageId = packageId,
            orgItemId = orgItemId
        });

        /// <summary>
        /// Long form with the same three-property object, laid out over several lines; only the
        /// added token and timeout differ.
        /// </summary>
        public async Task<OrganizationUserStateUi> GetDisplayNameContent(int accountId, int packageId, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<OrganizationUserStateUi>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetDisplayNameContent", new
        {
            accountId = accountId,
            packageId = packageId,
            orgItemId = orgItemId
        }, cancellationToken, timeout);

    /// <summary>
    /// Batch version of GetDisplayNameContent that takes account ids instead of user objects. The
    /// array is sent as given, and nothing here checks it, so an empty array still produces a
    /// request.
    /// </summary>
    public async Task<ActiveUsersDisplayNameResultUi[]> GetDisplayNameContentBatch(int packageId, int orgItemId, int[] accountIds)
        => await Post<ActiveUsersDisplayNameResultUi[]>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetDisplayNameContentBatch", new
        {
            packageId = packageId,
            orgItemId = orgItemId,
            accountIds = accountIds
        });

        public async Task<ActiveUsersDisplayNameResultUi[]> GetDisplayNameContentBatch(int packageId, int orgItemId, int[] accountIds, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ActiveUsersDisplayNameResultUi[]>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetDisplayNameContentBatch", new
        {
            packageId = packageId,
            orgItemId = orgItemId,
            accountIds = accountIds
        }, cancellationToken, timeout);

    /// <summary>
    /// Keyed by account id like GetDisplayNameContent. Its argument order is account, package,
    /// organization, while the batch method below puts package and organization first.
    /// </summary>
    public async Task<string> GetExchangeOnPremiseIcon(int accountId, int packageId, int orgItemId)
        => await Post<string>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetExchangeOnPremiseIcon", new
        {
            accountId = accountId,
            packageId = packageId,
            orgItemId = orgItemId
        });

        public async Task<string> GetExchangeOnPremiseIcon(int accountId, int packageId, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<string>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetExchangeOnPremiseIcon", new
        {
            accountId = accountId,
            packageId = packageId,
            orgItemId = orgItemId
        }, cancellationToken, timeout);

    /// <summary>
    /// Takes the same three ids as GetExchangeOnPremiseIcon and reads the reply as an IconModelUi.
    /// </summary>
    public async Task<IconModelUi> GetExchangeOnPremiseIconModel(int accountId, int packageId, int orgItemId)
        => await Post<IconModelUi>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetExchangeOnPremiseIconModel", new
        {
            accountId = accountId,
            packageId = packageId,
            orgItemId = orgItemId
        });

        public async Task<IconModelUi> GetExchangeOnPremiseIconModel(int accountId, int packageId, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<IconModelUi>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetExchangeOnPremiseIconModel", new
        {
            accountId = accountId,
            packageId = packageId,
            orgItemId = orgItemId
        }, cancellationToken, timeout);

    /// <summary>
    /// Batch counterpart that returns ActiveUsersIconResultUi, the same result type used by the
    /// Exchange Online and OneDrive batches.
    /// </summary>
    public async Task<ActiveUsersIconResultUi[]> GetExchangeOnPremiseIconsBatch(int packageId, int orgItemId, int[] accountIds)
        => await Post<ActiveUsersIconResultUi[]>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetExchangeOnPremiseIconsBatch", new
        {
            packageId = packageId,
            orgItemId = orgItemId,
            accountIds = accountIds
        });

        public async Task<ActiveUsersIconResultUi[]> GetExchangeOnPremiseIconsBatch(int packageId, int orgItemId, int[] accountIds, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ActiveUsersIconResultUi[]>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetExchangeOnPremiseIconsBatch", new
        {
            packageId = packageId,
            orgItemId = orgItemId,
            accountIds = accountIds
        }, cancellationToken, timeout);

    /// <summary>
    /// The user object is the entire body, as in GetExchangeOnlineIconsBatch, with no organization
    /// id attached.
    /// </summary>
    public async Task<string> GetPasswordResetIcon(OrganizationUserUi user)
        => await Post<string>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetPasswordResetIcon", user);

        public async Task<string> GetPasswordResetIcon(OrganizationUserUi user, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<string>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetPasswordResetIcon", user, cancellationToken, timeout);

    /// <summary>
    /// The only pair in this class that calls PostNullable instead of Post, so whatever sets that
    /// helper apart applies to this lookup alone. The account id is sent as a bare int.
    /// </summary>
    public async Task<OrgUserArchivingOptions> GetUserArchivingOptions(int accountId)
        => await PostNullable<OrgUserArchivingOptions>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetUserArchivingOptions", accountId);

        public async Task<OrgUserArchivingOptions> GetUserArchivingOptions(int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await PostNullable<OrgUserArchivingOptions>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetUserArchivingOptions", accountId, cancellationToken, timeout);

    /// <summary>
    /// The organization item goes out under the name itemId here, while the neighbouring methods
    /// use orgItemId, so copying a body between these methods changes the field name that is sent.
    /// </summary>
    public async Task<bool> IsUserCreationCompleted(int itemId, int accountId)
        => await Post<bool>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/IsUserCreationCompleted", new { itemId = itemId, accountId = accountId });

        /// <summary>
        /// Spread over several lines, but it builds the same two-property object as the short
        /// overload above.
        /// </summary>
        public async Task<bool> IsUserCreationCompleted(int itemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/IsUserCreationCompleted", new
        {
            itemId = itemId,
            accountId = accountId
        }, cancellationToken, timeout);

    /// <summary>
    /// Returns a bool for one account. The related ticket id is fetched separately through
    /// GetOrganizationUserRiskyTicketId.
    /// </summary>
    public async Task<bool> IsUserRisky(int orgItemId, int accountId)
        => await Post<bool>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/IsUserRisky", new { orgItemId = orgItemId, accountId = accountId });

        public async Task<bool> IsUserRisky(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/IsUserRisky", new { orgItemId = orgItemId, accountId = accountId }, cancellationToken, timeout);

    /// <summary>
    /// Sends the same two ids as IsUserRisky and reads the reply as a plain int.
    /// </summary>
    public async Task<int> GetOrganizationUserRiskyTicketId(int orgItemId, int accountId)
        => await Post<int>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetOrganizationUserRiskyTicketId", new { orgItemId = orgItemId, accountId = accountId });

        public async Task<int> GetOrganizationUserRiskyTicketId(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<int>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetOrganizationUserRiskyTicketId", new { orgItemId = orgItemId, accountId = accountId }, cancellationToken, timeout);

    /// <summary>
    /// Looks up a batch of account ids in one call and returns ActiveUsersRiskyTicketResultUi
    /// entries, rather than making one call per account.
    /// </summary>
    public async Task<ActiveUsersRiskyTicketResultUi[]> GetOrganizationUserRiskyTicketIdsBatch(int orgItemId, int[] accountIds)
        => await Post<ActiveUsersRiskyTicketResultUi[]>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetOrganizationUserRiskyTicketIdsBatch", new { orgItemId = orgItemId, accountIds = accountIds });

        public async Task<ActiveUsersRiskyTicketResultUi[]> GetOrganizationUserRiskyTicketIdsBatch(int orgItemId, int[] accountIds, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ActiveUsersRiskyTicketResultUi[]>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetOrganizationUserRiskyTicketIdsBatch", new { orgItemId = orgItemId, accountIds = accountIds }, cancellationToken, timeout);

    /// <summary>
    /// Takes organizationId rather than orgItemId, plus a DataQueryOptionsUi that describes the
    /// table query. The reply is a TablePagedDataUi of pending requests.
    /// </summary>
    public async Task<TablePagedDataUi<PendingActiveUserRequestUi>> GetPendingActiveUserRequests(
        int organizationId,
        DataQueryOptionsUi queryOptions)
        => await Post<TablePagedDataUi<PendingActiveUserRequestUi>>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetPendingActiveUserRequests", new { organizationId = organizationId, queryOptions = queryOptions });

        /// <summary>
        /// Long form of the paged query; the token and timeout apply to this one request.
        /// </summary>
        public async Task<TablePagedDataUi<PendingActiveUserRequestUi>> GetPendingActiveUserRequests(
        int organizationId,
        DataQueryOptionsUi queryOptions, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<TablePagedDataUi<PendingActiveUserRequestUi>>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetPendingActiveUserRequests", new { organizationId = organizationId, queryOptions = queryOptions }, cancellationToken, timeout);

    /// <summary>
    /// The request id is posted bare, and the details come back as ActiveUserRequestDetailsUi.
    /// </summary>
    public async Task<ActiveUserRequestDetailsUi> GetActiveUserRequestById(int requestId)
        => await Post<ActiveUserRequestDetailsUi>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetActiveUserRequestById", requestId);

        public async Task<ActiveUserRequestDetailsUi> GetActiveUserRequestById(int requestId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ActiveUserRequestDetailsUi>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetActiveUserRequestById", requestId, cancellationToken, timeout);

    /// <summary>
    /// Has no arguments, so it posts a target-typed new () instance as the body to fill Post's body
    /// parameter.
    /// </summary>
    public async Task<bool> IsPendingActiveUserRequestsEnabled()
        => await Post<bool>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/IsPendingActiveUserRequestsEnabled", new ());

        /// <summary>
        /// Sends the same empty body as the short form, plus the optional token and timeout.
        /// </summary>
        public async Task<bool> IsPendingActiveUserRequestsEnabled(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Organizations/Organization/ActiveUsers/ActiveUsersIndex/IsPendingActiveUserRequestsEnabled", new (), cancellationToken, timeout);

    /// <summary>
    /// Uses the non-generic Post, so the task carries no result value.
    /// </summary>
    public async Task ApproveActiveUserRequest(int requestId)
        => await Post("Organizations/Organization/ActiveUsers/ActiveUsersIndex/ApproveActiveUserRequest", requestId);

        public async Task ApproveActiveUserRequest(int requestId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Organizations/Organization/ActiveUsers/ActiveUsersIndex/ApproveActiveUserRequest", requestId, cancellationToken, timeout);

    /// <summary>
    /// Wraps the request id and the reason text in one object; like approval, it returns no value.
    /// </summary>
    public async Task RejectActiveUserRequest(int requestId, string rejectionReason)
        => await Post("Organizations/Organization/ActiveUsers/ActiveUsersIndex/RejectActiveUserRequest", new { requestId = requestId, rejectionReason = rejectionReason });

        /// <summary>
        /// Long form of rejection; the reason travels in the same anonymous object, and the token
        /// and timeout are passed on unchanged.
        /// </summary>
        public async Task RejectActiveUserRequest(int requestId, string rejectionReason, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Organizations/Organization/ActiveUsers/ActiveUsersIndex/RejectActiveUserRequest", new { requestId = requestId, rejectionReason = rejectionReason }, cancellationToken, timeout);
}
