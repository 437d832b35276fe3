using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using TalleRex.Base.Configuration;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;

namespace TalleRex.EnterpriseServer.Code.Telemetry
{
    /// <summary>
    /// Signs the short-lived tokens with which a signed-in viewer subscribes to a device's live telemetry. A token is
    /// <c>v1.{deviceId}.{subject, Base64url}.{expiry, Unix seconds}.{signature, Base64url}</c> (the relay reads the
    /// expiry from the fourth part), signed with ECDSA P-256 over the first four parts. The signing key is derived from
    /// the configured secret (the security element's <c>CryptoKey</c>), so every Enterprise Server that shares the
    /// configuration signs alike and the hub checks with the public key alone.
    /// </summary>
    public class TelemetryHubTokenService : ITelemetryHubTokenService
    {
        /// <summary>Long enough to outlast the relay's re-authorization margin (45 s) several times over.</summary>
        internal static readonly TimeSpan TokenLifetime = TimeSpan.FromMinutes(10);

        private static readonly byte[] KeyLabel = Encoding.UTF8.GetBytes("TalleRex telemetry hub token signing key");

        private readonly EnterpriseServerContext _db;
        private readonly SecurityContext _security;

        public TelemetryHubTokenService(EnterpriseServerContext db, SecurityContext security)
        {
            _db = db;
            _security = security;
        }

        public string GetTelemetryTokenPublicKey()
        {
            using var key = CreateSigningKey();
            return key.ExportSubjectPublicKeyInfoPem();
        }

        /// <summary>
        /// For the signed-in user only (the subject is the user's id or name, as the portal's sign-in claims give it),
        /// and only for a device that exists; the reason of a refusal is returned in Error.
        /// </summary>
        public TelemetryHubTokenResult GetTelemetryHubToken(int deviceId, string subject)
        {
            if (!_security.IsAuthenticated)
                return new TelemetryHubTokenResult { Error = "Only a signed-in user may subscribe to telemetry." };
            if (string.IsNullOrWhiteSpace(subject)
                || (subject != _security.UserId.ToString(CultureInfo.InvariantCulture)
                    && !string.Equals(subject, _security.UserName, StringComparison.OrdinalIgnoreCase)))
                return new TelemetryHubTokenResult { Error = "A telemetry token is issued only to the signed-in user." };
            if (!_db.Device.Any(d => d.ID == deviceId && !d.Deleted))
                return new TelemetryHubTokenResult { Error = $"Device {deviceId} was not found." };

            var expires = DateTimeOffset.UtcNow.Add(TokenLifetime).ToUnixTimeSeconds();
            var payload = string.Join('.', "v1", deviceId.ToString(CultureInfo.InvariantCulture),
                Base64Url(Encoding.UTF8.GetBytes(subject)), expires.ToString(CultureInfo.InvariantCulture));

            using var key = CreateSigningKey();
            var signature = key.SignData(Encoding.UTF8.GetBytes(payload), HashAlgorithmName.SHA256);
            return new TelemetryHubTokenResult { Token = payload + "." + Base64Url(signature) };
        }

        /// <summary>
        /// The P-256 private scalar is HKDF-SHA256 of the configured secret under this key's own label, so it shares
        /// nothing usable with the AES key that CryptoUtils derives from the same secret.
        /// </summary>
        private static ECDsa CreateSigningKey()
        {
            var secret = Encoding.UTF8.GetBytes(Settings.Security.CryptoKey ?? "");
            if (secret.Length == 0)
                throw new InvalidOperationException("No CryptoKey is configured to sign telemetry tokens with.");

            var scalar = HKDF.DeriveKey(HashAlgorithmName.SHA256, secret, 32, null, KeyLabel);
            return ECDsa.Create(new ECParameters { Curve = ECCurve.NamedCurves.nistP256, D = scalar });
        }

        private static string Base64Url(byte[] data) =>
            Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }
}
