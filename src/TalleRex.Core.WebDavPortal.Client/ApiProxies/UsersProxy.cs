using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Account;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebDavPortal.Client.ApiProxies;

/// <summary>
/// Client-side proxy for Users controller
/// </summary>
public class UsersProxy : ProxyBase<IUsersController>, IUsersController
{
    /// <inheritdoc />
    public UsersProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// Gets all countries
    /// </summary>
    public async Task<CountryUi[]> GetAllCountries()
    {
        // Every call here uses POST, even for reads, with an empty object body when there is no
        // input.
        return await Post<CountryUi[]>("Users/GetAllCountries", (object)new { });
    }

    /// <summary>
    /// Gets all countries with custom timeout and cancellation
    /// </summary>
    public async Task<CountryUi[]> GetAllCountries(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<CountryUi[]>("Users/GetAllCountries", (object)new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Gets the current user profile image
    /// </summary>
    public async Task<string?> GetCurrentUserImage()
    {
        // PostNullable is used here instead of Post, so a missing image comes back as null rather
        // than being treated as an error by the base.
        var result = await PostNullable<string>("Users/GetCurrentUserImage", new { });
        return result;
    }

    /// <summary>
    /// Gets the current user profile image with custom timeout and cancellation
    /// </summary>
    public async Task<string?> GetCurrentUserImage(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        var result = await PostNullable<string>("Users/GetCurrentUserImage", new { }, cancellationToken, timeout);
        return result;
    }

    /// <summary>
    /// Gets user profile
    /// </summary>
    public async Task<AccountEdit> GetProfile()
    {
        // GetProfile returns the editable model that UpdateProfile sends back, while
        // GetCurrentUserProfile returns a separate display type.
        return await Post<AccountEdit>("Users/GetProfile", (object)new { });
    }

    /// <summary>
    /// Gets user profile with custom timeout and cancellation
    /// </summary>
    public async Task<AccountEdit> GetProfile(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<AccountEdit>("Users/GetProfile", (object)new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Gets the current user profile
    /// </summary>
    public async Task<CurrentUserProfileUi> GetCurrentUserProfile()
    {
        return await Post<CurrentUserProfileUi>("Users/GetCurrentUserProfile", (object)new { });
    }

    /// <summary>
    /// Gets the current user profile with custom timeout and cancellation
    /// </summary>
    public async Task<CurrentUserProfileUi> GetCurrentUserProfile(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<CurrentUserProfileUi>("Users/GetCurrentUserProfile", (object)new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Gets the MFA status for the current user
    /// </summary>
    public async Task<MfaStatusUi> GetMfaStatus()
    {
        return await Post<MfaStatusUi>("Users/GetMfaStatus", (object)new { });
    }

    /// <summary>
    /// Gets the MFA status for the current user with custom timeout and cancellation
    /// </summary>
    public async Task<MfaStatusUi> GetMfaStatus(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<MfaStatusUi>("Users/GetMfaStatus", (object)new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Update user profile
    /// </summary>
    public async Task UpdateProfile(AccountEdit model)
    {
        // The whole AccountEdit model is posted as the body, so fields left unset on it are sent
        // as they are.
        await Post("Users/UpdateProfile", (object)model);
    }

    /// <summary>
    /// Update user profile with custom timeout and cancellation
    /// </summary>
    public async Task UpdateProfile(AccountEdit model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Users/UpdateProfile", (object)model, cancellationToken, timeout);
    }

    /// <summary>
    /// Get all states by country code
    /// </summary>
    public async Task<StateUi[]> GetStatesByCountry(string countryCode)
    {
        // The country code is posted as a bare string body.
        return await Post<StateUi[]>("Users/GetStatesByCountry", (object)countryCode);
    }

    /// <summary>
    /// Get all states by country code with custom timeout and cancellation
    /// </summary>
    public async Task<StateUi[]> GetStatesByCountry(string countryCode, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<StateUi[]>("Users/GetStatesByCountry", (object)countryCode, cancellationToken, timeout);
    }

    /// <summary>
    /// Get default country code
    /// </summary>
    public async Task<string?> GetDefaultCountry()
    {
        // Post is called with string? here, while the other nullable string reads in this class
        // use PostNullable; the two paths may differ in how an empty or null response is handled.
        return await Post<string?>("Users/GetDefaultCountry", (object)new { });
    }

    /// <summary>
    /// Get default country code with custom timeout and cancellation
    /// </summary>
    public async Task<string?> GetDefaultCountry(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<string?>("Users/GetDefaultCountry", (object)new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Get external login identity
    /// </summary>
    public async Task<string?> GetExternalLoginIdentity()
    {
        // A null result is passed back to the caller unchanged.
        var result = await PostNullable<string>("Users/GetExternalLoginIdentity", new { });
        return result;
    }

    /// <summary>
    /// Get external login identity with custom timeout and cancellation
    /// </summary>
    public async Task<string?> GetExternalLoginIdentity(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        var result = await PostNullable<string>("Users/GetExternalLoginIdentity", new { }, cancellationToken, timeout);
        return result;
    }

    /// <summary>
    /// Gets whether two factor authentication is required
    /// </summary>
    public async Task<bool> GetTwoFactorRequired()
    {
        return await Post<bool>("Users/GetTwoFactorRequired", (object)new { });
    }

    /// <summary>
    /// Gets whether two factor authentication is required with custom timeout and cancellation
    /// </summary>
    public async Task<bool> GetTwoFactorRequired(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Users/GetTwoFactorRequired", (object)new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Checks if external login is enabled
    /// </summary>
    public async Task<bool> IsExternalLoginEnabled()
    {
        return await Post<bool>("Users/IsExternalLoginEnabled", (object)new { });
    }

    /// <summary>
    /// Checks if external login is enabled with custom timeout and cancellation
    /// </summary>
    public async Task<bool> IsExternalLoginEnabled(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Users/IsExternalLoginEnabled", (object)new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Dissociate external login
    /// </summary>
    public async Task DissociateExternalLogin()
    {
        // No input is sent; the server acts on the current user's external login.
        await Post("Users/DissociateExternalLogin", (object)new { });
    }

    /// <summary>
    /// Dissociate external login with custom timeout and cancellation
    /// </summary>
    public async Task DissociateExternalLogin(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Users/DissociateExternalLogin", (object)new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Get Auth OTP setup information
    /// </summary>
    public async Task<AuthOtpSetupUi?> GetAuthOtpSetup()
    {
        // A null result means the server returned no setup data, and callers must handle it.
        return await PostNullable<AuthOtpSetupUi>("Users/GetAuthOtpSetup", new { });
    }

    /// <summary>
    /// Get Auth OTP setup information with custom timeout and cancellation
    /// </summary>
    public async Task<AuthOtpSetupUi?> GetAuthOtpSetup(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<AuthOtpSetupUi>("Users/GetAuthOtpSetup", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Set/Update Auth OTP setup with secret key and confirmation code
    /// </summary>
    /// <param name="secret">OTP secret key</param>
    /// <param name="confirmCode">Confirmation code from authenticator app</param>
    public async Task<bool> SetAuthOtpSetup(string secret, int? confirmCode)
    {
        // confirmCode is an int?, so a null code is serialized as JSON null rather than left out,
        // and leading zeros typed by the user are not kept in the number.
        return await Post<bool>("Users/SetAuthOtpSetup", (object)new { secret = secret, confirmCode = confirmCode });
    }

    /// <summary>
    /// Set/Update Auth OTP setup with secret key and confirmation code with custom timeout and cancellation
    /// </summary>
    /// <param name="secret">OTP secret key</param>
    /// <param name="confirmCode">Confirmation code from authenticator app</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <param name="timeout">Request timeout</param>
    public async Task<bool> SetAuthOtpSetup(string secret, int? confirmCode, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        // Same body shape as the overload above; keep the two in step.
        return await Post<bool>("Users/SetAuthOtpSetup", (object)new { secret = secret, confirmCode = confirmCode }, cancellationToken, timeout);
    }

    /// <summary>
    /// Reset Auth OTP setup (delete existing setup)
    /// </summary>
    public async Task ResetAuthOtpSetup()
    {
        // No result is read, so success is signalled only by the request not failing.
        await Post("Users/ResetAuthOtpSetup", (object)new { });
    }

    /// <summary>
    /// Reset Auth OTP setup (delete existing setup) with custom timeout and cancellation
    /// </summary>
    public async Task ResetAuthOtpSetup(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Users/ResetAuthOtpSetup", (object)new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Check if user has authenticator enabled (for current user)
    /// </summary>
    public async Task<bool> HasAuthOtp()
    {
        return await Post<bool>("Users/HasAuthOtp", (object)new { });
    }

    /// <summary>
    /// Check if user has authenticator enabled (for current user) with custom timeout and cancellation
    /// </summary>
    public async Task<bool> HasAuthOtp(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Users/HasAuthOtp", (object)new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Change password for current user
    /// </summary>
    public async Task ChangePassword(string oldPassword, string newPassword)
    {
        // Both passwords travel in the same JSON body.
        await Post("Users/ChangePassword", (object)new { oldPassword = oldPassword, newPassword = newPassword });
    }

    /// <summary>
    /// Change password for current user with custom timeout and cancellation
    /// </summary>
    public async Task ChangePassword(string oldPassword, string newPassword, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Users/ChangePassword", (object)new { oldPassword = oldPassword, newPassword = newPassword }, cancellationToken, timeout);
    }

    /// <summary>
    /// Check if phone number is valid for current providers
    /// </summary>
    public async Task<bool> IsValidPhone(string phone, string countryCode)
    {
        // The result depends on both phone and countryCode, so both must be filled in.
        return await Post<bool>("Users/IsValidPhone", (object)new { phone = phone, countryCode = countryCode });
    }

    /// <summary>
    /// Check if phone number is valid for current providers with custom timeout and cancellation
    /// </summary>
    public async Task<bool> IsValidPhone(string phone, string countryCode, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Users/IsValidPhone", (object)new { phone = phone, countryCode = countryCode }, cancellationToken, timeout);
    }

    /// <summary>
    /// Get the current verified ID status for the user
    /// </summary>
    public async Task<VerifiedIdStatusUi> GetVerifiedIdStatus()
    {
        // This call passes the anonymous object without the object cast the other calls use, so it
        // may bind to a different Post overload in the base.
        return await Post<VerifiedIdStatusUi>("Users/GetVerifiedIdStatus", new { });
    }

    /// <summary>
    /// Get the current verified ID status for the user with custom timeout and cancellation
    /// </summary>
    public async Task<VerifiedIdStatusUi> GetVerifiedIdStatus(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<VerifiedIdStatusUi>("Users/GetVerifiedIdStatus", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Create a new verified ID issuance request (creates or replaces existing)
    /// </summary>
    public async Task<VerifiedIdStatusUi> CreateVerifiedIdIssuanceRequest()
    {
        // Each call asks the server for a new issuance request, which the summary says replaces
        // any existing one, so repeated calls do not pile up requests.
        return await Post<VerifiedIdStatusUi>("Users/CreateVerifiedIdIssuanceRequest", new { });
    }

    /// <summary>
    /// Create a new verified ID issuance request with custom timeout and cancellation
    /// </summary>
    public async Task<VerifiedIdStatusUi> CreateVerifiedIdIssuanceRequest(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<VerifiedIdStatusUi>("Users/CreateVerifiedIdIssuanceRequest", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Reset verified ID (delete existing record)
    /// </summary>
    public async Task ResetVerifiedId()
    {
        // Deletes the current user's verified ID record on the server.
        await Post("Users/ResetVerifiedId", (object)new { });
    }

    /// <summary>
    /// Reset verified ID (delete existing record) with custom timeout and cancellation
    /// </summary>
    public async Task ResetVerifiedId(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Users/ResetVerifiedId", (object)new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Check if verified ID is available (connection, authentication method, etc.)
    /// </summary>
    public async Task<bool> IsVerifiedIdAvailable()
    {
        // Meant to be checked before offering verified ID actions.
        return await Post<bool>("Users/IsVerifiedIdAvailable", (object)new { });
    }

    /// <summary>
    /// Check if verified ID is available with custom timeout and cancellation
    /// </summary>
    public async Task<bool> IsVerifiedIdAvailable(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Users/IsVerifiedIdAvailable", (object)new { }, cancellationToken, timeout);
    }
}
