using TalleRex.EnterpriseServer.Code.Common;

namespace TalleRex.EnterpriseServer.Code.Cryptography;

/// <summary>
/// Encrypts the secrets stored in the database under the configured <c>CryptoKey</c>, with the AES of
/// <see cref="CryptoUtils"/>; <see cref="CryptoUtils.DecryptForAgent"/> reads them back. It replaces the SQL Server
/// symmetric key that <c>OpenCryptoKey</c> opens, which SQLite has not, so the same values read back on any database.
/// </summary>
public class CryptoController : ICryptoController
{
    public string Encrypt(string value) => CryptoUtils.EncryptForAgent(value);
}
