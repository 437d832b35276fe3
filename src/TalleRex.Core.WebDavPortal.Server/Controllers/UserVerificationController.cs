/*
 * Serves an anonymous HTTP API that lets the holder of a verification link token confirm their
 * identity by SMS PIN, authenticator app push or Verified ID presentation. The PIN and
 * authenticator actions first resolve the Guid token into an access token through the
 * organizations proxy, and a null token ends the request with an error result rather than an
 * exception. GetVerificationMethods reports which methods the token and the user's settings
 * permit, which tells a client whether SendVerificationSms and VerifyPinCode or the authenticator
 * and Verified ID actions apply. PIN attempts are counted per token in a cache entry shared across
 * requests and guarded by a static lock, and success or final failure is recorded as a user
 * verification and reported by notification email.
 */
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Authorization;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.Providers.Base.ResultObjects;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;

namespace TalleRex.Core.WebDavPortal.Server.Controllers;

/// <summary>
/// Anonymous access is allowed because the caller is identified only by the token Guid passed to
/// each action; routes take the form api/UserVerification/{action name}.
/// </summary>
[ApiController]
[AllowAnonymous]
[Route("api/[controller]/[action]")]
public class UserVerificationController(IProxyProvider proxyProvider, IDistributedMemoryCache cache) : ControllerBase, IUserVerificationController
{
    private readonly IProxyProvider _proxyProvider = proxyProvider;
    private readonly IDistributedMemoryCache _cache = cache;
    /// <summary>
    /// Number of PIN checks a token gets; the counter in VerifyPinCode is compared against it both
    /// before and after the PIN is checked.
    /// </summary>
    private const int MaxPinAttempts = 3;
    /// <summary>
    /// Static so that every controller instance, created per request, serializes the
    /// read-increment-write of the attempt counter on the same object.
    /// </summary>
    private static readonly object AttemptsLock = new();

    [HttpPost]
    public async Task<UserVerificationDto> GetVerificationMethods(Guid token)
    {
        AccessToken accessToken = await _proxyProvider.Organizations.GetUserVerificationAccessTokenAsync(token);
        if (accessToken == null)
        {
            return new()
            {
                IsTokenValid = false,
                ErrorMessage = "Invalid or expired verification link.",
            };
        }

        // The user is looked up by the item and account ids carried in the access token, not by
        // the token Guid itself.
        Providers.Base.HostedSolution.OrganizationUser user = await _proxyProvider.Organizations.GetUserGeneralSettingsAsync(accessToken.ItemId, accessToken.AccountId);

        // Determine available methods
        bool twilioEnabled = false;
        // Any exception while reading the Twilio settings leaves SMS disabled instead of failing
        // the whole request.
        try
        {
            SystemSettings twilioSettings = await _proxyProvider.System.GetSystemSettingsActiveAsync("TwilioSettings", false);
            // SMS counts as configured only when the settings exist and the account SID, auth
            // token and sender number are all non-empty.
            twilioEnabled = twilioSettings != null
                && !string.IsNullOrEmpty(twilioSettings.GetValueOrDefault("TwilioAccountSid", string.Empty))
                && !string.IsNullOrEmpty(twilioSettings.GetValueOrDefault("TwilioAuthToken", string.Empty))
                && !string.IsNullOrEmpty(twilioSettings.GetValueOrDefault("TwilioPhoneFrom", string.Empty));
        }
        catch { }

        // SMS is offered only for phone validation tokens, while the authenticator is offered to
        // Office 365 accounts on either authenticator or phone validation tokens.
        bool allowSms = !string.IsNullOrEmpty(user.MobilePhone) && twilioEnabled && accessToken.TokenType == AccessTokenTypes.PhoneValidation;
        bool allowAuthenticator = user.IsO365Account && (accessToken.TokenType == AccessTokenTypes.AuthenticatorAppValidation || accessToken.TokenType == AccessTokenTypes.PhoneValidation);

        // Check if VerifiedID is allowed for this token
        bool allowVerifiedId = await _proxyProvider.Organizations.IsVerifiedIdAllowedForTokenAsync(token);

        // Mask phone number — show only last 4 digits
        string maskedPhone = null;
        // Numbers shorter than four characters leave MaskedPhone null; for example "+15551234567"
        // becomes "***4567".
        if (!string.IsNullOrEmpty(user.MobilePhone) && user.MobilePhone.Length >= 4)
        {
            string phone = user.MobilePhone;
            maskedPhone = "***" + phone[^4..];
        }

        return new()
        {
            IsTokenValid = true,
            AllowSms = allowSms,
            AllowAuthenticator = allowAuthenticator,
            AllowVerifiedId = allowVerifiedId,
            MaskedPhone = maskedPhone
        };
    }

    [HttpPost]
    public async Task<UserVerificationResultDto> SendVerificationSms(Guid token)
    {
        AccessToken accessToken = await _proxyProvider.Organizations.GetUserVerificationAccessTokenAsync(token);
        if (accessToken == null)
        {
            return new UserVerificationResultDto { Success = false, ErrorMessage = "Invalid or expired token." };
        }

        Providers.Base.HostedSolution.OrganizationUser user = await _proxyProvider.Organizations.GetUserGeneralSettingsAsync(accessToken.ItemId, accessToken.AccountId);
        // A missing number is rejected here, before the proxy is asked to send a PIN.
        if (string.IsNullOrEmpty(user.MobilePhone))
        {
            return new UserVerificationResultDto { Success = false, ErrorMessage = "No mobile phone configured." };
        }

        try
        {
            // The PIN is sent by the Guid of the access token returned by the lookup.
            ResultObject result = await _proxyProvider.Organizations.SendUserVerificationPinCodeSmsAsync(accessToken.AccessTokenGuid);
            if (result.IsSuccess)
            {
                return new UserVerificationResultDto { Success = true };
            }

            // Only the first error code is surfaced; a result with no codes gets a generic
            // message.
            string errorMessage = result.ErrorCodes?.Count > 0 ? result.ErrorCodes[0] : "Failed to send SMS.";
            return new UserVerificationResultDto { Success = false, ErrorMessage = errorMessage };
        }
        catch (Exception ex)
        {
            // When the exception wraps another, the inner message is returned instead of the outer
            // one.
            string message = ex.InnerException?.Message ?? ex.Message;
            return new UserVerificationResultDto { Success = false, ErrorMessage = message };
        }
    }

    [HttpPost]
    public async Task<UserVerificationResultDto> BeginAuthenticatorVerification(Guid token)
    {
        AccessToken accessToken = await _proxyProvider.Organizations.GetUserVerificationAccessTokenAsync(token);
        if (accessToken == null)
        {
            return new UserVerificationResultDto { Success = false, ErrorMessage = "Invalid or expired token." };
        }

        try
        {
            // A true result leads to the success record and email below; false yields the
            // not-approved error and records nothing.
            bool result = await _proxyProvider.MicrosoftOnline.BeginTwoWayAuthenticationAsync(accessToken.ItemId, accessToken.AccountId);
            if (result)
            {
                // Success is recorded before the notice email is sent; a failure to send the email
                // does not change the reported result.
                await _proxyProvider.Organizations.CreateUserVerificationAsync(token, UserVerificationMethod.AuthenticatorApp, UserVerificationStatus.Success);
                try
                {
                    await _proxyProvider.Organizations.SendUserVerificationNotificationEmailAsync(accessToken.AccessTokenGuid, true);
                }
                catch { }
                return new UserVerificationResultDto { Success = true, IsComplete = true };
            }

            return new UserVerificationResultDto { Success = false, ErrorMessage = "Authenticator verification was not approved." };
        }
        catch (Exception ex)
        {
            string message = ex.InnerException?.Message ?? ex.Message;
            return new UserVerificationResultDto { Success = false, ErrorMessage = message };
        }
    }

    [HttpPost]
    public async Task<UserVerificationResultDto> VerifyPinCode(Guid token, string code)
    {
        // The key holds the token in "N" format (32 hex digits, no hyphens), so each link has its
        // own counter.
        string cacheKey = $"UserVerificationAttempts_{token:N}";
        int attempts;
        // The counter is incremented before the token or PIN is checked, so every call, even one
        // with an invalid token, uses up an attempt; a missing entry reads as 0, so the first call
        // stores 1, and each write passes a one-hour expiry measured from that write.
        lock (AttemptsLock)
        {
            _ = _cache.TryGetValue(cacheKey, out attempts);
            attempts++;
            _cache.Set(cacheKey, attempts, new MemoryCacheEntryOptions { AbsoluteExpirationRelativeToNow = TimeSpan.FromHours(1) });
        }

        AccessToken accessToken = await _proxyProvider.Organizations.GetUserVerificationAccessTokenAsync(token);
        if (accessToken == null)
        {
            // Once the count is past the limit the entry is dropped for a token that no longer
            // resolves; the remaining count is clamped at zero.
            if (attempts > MaxPinAttempts)
            {
                _cache.Remove(cacheKey);
            }

            return new UserVerificationResultDto
            {
                Success = false,
                ErrorMessage = "Invalid or expired token.",
                RemainingAttempts = Math.Max(0, MaxPinAttempts - attempts),
            };
        }

        // A try past the limit, made alongside the one that reached it, is refused without its
        // PIN being checked.
        if (attempts > MaxPinAttempts)
        {
            return new UserVerificationResultDto
            {
                Success = false,
                ErrorMessage = "Maximum verification attempts exceeded.",
                RemainingAttempts = 0,
                IsComplete = true
            };
        }

        bool isCorrect = await _proxyProvider.Organizations.CheckUserVerificationPinCodeAsync(token, code);
        if (isCorrect)
        {
            // Clearing the counter on success means a later call for the same token would start
            // again from one.
            _cache.Remove(cacheKey);
            await _proxyProvider.Organizations.CreateUserVerificationAsync(token, UserVerificationMethod.PhoneValidation, UserVerificationStatus.Success);
            try
            {
                await _proxyProvider.Organizations.SendUserVerificationNotificationEmailAsync(accessToken.AccessTokenGuid, true);
            }
            catch { }
            return new UserVerificationResultDto { Success = true, IsComplete = true, RemainingAttempts = 0 };
        }

        // Reached on the third wrong PIN: with attempts counted as 1, 2, 3, the first two wrong
        // codes report 2 and 1 remaining, and the third records an unsuccessful verification,
        // deletes the access token so the link stops resolving, and sends the failure email.
        if (attempts >= MaxPinAttempts)
        {
            _cache.Remove(cacheKey);
            await _proxyProvider.Organizations.CreateUserVerificationAsync(token, UserVerificationMethod.PhoneValidation, UserVerificationStatus.Unsuccess);
            await _proxyProvider.Organizations.DeleteUserVerificationAccessTokenAsync(token);
            await _proxyProvider.Organizations.SendUserVerificationNotificationEmailAsync(accessToken.AccessTokenGuid, false);

            return new UserVerificationResultDto
            {
                Success = false,
                ErrorMessage = "Maximum verification attempts exceeded. The verification link has been invalidated.",
                RemainingAttempts = 0,
                IsComplete = true
            };
        }

        // Attempts here is 1 or 2, so RemainingAttempts is 2 or 1.
        return new UserVerificationResultDto
        {
            Success = false,
            ErrorMessage = "Incorrect PIN code.",
            RemainingAttempts = MaxPinAttempts - attempts
        };
    }

    [HttpPost]
    public async Task<VerifiedIdPresentationDto> BeginVerifiedIdVerification(Guid token)
    {
        // Creating the presentation request is delegated to the proxy by token; this controller
        // keeps no state for Verified ID.
        VerifiedIdPresentationInfo info = await _proxyProvider.Organizations.CreateVerifiedIdPresentationRequestAsync(token);
        return ToVerifiedIdPresentationDto(info);
    }

    [HttpPost]
    public async Task<VerifiedIdPresentationDto> GetVerifiedIdVerificationStatus(Guid token)
    {
        // Reads the current state of the request created by BeginVerifiedIdVerification for the
        // same token.
        VerifiedIdPresentationInfo info = await _proxyProvider.Organizations.GetVerifiedIdPresentationStatusAsync(token);
        return ToVerifiedIdPresentationDto(info);
    }

    private static VerifiedIdPresentationDto ToVerifiedIdPresentationDto(VerifiedIdPresentationInfo info)
    {
        // The status is converted by a cast, which maps by underlying numeric value, so the two
        // enums must keep matching values.
        return new()
        {
            Status = (VerifiedIdPresentationStatusUi)info.Status,
            Url = info.Url,
            Expiry = info.Expiry
        };
    }
}
