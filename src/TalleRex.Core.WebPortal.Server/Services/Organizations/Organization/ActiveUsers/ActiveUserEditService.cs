/*
 * Loads and saves the edit view of one organization user account, calling remote services through
 * the proxy provider. GetActiveUser takes a model the caller has already filled and the stored
 * account. It adds visibility flags, dates, service level, password and schedule data, then
 * reformats phones for display. SaveSettings checks the edited model first (service level,
 * manager, licenses, phone formats), then sends the settings through a fixed chain of proxy calls
 * and wraps any failure in one localized ApiException. Smaller public methods each do one action:
 * set the password or UPN, apply a location's defaults, cancel a password reset reminder, or list
 * service levels gated by package quotas.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using TalleRex.Base.Common;
using TalleRex.Base.Extensions;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.ExchangeServer;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteAd;
using TalleRex.Providers.Base.HostedSolution;
using ExchangeAccountType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers;

/// <summary>
/// Keeps no per-request state of its own: every field is a readonly service, and each method works
/// only on the model passed in and on data fetched through those services.
/// </summary>
public class ActiveUserEditService : IScopedService
{
	/// <summary>
	/// Remote service gateway; most reads and writes in this class go through one of its members:
	/// Organizations, ExchangeServer, MicrosoftOnline, Connectors, Users, Passwords, Packages or
	/// Auth.
	/// </summary>
	private readonly TalleRex.Core.WebPortal.Server.Common.IProxyProvider _proxies;

	private readonly AuthorizedUserProvider _authorizedUserProvider;

	private readonly IStringLocalizer<ActiveUserEditService> _localize;

	/// <summary>
	/// Used by GetServiceLevels; GetActiveUser uses _packageContextService instead, and both look
	/// up the cached package context by package id.
	/// </summary>
	private readonly PackageContextService _packageContext;

	private readonly TalleRex.Core.WebPortal.Server.Helpers.PhoneNumberFormattingHelper _phoneNumberFormattingHelper;

	/// <summary>
	/// Supplies the customer or reseller account profile policy whose default country
	/// GetCountryCode falls back to.
	/// </summary>
	private readonly TalleRex.Core.WebPortal.Controllers.Settings.Policies.ITalleRexAccountProfilePoliciesController _policiesController;

	private readonly ILogger<ActiveUserEditService> _logger;

	/// <summary>
	/// Used only by GetServiceLevels, to keep the service level list for 30 seconds under a
	/// per-package key.
	/// </summary>
	private readonly TalleRex.Base.Common.CacheService _cacheService;

	private readonly PackageContextService _packageContextService;

	public ActiveUserEditService(IStringLocalizer<ActiveUserEditService> localize, PackageContextService packageContextService, TalleRex.Core.WebPortal.Server.Common.IProxyProvider proxies, AuthorizedUserProvider authorizedUserProvider, PackageContextService packageContext, TalleRex.Core.WebPortal.Server.Helpers.PhoneNumberFormattingHelper phoneNumberFormattingHelper, TalleRex.Core.WebPortal.Controllers.Settings.Policies.ITalleRexAccountProfilePoliciesController policiesController, ILogger<ActiveUserEditService> logger, TalleRex.Base.Common.CacheService cacheService)
	{
		_localize = localize;
		_packageContextService = packageContextService;
		_proxies = proxies;
		_authorizedUserProvider = authorizedUserProvider;
		_packageContext = packageContext;
		_phoneNumberFormattingHelper = phoneNumberFormattingHelper;
		_policiesController = policiesController;
		_logger = logger;
		_cacheService = cacheService;
	}

    /// <summary>
    /// Fills the given model in place and returns the same instance. Almost every step is a
    /// separate awaited proxy call, so a failure in any step except the connector block propagates
    /// to the caller. The connector block logs its failure and carries on.
    /// </summary>
    public async Task<OrgUserEditModel> GetActiveUser(int packageId, int orgItemId, int accountId, OrgUserEditModel user, OrganizationUser organizationUser)
    {
        if (user == null)
        {
            // A null model is reported as a user-facing error, with the account id passed into the
            // localized message.
            throw new ApiException(new[] { new ApiError { Caption = _localize["Error.ORGANIZATION_GET_USER_SETTINGS"], Message = _localize["UserNotExists", accountId] } });
        }

        // Both settings objects are read once and reused further down; each later use goes through
        // ?. so a null result turns the related flags off instead of throwing.
        var orgSettings = await _proxies.Organizations.GetOrganizationGeneralSettingsAsync(orgItemId);
        var azureSecuritySettings = await _proxies.Organizations.GetOrganizationAzureSecuritySettingsAsync(orgItemId);

        // May write to the server while loading: the external email can be synced to the primary
        // address before the view is built.
        await GetUserExternalEmail(orgItemId, user);

        // This check runs only after the settings reads and the external email sync above, so
        // those calls have already happened when it throws.
        if (organizationUser == null)
            throw new ArgumentNullException(nameof(organizationUser));

        user.ExcludedFromUiReport = organizationUser.ExcludedFromIUReport;

        var packageContextTask = _packageContextService.GetCachedPackageContext(packageId);
        var packageContext = await packageContextTask;

        // SubscriberNumberVisible is only ever switched off here. That happens when the quota
        // exists with a value other than 1. A missing quota, or a value of exactly 1, leaves the
        // model's incoming value.
        if (packageContext.Quotas.TryGetValue("Exchange2007.IsConsumer", out var consumerQuota) &&
            consumerQuota.QuotaAllocatedValue != 1)
        {
            user.SubscriberNumberVisible = false;
        }

        // Without this quota SetChangeUpnParameters never runs, so every UPN-related visibility
        // flag keeps whatever value the model arrived with.
        if (packageContext.Quotas.TryGetValue("HostedSolution.AllowChangeUPN", out var changeUpnQuota))
        {
            await SetChangeUpnParameters(orgItemId, accountId, user, organizationUser, changeUpnQuota);
        }

        var webDavSettings = await _proxies.Organizations.GetWebDavSystemSettingsAsync();
        // Shown only when the settings exist and the WebdavPswResetEnabled value parses as true; a
        // value that fails to parse, or parses as false, hides the button.
        user.ResetUserPasswordButtonVisible = webDavSettings != null &&
                                              bool.TryParse(webDavSettings["WebdavPswResetEnabled"], out var pswResetEnabled) && pswResetEnabled;

        user.ExcludeFromBlockLegacyAuthenticationVisible =
            azureSecuritySettings?.EmsSettingsBlockLegacyAuthentication ?? false;
        // Uses the same organization check that RequiredManagerNotExistsAsync applies at save
        // time, so the report option appears exactly when a manager is required.
        user.ExcludeFromUsersWithoutManagerReportVisible =
            await _proxies.Organizations.CheckRequiredManagerAsync(orgItemId);

        await GetUserHireAndBirthDates(user);

        // With a location selected, the flag mirrors that location's
        // ExcludeFromManagerRequirement, and a null location gives false. With no location the
        // model's value is left unchanged.
        if (user.OrgUserDetail.OrganizationLocationId != null)
        {
            var location = await _proxies.Organizations.GetOrganizationLocationAsync(orgItemId, user.OrgUserDetail.OrganizationLocationId.Value);
            user.OrgUserDetail.LocationExcludeFromManagerRequirement = location is { ExcludeFromManagerRequirement: true };
        }

        await GetUserServiceLevel(orgItemId, user, packageContext);

        var member = await _authorizedUserProvider.GetUser();
        var mailChimpSettings = await _proxies.Users.GetUserSettingsAsync(member.UserId, UserSettings.MAILCHIMP_POLICY);
        // The sync toggle appears when the logged-in member's Mailchimp policy either lists the
        // API key name in UseExistingKeys (ignoring case) or stores a non-empty API key; a missing
        // policy hides it.
        user.ExcludeFromMailchimpSyncVisible = mailChimpSettings != null && 
                                              (mailChimpSettings.UseExistingKeys?.Contains(UserSettings.MAILCHIMP_POLICY_API_KEY, StringComparer.OrdinalIgnoreCase) == true ||
                                               !string.IsNullOrEmpty(mailChimpSettings[UserSettings.MAILCHIMP_POLICY_API_KEY]));

        // Auto-renew implies vault storage: AutoRenewPassword forces SavePasswordToVault to true,
        // and this line never clears it.
        user.SavePasswordToVault = user.SavePasswordToVault || user.AutoRenewPassword;

        // Uses the password dates already on the model, so those must be loaded before this call.
        BindPasswordExpirationData(user);

        await BindCancelPasswordRequestReminderButton(user);

        user.OrgItemId = orgItemId;
        // Null settings count as disabled, and the per-account opt-out flag is fetched only when
        // sync is enabled.
        user.UltimateSyncEnabled = orgSettings?.UltimateSyncEnabled ?? false;
        if (user.UltimateSyncEnabled)
        {
            user.DoNotDisableUserOnUkgStatusAsync = await _proxies.Organizations.DoNotDisableUserOnUkgStatusAsync(accountId);
        }

        // Connector lookups are best effort. If either call throws, the connector options are
        // hidden and the exception goes to the audit log, so the page still loads. This also
        // covers HasEnabledConnectionsAsync succeeding and the opt-out read failing afterwards.
        try
        {
            user.ThirdPartyConnectorsEnabled = await _proxies.Connectors.HasEnabledConnectionsAsync(orgItemId);
            if (user.ThirdPartyConnectorsEnabled)
            {
                user.DoNotSuspendThirdPartyLicenses = await _proxies.Connectors.GetSuspendOptOutAsync(orgItemId, accountId);
            }
        }
        catch (Exception ex)
        {
            user.ThirdPartyConnectorsEnabled = false;
            // The org id is written with the invariant culture so the audit entry reads the same
            // on every server locale.
            await _proxies.Auth.WriteAuditLogAsync(TalleRex.EnterpriseServer.Base.Tasks.AuditLogSeverity.Error, TalleRex.EnterpriseServer.Base.Tasks.AuditLogSource.Server, "HasEnabledConnections", orgItemId.ToString(CultureInfo.InvariantCulture), ex.ToString());
        }

        user.HideIgnoreOversizedMailboxCondition = orgSettings?.IgnoreOversizedMailbox ?? false;
        user.PeerId = organizationUser.PeerId;
        user.OrgMigrationModeEnabled = orgSettings?.OrgMigrationModeEnabled ?? false;
        // 0 stands for no destination when the settings are null.
        user.OrgMigrationModeDestinationOrgItemId = orgSettings?.OrgMigrationModeDestinationOrgItemId ?? 0;

        // A pending deferred on/off job marks the user as scheduled. Its start time becomes the
        // UTC date, and its ACTIVATE parameter decides the direction.
        var scheduleInfo = await _proxies.Organizations.GetScheduledOrgUserDeferredOnOffAsync(accountId);
        if (scheduleInfo is not null)
        {
            user.ScheduledStateDate = scheduleInfo.StartTime.UtcDateTime;
            var parameterInfo = scheduleInfo.Parameters?.FirstOrDefault(p => p.ParameterId == "ACTIVATE");
            // Only a value that parses as true gives Activating. "True" gives Activating, while
            // "false", an unparsable value or a missing parameter gives Deactivating.
            user.ScheduledState = bool.TryParse(parameterInfo?.ParameterValue, out var isActivated) && isActivated
                ? ScheduledUserState.Activating
                : ScheduledUserState.Deactivating;
        }

        // Runs last so the phones are shown in display form; the country comes from the model or,
        // failing that, the policy default.
        await AdjustUserPhones(user.OrgUserDetail);

        return user;
    }

	/// <summary>
	/// Rewrites each non-blank phone field into display form for the user's country. Blank fields,
	/// and numbers the parser rejects, are left as they are. Assumes LocationAddressModel is not
	/// null.
	/// </summary>
	private async Task AdjustUserPhones(OrgUserDetailModel userModel)
	{
		PhoneNumbers.PhoneNumberUtil phoneUtil = PhoneNumbers.PhoneNumberUtil.GetInstance();
		// The region code is resolved once and shared by all five fields through the local
		// function below.
		string countryCode = await GetCountryCode(userModel.LocationAddressModel.Country);
		if (!string.IsNullOrWhiteSpace(userModel.HomePhone))
		{
			userModel.HomePhone = Imp(userModel.HomePhone);
		}
		if (!string.IsNullOrWhiteSpace(userModel.LocationAddressModel.PhoneNumber))
		{
			userModel.LocationAddressModel.PhoneNumber = Imp(userModel.LocationAddressModel.PhoneNumber);
		}
		if (!string.IsNullOrWhiteSpace(userModel.LocationAddressModel.Fax))
		{
			userModel.LocationAddressModel.Fax = Imp(userModel.LocationAddressModel.Fax);
		}
		if (!string.IsNullOrWhiteSpace(userModel.LocationAddressModel.SecondaryPhone))
		{
			userModel.LocationAddressModel.SecondaryPhone = Imp(userModel.LocationAddressModel.SecondaryPhone);
		}
		if (!string.IsNullOrWhiteSpace(userModel.LocationAddressModel.PhoneNumber2))
		{
			userModel.LocationAddressModel.PhoneNumber2 = Imp(userModel.LocationAddressModel.PhoneNumber2);
		}
		// Parses against the region code, formats in the layout the number was typed in, and
		// strips leading zeros. A NumberParseException is swallowed and the input returned
		// unchanged; any other exception still propagates.
		string Imp(string phone)
		{
			try
			{
				// TrimStart('0') works on the formatted text, so a result of "020 7946" becomes
				// "20 7946".
				return phoneUtil.FormatInOriginalFormat(phoneUtil.Parse(phone, countryCode), countryCode).TrimStart('0');
			}
			catch (PhoneNumbers.NumberParseException)
			{
			}
			return phone;
		}
	}

	/// <summary>
	/// Values at or below DateTime.MinValue count as unset and become null, so the form shows an
	/// empty date instead of year 1.
	/// </summary>
	private async Task GetUserHireAndBirthDates(OrgUserEditModel user)
	{
		user.OrgUserDetail.BirthDate = await _proxies.Organizations.GetOrganizationUserDatePropertyAsync(user.AccountId, UserProperty.DateOfBirth);
		if (user.OrgUserDetail.BirthDate.HasValue && user.OrgUserDetail.BirthDate.Value <= DateTime.MinValue)
		{
			user.OrgUserDetail.BirthDate = null;
		}
		user.OrgUserDetail.HireDate = await _proxies.Organizations.GetOrganizationUserDatePropertyAsync(user.AccountId, UserProperty.DateOfHire);
		if (user.OrgUserDetail.HireDate.HasValue && user.OrgUserDetail.HireDate.Value <= DateTime.MinValue)
		{
			user.OrgUserDetail.HireDate = null;
		}
	}

    /// <summary>
    /// A level is shown only when the package holds a quota named ServiceLevel.&lt;LevelName&gt;
    /// with a non-zero allocation. For example, a level named Gold needs the quota
    /// "ServiceLevel.Gold". A missing level, a missing quota or a zero quota sets ServiceLevel to
    /// null. This is the same rule ApplyServiceLevelGating applies to the list.
    /// </summary>
    private async Task GetUserServiceLevel(int orgItemId, OrgUserEditModel user, PackageContext packageContext)
    {
        var level = await _proxies.Organizations.GetSupportServiceLevelAsync(user.OrgUserDetail.LevelId);
        if (level != null)
        {
            var levelQuotaName = $"{nameof(ServiceLevel)}.{level.LevelName}";
            if (!packageContext.Quotas.ContainsKey(levelQuotaName) || packageContext.Quotas[levelQuotaName].QuotaAllocatedValue == 0)
            {
                level = null;
            }
        }

        user.OrgUserDetail.ServiceLevel = level == null ? null : level.ToServiceLevelUi();
        // SaveSettings reads the same check and refuses to save when it is true and LevelId is 0.
        user.OrgUserDetail.ServiceLevelRequired = await _proxies.Organizations.CheckIsServiceLevelRequiredAsync(orgItemId);
    }

    /// <summary>
    /// Keeps the external email in line with the primary address and writes the change to the
    /// server while the view loads. It runs when the external email is empty or differs per
    /// EqualsCI. Mailbox accounts always take the primary address. O365 user or room accounts get
    /// it pushed to the online service, but the model field is overwritten only if it was empty.
    /// Other account types are left alone.
    /// </summary>
    private async Task GetUserExternalEmail(int orgItemId, OrgUserEditModel user)
    {
        var updateExternalEmail = string.IsNullOrEmpty(user.OrgUserDetail.ExternalEmail) ||
                                  !user.OrgUserDetail.ExternalEmail.EqualsCI(user.PrimaryEmailAddress);
        if (updateExternalEmail)
        {
            if (user.AccountType == ExchangeAccountType.Mailbox)
            {
                await _proxies.Organizations.SetUserExternalEmailAsync(orgItemId, user.AccountId, user.PrimaryEmailAddress);
                user.OrgUserDetail.ExternalEmail = user.PrimaryEmailAddress;
            }
            else if (user is { IsO365Account: true } && user.AccountType is ExchangeAccountType.User or ExchangeAccountType.Room)
            {
                await _proxies.MicrosoftOnline.SetExternalEmailAsync(
                    orgItemId,
                    user.AccountId,
                    user.UserPrincipalName,
                    user.PrimaryEmailAddress);
                if (string.IsNullOrEmpty(user.OrgUserDetail.ExternalEmail))
                {
                    user.OrgUserDetail.ExternalEmail = user.PrimaryEmailAddress;
                }
            }
        }
    }

    /// <summary>
    /// A quota value of 1 turns UPN editing on. Mailbox accounts pick the UPN from their mailbox
    /// addresses (email selector shown, free-text selector hidden), and other accounts get the
    /// free-text selector. Any other value hides every UPN control and clears the inherit
    /// checkboxes. In the enabled branch InheritSipCheckBoxVisible keeps the model's value.
    /// </summary>
    private async Task SetChangeUpnParameters(int orgItemId, int accountId, OrgUserEditModel user, OrganizationUser organizationUser, QuotaValueInfo changeUpnQuota)
    {
        if (changeUpnQuota.QuotaAllocatedValue == 1)
        {
            user.UpnSelectorVisible = false;
            user.EmailAddressSelectorVisible = false;
            user.SetUpnButtonVisible = true;
            user.InheritPrimaryEmailCheckBoxVisible = organizationUser.AccountType == TalleRex.Providers.Base.HostedSolution.ExchangeAccountType.Mailbox;
            user.InheritO365CheckBoxVisible = organizationUser.IsO365Account;
            if (organizationUser.AccountType == TalleRex.Providers.Base.HostedSolution.ExchangeAccountType.Mailbox)
            {
                user.EmailAddressSelectorVisible = true;
                // The list is rebuilt from the server each time, so addresses removed since the
                // last load disappear from the selector.
                var emails = await _proxies.ExchangeServer.GetMailboxEmailAddressesAsync(orgItemId, accountId);
                user.EmailAddresses = new List<ExchangeEmailAddressUi>();
                foreach (var email in emails)
                {
                    var exchangeEmailAddressUi = new ExchangeEmailAddressUi
                    {
                        EmailAddress = email.EmailAddress,
                        IsUserPrincipalName = email.IsUserPrincipalName
                    };
                    user.EmailAddresses.Add(exchangeEmailAddressUi);
                }
            }
            else
            {
                user.UpnSelectorVisible = true;
            }
        }
        else
        {
            user.UpnSelectorVisible = false;
            user.EmailAddressSelectorVisible = false;
            user.SetUpnButtonVisible = false;
            // A chained assignment sets all three checkbox flags to false.
            user.InheritSipCheckBoxVisible = user.InheritPrimaryEmailCheckBoxVisible =
                user.InheritO365CheckBoxVisible = false;
        }
    }

	/// <summary>
	/// For non-O365 accounts, enabled only for the User type. For O365 accounts, also only for
	/// User, and only when none of its licenses has a resource group named after the SharedMailbox
	/// value. For example, an O365 Room returns false without a remote call, and an O365 User
	/// holding a shared mailbox group returns false.
	/// </summary>
	public async Task<bool> ExternalEmailAddressEnabled(int orgItemId, int accountId, bool isO365Account, ExchangeAccountType accountType)
	{
		if (!isO365Account)
		{
			return accountType == ExchangeAccountType.User;
		}
		if (accountType != ExchangeAccountType.User)
		{
			return false;
		}
		TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365UserLicense[] licenses = await _proxies.MicrosoftOnline.GetUserO365LicensesAsync(orgItemId, accountId, false, false);
		bool result = !licenses.Any((TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365UserLicense l) => l.ResourceGroups.Any((TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365ResourceGroup r) => r.Name == WebMapper.ToStringValue(ResourceGroupsUi.SharedMailbox)));
		return result;
	}

	/// <summary>
	/// PasswordAge counts whole days from local now, so a password set 10 days and 5 hours ago
	/// shows "10 day(s)", and MinValue shows "N/A". Expiration shows the localized "Never" when the
	/// password never expires or the date is MinValue or MaxValue; otherwise it shows the
	/// invariant-culture date text.
	/// </summary>
	private void BindPasswordExpirationData(OrgUserEditModel user)
	{
		user.PasswordAge = ((user.PasswordSetDateTime == DateTime.MinValue) ? "N/A" : $"{(DateTime.Now - user.PasswordSetDateTime).Days} day(s)");
		bool isNever = user.PasswordNeverExpires || user.PasswordExpirationDateTime == DateTime.MinValue || user.PasswordExpirationDateTime == DateTime.MaxValue;
		user.PasswordExpirationDate = (isNever ? _localize["Never"] : user.PasswordExpirationDateTime.ToString(CultureInfo.InvariantCulture));
	}

    /// <summary>
    /// Builds a new detail model that holds only what the location supplies, for prefilling the
    /// form. Empty location strings leave the model's defaults, except PhoneNumber, which is always
    /// set and becomes empty when blank. The manager is copied only when the location id and
    /// manager id are positive and the manager account still exists. Office takes the location name
    /// only for a positive locationId.
    /// </summary>
    public async Task<OrgUserDetailModel> ApplyLocation(int orgItemId, int locationId)
    {
        var result = new OrgUserDetailModel();
        var location = await _proxies.Organizations.GetOrganizationLocationAsync(orgItemId, locationId);
        if (location.Id > 0 && location.ManagerAccountId > 0)
        {
            var user = await _proxies.Organizations.GetAccountByIdAsync(location.ManagerAccountId);
            if (user != null)
            {
                result.ManagerAccountId = user.AccountId;
            }
        }

        if (!string.IsNullOrEmpty(location.Address))
        {
            result.LocationAddressModel.Address1 = location.Address;
        }

        if (!string.IsNullOrEmpty(location.City))
        {
            result.LocationAddressModel.City = location.City;
        }

        if (!string.IsNullOrEmpty(location.Country))
        {
            // Only the code is known here, so the country object carries nothing else.
            result.LocationAddressModel.Country = new CountryUi { Code = location.Country };
        }
        if (!string.IsNullOrEmpty(location.State))
        {
            result.LocationAddressModel.State = location.State;
        }
        
        if (!string.IsNullOrEmpty(location.Zip))
        {
            result.LocationAddressModel.PostalCode = location.Zip;
        }
        if (!string.IsNullOrEmpty(location.SecondaryPhone))
        {
            result.LocationAddressModel.SecondaryPhone = location.SecondaryPhone;
        }
        
        if (!string.IsNullOrEmpty(location.Fax))
        {
            result.LocationAddressModel.Fax = location.Fax;
        }

        if (locationId > 0)
        {
            result.Office = location.LocationName;
        }

        result.LocationAddressModel.PhoneNumber = (!string.IsNullOrWhiteSpace(location.PhoneNumber)) ? location.PhoneNumber : string.Empty;
        result.LocationExcludeFromManagerRequirement = location.ExcludeFromManagerRequirement;

        return result;
    }

	/// <summary>
	/// Renews the password, then returns a link to the password documentation view for that entry.
	/// The password id is looked up with the package owner's user id, while the link is built for
	/// the effective logged-in user.
	/// </summary>
	public async Task<string> RenewPasswordForUser(int accountId, int orgItemId, int packageId)
	{
		await _proxies.Organizations.RenewPasswordForUserAsync(accountId, orgItemId);
		PackageInfo p = await _proxies.Packages.GetPackageAsync(packageId);
		int passwordId = await _proxies.Passwords.GetPasswordIdAsync(orgItemId, accountId, p.UserId);
		UserInfo user = await _authorizedUserProvider.GetEffectiveUser();
		string passwordHistoryUrl = UrlInfo.BuildUrl(Control.DocumentationPasswords_View, user.UserId, null, null, new QueryParams
		{
			{ QueryParam.DocumentationPasswords_PasswordId, $"{passwordId}" }
		});
		return passwordHistoryUrl;
	}

    /// <summary>
    /// Sets the password, then rereads the settings so the returned age and expiry text reflect
    /// what the server stored. Every exception, including the one built from an error result code,
    /// is rewrapped in one ApiException with the localized set-password error and the original as
    /// inner exception.
    /// </summary>
    public async Task<OrgUserPasswordChangeResult> SetUserPassword(int orgItemId, int accountId, string password)
    {
        try
        {
            var result = await _proxies.Organizations.SetUserPasswordAsync(orgItemId, accountId, password);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result, Array.Empty<int>());
            }
            // The expiry dates are derived on the server, so they are read back instead of
            // computed from the password just sent.
            var userGeneralSettings = await _proxies.Organizations.GetUserGeneralSettingsWithExtraDataAsync(orgItemId, accountId);
            var user = new OrgUserEditModel
            {
                PasswordNeverExpires = userGeneralSettings.PasswordNeverExpires,
                PasswordSetDateTime = userGeneralSettings.PasswordSetDateTime,
                RealPasswordExpirationDateTime = userGeneralSettings.RealPasswordExpirationDateTime,
                PasswordExpirationDateTime = userGeneralSettings.PasswordExpirationDateTime
            };
            // Reuses the same formatting as the page load by filling a temporary model with only
            // the four password dates.
            BindPasswordExpirationData(user);

            return new OrgUserPasswordChangeResult
            {
                PasswordSetDateTime = user.PasswordSetDateTime,
                RealPasswordExpirationDateTime = user.RealPasswordExpirationDateTime,
                PasswordExpirationDateTime = user.PasswordExpirationDateTime,
                PasswordAge = user.PasswordAge,
                PasswordExpirationDate = user.PasswordExpirationDate,
                CancelPasswordRequestReminderVisible = await IsCancelPasswordRequestReminderVisible(accountId),
                Message = _localize["Success.ORGANIZATION_SET_USER_PASSWORD"]
            };
        }
        catch (Exception ex)
        {
            throw new ApiException(_localize["Error.ORGANIZATION_SET_USER_PASSWORD"], ex);
        }
    }

    private async Task BindCancelPasswordRequestReminderButton(OrgUserEditModel user)
    {
        user.CancelPasswordRequestReminderVisible = await IsCancelPasswordRequestReminderVisible(user.AccountId);
    }

    /// <summary>
    /// True while a password reset state exists for the account.
    /// </summary>
    private Task<bool> IsCancelPasswordRequestReminderVisible(int accountId)
    {
        return _proxies.Organizations.IsExistsAccountPasswordResetStateAsync(accountId);
    }
        
    /// <summary>
    /// Removes the reset state, then rereads whether one remains so the button flag matches the
    /// server. Message is cleared first and set to the success text only after both calls succeed.
    /// </summary>
    public async Task<OrgUserEditModel> CancelPasswordRequestReminder(int accountId, OrgUserEditModel user)
    {
        try
        {
            user.Message = null;

            await _proxies.Organizations.RemoveAccountPasswordResetStateAsync(accountId, false);
            await BindCancelPasswordRequestReminderButton(user);
            user.Message = _localize["Success.ORGANIZATION_REMOVE_PASSWORD_RESET_REMINDER_SETTINGS"];
        }
        catch (Exception ex)
        {
            throw new ApiException(_localize["Success.ORGANIZATION_REMOVE_PASSWORD_RESET_REMINDER_SETTINGS"], ex);
        }

        return user;
    }

   /// <summary>
   /// When the email selector is in use, the chosen UPN must still be one of the mailbox's
   /// addresses (exact, case-sensitive match), or the method fails with EmailAddressWasDeleted.
   /// That check is outside the try, so its error is not rewrapped. A null or empty UPN returns the
   /// model without any call.
   /// </summary>
   public async Task<OrgUserEditModel> SetUserPrincipalName(int orgItemId, int accountId, OrgUserEditModel userEditModel)
    {
        userEditModel.Message = null;
        var userPrincipalName = userEditModel.UserPrincipalName ?? string.Empty;
        if (userEditModel.EmailAddressSelectorVisible)
        {
            userPrincipalName = userEditModel.UserPrincipalName;
            ExchangeEmailAddress[] emails = await _proxies.ExchangeServer.GetMailboxEmailAddressesAsync(orgItemId, accountId);
            if (emails.All(o => o.EmailAddress != userPrincipalName))
            {
                throw new ApiException(new[]
                {
                    new ApiError
                    {
                        Caption = _localize["Error.ORGANIZATION_SET_USER_USER_PRINCIPAL_NAME"],
                        Message = _localize["EmailAddressWasDeleted.Text"]
                    }
                });
            }
        }

        if (string.IsNullOrEmpty(userPrincipalName))
        {
            return userEditModel;
        }
        try
        {
            // The inherit flags are combined into one bit mask; InheritPrimaryEmail plus
            // InheritO365 gives PrimaryEmail | O365.
            var inheritUpnOptions = InheritUPN.None;
            if (userEditModel.InheritPrimaryEmail)
            {
                inheritUpnOptions |= InheritUPN.PrimaryEmail;
            }
            if (userEditModel.InheritSip)
            {
                inheritUpnOptions |= InheritUPN.Sip;
            }
            if (userEditModel.InheritO365)
            {
                inheritUpnOptions |= InheritUPN.O365;
            }
            // The name is sent lower-cased, so the stored UPN never keeps the case typed in the
            // form.
            var result = await _proxies.Organizations.SetUserPrincipalNameAsync(orgItemId, accountId, userPrincipalName.ToLower(), inheritUpnOptions);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result, Array.Empty<int>());
            }
            userEditModel.Message = _localize["Success.ORGANIZATION_SET_USER_USER_PRINCIPAL_NAME"];
        }
        catch (Exception ex)
        {
            throw new ApiException(_localize["Error.ORGANIZATION_SET_USER_USER_PRINCIPAL_NAME"], ex);
        }
        return userEditModel;
    }

    /// <summary>
    /// Every check runs before any write: required service level, required manager, service level
    /// licenses, then phone formats. Each throws its own ApiException outside the try, so it
    /// reaches the caller unwrapped. Writes then run in order, and any exception inside the try is
    /// rewrapped with the localized update error. Writes completed before a failure stay applied.
    /// </summary>
    public async Task<OrgUserEditModel> SaveSettings(OrgUserEditModel model)
    {
        // Logs the country and location the request carries, with "<null>" standing in for absent
        // values.
        _logger.LogInformation("[CountryDiag][WebPortal.SaveSettings] AccountId={AccountId}, UPN={Upn}, Country.Code={Country}, OrganizationLocationId={LocationId}",
            model.AccountId, model.UserPrincipalName, model.OrgUserDetail.LocationAddressModel.Country?.Code ?? "<null>", model.OrgUserDetail.OrganizationLocationId?.ToString() ?? "<null>");

        await Task.Delay(0);
        // LevelId 0 means no level was chosen.
        if (await _proxies.Organizations.CheckIsServiceLevelRequiredAsync(model.OrgItemId) &&
            model.OrgUserDetail.LevelId == 0)
        {
            throw new ApiException(new[] { new ApiError { Message = _localize["SERVICE_LEVEL_REQUIRED"] } });
        }

        if (await RequiredManagerNotExistsAsync(model))
        {
            throw new ApiException(new[] { new ApiError { Message = _localize["ManagerIsRequired"] } });
        }

        // Skipped for levels of 0 or less.
        await ThrowIfServiceLevelLicensesMissingAsync(model);

        // Rewrites the phone fields in place to storage form, so every later write sends the
        // formatted values; invalid numbers stop the save here, before anything is written.
        await FormatPhonesAsync(model.OrgUserDetail);

        try
        {
            // The signature HTML is captured before saving so CheckSignature can compare it
            // afterwards and regenerate only when the save changed the rendered text.
            var emailSignatureId = await GetEmailSignatureId(model.AccountId, model.OrgItemId);
            var existingSignature = string.Empty;
            if (emailSignatureId != null)
            {
                existingSignature = await _proxies.ExchangeServer.GetExchangeAccountEmailSignatureHtmlAsync(model.AccountId, model.OrgItemId, emailSignatureId.Value);
            }

            // The manager's AccountName goes to both the general settings and the O365 update; a
            // null result sends a null manager name.
            var manager = await _proxies.ExchangeServer.GetAccountAsync(model.OrgItemId, model.OrgUserDetail.ManagerAccountId);
            await _proxies.Organizations.SetAccountBlockingExcludingAsync(model.AccountId, model.BlockingExclude);
            await _proxies.Organizations.SetMigrationDestinationAccountIdAsync(model.AccountId, model.MigrationDestinationAccountId);
            await _proxies.Organizations.SetDoNotDisableUserOnUkgStatusAsync(model.AccountId, model.DoNotDisableUserOnUkgStatusAsync);
            if (model.ThirdPartyConnectorsEnabled)
            {
                await _proxies.Connectors.SetSuspendOptOutAsync(model.OrgItemId, model.AccountId, model.DoNotSuspendThirdPartyLicenses);
            }

            // The result code is checked only after the dates, the directory attribute sync and
            // the password renewal below have run, so those happen even when the general settings
            // returned an error.
            var result = await SetUserGeneralSettingsAsync(model, manager);

            await _proxies.Organizations.AddOrUpdateOrganizationUserDatePropertyAsync(model.AccountId, UserProperty.DateOfBirth, model.OrgUserDetail.BirthDate);
            await _proxies.Organizations.AddOrUpdateOrganizationUserDatePropertyAsync(model.AccountId, UserProperty.DateOfHire, model.OrgUserDetail.HireDate);
            await _proxies.MicrosoftOnline.SynchronizeAadUsersAdditionalAttributesAsync(model.OrgItemId, model.AccountId);
            await RenewPasswordAsync(model);

            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result, Array.Empty<int>());
            }

            // Custom data, signature, O365 attributes, MFA state and the peer phone are written
            // only after the general settings succeeded.
            await SaveCustomData(model);

            await CheckSignature(existingSignature, model, emailSignatureId);

            await UpdateO365UserAttributesAsync(model, manager);

            await _proxies.Organizations.UpdateSecurityComplianceMfaStateForUserAsync(model.OrgItemId, model.AccountId);

            await SyncMobilePhoneToPeerAsync(model);

            model.Message = _localize["Success.ORGANIZATION_UPDATE_USER_SETTINGS"];
            return model;
        }
        catch (Exception ex)
        {
            throw new ApiException(_localize["Error.ORGANIZATION_UPDATE_USER_SETTINGS"], ex);
        }
    }

    /// <summary>
    /// Copies the user's mobile phone (SecondaryPhone) to the linked peer user. The peer id comes
    /// from the model, or else from the detail. Nothing happens when the id is missing or not
    /// positive, the peer is not found, or the two numbers are equal ignoring case. A blank org
    /// phone clears the peer's phone to an empty string.
    /// </summary>
    private async Task SyncMobilePhoneToPeerAsync(OrgUserEditModel model)
    {
        var peerId = model.PeerId ?? model.OrgUserDetail.PeerId;
        if (!peerId.HasValue || peerId.Value <= 0)
            return;

        var orgMobilePhone = model.OrgUserDetail.LocationAddressModel.SecondaryPhone ?? string.Empty;

        var peerUser = await _proxies.Users.GetUserPeerByIdAsync(peerId.Value);
        if (peerUser is null)
            return;

        var peerMobilePhone = peerUser.SecondaryPhone ?? string.Empty;

        if (string.Equals(orgMobilePhone, peerMobilePhone, StringComparison.OrdinalIgnoreCase))
            return;

        peerUser.SecondaryPhone = orgMobilePhone;

        await _proxies.Users.UpdateUserPeerTaskAsync(null, peerUser, false);
    }

    /// <summary>
    /// Returns true, meaning the save must be refused, only when all four conditions hold. The
    /// organization requires a manager. The user is not excluded from the report. The location does
    /// not exempt, where no location, or a location not flagged, counts as requiring one.
    /// ManagerAccountId is 0. For example, a location flagged as exempt gives false even with no
    /// manager.
    /// </summary>
    private async Task<bool> RequiredManagerNotExistsAsync(OrgUserEditModel model)
    {
        OrganizationLocation? selectedLocation = null;

        if (model.OrgUserDetail.OrganizationLocationId.HasValue)
        {
            selectedLocation = await _proxies.Organizations.GetOrganizationLocationAsync(
                model.OrgItemId, model.OrgUserDetail.OrganizationLocationId.Value);
        }

        bool organizationRequiresManager = await _proxies.Organizations.CheckRequiredManagerAsync(model.OrgItemId);
        bool locationRequiresManager = !(selectedLocation is { ExcludeFromManagerRequirement: true });

        return organizationRequiresManager
               && !model.ExcludeFromUsersWithoutManagerReport
               && locationRequiresManager
               && model.OrgUserDetail.ManagerAccountId == 0;
    }

    /// <summary>
    /// Runs only when AutoRenewPassword is set, and only after the general settings have been
    /// written.
    /// </summary>
    private async Task RenewPasswordAsync(OrgUserEditModel model)
    {
        if (model.AutoRenewPassword)
        {
            await _proxies.Organizations.RenewPasswordForUserAsync(model.AccountId, model.OrgItemId);
        }
    }

    /// <summary>
    /// Projects the edited model onto an OrganizationUser and sends it to the online service with
    /// the manager's account name. Alternate email is trimmed, and city, state, fax and country
    /// become empty strings when null, while the other fields pass through as they are.
    /// BusinessPhone comes from PhoneNumber and MobilePhone from SecondaryPhone.
    /// </summary>
    private async Task UpdateO365UserAttributesAsync(OrgUserEditModel model, ExchangeAccount? manager)
    {
        var organizationUser = new OrganizationUser
        {
            ItemId = model.OrgItemId,
            AccountId = model.AccountId,
            UserPrincipalName = model.UserPrincipalName,
            DisplayName = model.DisplayName,
            AlternateEmailAddress = model.AlternateEmailAddress?.Trim(),
            Disabled = model.Disabled,
            Locked = model.Locked,
            ExcludedFromIUReport = model.ExcludedFromUiReport,
            FirstName = model.OrgUserDetail.FirstName,
            Initials = model.OrgUserDetail.Initials,
            LastName = model.OrgUserDetail.LastName,
            Address = model.OrgUserDetail.LocationAddressModel.Address1,
            City = model.OrgUserDetail.LocationAddressModel.City ?? "",
            State = model.OrgUserDetail.LocationAddressModel.State ?? "",
            Zip = model.OrgUserDetail.LocationAddressModel.PostalCode,
            Country = model.OrgUserDetail.LocationAddressModel.Country?.Code ?? string.Empty,
            JobTitle = model.OrgUserDetail.JobTitle,
            Company = model.OrgUserDetail.Company,
            Department = model.OrgUserDetail.Department,
            Office = model.OrgUserDetail.Office,
            BusinessPhone = model.OrgUserDetail.LocationAddressModel.PhoneNumber,
            Extension1 = model.OrgUserDetail.LocationAddressModel.ExtensionPhone,
            Fax = model.OrgUserDetail.LocationAddressModel.Fax ?? string.Empty,
            HomePhone = model.OrgUserDetail.HomePhone,
            MobilePhone = model.OrgUserDetail.LocationAddressModel.SecondaryPhone,
            Pager = model.OrgUserDetail.Pager,
            WebPage = model.OrgUserDetail.WebPage,
            Notes = model.OrgUserDetail.Notes,
            ExternalEmail = model.OrgUserDetail.ExternalEmail,
            SubscriberNumber = model.SubscriberNumber,
            IsVIP = model.OrgUserDetail.IsVip,
            UserMustChangePassword = model.UserMustChangePassword,
            PasswordNeverExpires = model.PasswordNeverExpires,
            OrganizationLocationId = model.OrgUserDetail.OrganizationLocationId
        };

        await _proxies.MicrosoftOnline.UpdateO365UserAttributesAsync(
            organizationUser, model.OrgItemId, model.AccountId, manager?.AccountName);
    }

    /// <summary>
    /// Formats all five fields first and writes them back only if every non-blank one formatted.
    /// Otherwise it throws one ApiException listing the labels of each invalid field, for example
    /// "Fax, Mobile Phone", and leaves the model unchanged. Blank fields are stored as empty
    /// strings.
    /// </summary>
    private async Task FormatPhonesAsync(OrgUserDetailModel userModel)
    {
        var countryCode = await GetCountryCode(userModel.LocationAddressModel.Country);
        var address = userModel.LocationAddressModel;
        var invalid = new List<string>();

        var phoneNumber = await TryFormatPhoneAsync(address.PhoneNumber, countryCode, "Phone Number 1", invalid);
        var fax = await TryFormatPhoneAsync(address.Fax, countryCode, "Fax", invalid);
        var homePhone = await TryFormatPhoneAsync(userModel.HomePhone, countryCode, "Home Phone", invalid);
        var secondaryPhone = await TryFormatPhoneAsync(address.SecondaryPhone, countryCode, "Mobile Phone", invalid);
        var phoneNumber2 = await TryFormatPhoneAsync(address.PhoneNumber2, countryCode, "Direct Phone", invalid);

        if (invalid.Count > 0)
        {
            throw new ApiException(new[]
            {
                new ApiError { Message = _localize["Error.InvalidPhoneNumbers", string.Join(", ", invalid)] }
            });
        }

        address.PhoneNumber = phoneNumber;
        address.Fax = fax;
        userModel.HomePhone = homePhone;
        address.SecondaryPhone = secondaryPhone;
        address.PhoneNumber2 = phoneNumber2;
    }

    /// <summary>
    /// An empty result from FormatForStoring marks the field invalid by adding its label to the
    /// shared list; the caller then throws, so that empty value is never stored.
    /// </summary>
    private async Task<string?> TryFormatPhoneAsync(string? phone, string countryCode, string fieldName, List<string> invalidFields)
    {
        if (string.IsNullOrWhiteSpace(phone))
            return string.Empty;

        var formatted = await _phoneNumberFormattingHelper.FormatForStoring(phone, countryCode);
        if (string.IsNullOrEmpty(formatted))
            invalidFields.Add(fieldName);
        return formatted;
    }

    /// <summary>
    /// Uses the model's country code when one is present. Otherwise it takes the logged-in user's
    /// account profile policy default country: the customer policy for non-peers, the reseller
    /// policy for peers. It falls back to "US" when the policy has no default.
    /// </summary>
    private async Task<string> GetCountryCode(CountryUi? country)
    {
        if (country?.Code == null)
        {
            var user = await _authorizedUserProvider.GetUser();
            AccountProfilePolicyUi accountProfilePolicySettings;
            if (!user.IsPeer)
            {
                accountProfilePolicySettings = await _policiesController.GetCustomerAccountProfilePolicySettings(user.Id);
            }
            else
            {
                accountProfilePolicySettings = await _policiesController.GetResellerAccountProfilePolicySettings(user.Id);
            }

            return accountProfilePolicySettings.DefaultCountry?.Code ?? "US";
        }

        return country.Code ?? string.Empty;
    }

	/// <summary>
	/// Sets up the remote AD mapping, then writes every general setting in one positional call and
	/// returns the server's result code, which SaveSettings checks. The argument order must match
	/// the proxy signature exactly, since many neighbouring parameters share a type and a swap
	/// would still compile.
	/// </summary>
	private async Task<int> SetUserGeneralSettingsAsync(OrgUserEditModel model, ExchangeAccount? manager)
    {
        var loginUser = await _authorizedUserProvider.GetUser();

        // Each newly mapped remote AD user is converted with WebMapper.ToRemoteAdUser before being
        // sent with the mapping.
        var remoteAdUsers = model.OrgUserDetail.NewRemoteAdMappedUsers.ToList<UserRemoteAdUserCreationModel, RemoteAdUser>(WebMapper.ToRemoteAdUser);
        var remoteAdUserPassword = model.Password;

        // The reset email is sent only when the user is being created on a remote AD device and
        // SendPasswordReset is set; its body is fixed English text.
        if (model.OrgUserDetail.CreateInRemoteAdDeviceId != null && model.OrgUserDetail.SendPasswordReset)
        {
            var emailBody = "User created in Remote AD and is required to reset their password.";
            await _proxies.Organizations.SendResetUserPasswordEmailAsync(model.OrgItemId, model.AccountId, emailBody, model.PrimaryEmailAddress);
        }

        await _proxies.Organizations.SetupRemoteAdMappingAsync(model.OrgUserDetail.CreateInRemoteAdDeviceId, model.OrgItemId, model.AccountId, remoteAdUserPassword, remoteAdUsers?.ToArray(), model.OrgUserDetail.IsRemoteAdAllowed);

        _logger.LogInformation("[CountryDiag][WebPortal.SetUserGeneralSettingsAsync->ES] AccountId={AccountId}, Country.Code={Country}, OrganizationLocationId={LocationId}",
            model.AccountId, model.OrgUserDetail.LocationAddressModel.Country?.Code ?? "<null>", model.OrgUserDetail.OrganizationLocationId?.ToString() ?? "<null>");

        // The model doesn't carry the MFA enforcement exclusion: the user's current one is kept.
        var current = await _proxies.Organizations.GetUserGeneralSettingsAsync(model.OrgItemId, model.AccountId);

        // A TwoFactorProvider of None is sent as null and any other value as its enum name. A
        // DeviceProfileOverride of 0 is sent as null. The MFA exclusion reason is sent only when
        // the exclusion is on, and as an empty string otherwise.
        return await _proxies.Organizations.SetUserGeneralSettingsAsync(
            model.OrgItemId,
            model.AccountId,
            model.DisplayName,
            string.Empty,
            model.AlternateEmailAddress,
            false,
            model.Disabled,
            model.Locked,
            model.ExcludedFromUiReport,
            model.OrgUserDetail.FirstName,
            model.OrgUserDetail.Initials,
            model.OrgUserDetail.LastName,
            model.OrgUserDetail.LocationAddressModel.Address1,
            model.OrgUserDetail.LocationAddressModel.City,
            model.OrgUserDetail.LocationAddressModel.State,
            model.OrgUserDetail.LocationAddressModel.PostalCode,
            model.OrgUserDetail.LocationAddressModel.Country?.Code,
            model.OrgUserDetail.JobTitle,
            model.OrgUserDetail.Company,
            model.OrgUserDetail.Department,
            model.OrgUserDetail.Office,
            manager?.AccountName,
            model.OrgUserDetail.LocationAddressModel.PhoneNumber,
            model.OrgUserDetail.LocationAddressModel.Fax,
            model.OrgUserDetail.HomePhone,
            model.OrgUserDetail.LocationAddressModel.SecondaryPhone,
            model.OrgUserDetail.LocationAddressModel.ExtensionPhone,
            model.OrgUserDetail.LocationAddressModel.PhoneNumber2,
            model.OrgUserDetail.LocationAddressModel.ExtensionPhone2,
            model.OrgUserDetail.Pager,
            model.OrgUserDetail.WebPage,
            model.OrgUserDetail.Notes,
            model.OrgUserDetail.ExternalEmail,
            model.SubscriberNumber,
            model.OrgUserDetail.LevelId,
            model.OrgUserDetail.IsVip,
            model.UserMustChangePassword,
            model.PasswordNeverExpires,
            model.OrgUserDetail.OrganizationLocationId,
            model.TwoFactorProvider == Core.WebPortal.Dto.Users.TwoFactorProviderUi.None ? null : model.TwoFactorProvider.ToString(),
            model.ExcludeFromMailchimpSync,
            model.OrgUserDetail.DeviceProfileOverride == 0 ? null : model.OrgUserDetail.DeviceProfileOverride,
            model.AutoRenewPassword,
            model.SavePasswordToVault,
            model.ExcludeFromUsersWithoutManagerReport,
            model.ExcludeFromMFACompliance,
            model.ExcludeFromMFACompliance ? model.ExclusionReasonMFACompliance : string.Empty,
            loginUser.UserId,
            current.ExcludeFromMFAEnforcement,
            model.ExcludeFromBlockLegacyAuthentication,
            model.IgnoreOversizedMailboxCondition);
    }

    /// <summary>
    /// Regenerates the signature only when one existed before the save and its HTML, read again
    /// now, differs from the earlier copy; with no prior signature nothing is read or written.
    /// </summary>
    private async Task CheckSignature(string existingSignature, OrgUserEditModel model, int? emailSignatureId)
    {
        if (!string.IsNullOrEmpty(existingSignature) && emailSignatureId != null)
        {
            var updatedSignature = string.Empty;
            updatedSignature = await _proxies.ExchangeServer.GetExchangeAccountEmailSignatureHtmlAsync(model.AccountId, model.OrgItemId, emailSignatureId.Value);
            if (updatedSignature != existingSignature)
            {
                await _proxies.Organizations.UpdateExchangeAccountEmailSignatureAsync(model.AccountId, model.OrgItemId);
            }
        }
    }

    /// <summary>
    /// Null when the account has no signature settings, which makes SaveSettings skip both
    /// signature reads.
    /// </summary>
    private async Task<int?> GetEmailSignatureId(int accountId, int orgItemId)
    {
        var emailSignatureSettings = await _proxies.ExchangeServer.GetExchangeAccountEmailSignatureSettingsAsync(accountId, orgItemId);
        return emailSignatureSettings?.SignatureId;
    }

	/// <summary>
	/// All ten custom fields are written in one call on every save, empty ones included.
	/// </summary>
	private async Task SaveCustomData(OrgUserEditModel model)
	{
		await _proxies.Organizations.UpdateUserCustomDataAsync(model.OrgItemId, model.AccountId, model.OrgUserDetail.Custom1, model.OrgUserDetail.Custom2, model.OrgUserDetail.Custom3, model.OrgUserDetail.Custom4, model.OrgUserDetail.Custom5, model.OrgUserDetail.Custom6, model.OrgUserDetail.Custom7, model.OrgUserDetail.Custom8, model.OrgUserDetail.Custom9, model.OrgUserDetail.Custom10);
	}

	/// <summary>
	/// Returns quietly for levels of 0 or less, and when the server reports no missing licenses.
	/// Otherwise the error names the level, or the numeric id when the level is not found, and
	/// lists each missing license joined by "; ".
	/// </summary>
	private async Task ThrowIfServiceLevelLicensesMissingAsync(OrgUserEditModel model)
	{
		int levelId = model.OrgUserDetail.LevelId;
		if (levelId <= 0)
		{
			return;
		}
		ServiceLevelMissingLicense[] missing = await _proxies.Organizations.GetUserServiceLevelMissingLicensesAsync(model.OrgItemId, model.AccountId, levelId);
		if (missing == null || missing.Length == 0)
		{
			return;
		}
		ServiceLevel? serviceLevel = await _proxies.Organizations.GetSupportServiceLevelAsync(levelId);
		string levelName = serviceLevel?.LevelName ?? levelId.ToString();
		string description = string.Join("; ", Enumerable.Select(missing, FormatMissingLicense));
		throw new ApiException(new ApiError[1]
		{
			new ApiError
			{
				Message = _localize["Error.ServiceLevelLicensesMissing", levelName, description]
			}
		});
	}

	/// <summary>
	/// With upgrades the text reads like "A (or upgrade: B, C)"; with none it is just the display
	/// name.
	/// </summary>
	private static string FormatMissingLicense(ServiceLevelMissingLicense license)
	{
		if (license.UpgradeDisplayNames == null || license.UpgradeDisplayNames.Length == 0)
		{
			return license.DisplayName;
		}
		return license.DisplayName + " (or upgrade: " + string.Join(", ", license.UpgradeDisplayNames) + ")";
	}

    /// <summary>
    /// Searches the gated list, so a level excluded by quota comes back with a blank name and
    /// description; an unknown id returns an empty ServiceLevelUi instead of null.
    /// </summary>
    public async Task<ServiceLevelUi> GetServiceLevel(int levelId, int packageId)
    {
        var levels = await GetServiceLevels(packageId);
        return levels.FirstOrDefault(x => x.LevelId == levelId) ?? new ServiceLevelUi();
    }

    /// <summary>
    /// The level list is cached for 30 seconds under a key that includes packageId, while the fetch
    /// itself takes no package argument. Gating is applied after the cache on every call, using the
    /// package context read at that time.
    /// </summary>
    public async Task<ServiceLevelUi[]> GetServiceLevels(int packageId)
    {
        var packageContext = await _packageContext.GetCachedPackageContext(packageId);
        var context = packageContext;
        var cacheKey = $"{nameof(ActiveUserEditService)}_ServiceLevels_{packageId}";
        var levels = await _cacheService.GetOrCreateSlidingAsync(cacheKey, TimeSpan.FromSeconds(30),
            () => _proxies.Organizations.GetSupportServiceLevelsAsync());
        return levels.Select(level => ApplyServiceLevelGating(level.ToServiceLevelUi(), context)).ToArray();
    }

    /// <summary>
    /// Excluded levels stay in the array with a blank name and description, so callers can still
    /// match them by id. A level is kept only when it has a non-empty name and, when a context is
    /// given, a non-zero quota ServiceLevel.&lt;name&gt;. The &amp;&amp; short-circuits, so the
    /// quota indexer runs only after ContainsKey succeeded.
    /// </summary>
    private static ServiceLevelUi ApplyServiceLevelGating(ServiceLevelUi serviceLevel, PackageContext? context)
    {
        var include = !string.IsNullOrEmpty(serviceLevel.LevelName);
        if (context != null)
        {
            include = include && context.Quotas.ContainsKey($"{nameof(ServiceLevel)}.{serviceLevel.LevelName}");
            include = include && context.Quotas[$"{nameof(ServiceLevel)}.{serviceLevel.LevelName}"].QuotaAllocatedValue != 0;
        }

        if (!include)
        {
            serviceLevel.LevelName = "";
            serviceLevel.LevelDescription = "";
        }
        else
        {
            // An empty color or "FFFFFF" becomes "transparent", and any other value gets a "#"
            // prefix, so "FF0000" becomes "#FF0000"; only included levels are recolored.
            serviceLevel.Color = string.IsNullOrEmpty(serviceLevel.Color) || serviceLevel.Color == "FFFFFF" ? "transparent" : $"#{serviceLevel.Color}";
        }

        return serviceLevel;
    }
}
