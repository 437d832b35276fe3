/*
 * Serves the signed-in user's self-service API: their profile, two-factor and authenticator setup,
 * external login link, password and verified ID credential, plus country and state lists and phone
 * validation. Most actions read the organization and account IDs from the caller's claims, call a
 * backend proxy, and map the result to UI DTOs. The MFA status joins the login-level requirement
 * with whether an authenticator OTP exists and, if none does, the provider saved on the profile. A
 * profile update re-reads the stored settings so that fields the form does not carry are written
 * back unchanged. Failed backend results are raised as exceptions through a shared helper.
 */
using System.Security.Claims;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Account;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Helpers;
using TalleRex.Core.WebDavPortal.Server.Mapper;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.ExternalLogin;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.RegionalData;
using TalleRex.EnterpriseServer.Base.Users;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PhoneNumbers;

namespace TalleRex.Core.WebDavPortal.Server.Controllers;

[ApiController]
[Route("api/[controller]/[action]")]
[Authorize]
public class UsersController : ControllerBase, IUsersController
{
    /// <summary>
    /// Backend clients grouped by service area; every data read and write in this controller goes
    /// through them.
    /// </summary>
    private readonly IProxyProvider _proxies;
    /// <summary>
    /// Used only by ChangePassword, to check the current password before a new one is set.
    /// </summary>
    private readonly ApiAuthManager _authManager;

    public UsersController(IProxyProvider proxyProvider, ApiAuthManager authManager)
    {
        _proxies = proxyProvider;
        _authManager = authManager;
    }

    /// <summary>
    /// Reads the "AccountId" claim. A missing or empty claim gives 0, "42" gives 42, and a
    /// non-numeric value makes int.Parse throw FormatException. "-1" parses, then fails the range
    /// check below.
    /// </summary>
    private int GetAccountId()
    {
        var accountIdClaim = User.Claims.FirstOrDefault(c => c.Type == "AccountId")?.Value;
        var accountId = string.IsNullOrEmpty(accountIdClaim) ? 0 : int.Parse(accountIdClaim);
        if (accountId < 0)
        {
            throw new ArgumentException("Invalid account ID.");
        }
        return accountId;
    }

    /// <summary>
    /// Reads the "OrgItemId" claim by the same rules as GetAccountId: missing or empty gives 0,
    /// non-numeric makes int.Parse throw, and negative throws ArgumentException.
    /// </summary>
    private int GetOrgItemId()
    {
        var orgItemIdClaim = User.Claims.FirstOrDefault(c => c.Type == "OrgItemId")?.Value;
        var orgItemId = string.IsNullOrEmpty(orgItemIdClaim) ? 0 : int.Parse(orgItemIdClaim);
        if (orgItemId < 0)
        {
            throw new ArgumentException("Invalid organization ID.");
        }
        return orgItemId;
    }

    [HttpPost]
    public async Task<string?> GetCurrentUserImage()
    {
        // No identity means no photo, so null is returned before any claim is read.
        if (User.Identity == null)
        {
            return null;
        }

        var orgItemId = GetOrgItemId();
        var accountId = GetAccountId();

        var thumbnailPhoto = await _proxies.Organizations.GetUserThumbnailPhotoAsync(orgItemId, accountId);
        // The bytes are always labelled image/png in the data URL, so the browser can show them
        // directly in an img tag.
        if (thumbnailPhoto != null)
        {
            var base64Image = Convert.ToBase64String(thumbnailPhoto);
            return $"data:image/png;base64,{base64Image}";
        }

        return null;
    }

    [HttpPost]
    public async Task<AccountEdit> GetProfile()
    {
        var orgItemId = GetOrgItemId();
        var accountId = GetAccountId();

        var user = await _proxies.Organizations.GetUserGeneralSettingsWithExtraDataAsync(orgItemId, accountId);

        return WebDavMapper.ToAccountEdit(user);
    }

    [HttpPost]
    public async Task<CurrentUserProfileUi> GetCurrentUserProfile()
    {
        // The two lookups run one after another. GetMfaStatus can call GetProfile again, so the
        // profile may be fetched twice for one request.
        var profile = await GetProfile();
        var mfaStatus = await GetMfaStatus();

        return new CurrentUserProfileUi
        {
            Profile = profile,
            MfaEnabled = mfaStatus.Enabled,
            MfaProvider = mfaStatus.Provider
        };
    }

    [HttpPost]
    public async Task<MfaStatusUi> GetMfaStatus()
    {
        var principalUserName = User.Identity?.Name
            ?? throw new UnauthorizedAccessException("User is not authenticated.");
        // The policy check is keyed by login name, not by the organization and account IDs.
        var mfaRequired = await _proxies.Organizations.GetTwoFactorRequiredByLoginAsync(principalUserName);
        string? provider = null;

        // An authenticator OTP takes precedence. When one exists, the reported provider is OTP and
        // the stored profile is not read. Otherwise the profile's provider is used, and null or
        // None leaves the provider null.
        var hasAuthOtp = await HasAuthOtp();
        if (!hasAuthOtp)
        {
            var profile = await GetProfile();
            if (profile is { TwoFactorProvider: not null and not TwoFactorProviderUi.None })
            {
                provider = profile.TwoFactorProvider.ToString();
            }
        }

        return new MfaStatusUi
        {
            Enabled = mfaRequired,
            Provider = hasAuthOtp ? TwoFactorProvider.OTP.ToString() : provider
        };
    }

    [HttpPost]
    public async Task<string?> GetExternalLoginIdentity()
    {
        // Only the Azure AD OAuth login type is looked up here and unlinked by
        // DissociateExternalLogin.
        var identity = await _proxies.ExchangeServer.GetExternalLoginIdentityAsync(
            ExternalLoginType.AzureADOAuth, GetAccountId());
        return identity;
    }

    [HttpPost]
    public async Task DissociateExternalLogin()
    {
        await _proxies.ExchangeServer.DissociateExternalLoginAsync(
            ExternalLoginType.AzureADOAuth, GetAccountId());
    }

    [HttpPost]
    public async Task<bool> GetTwoFactorRequired()
    {
        var twoFactorRequired = await _proxies.Organizations.GetTwoFactorRequiredAsync();
        return twoFactorRequired;
    }

    [HttpPost]
    public async Task<bool> IsExternalLoginEnabled()
    {
        var externalLoginEnabled = await _proxies.Auth.IsExternalLoginEnabledAsync(
            ExternalLoginDest.Self, ExternalLoginType.AzureADOAuth);
        return externalLoginEnabled;
    }

    [HttpPost]
    public async Task UpdateProfile(AccountEdit model)
    {
        var orgItemId = GetOrgItemId();
        var accountId = GetAccountId();

        // Checks run before anything is saved. Choosing OneTimePassword needs an authenticator
        // already set up, and clearing the provider is refused when policy requires two-factor for
        // this login.
        if (model.TwoFactorProvider == TwoFactorProviderUi.OneTimePassword)
        {
            var hasOtp = await _proxies.Organizations.HasAuthOtpAsync(orgItemId, accountId);
            if (!hasOtp)
            {
                throw new ArgumentException("Authenticator OTP is not configured. Set up the authenticator app before selecting this option.");
            }
        }
        else if (model.TwoFactorProvider is null or TwoFactorProviderUi.None)
        {
            var principalUserName = User.Identity?.Name
                ?? throw new UnauthorizedAccessException("User is not authenticated.");
            var mfaRequired = await _proxies.Organizations.GetTwoFactorRequiredByLoginAsync(principalUserName);
            if (mfaRequired)
            {
                throw new ArgumentException("Two-Factor Authentication is required by policy. Select a 2FA method.");
            }
        }

        // The stored settings are loaded so that values the user cannot edit, such as job title,
        // manager and the compliance flags, are sent back as they are.
        var currentUser = await _proxies.Organizations.GetUserGeneralSettingsAsync(orgItemId, accountId);
        var defaultCountry = await _proxies.RegionalDataNoSecure.GetDefaultCountryAsync();
        // This country only sets the region used to format phone numbers. The country field itself
        // is saved exactly as submitted. With a blank country and default D, phones are read as D
        // numbers while the saved country stays blank.
        var submittedCountry = string.IsNullOrWhiteSpace(model.Country) ? defaultCountry : model.Country;

        // OneTimePassword and None are both saved as a null provider. The authenticator's presence
        // is tracked by HasAuthOtp, which is how GetMfaStatus finds it again. Every other provider
        // is saved by its enum name.
        var result = await _proxies.Organizations.SetUserGeneralSettingsAsync(
            orgItemId,
            accountId,
            model.DisplayName,
            string.Empty,
            currentUser.AlternateEmailAddress,
            false,
            currentUser.Disabled,
            currentUser.Locked,
            currentUser.ExcludedFromIUReport,

            firstName: model.FirstName,
            initials: model.Initials,
            lastName: model.LastName,
            address: model.Address,
            city: model.City,
            state: model.State,
            zip: model.Zip,
            country: model.Country,

            jobTitle: currentUser.JobTitle,
            company: currentUser.Company,
            department: currentUser.Department,
            office: currentUser.Office,
            managerAccountName: currentUser.Manager?.AccountName,
            businessPhone: FormatPhone(model.BusinessPhone, submittedCountry, defaultCountry),
            fax: FormatPhone(model.Fax, submittedCountry, defaultCountry),
            homePhone: FormatPhone(model.HomePhone, submittedCountry, defaultCountry),
            mobilePhone: FormatPhone(model.MobilePhone, submittedCountry, defaultCountry),
            extension1: model.Extension1,
            directPhone: FormatPhone(model.DirectPhone, submittedCountry, defaultCountry),
            extension2: model.Extension2,
            pager: FormatPhone(model.Pager, submittedCountry, defaultCountry),
            webPage: model.WebPage,
            notes: model.Notes,
            externalEmail: model.ExternalEmail,
            subscriberNumber: currentUser.SubscriberNumber,

            levelId: currentUser.LevelId,
            isVIP: currentUser.IsVIP,
            userMustChangePassword: currentUser.UserMustChangePassword,
            passwordNeverExpires: currentUser.PasswordNeverExpires,
            organizationLocationId: currentUser.OrganizationLocationId,
            twoFactorProvider: model.TwoFactorProvider == TwoFactorProviderUi.OneTimePassword || model.TwoFactorProvider == TwoFactorProviderUi.None
                ? null
                : model.TwoFactorProvider?.ToString(),

            excludeFromMailchimpSync: currentUser.ExcludeFromMailchimpSync,
            deviceProfileOverride: currentUser.DeviceProfileOverride,
            autoRenewPassword: currentUser.AutoRenewPassword,
            savePasswordToVault: currentUser.SavePasswordToVault,
            excludeFromUsersWithoutManagerReport: currentUser.ExcludeFromUsersWithoutManagerReport,
            excludeFromMFACompliance: currentUser.ExcludeFromMFACompliance,
            exclusionReasonMFACompliance: currentUser.ExclusionReasonMFACompliance,
            exclusionReasonMFAComplianceUpdatedBy: currentUser.ExclusionReasonMFAComplianceUpdatedBy,
            excludeFromMFAEnforcement: currentUser.ExcludeFromMFAEnforcement,
            excludeFromBlockLegacyAuthentication: currentUser.ExcludeFromBlockLegacyAuthentication,
            ignoreOversizedMailboxCondition: currentUser.IgnoreOversizedMailboxCondition
        );

        // A failed save is raised as an API exception rather than returned, so the caller sees an
        // error response.
        if (TalleRex.Core.WebDavPortal.Server.Helpers.ApiExceptionHelper.IsError(result))
        {
            throw TalleRex.Core.WebDavPortal.Server.Helpers.ApiExceptionHelper.CreateApiException(result);
        }
    }


    [HttpPost]
    public async Task<CountryUi[]> GetAllCountries()
    {
        var countries = await _proxies.RegionalDataNoSecure.GetAllCountriesAsync();

        // A null country list becomes an empty array, so the client always receives an array.
        return countries != null ? WebDavMapper.ToUi(countries) : [];
    }

    [HttpPost]
    public async Task<StateUi[]> GetStatesByCountry(string countryCode)
    {
        // An empty or null code returns an empty list without calling the backend.
        if (string.IsNullOrEmpty(countryCode))
        {
            return [];
        }

        var states = await _proxies.RegionalDataNoSecure.GetStatesByCountryCodeAsync(countryCode);

        return WebDavMapper.ToUi(states ?? []);
    }

    [HttpPost]
    public async Task<string?> GetDefaultCountry()
    {
        var defaultCountry = await _proxies.RegionalDataNoSecure.GetDefaultCountryAsync();
        return defaultCountry;
    }

    [HttpPost]
    public async Task<AuthOtpSetupUi?> GetAuthOtpSetup()
    {
        var orgItemId = GetOrgItemId();
        var accountId = GetAccountId();

        var setup = await _proxies.Organizations.GetAuthOtpSetupAsync(orgItemId, accountId);
        // Null means the backend returned no setup data, and it is passed on as null.
        return setup != null ? WebDavMapper.ToUi(setup) : null;
    }

    [HttpPost]
    public Task<bool> SetAuthOtpSetup(string secret, int? confirmCode)
    {
        var orgItemId = GetOrgItemId();
        var accountId = GetAccountId();

        // The confirmation code is sent as six-digit text, so a code with leading zeros keeps them.
        // A null code is passed through as null.
        return _proxies.Organizations.SetAuthOtpSetupAsync(orgItemId, accountId, secret, confirmCode?.ToString("D6"));
    }

    [HttpPost]
    public Task ResetAuthOtpSetup()
    {
        var orgItemId = GetOrgItemId();
        var accountId = GetAccountId();

        // Resetting clears the authenticator, after which HasAuthOtp reports false and
        // GetMfaStatus falls back to the profile's provider.
        return _proxies.Organizations.ResetAuthOtpSetupAsync(orgItemId, accountId);
    }

    [HttpPost]
    public async Task<bool> HasAuthOtp()
    {
        var orgItemId = GetOrgItemId();
        var accountId = GetAccountId();
        // Also called inside GetMfaStatus, where the result decides whether the stored profile
        // provider is consulted.
        var hasAuthOtp = await _proxies.Organizations.HasAuthOtpAsync(orgItemId, accountId);
        return hasAuthOtp;
    }

    [HttpPost]
    public async Task ChangePassword(string oldPassword, string newPassword)
    {
        var principalUserName = User.Identity?.Name
            ?? throw new UnauthorizedAccessException("User is not authenticated.");
        // The old password is checked against the login name from the identity, while the new
        // password is set by the claim IDs below.
        var isValid = await _authManager.ValidateAuthenticationData(principalUserName, oldPassword);
        if (!isValid)
        {
            throw new ArgumentException("The current password is incorrect.");
        }

        var orgItemId = GetOrgItemId();
        var accountId = GetAccountId();
        var result = await _proxies.Organizations.SetUserPasswordAsync(orgItemId, accountId, newPassword);

        // Same error handling as UpdateProfile: a failed result becomes a thrown API exception.
        if (TalleRex.Core.WebDavPortal.Server.Helpers.ApiExceptionHelper.IsError(result))
        {
            throw TalleRex.Core.WebDavPortal.Server.Helpers.ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// A blank input returns an empty string, so clearing a phone field saves it as empty.
    /// Otherwise the helper formats the number for storage, using the submitted country with the
    /// default as fallback. If the helper returns nothing, the raw input is kept.
    /// </summary>
    private static string FormatPhone(string? phone, string? countryCode, string defaultCountry)
    {
        if (string.IsNullOrWhiteSpace(phone))
        {
            return string.Empty;
        }

        var formatted = PhoneNumberFormatsHelper.FormatForStoring(phone, countryCode, defaultCountry);
        return !string.IsNullOrEmpty(formatted) ? formatted : phone;
    }

    [HttpPost]
    public async Task<VerifiedIdStatusUi> GetVerifiedIdStatus()
    {
        // C# evaluates arguments left to right, so the organization claim is read and checked
        // before the account claim.
        var result = await _proxies.MicrosoftOnline.GetVerifiedIdStatusAsync(GetOrgItemId(), GetAccountId());
        return MapVerifiedIdStatus(result);
    }

    [HttpPost]
    public async Task<VerifiedIdStatusUi> CreateVerifiedIdIssuanceRequest()
    {
        var result = await _proxies.MicrosoftOnline.CreateVerifiedIdIssuanceRequestAsync(GetOrgItemId(), GetAccountId());
        return MapVerifiedIdStatus(result);
    }

    [HttpPost]
    public async Task ResetVerifiedId()
    {
        await _proxies.MicrosoftOnline.ResetVerifiedIdAsync(GetOrgItemId(), GetAccountId());
    }

    [HttpPost]
    public async Task<bool> IsVerifiedIdAvailable()
    {
        var orgItemId = GetOrgItemId();
        var orgSettings = await _proxies.Organizations.GetOrganizationGeneralSettingsExtendedAsync(orgItemId);
        // The organization must turn on Verified ID before the service configuration is checked.
        // Missing settings count as off.
        if (orgSettings == null || !orgSettings.EnableVerifiedId)
        {
            return false;
        }

        return await _proxies.MicrosoftOnline.IsVerifiedIdConfiguredAsync(orgItemId);
    }

    private static VerifiedIdStatusUi MapVerifiedIdStatus(VerifiedIdCredentialInfo? result)
    {
        // A null result maps to status 0 with every other field null. The backend status number is
        // cast straight to the UI enum, so the two enums must share numeric values.
        return new VerifiedIdStatusUi
        {
            Status = (VerifiedIdCredentialStatusUi)(result?.Status ?? 0),
            IssuedOn = result?.IssuedOn,
            Url = result?.Url,
            PinCode = result?.PinCode,
            Expiry = result?.Expiry
        };
    }

    [HttpPost]
    public Task<bool> IsValidPhone(string phone, string countryCode)
    {
        try
        {
            // With an empty country code, Parse accepts only international numbers written with a
            // leading "+", and any number valid anywhere passes. With a code, the number must also
            // belong to that region, so a valid foreign number is rejected.
            var phoneNumberUtil = PhoneNumberUtil.GetInstance();
            var phoneNumber = phoneNumberUtil.Parse(phone, countryCode);
            var isValid = string.IsNullOrEmpty(countryCode)
                ? phoneNumberUtil.IsValidNumber(phoneNumber)
                : phoneNumberUtil.IsValidNumberForRegion(phoneNumber, countryCode);
            return Task.FromResult(isValid);
        }
        catch
        {
            // Any parse failure, including a null or unparseable phone, is reported as invalid
            // instead of an error.
            return Task.FromResult(false);
        }
    }
}
