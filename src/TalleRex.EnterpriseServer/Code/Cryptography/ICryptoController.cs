namespace TalleRex.EnterpriseServer.Code.Cryptography;

/// <summary>
/// Service that encrypts the secrets the Enterprise Server keeps in its database (e.g. the access token of a
/// WebDav portal instance); the Enterprise Server's business logic implements it.
/// </summary>
public interface ICryptoController
{
    string Encrypt(string value);
}
