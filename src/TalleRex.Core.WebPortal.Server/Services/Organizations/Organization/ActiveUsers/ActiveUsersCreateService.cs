/*
 * Validates and normalizes an organization user creation request, creates the account, and returns
 * the options the creation form needs. CreateNewUser runs a fixed sequence: personal-folder quota
 * check, password generation, in-place normalization by PrepareModel, account creation, optional
 * role assignment, then submission of a create-user task built by CreateExecuteModel. Each step
 * depends on fields set by earlier ones on the same mutable model. GetOrgUserCreationOptions loads
 * package context, organization statistics, general settings and the package in parallel. It then
 * fills one OrgUserCreationOptions object through several section populators, some awaited
 * together and some run synchronously.
 */
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Base.Access;
using TalleRex.Base.Extensions;
using TalleRex.Core.WebPortal.Shared.Services;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Connectors;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Scheduling.Models;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.HostedSolution;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Common;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.DataContracts;
using TalleRex.Core.WebPortal.Dto.Users;
using DtoExchangeAccountType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType;
using TalleRex.Core.WebPortal.Server.Mapper;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers
{
    /// <summary>
    /// Primary-constructor parameters are copied into readonly fields. The password generator is
    /// the only dependency created here rather than injected, so each service instance has its own.
    /// </summary>
    public class ActiveUsersCreateService(
        PackageContextService packageContext,
        IProxyProvider proxyProvider,
        IOrganizationSharedController organizationSharedController,
        PhoneNumberFormattingHelper phoneNumberFormattingHelper,
        AuthorizedUserProvider authorizedUserProvider,
        PeerRoleService peerRoleService,
        ILogger<ActiveUsersCreateService> logger) : IScopedService
    {
        /// <summary>
        /// Divisor that converts remaining personal-folder space from megabytes to gigabytes in
        /// PopulateSectionCloudFolders.
        /// </summary>
        const int OneGb = 1024;
        /// <summary>
        /// A role source detail longer than this is cut to its first 500 characters before it is
        /// sent with the role assignment.
        /// </summary>
        private const int MaxUserRoleSourceDetailLength = 500;
        private readonly PackageContextService _packageContext = packageContext;
        private readonly IProxyProvider _proxyProvider = proxyProvider;
        private readonly PasswordGenerator _passwordGenerator = new();
        private readonly IOrganizationSharedController _organizationSharedController = organizationSharedController;
        private readonly PhoneNumberFormattingHelper _phoneNumberFormattingHelper = phoneNumberFormattingHelper;
        private readonly AuthorizedUserProvider _authorizedUserProvider = authorizedUserProvider;
        private readonly PeerRoleService _peerRoleService = peerRoleService;
        private readonly ILogger<ActiveUsersCreateService> _logger = logger;

        /// <summary>
        /// Returns non-fatal warnings and throws ApiException for fatal failures. For example, if
        /// role assignment fails after the account exists, the call still succeeds and returns one
        /// localized USER_ROLES_ASSIGN_FAILED warning.
        /// </summary>
        public async Task<string[]> CreateNewUser(OrgUserCreationModel model)
        {
            // A step name is appended before each stage. On an unexpected exception the joined
            // list, such as "start, password, CreateUser", is appended to the error text, showing
            // the last stage reached.
            var steps = new List<string> { "start" };
            var warnings = new List<string>();

            try
            {
                // Runs before anything is created, so an exhausted personal-folder quota stops the
                // flow without leaving a new account behind.
                await CheckPersonalFolderQuota(model);

                steps.Add("password");
                // Must precede HandleCreateUser, which passes model.PasswordString to
                // CreateUserAsync.
                await PreparePassword(model);

                steps.Add("CreateUser");
                // Normalizes the model in place; both account creation and the later task mapping
                // read these normalized values.
                await PrepareModel(model);
                var accountId = await HandleCreateUser(model);

                // The property pattern is false for both a null and an empty array, so either case
                // skips role assignment.
                if (model.UserRoleIds is { Length: > 0 })
                {
                    steps.Add("UserRoles");
                    try
                    {
                        // A null or whitespace-only detail becomes null; otherwise it is trimmed,
                        // e.g. "  import  " becomes "import".
                        var source = string.IsNullOrWhiteSpace(model.UserRoleSourceDetail) ? null : model.UserRoleSourceDetail.Trim();
                        if (source?.Length > MaxUserRoleSourceDetailLength)
                        {
                            source = source.Substring(0, MaxUserRoleSourceDetailLength);
                        }

                        await _proxyProvider.Organizations.AssignUserRolesOnCreateAsync(model.ItemId, accountId, model.UserRoleIds, source);
                    }
                    catch (Exception ex) when (ex is not OperationCanceledException)
                    {
                        // Reported as a warning only, because the account already exists and the
                        // flow continues to the task step. OperationCanceledException is excluded
                        // by the filter, so it reaches the outer catch instead.
                        warnings.Add(LocalizationHelper.Localize<ActiveUsersCreateService>(this, "Warning.USER_ROLES_ASSIGN_FAILED"));
                        _logger.LogWarning(
                            ex,
                            "The new user {AccountId} of organization {OrgItemId} was created, but recording its User Roles {UserRoleIds} failed",
                            accountId,
                            model.ItemId,
                            string.Join(",", model.UserRoleIds));
                    }
                }

                steps.Add("PrepareTask");
                // The task combines the normalized model with the id just returned by account
                // creation.
                var task = CreateExecuteModel(model, accountId);

                steps.Add("CreateTask");
                try
                {
                    // Any failure here, including the ApiException built from an error result, is
                    // re-wrapped as CREATE_TASK_FAILED. That exception then passes unchanged
                    // through the outer catch (ApiException).
                    int result = await _proxyProvider.Organizations.SetCreateNewUserTaskAsync(task);
                    // ApiExceptionHelper decides whether the integer result is an error code; if
                    // so, it is converted to an exception.
                    if (ApiExceptionHelper.IsError(result))
                        throw ApiExceptionHelper.CreateApiException(result);
                }
                catch (Exception ex)
                {
                    throw new ApiException(LocalizationHelper.Localize<ActiveUsersCreateService>(this, "Error.CREATE_TASK_FAILED"), ex);
                }

                // Empty when every optional step succeeded.
                return warnings.ToArray();
            }
            catch (ApiException)
            {
                // ApiExceptions are rethrown untouched, so their specific localized messages are
                // not replaced by the generic CREATE_FAILED text.
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is wrapped, with the step trail appended directly after the
                // localized text.
                throw new ApiException(LocalizationHelper.Localize<ActiveUsersCreateService>(this, "Error.CREATE_FAILED") + string.Join(", ", steps), ex);
            }
        }

        /// <summary>
        /// Runs only when a personal folder is requested. It loads every personal folder of the
        /// organization in a single page of size int.MaxValue and counts them. A quota of -1 means
        /// unlimited and is skipped, as is a null context. Example: a quota of 10 with 10 existing
        /// folders gives 11 &gt; 10, so it throws; with 9 existing folders it passes.
        /// </summary>
        private async Task CheckPersonalFolderQuota(OrgUserCreationModel model)
        {
            if (model.IsNeedSetPersonalFolder)
            {
                var cntx = await _packageContext.GetCachedPackageContext(model.PackageId);
                var personalFolders = (await _proxyProvider.CynedexCloudFolders.GetPersonalFoldersPagedAsync(model.ItemId, string.Empty, string.Empty, 0, int.MaxValue, false)).PageItems;

                if (cntx?.Quotas["EnterpriseStorage.PersonalFolders"] is
                    {
                        QuotaAllocatedValue: not -1
                    } personalFoldersQuota
                    && personalFolders.Length + 1 > personalFoldersQuota.QuotaAllocatedValue)
                {
                    throw new ApiException(LocalizationHelper.Localize<ActiveUsersCreateService>(this, "Error.ENTERPRISE_STORAGE_CANNOT_CREATE_NEW_PERSONAL_FOLDER"));
                }
            }
        }

        /// <summary>
        /// When a password is to be sent, any entered password is replaced by one generated for the
        /// organization's password policy. Otherwise the model's password is kept as supplied.
        /// </summary>
        private async Task PreparePassword(OrgUserCreationModel model)
        {
            if (model.IsSendPassword)
            {
                var policy = await _organizationSharedController.GetOrganizationPasswordPolicy(model.ItemId);
                model.PasswordString = _passwordGenerator.GenerateForPolicy(policy);
            }
        }

        /// <summary>
        /// A null input becomes an empty string. lowerCase is used for the account and domain
        /// names, so " John.Doe " becomes "john.doe".
        /// </summary>
        private static string GetTrimmedFieldValue(string fieldValue, bool lowerCase = false)
        {
            if (lowerCase)
            {
                return fieldValue?.Trim().ToLowerInvariant() ?? string.Empty;
            }

            return fieldValue?.Trim() ?? string.Empty;
        }

        /// <summary>
        /// The UI's None value becomes null, so no provider is passed on; any other value passes
        /// through unchanged.
        /// </summary>
        private static string GetTwoFactorProvider(string twoFactorProvider) => twoFactorProvider == TwoFactorProviderUi.None.ToString() ? null : twoFactorProvider;

        /// <summary>
        /// Manager is reset to empty first, so a value posted with the form is kept only if it
        /// comes from a positive ManagerAccountId. That id is resolved to the account name.
        /// </summary>
        private async Task SetManagerAsync(OrgUserCreationModel model)
        {
            model.Manager = string.Empty;

            if (model.ManagerAccountId > 0)
            {
                var manager = await _proxyProvider.Organizations.GetAccountByIdAsync(model.ManagerAccountId);
                model.Manager = manager.AccountName;
            }
        }

        /// <summary>
        /// Signature ids are kept only for mailbox or Office 365 users; for everyone else they are
        /// cleared to null.
        /// </summary>
        private static int? GetEmailSignatureId(OrgUserCreationModel model) => model.IsMailboxUser || model.IsO365User ? model.EmailSignatureId : null;

        private static int? GetEmailReplySignatureId(OrgUserCreationModel model) => model.IsMailboxUser || model.IsO365User ? model.ReplySignatureId : null;

        /// <summary>
        /// Public and mutating: every field is rewritten in place. Order matters here. Country is
        /// trimmed before the phone numbers because it chooses their formatting country, and
        /// DisplayName is trimmed before it becomes the personal folder name.
        /// </summary>
        public async Task PrepareModel(OrgUserCreationModel model)
        {
            // Prepare common fields
            model.DisplayName = GetTrimmedFieldValue(model.DisplayName);
            model.AccountName = GetTrimmedFieldValue(model.AccountName, true);
            model.DomainName = GetTrimmedFieldValue(model.DomainName, true);
            model.AlternateEmail = GetTrimmedFieldValue(model.AlternateEmail);
            model.SubscriberNumber = GetTrimmedFieldValue(model.SubscriberNumber);
            model.SendWelcomeUserEmail = GetTrimmedFieldValue(model.SendWelcomeUserEmail);
            model.TwoFactorProvider = GetTwoFactorProvider(model.TwoFactorProvider);
            // send email setup instruction
            model.SendEmailSetupInstructions = GetTrimmedFieldValue(model.SendEmailSetupInstructions);

            // General
            model.FirstName = GetTrimmedFieldValue(model.FirstName);
            model.LastName = GetTrimmedFieldValue(model.LastName);
            model.Initials = GetTrimmedFieldValue(model.Initials);
            model.Address = GetTrimmedFieldValue(model.Address);
            model.City = GetTrimmedFieldValue(model.City);
            model.State = GetTrimmedFieldValue(model.State);
            model.Zip = GetTrimmedFieldValue(model.Zip);
            model.Country = GetTrimmedFieldValue(model.Country);
            model.JobTitle = GetTrimmedFieldValue(model.JobTitle);
            model.Company = GetTrimmedFieldValue(model.Company);
            model.Department = GetTrimmedFieldValue(model.Department);
            model.Office = GetTrimmedFieldValue(model.Office);
            model.HomePhone = GetTrimmedFieldValue(model.HomePhone);
            model.Pager = GetTrimmedFieldValue(model.Pager);
            model.WebPage = GetTrimmedFieldValue(model.WebPage);
            model.Notes = GetTrimmedFieldValue(model.Notes);

            // With no country given, phone numbers are formatted using the platform's default
            // country.
            var countryForPhones = model.Country;
            if (string.IsNullOrEmpty(countryForPhones))
            {
                countryForPhones = await _proxyProvider.RegionalDataNoSecure.GetDefaultCountryAsync();
            }

            model.SendPasswordRequestMobile = await _phoneNumberFormattingHelper.FormatForStoring(GetTrimmedFieldValue(model.SendPasswordRequestMobile), countryForPhones);
            model.BusinessPhone = await _phoneNumberFormattingHelper.FormatForStoring(GetTrimmedFieldValue(model.BusinessPhone), countryForPhones);
            model.FaxPhone = await _phoneNumberFormattingHelper.FormatForStoring(GetTrimmedFieldValue(model.FaxPhone), countryForPhones);
            model.MobilePhone = await _phoneNumberFormattingHelper.FormatForStoring(GetTrimmedFieldValue(model.MobilePhone), countryForPhones);
            model.DirectPhone = await _phoneNumberFormattingHelper.FormatForStoring(GetTrimmedFieldValue(model.DirectPhone), countryForPhones);
            // Extensions are only trimmed, not phone-formatted.
            model.Extension1 = GetTrimmedFieldValue(model.Extension1);
            model.Extension2 = GetTrimmedFieldValue(model.Extension2);

            // Performs a remote lookup when a manager id is set.
            await SetManagerAsync(model);

            model.EmailSignatureId = GetEmailSignatureId(model);
            model.ReplySignatureId = GetEmailReplySignatureId(model);

            // Determine RemoteAd availability
            model.IsRemoteAdAllowed = !model.CreateInRemoteAdDeviceId.HasValue && model.CreationOptions.RemoteAdSectionVisible;

            // cloud storage
            model.PersonalFolderName = model.DisplayName?.Trim();
            // The folder size is forced to 0 when no personal folder is requested, so a value left
            // in the form does not reach the task.
            model.PersonalFolderSize = model.IsNeedSetPersonalFolder ? model.PersonalFolderSize : 0;
            // A null shared folder becomes an empty string.
            model.AssignToSharedFolder ??= string.Empty;

            // Always reset to false at creation, whatever the request contained.
            model.ExcludeFromBlockLegacyAuthentication = false;

            // Derived from IsO365User, the offers and the license selection. The availability flag
            // on the next line comes from the options carried on the model.
            model.IsExchangeOnlineUser = IsExchangeOnlineUser(model);
            model.IsExchangeOnlineAvailable = model.CreationOptions.ExchangeOnlineAvailable;
        }

        /// <summary>
        /// Decision order: a non-O365 user is false. With no offers and an ExchangeOnline or
        /// ExchangeOnlineArchiving type, the result is false. A selected Exchange Online license is
        /// true. Otherwise the result depends on whether the type is one of the five Exchange
        /// Online types. Example: an O365 user with no offers, no license and type
        /// ExchangeOnlineSharedMailbox skips the second rule and returns true from the list.
        /// </summary>
        private static bool IsExchangeOnlineUser(OrgUserCreationModel model)
        {
            if (!model.IsO365User)
            {
                return false;
            }

            if ((model.OfferIds == null || model.OfferIds.Length == 0)
                && model.ExchangeOnlineAccountType is DtoExchangeAccountType.ExchangeOnline or DtoExchangeAccountType.ExchangeOnlineArchiving)
            {
                return false;
            }

            if (model.IsExchangeOnlineLicenseSelected)
            {
                return true;
            }

            return model.ExchangeOnlineAccountType is DtoExchangeAccountType.ExchangeOnline
                or DtoExchangeAccountType.ExchangeOnlineArchiving or DtoExchangeAccountType.ExchangeOnlineSharedMailbox
                or DtoExchangeAccountType.ExchangeOnlineDistributionList or DtoExchangeAccountType.ExchangeOnlineRoomMailbox;
        }

        /// <summary>
        /// Creates the account through the proxy and returns its id. A negative return is an error
        /// code and is turned into an ApiException. On success it records the blocking exclusion
        /// and the birth and hire dates for the new id.
        /// </summary>
        private async Task<int> HandleCreateUser(OrgUserCreationModel model)
        {
            // When activation is scheduled, the send-email flag passed to CreateUserAsync is
            // false.
            var sendEmail = !model.ScheduledActivationDate.HasValue;

            // create user
            var accountId = await _proxyProvider.Organizations.CreateUserAsync(
                model.ItemId,
                model.DisplayName,
                model.AccountName,
                model.DomainName,
                model.PasswordString,
                model.AlternateEmail,
                model.SubscriberNumber,
                sendEmail,
                false,
                model.SendWelcomeUserEmail,
                model.IsO365User,
                model.TwoFactorProvider,
                model.DeviceProfileOverride);

            // Negative values are error codes, not account ids.
            if (accountId < 0)
            {
                // For this code, the message adds the account type found for the requested
                // address. When that type is Alias, the owning account's type name plus " Alias"
                // is shown, or "Account" if no owner is found. Example: an owner type named X
                // gives "X Alias: name@domain".
                if (accountId == -2602)
                {
                    var type = await _proxyProvider.Organizations.GetExchangeAccountTypeByEmailAsync(model.ItemId, model.AccountName + "@" + model.DomainName);
                    var accountTypeName = type == ExchangeAccountType.Alias
                        ? (await _proxyProvider.Organizations.GetAccountByEmailAsync(model.AccountName + "@" + model.DomainName)) is { } account
                            ? System.Enum.GetName(typeof(ExchangeAccountType), account.AccountType) + " Alias"
                            : "Account"
                        : System.Enum.GetName(typeof(ExchangeAccountType), type);

                    var message = BusinessErrorCodes.Localize(accountId) + accountTypeName + ": " + model.AccountName + "@" + model.DomainName;
                    throw new ApiException(message);
                }

                // Every other negative code is mapped to an exception by the shared helper.
                throw ApiExceptionHelper.CreateApiException(accountId);
            }

            // These calls run only after a valid id exists. An exception here leaves the account
            // created and the step trail ending at CreateUser.
            await _proxyProvider.Organizations.SetAccountBlockingExcludingAsync(accountId, model.BlockingExclude);

            await _proxyProvider.Organizations
                .AddOrUpdateOrganizationUserDatePropertyAsync(accountId, TalleRex.EnterpriseServer.Base.HostedSolution.UserProperty.DateOfBirth, model.BirthDate);
            await _proxyProvider.Organizations
                .AddOrUpdateOrganizationUserDatePropertyAsync(accountId, TalleRex.EnterpriseServer.Base.HostedSolution.UserProperty.DateOfHire, model.HireDate);
            return accountId;
        }

        /// <summary>
        /// Maps the model, then overrides several fields. Additional emails equal to the primary
        /// address (case-insensitive) are dropped. Third-party licenses with a non-positive
        /// connection id or an empty SKU are discarded, and the rest are grouped per connection
        /// with distinct SKUs. Example: (3,"A"), (3,"A"), (3,"B"), (0,"C") becomes a single
        /// selection for connection 3 with ["A","B"].
        /// </summary>
        public CreateUserTaskExecuteDataModel CreateExecuteModel(OrgUserCreationModel model, int accountId)
        {
            var task = WebMapper.ToCreateUserTaskExecuteDataModel(model);
            task.AccountId = accountId;
            task.AlternateEmail = model.AlternateEmail;
            task.PrimaryEmailAddress = model.UserPrincipalName;
            task.AdditionalEmails = task.AdditionalEmails
                .Where(e => !e.EqualsCI(task.PrimaryEmailAddress))
                .ToArray();
            task.ThirdPartyLicenses = model.ThirdPartyLicenses
                .Where(s => s.ConnectionId > 0 && !string.IsNullOrEmpty(s.Sku))
                .GroupBy(s => s.ConnectionId)
                .Select(g => new ConnectorProvisionSelection
                {
                    ConnectionId = g.Key,
                    Skus = g.Select(s => s.Sku).Distinct().ToList()
                })
                .ToList();
            return task;
        }

        #region Get Opts

        /// <summary>
        /// Get user account opts
        /// </summary>
        /// <returns>Create User options</returns>
        public async Task<OrgUserCreationOptions> GetOrgUserCreationOptions(int orgItemId, int packageId, int accountId)
        {
            // These four loads are independent, so they are started together. They are all awaited
            // before any populator runs, because the populators read their results.
            var cntxTask = _packageContext.GetCachedPackageContext(packageId);
            var orgStatsTask = _packageContext.GetCachedOrgStatistics(orgItemId);
            var orgSettingsTask = Task.Run(async () => await _proxyProvider.Organizations.GetOrganizationGeneralSettingsAsync(orgItemId));
            var packageTask = _proxyProvider.Packages.GetPackageAsync(packageId);
            await Task.WhenAll(cntxTask, orgStatsTask, orgSettingsTask, packageTask);

            var cntx = cntxTask.Result;
            var orgStats = orgStatsTask.Result;
            var orgSettings = orgSettingsTask.Result;
            var package = packageTask.Result;

            var result = new OrgUserCreationOptions();
            // The populators run concurrently against the same result object, but each sets its
            // own distinct properties.
            var tasks = new List<Task>
            {
                PopulateSectionGeneral(result, orgSettings, orgStats, orgItemId,cntx),
                PopulateSectionSetupInstructions(result, package, orgItemId , accountId, cntx),
                PopulateSectionExchange(result, cntx, orgItemId, packageId),
                PopulateSectionRemoteAd(result, cntx, orgItemId),
                PopulateSectionServiceLevel(result, cntx, orgItemId),
                PopulateSectionCompany(result, orgItemId, package.UserId),
                PopulateExcludeFromMailchimpSyncVisible(result),
                PopulateSectionIntuneApps(result, orgItemId),
                PopulateSectionThirdPartyLicenses(result, orgItemId),
            };

            // These synchronous populators use only the data already loaded and run while the
            // asynchronous ones are in flight.
            PopulateSectionCloudFolders(result, orgStats, cntx);
            PopulateSectionRds(result, orgStats, cntx);
            PopulateSectionLocation(result, cntx);

            // An exception from any populator surfaces here, except from the third-party license
            // section, which catches its own.
            await Task.WhenAll(tasks);

            return result;
        }

        /// <summary>
        /// The checkbox is visible when the current user's Mailchimp settings list the API key
        /// among UseExistingKeys (case-insensitive) or hold a non-empty key value. Null settings
        /// give false.
        /// </summary>
        private async Task PopulateExcludeFromMailchimpSyncVisible(OrgUserCreationOptions result)
        {
            var myUser = await _authorizedUserProvider.GetUser();
            var mailChimpPolicyViewFlag = await _proxyProvider.Users.GetUserSettingsAsync(myUser.UserId, UserSettings.MAILCHIMP_POLICY);
            result.ExcludeFromMailchimpSyncVisible = mailChimpPolicyViewFlag?.UseExistingKeys?.Contains(UserSettings.MAILCHIMP_POLICY_API_KEY, StringComparer.OrdinalIgnoreCase) == true
                                                     || !string.IsNullOrEmpty(mailChimpPolicyViewFlag?[UserSettings.MAILCHIMP_POLICY_API_KEY]);
        }

        /// <summary>
        /// Office 365 options are filled first. The default two-factor value is fetched only when
        /// two-factor is required. The subscriber number is hidden only when the consumer quota
        /// exists and its value is not 1; with no such quota the default visibility stays.
        /// </summary>
        private async Task PopulateSectionGeneral(
            OrgUserCreationOptions options,
            TalleRex.Providers.Base.HostedSolution.OrganizationGeneralSettings orgSettings,
            TalleRex.EnterpriseServer.Base.HostedSolution.OrganizationStatistics orgStats,
            int orgItemId,
            TalleRex.EnterpriseServer.Base.Packages.PackageContext cntx)
        {
            await PopulateO365Setup(options, orgStats, orgItemId, cntx);

            options.ExcludeFromUsersWithoutManagerReportVisible = await _proxyProvider.Organizations.CheckRequiredManagerAsync(orgItemId);
            options.TwoFactorRequired = await _proxyProvider.Organizations.GetTwoFactorRequiredAsync();
            if (options.TwoFactorRequired)
            {
                options.TwoFactorRequiredDefault = await _proxyProvider.Organizations.GetTwoFactorRequiredDefaultAsync();
            }

            if (cntx.Quotas.ContainsKey("Exchange2007.IsConsumer")
                && cntx.Quotas["Exchange2007.IsConsumer"].QuotaAllocatedValue != 1)
            {
                options.SubscruberNumberVisible = false;
            }
        }

        /// <summary>
        /// Email security options are filled only when the package has the Exchange group.
        /// </summary>
        private async Task PopulateSectionExchange(
            OrgUserCreationOptions options,
            TalleRex.EnterpriseServer.Base.Packages.PackageContext cntx,
            int orgItemId, int packageId)
        {
            options.ExchangeSectionVisible = cntx.Groups.ContainsKey("Exchange");
            if (options.ExchangeSectionVisible)
            {
                await PopulateEmailSecurity(options, cntx, orgItemId, packageId);
            }
        }

        /// <summary>
        /// The welcome and setup-instruction texts are copied only when a letter is returned. Their
        /// default checkbox states come from the package quotas.
        /// </summary>
        private async Task PopulateSectionSetupInstructions(
            OrgUserCreationOptions options,
            TalleRex.EnterpriseServer.Base.Packages.PackageInfo package,
            int orgItemId,
            int accountId,
            TalleRex.EnterpriseServer.Base.Packages.PackageContext cntx)
        {
            var letter = await _proxyProvider.Organizations.GetOrganizationUserSummuryLetterAsync(orgItemId, accountId, false, false, false);
            if (letter is not null)
            {
                options.WelcomeUserEmail = letter.WelcomeUserEmail;
                options.EmailSetupInstructions = letter.EmailSetupInstructions;
            }

            options.WelcomeUserEmailChecked = cntx.CheckQuota("HostedSolution.SendNewUserWelcomeLetter");
            options.EmailSetupInstructionsChecked = cntx.CheckQuota("Exchange2013.SendMailboxSetupLetter");
        }

        /// <summary>
        /// Example: allocated 5120 MB minus 3072 MB used gives 2048 / 1024 = 2.00 GB. A negative
        /// remainder is clamped to 0. A value of -1 means unlimited and leaves CreateFolderMaxSize
        /// at its default.
        /// </summary>
        private void PopulateSectionCloudFolders(
            OrgUserCreationOptions options,
            TalleRex.EnterpriseServer.Base.HostedSolution.OrganizationStatistics orgStats,
            TalleRex.EnterpriseServer.Base.Packages.PackageContext cntx)
        {
            options.CloudFoldersSectionVisible = cntx.Groups.ContainsKey(
                "CynedexCloudFolders");

            // calculate limit for user folder
            if (orgStats.AllocatedEnterpriseStoragePersonalFoldersSpaces != -1)
            {
                // The decimal cast keeps the fraction, so 1536 MB becomes 1.5 GB rather than 1.
                var fSpaceMb = (decimal)orgStats.AllocatedEnterpriseStoragePersonalFoldersSpaces -
                               orgStats.AllocatedEnterpriseStoragePersonalFolders;
                var fSpaceGb = fSpaceMb / OneGb; // 1024Mb = 1Gb

                options.CreateFolderMaxSize = Math.Round(fSpaceGb > 0 ? fSpaceGb : 0, 2);
            }
        }

        /// <summary>
        /// The section is visible when an RDS.Users quota exists and the allocation is either
        /// unlimited (-1) or not yet reached. For example, 5 created of 5 allocated hides it.
        /// </summary>
        private void PopulateSectionRds(
            OrgUserCreationOptions options,
            TalleRex.EnterpriseServer.Base.HostedSolution.OrganizationStatistics orgStats,
            TalleRex.EnterpriseServer.Base.Packages.PackageContext cntx)
        {
            options.RdsSectionVisible = cntx.Quotas.ContainsKey("RDS.Users")
                                        && (orgStats.AllocatedRdsUsers == -1 || orgStats.CreatedRdsUsers < orgStats.AllocatedRdsUsers);
        }

        private void PopulateSectionLocation(OrgUserCreationOptions options,
            TalleRex.EnterpriseServer.Base.Packages.PackageContext cntx)
        {
            options.LocationSectionVisible = cntx.IsQuotaEnabled("HostedSolution.Locations");
        }

        /// <summary>
        /// The device query runs only when the device quota is enabled (&amp;&amp; short-circuits).
        /// PrepareModel later reads this flag back through model.CreationOptions.
        /// </summary>
        private async Task PopulateSectionRemoteAd(
            OrgUserCreationOptions options,
            TalleRex.EnterpriseServer.Base.Packages.PackageContext cntx, int orgItemId)
        {
            options.RemoteAdSectionVisible = cntx.IsQuotaEnabled("HostedSolution.Devices")
                                            && await _proxyProvider.WindowsAgent.AnyRemoteAdDeviceAsync(orgItemId);
        }

        /// <summary>
        /// Whether a service level is required is fetched only when the section is visible.
        /// </summary>
        private async Task PopulateSectionServiceLevel(
            OrgUserCreationOptions options,
            TalleRex.EnterpriseServer.Base.Packages.PackageContext cntx, int orgItemId)
        {
            options.ServiceLevelsVisible = cntx.Groups.ContainsKey("Service Levels");
            if (options.ServiceLevelsVisible)
            {
                options.ServiceLevelRequired = await _proxyProvider.Organizations.CheckIsServiceLevelRequiredAsync(orgItemId);
            }
        }

        /// <summary>
        /// The company name is looked up for the package owner's user id.
        /// </summary>
        private async Task PopulateSectionCompany(
            OrgUserCreationOptions options,
            int orgItemId,
            int userId)
        {
            options.RequireManager = await _proxyProvider.Organizations.CheckRequiredManagerAsync(orgItemId);
            options.CompanyName = await _proxyProvider.Users.GetUserCompanyAsync(userId);
        }

        /// <summary>
        /// The section is hidden without the device app management permission. Otherwise it is
        /// visible unless the O365 settings report read-only app permissions, and null settings
        /// count as visible.
        /// </summary>
        private async Task PopulateSectionIntuneApps(OrgUserCreationOptions options, int orgItemId)
        {
            var hasPerm = await _peerRoleService.HasPerm(PeerPerm.OrganizationUsersDeviceAppManagement);
            if (!hasPerm)
            {
                options.IntuneAppsVisible = false;
                return;
            }

            var settings = await _proxyProvider.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
            options.IntuneAppsVisible = settings?.AppPermissionsReadOnly != true;
        }

        /// <summary>
        /// Options are sorted by connection name, then license name. The section shows only when at
        /// least one option exists. On failure, the exception is written to the audit log with the
        /// organization id formatted in invariant culture.
        /// </summary>
        private async Task PopulateSectionThirdPartyLicenses(OrgUserCreationOptions options, int orgItemId)
        {
            try
            {
                var hasEnabled = await _proxyProvider.Connectors.HasEnabledConnectionsAsync(orgItemId);
                if (!hasEnabled)
                {
                    options.ThirdPartyLicensesVisible = false;
                    return;
                }

                var licenses = await _proxyProvider.Connectors.GetLicensesForUserProvisioningAsync(orgItemId);
                options.ThirdPartyLicenseOptions = licenses
                    .OrderBy(l => l.ConnectionName)
                    .ThenBy(l => l.Name)
                    .Select(l => new TalleRex.Core.WebPortal.Dto.Connectors.ConnectorSkuOptionUi
                    {
                        ConnectionId = l.ConnectionId,
                        ConnectorKey = l.ConnectorKey,
                        ConnectionName = l.ConnectionName,
                        Sku = l.Sku,
                        Name = l.Name,
                        Available = l.Available
                    })
                    .ToList();
                options.ThirdPartyLicensesVisible = options.ThirdPartyLicenseOptions.Count > 0;
            }
            catch (Exception ex)
            {
                // Graceful degradation: if the licence query fails for any reason, skip the section
                // rather than breaking the whole opts payload.
                options.ThirdPartyLicensesVisible = false;
                await _proxyProvider.Auth.WriteAuditLogAsync(
                    AuditLogSeverity.Error,
                    AuditLogSource.System,
                    nameof(PopulateSectionThirdPartyLicenses),
                    orgItemId.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    ex.ToString());
            }
        }

        /// <summary>
        /// Returns early without the EmailSecurity group. A limit of 0 or more that is already used
        /// up disables and unchecks the option (e.g. limit 10, used 10), while -1 never counts as
        /// exhausted. A forcing quota checks and locks it; otherwise it is unchecked and editable.
        /// The daily journal option follows the same three cases, and report-frequency editing
        /// mirrors its enabled state.
        /// </summary>
        private async Task PopulateEmailSecurity(OrgUserCreationOptions options, PackageContext cntx, int orgItemId, int packageId)
        {
            var isEmailSecurityGroupFound = cntx.Groups.ContainsKey("EmailSecurity");
            if (!isEmailSecurityGroupFound)
            {
                return;
            }

            var emailSecurityQuotaLimit = cntx.Quotas["EmailSecurity.Emails"].QuotaAllocatedValue;
            var emailSecurityQuotaUsed = await _proxyProvider.EmailSecurity.GetEmailSecurityQuotaUsedValueAsync(packageId);

            if (emailSecurityQuotaLimit >= 0 && emailSecurityQuotaUsed >= emailSecurityQuotaLimit)
            {
                options.EnableEmailSecurityChecked = false;
                options.EnableEmailSecurityEnabled = false;
            }
            else if (cntx.CheckQuota("EmailSecurity.ForceEnableEmailSecurityOnCreation"))
            {
                options.EnableEmailSecurityChecked = true;
                options.EnableEmailSecurityEnabled = false;
            }
            else
            {
                options.EnableEmailSecurityChecked = false;
                options.EnableEmailSecurityEnabled = true;
            }

            var isDailyJournalEmailsSettingsEnabled = await _proxyProvider.Servers.IsDailyJournalEmailsSettingsEnabledAsync(packageId);

            if (isDailyJournalEmailsSettingsEnabled)
            {
                var exchangeHelper = new ExchangeHelper(_proxyProvider);
                var reportFrequency = await exchangeHelper.GetDefaultEmailSecurityRecipientProtectionReportFrequencyAsync(_peerRoleService, orgItemId, packageId);

                // Stored as the enum's numeric value in string form.
                options.EmailProtectionReportFrequency = ((int)reportFrequency).ToString();

                var dailyJournalEmailQuotaLimit = cntx.Quotas["EmailSecurity.DailyJournalEmails"].QuotaAllocatedValue;
                var dailyJournalEmailQuotaUsed = await _proxyProvider.EmailSecurity.GetDailyJournalEmailQuotaUsedValueAsync(packageId);

                if (dailyJournalEmailQuotaLimit >= 0 && dailyJournalEmailQuotaUsed >= dailyJournalEmailQuotaLimit)
                {
                    options.EnableDailyJournalEmailChecked = false;
                    options.EnableDailyJournalEmailEnabled = false;
                    options.EmailProtectionReportFrequencyEnabled = false;
                }
                else if (cntx.CheckQuota("EmailSecurity.ForceEnableDailyEmailJournalOnCreation"))
                {
                    options.EnableDailyJournalEmailChecked = true;
                    options.EnableDailyJournalEmailEnabled = false;
                    options.EmailProtectionReportFrequencyEnabled = false;
                }
                else
                {
                    options.EnableDailyJournalEmailChecked = false;
                    options.EnableDailyJournalEmailEnabled = true;
                    options.EmailProtectionReportFrequencyEnabled = true;
                }
            }
            else
            {
                // Only visibility is turned off; the other journal options keep their defaults.
                options.EnableDailyJournalEmailVisible = false;
            }
        }

        /// <summary>
        /// Requires both the MicrosoftOnlineServices group and completed O365 settings; otherwise
        /// the options are left unchanged. The user checkbox shows when the O365 allocation is -1
        /// or not yet reached. Exchange Online is available only when the service is available and
        /// Exchange Online exists for the package.
        /// </summary>
        private async Task PopulateO365Setup(
            OrgUserCreationOptions options,
            TalleRex.EnterpriseServer.Base.HostedSolution.OrganizationStatistics orgStats,
            int orgItemId,
            TalleRex.EnterpriseServer.Base.Packages.PackageContext cntx)
        {
            var isGrpMicrosoftOnlineServices = cntx.Groups.ContainsKey("MicrosoftOnlineServices");
            var isO365SettingsSetUp = MosHelper.IsO365SettingsSetUp(_proxyProvider, orgItemId);

            if (isGrpMicrosoftOnlineServices && isO365SettingsSetUp)
            {
                options.IsO365UserVisible = orgStats.AllocatedO365Users == -1
                                            || orgStats.O365Users < orgStats.AllocatedO365Users;
                var isExchangeOnlineServiceAvailable = await _proxyProvider.MicrosoftOnline
                                                      .IsExchangeOnlineServiceAvailableAsync(orgItemId);
                var isExchangeOnlineExists = await _proxyProvider.ExchangeOnline.IsExchangeOnlineExistsAsync(
                                                      cntx.Package.PackageId);
                options.ExchangeOnlineAvailable = isExchangeOnlineServiceAvailable & isExchangeOnlineExists;
            }

            await Task.CompletedTask;
        }
        #endregion
    }
}
