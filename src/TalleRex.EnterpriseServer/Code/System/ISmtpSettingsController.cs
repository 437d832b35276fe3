namespace TalleRex.EnterpriseServer.Code.System;

/// <summary>
/// The OAuth sign-in of the system's SMTP mailbox: the refresh token or client secret it sends with.
/// </summary>
public interface ISmtpSettingsController
{
    bool HasSmtpRefreshToken();
    void SaveSmtpRefreshToken(string accountName, string refreshToken);
    Task<bool> CheckSmtpRefreshToken();
    void SaveSmtpClientSecret(string secret, string clientId);
    bool HasSmtpClientSecret();
    Task<bool> CompleteSmtpAuthorization(string authorizationCode, string redirectUri);
}
