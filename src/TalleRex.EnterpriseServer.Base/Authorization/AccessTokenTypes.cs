namespace TalleRex.EnterpriseServer.Base.Authorization;

/// <summary>
/// What a one-time access token was issued for: a texted PIN check of the user's phone, or an
/// approval through the authenticator app.
/// </summary>
public enum AccessTokenTypes
{
    PhoneValidation,
    AuthenticatorAppValidation
}
