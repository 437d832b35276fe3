/*
 * Checks the proof signatures that a WOPI client attaches to requests under /owa/wopi before the
 * rest of the pipeline sees them. The constructor reads the OfficeOnline settings once and decodes
 * the current and old public keys. InvokeAsync rejects a request when both proof headers are
 * absent, when its timestamp cannot be parsed or lies outside the allowed skew, or when no allowed
 * key-and-header pairing verifies. BuildProofData rebuilds the signed bytes from the access_token
 * query value, the upper-cased URL and the timestamp, and VerifyProof checks a signature against
 * one RSA public key. A rejection sets status 500 and does not call the next middleware.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;

namespace TalleRex.Core.WebDavPortal.Server.Middlewares
{
    /// <summary>
    /// Valida os cabecalhos X-WOPI-Proof e X-WOPI-ProofOld de todo request entrante no caminho /owa/wopi.
    ///
    /// Dados assinados:
    ///   consTokenLen.BE || consToken || consUrlLen.BE || consUrl || consTimeLen.BE || ticksBE
    /// Verificados: RSA.VerifyData(..., SHA256, PKCS1).
    ///
    /// URL usada = Scheme + Host + Path + QueryString do request, em maiusculas.
    /// </summary>
    public class WopiProofValidationMiddleware
    {
        /// <summary>
        /// The skew check applies in both directions, so a timestamp too far in the future fails as
        /// well as a stale one.
        /// </summary>
        private static readonly TimeSpan MaxTimestampSkew = TimeSpan.FromMinutes(20);

        private readonly RequestDelegate _next;
        /// <summary>
        /// The settings are read only in the constructor, so this instance does not pick up later
        /// configuration changes.
        /// </summary>
        private readonly bool            _enabled;
        /// <summary>
        /// Each key is the base64 of a SubjectPublicKeyInfo blob, the format VerifyProof imports.
        /// Either key stays null when it is not configured.
        /// </summary>
        private readonly byte[]          _proofKeyBytes;
        private readonly byte[]          _proofKeyOldBytes;

        private const string WopiPathPrefix = "/owa/wopi";

        public WopiProofValidationMiddleware(RequestDelegate next, IConfiguration configuration)
        {
            _next = next;
            IConfigurationSection officeOnlineSection = configuration.GetSection("WebDavExplorerConfigurationSettings:OfficeOnline");
            _enabled = officeOnlineSection.GetValue<bool>("ValidateProofKeys", false);

            if (_enabled)
            {
                string keyValue    = officeOnlineSection.GetValue<string>("ProofKey:Value");
                string keyOldValue = officeOnlineSection.GetValue<string>("ProofKey:OldValue");

                // A value that is not valid base64 makes Convert.FromBase64String throw, so the
                // failure happens while the middleware is constructed.
                if (!string.IsNullOrEmpty(keyValue))
                    _proofKeyBytes = Convert.FromBase64String(keyValue);

                if (!string.IsNullOrEmpty(keyOldValue))
                    _proofKeyOldBytes = Convert.FromBase64String(keyOldValue);

                // Sem nenhuma chave RSA configurada, a validacao fica desativada
                if (_proofKeyBytes == null && _proofKeyOldBytes == null)
                    _enabled = false;
            }
        }

        public async Task InvokeAsync(HttpContext context)
        {
            // The path test is segment-based and ignores case, so /OWA/WOPI/files matches but
            // /owa/wopix does not.
            if (!_enabled ||
                !context.Request.Path.StartsWithSegments(WopiPathPrefix, StringComparison.OrdinalIgnoreCase))
            {
                await _next(context);
                return;
            }

            string wopiProof    = context.Request.Headers["X-WOPI-Proof"].FirstOrDefault();
            string wopiProofOld = context.Request.Headers["X-WOPI-ProofOld"].FirstOrDefault();
            string wopiTimeStamp = context.Request.Headers["X-WOPI-TimeStamp"].FirstOrDefault();

            // Only one of the two proof headers has to be present.
            if (string.IsNullOrEmpty(wopiProof) && string.IsNullOrEmpty(wopiProofOld))
            {
                context.Response.StatusCode = StatusCodes.Status500InternalServerError;
                return;
            }

            // X-WOPI-TimeStamp is a count of DateTime ticks. A missing header fails TryParse and
            // is rejected.
            if (!long.TryParse(wopiTimeStamp, out long timestampTicks))
            {
                context.Response.StatusCode = StatusCodes.Status500InternalServerError;
                return;
            }

            var timestamp = new DateTime(timestampTicks, DateTimeKind.Utc);
            // The comparison uses fractional minutes, so a timestamp 20.5 minutes old is rejected
            // and one 19.9 minutes old passes.
            if (Math.Abs((DateTime.UtcNow - timestamp).TotalMinutes) > MaxTimestampSkew.TotalMinutes)
            {
                context.Response.StatusCode = StatusCodes.Status500InternalServerError;
                return;
            }

            // A missing access_token becomes an empty token, which gives a zero length prefix in
            // the signed data.
            string accessToken = context.Request.Query["access_token"].FirstOrDefault() ?? string.Empty;
            string requestUrl  = GetRequestUrl(context.Request);

            byte[] proofData = BuildProofData(accessToken, requestUrl, timestampTicks);

            bool isValid = false;

            // Up to three pairings are tried in order, and the first success stops the checks: the
            // current proof under the current key, the old proof under the current key, then the
            // current proof under the old key. The old proof is never checked against the old key.
            if (!string.IsNullOrEmpty(wopiProof) && _proofKeyBytes != null)
                isValid = VerifyProof(proofData, Convert.FromBase64String(wopiProof), _proofKeyBytes);

            if (!isValid && !string.IsNullOrEmpty(wopiProofOld) && _proofKeyBytes != null)
                isValid = VerifyProof(proofData, Convert.FromBase64String(wopiProofOld), _proofKeyBytes);

            // Suporte à rotação de chaves: tenta a chave antiga também
            if (!isValid && !string.IsNullOrEmpty(wopiProof) && _proofKeyOldBytes != null)
                isValid = VerifyProof(proofData, Convert.FromBase64String(wopiProof), _proofKeyOldBytes);

            if (!isValid)
            {
                context.Response.StatusCode = StatusCodes.Status500InternalServerError;
                return;
            }

            await _next(context);
        }

        private static byte[] BuildProofData(string accessToken, string url, long timestampTicks)
        {
            byte[] consToken    = Encoding.UTF8.GetBytes(accessToken);
            byte[] consUrl      = Encoding.UTF8.GetBytes(url.ToUpperInvariant());
            byte[] timestampBytes = BitConverter.GetBytes(timestampTicks);
            // Reversing the bytes on little-endian hosts makes the tick bytes big-endian on every
            // platform.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(timestampBytes);

            // Prefixo de comprimento em BIG-ENDIAN.
            byte[] data = new byte[4 + consToken.Length + 4 + consUrl.Length + 4 + timestampBytes.Length];
            int idx = 0;

            WriteBigEndianInt32(data, idx, consToken.Length);
            idx += 4;
            Buffer.BlockCopy(consToken, 0, data, idx, consToken.Length);
            idx += consToken.Length;

            WriteBigEndianInt32(data, idx, consUrl.Length);
            idx += 4;
            Buffer.BlockCopy(consUrl, 0, data, idx, consUrl.Length);
            idx += consUrl.Length;

            WriteBigEndianInt32(data, idx, timestampBytes.Length);
            idx += 4;
            Buffer.BlockCopy(timestampBytes, 0, data, idx, timestampBytes.Length);

            return data;
        }

        private static bool VerifyProof(byte[] proofData, byte[] signature, byte[] publicKeyBlob)
        {
            // Any failure, such as a malformed key blob or a bad signature, becomes false instead
            // of an exception.
            try
            {
                // A fresh RSA instance is created and disposed on each call, so requests share no
                // key object.
                using var rsa = RSA.Create();
                rsa.ImportSubjectPublicKeyInfo(publicKeyBlob, out _);

                return rsa.VerifyData(
                    proofData,
                    signature,
                    HashAlgorithmName.SHA256,
                    RSASignaturePadding.Pkcs1);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// QueryString includes the leading question mark and the access_token, so the token is
        /// signed both inside the URL and as the first field.
        /// </summary>
        private static string GetRequestUrl(HttpRequest request)
        {
            // Usa Scheme+Host do request real.
            return $"{request.Scheme}://{request.Host}{request.Path}{request.QueryString}";
        }

        /// <summary>
        /// The most significant byte is written first, so 11 becomes 00 00 00 0B.
        /// </summary>
        private static void WriteBigEndianInt32(byte[] buffer, int offset, int value)
        {
            buffer[offset]     = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
