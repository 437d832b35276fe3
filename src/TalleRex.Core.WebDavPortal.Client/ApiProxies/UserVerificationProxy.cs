using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Auth;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebDavPortal.Client.ApiProxies;

/// <summary>
/// Client-side proxy for User Verification controller (App-to-App Authentication)
/// </summary>
public class UserVerificationProxy : ProxyBase<IUserVerificationController>, IUserVerificationController
{
    /// <inheritdoc />
    public UserVerificationProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// Gets information about available verification methods for the target user session
    /// </summary>
    public async Task<UserVerificationDto> GetVerificationMethods(Guid token)
    {
        // The Guid is posted as the bare body. Every call in this class is keyed by this token, so
        // the same value must be used across one verification session.
        return await Post<UserVerificationDto>("UserVerification/GetVerificationMethods", (object)token);
    }

    /// <summary>
    /// Gets information about available verification methods for the target user session with custom timeout and cancellation
    /// </summary>
    public async Task<UserVerificationDto> GetVerificationMethods(Guid token, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<UserVerificationDto>("UserVerification/GetVerificationMethods", (object)token, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends a verification SMS to the target user
    /// </summary>
    public async Task<UserVerificationResultDto> SendVerificationSms(Guid token)
    {
        // Each call asks the server to send an SMS, so repeated calls can send repeated messages.
        return await Post<UserVerificationResultDto>("UserVerification/SendVerificationSms", (object)token);
    }

    /// <summary>
    /// Sends a verification SMS to the target user with custom timeout and cancellation
    /// </summary>
    public async Task<UserVerificationResultDto> SendVerificationSms(Guid token, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<UserVerificationResultDto>("UserVerification/SendVerificationSms", (object)token, cancellationToken, timeout);
    }

    /// <summary>
    /// Begins authenticator verification process for the target user
    /// </summary>
    public async Task<UserVerificationResultDto> BeginAuthenticatorVerification(Guid token)
    {
        // Starts the authenticator step for the session named by the token. The result type is the
        // same one SendVerificationSms and VerifyPinCode return.
        return await Post<UserVerificationResultDto>("UserVerification/BeginAuthenticatorVerification", (object)token);
    }

    /// <summary>
    /// Begins authenticator verification process for the target user with custom timeout and cancellation
    /// </summary>
    public async Task<UserVerificationResultDto> BeginAuthenticatorVerification(Guid token, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<UserVerificationResultDto>("UserVerification/BeginAuthenticatorVerification", (object)token, cancellationToken, timeout);
    }

    /// <summary>
    /// Verifies a 4-digit PIN code against the target user's verified ID
    /// </summary>
    public async Task<UserVerificationResultDto> VerifyPinCode(Guid token, string code)
    {
        // These fields are PascalCase, Token and Code, unlike the camelCase names in the other
        // proxies; the server binds them by these names. The code is a string, so leading zeros
        // are kept.
        return await Post<UserVerificationResultDto>("UserVerification/VerifyPinCode", (object)new { Token = token, Code = code });
    }

    /// <summary>
    /// Verifies a 4-digit PIN code against the target user's verified ID with custom timeout and cancellation
    /// </summary>
    public async Task<UserVerificationResultDto> VerifyPinCode(Guid token, string code, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<UserVerificationResultDto>("UserVerification/VerifyPinCode", (object)new { Token = token, Code = code }, cancellationToken, timeout);
    }

    /// <summary>
    /// Creates a verified ID presentation request for user verification
    /// </summary>
    public async Task<VerifiedIdPresentationDto> BeginVerifiedIdVerification(Guid token)
    {
        // Returns a presentation object. Its status is then read through
        // GetVerifiedIdVerificationStatus with the same token.
        return await Post<VerifiedIdPresentationDto>("UserVerification/BeginVerifiedIdVerification", (object)token);
    }

    /// <summary>
    /// Creates a verified ID presentation request for user verification with custom timeout and cancellation
    /// </summary>
    public async Task<VerifiedIdPresentationDto> BeginVerifiedIdVerification(Guid token, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<VerifiedIdPresentationDto>("UserVerification/BeginVerifiedIdVerification", (object)token, cancellationToken, timeout);
    }

    /// <summary>
    /// Gets the verified ID presentation status for a user verification session
    /// </summary>
    public async Task<VerifiedIdPresentationDto> GetVerifiedIdVerificationStatus(Guid token)
    {
        // Called repeatedly to check progress on the request made by BeginVerifiedIdVerification.
        // The timeout overload below lets a caller bound each check.
        return await Post<VerifiedIdPresentationDto>("UserVerification/GetVerifiedIdVerificationStatus", (object)token);
    }

    /// <summary>
    /// Gets the verified ID presentation status for a user verification session with custom timeout and cancellation
    /// </summary>
    public async Task<VerifiedIdPresentationDto> GetVerifiedIdVerificationStatus(Guid token, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<VerifiedIdPresentationDto>("UserVerification/GetVerifiedIdVerificationStatus", (object)token, cancellationToken, timeout);
    }
}
