/*
 * Issues HMAC-SHA256 signed JWTs to desktop agents and to an Outlook signature add-in, with each
 * token endpoint checking a different proof first: login and password, a device API key, a refresh
 * token, a browser sign-in, or a Microsoft or Exchange identity token. The agent endpoints resolve
 * an organization item id, first from the login and then from the device. They pass it through
 * OrganizationItemGuard together with the presented DeviceGuid, and store it in an OrgItemId claim
 * beside one or more role claims. Signing secret, issuer, audience and lifetime are read from the
 * JWT configuration section on every call. The browser flow spans three calls that share
 * DeviceAuthSessionStore: DeviceAuthInitiate creates a session, CompleteDeviceAuth fills it after
 * the user signs in, and DeviceAuthPoll reads it back to the agent.
 */
using System.Security.Claims;
using System.Text;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Log = TalleRex.Base.Log.Log;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.Security;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Code.Auth;

using Microsoft.Extensions.Configuration;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.Core.WebDavPortal.Server.Controllers.Api.Base;
using TalleRex.Core.WebDavPortal.Server.CustomAttributes;
using TalleRex.Core.WebDavPortal.Server.Extensions;
using TalleRex.Core.WebDavPortal.Server.Helpers;
using TalleRex.Core.WebDavPortal.Server.Security;
using TalleRex.Core.WebDavPortal.Server.Exceptions;
using ApiModel = TalleRex.Core.WebDavPortal.Server.ApiModel;

namespace TalleRex.WebDavPortal.Controllers.Api.v2
{
    /// <summary>
    /// Routes are plain POST actions whose names come from BaseApi2Controller's routing. Most
    /// actions here need no caller token, because they are the ones that hand tokens out.
    /// AuthorizedPing and CompleteDeviceAuth are the exceptions and carry their own authorization
    /// attributes.
    /// </summary>
    public class AuthenticationController : BaseApi2Controller
    {
        /// <summary>
        /// Source of the JWT:* and SignatureAddin:* settings. They are read on each request rather
        /// than cached, so a changed value takes effect on the next token issued.
        /// </summary>
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Checks login and password, either against a given organization item id or without one.
        /// </summary>
        private readonly DeviceManager _deviceManager;
        /// <summary>
        /// Gateway to the WindowsAgent, Organizations and CynedexCloudFolders services, which
        /// perform every device, organization and folder lookup in this controller.
        /// </summary>
        private readonly IProxyProvider _proxyProvider;
        /// <summary>
        /// Holds the browser sign-in sessions. DeviceAuthInitiate, DeviceAuthPoll and
        /// CompleteDeviceAuth share them through their session ids.
        /// </summary>
        private readonly DeviceAuthSessionStore _deviceAuthStore;
        /// <summary>
        /// Generates refresh tokens after a browser sign-in and redeems them in RefreshAgentToken.
        /// </summary>
        private readonly IAuthController _authController;
        /// <summary>
        /// Validates the Microsoft token sent by the signature add-in and yields its user principal
        /// name and tenant.
        /// </summary>
        private readonly SignatureAddinTokenValidator _signatureAddinTokenValidator;

        /// <summary>
        /// All six dependencies come from dependency injection, and the constructor only stores
        /// them.
        /// </summary>
        public AuthenticationController(
            IConfiguration configuration,
            DeviceManager deviceManager,
            IProxyProvider proxyProvider,
            DeviceAuthSessionStore deviceAuthStore,
            IAuthController authController,
            SignatureAddinTokenValidator signatureAddinTokenValidator)
        {
            _configuration = configuration;
            _deviceManager = deviceManager;
            _proxyProvider = proxyProvider;
            _deviceAuthStore = deviceAuthStore;
            _authController = authController;
            _signatureAddinTokenValidator = signatureAddinTokenValidator;
        }

        /// <summary>
        /// Produces a short, non-reversible tag for a presented API key, so that log lines can tell
        /// keys apart without logging the key. It hashes the UTF-8 bytes with SHA-256 and keeps
        /// only the first 4 bytes as hex. For example, hash bytes 1A 2B 3C 4D give "1A-2B-3C-4D",
        /// which becomes "1A2B3C4D" once the dashes are removed. The result is always 8 uppercase
        /// hex characters, or "(none)" for a null or empty key.
        /// </summary>
        private static string ApiKeyFingerprint(string? apiKey)
        {
            if (string.IsNullOrEmpty(apiKey)) return "(none)";

            using var sha256 = System.Security.Cryptography.SHA256.Create();
            var hash = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(apiKey));
            return BitConverter.ToString(hash, 0, 4).Replace("-", "");
        }

        /// <summary>
        /// Accepts a login and password, a device API key, or both, and issues a token whose roles
        /// reflect which of the two checks passed. The org item id comes from the login when it
        /// resolves, and otherwise from the device.
        /// </summary>
        [HttpPost()]
        [Obsolete]
        public async Task<ActionResult<JwtCynedexToken>> RequestToken(AgentAccount agentAccount)
        {
            // setting claims to new jwt token
            var authClaims = new List<Claim>
            {
                new Claim(ClaimTypes.Name, agentAccount.Login ?? ""),
                new Claim("DeviceGuid", agentAccount.DeviceGuid.ToString()),
                new Claim("jti", Guid.NewGuid().ToString()),
                new Claim("DeviceType", agentAccount.DeviceType?.ToString() ?? DeviceType.Windows.ToString())
            };

            // Logs whether a password and an API key were sent, as booleans only, never their
            // values.
            Log.WriteInfo($"RequestToken Login: {agentAccount.Login?.AutoEllipses(5)}, " +
                          $"Password {!string.IsNullOrEmpty(agentAccount.Password)}, " +
                          $"Guid: {agentAccount.DeviceGuid.ToString().AutoEllipses(5)}, " +
                          $"ApiKey {!string.IsNullOrEmpty(agentAccount.ApiKey)}).");

            // Records the device guid, login and device type on the request telemetry, so that
            // every outcome set below is attached to this device.
            HttpContext.SetAgentTelemetry(agentAccount.DeviceGuid, agentAccount.Login, deviceType: agentAccount.DeviceType?.ToString());

            // If the login resolves to nothing or to a non-positive id, the device's own
            // organization is used instead.
            var orgItemId = await ResolveOrgItemIdFromLoginAsync(agentAccount.Login);
            // The HasValue test has to come first. For a null int?, the lifted comparison "<= 0"
            // is false, so on its own it would let a null through.
            if (!orgItemId.HasValue || orgItemId <= 0)
                orgItemId = await _proxyProvider.WindowsAgent.GetDeviceOrgItemIdAsync(agentAccount.DeviceGuid);
            if (!orgItemId.HasValue || orgItemId <= 0)
            {
                HttpContext.SetAgentTelemetry(deviceGuid: null, outcome: "device_not_found");
                return Unauthorized("Device not found");
            }

            // Bind the resolved organization to the device's own organization
            // before issuing a token.
            if (!await OrganizationItemGuard.IsOrganizationAsync(_proxyProvider, orgItemId.Value, "RequestToken", agentAccount.DeviceGuid))
            {
                HttpContext.SetAgentTelemetry(item: orgItemId.Value, outcome: "item_not_organization");
                return Unauthorized("Device not found");
            }

            // Both checks run every time, even when one field is empty, so that the role selection
            // further down can use both results.
            var userIsValid = await _deviceManager.ValidateCredentials(agentAccount.Login, agentAccount.Password, orgItemId);
            var apiKeyIsValid = await _proxyProvider.WindowsAgent.CheckGuidApiKeyAccessAsync(agentAccount.DeviceGuid, agentAccount.ApiKey);
            // There are three separate rejections. Both checks false gives one message. A
            // non-empty login that fails is refused even when the key is valid. A non-empty key
            // that fails is refused even when the user is valid. So a field that is supplied must
            // always be correct.
            if (!apiKeyIsValid && !userIsValid)
            {
                HttpContext.SetAgentTelemetry(item: orgItemId.Value, outcome: "bad_credentials_and_apikey");
                return Unauthorized($"Both Login/Password and ApiKey are incorrect (Login: {agentAccount.Login}, Guid: {agentAccount.DeviceGuid.ToString().AutoEllipses(5)}).");
            }

            if (!String.IsNullOrEmpty(agentAccount.Login) && !userIsValid)
            {
                HttpContext.SetAgentTelemetry(item: orgItemId.Value, outcome: "bad_user_credentials");
                return Unauthorized($"Login or Password is incorrect (Login: {agentAccount.Login}, Guid: {agentAccount.DeviceGuid.ToString().AutoEllipses(5)}).");
            }

            if (!String.IsNullOrEmpty(agentAccount.ApiKey) && !apiKeyIsValid)
            {
                HttpContext.SetAgentTelemetry(item: orgItemId.Value, outcome: "apikey_rejected");
                return Unauthorized($"ApiKey for DeviceGuid is incorrect (Login: {agentAccount.Login}, Guid: {agentAccount.DeviceGuid.ToString().AutoEllipses(5)}).");
            }

            HttpContext.SetAgentTelemetry(item: orgItemId.Value, outcome: "ok");
            // The OrgItemId claim is added only after every check has passed, so a token never
            // carries an org that failed validation.
            authClaims.Add(new Claim("OrgItemId", orgItemId.Value.ToString()));

            // Role selection follows the checks. Both valid gives AgentUser and AgentService. For
            // example, a valid login with an empty key field passes all three rejections, and the
            // token then carries AgentUser alone, or both roles if the key check still reported
            // true.
            if (userIsValid && apiKeyIsValid)
            {
                authClaims.Add(new Claim(ClaimTypes.Role, AgentRolesConsts.AgentUser));
                authClaims.Add(new Claim(ClaimTypes.Role, AgentRolesConsts.AgentService));
            }
            else if (userIsValid)
            {
                authClaims.Add(new Claim(ClaimTypes.Role, AgentRolesConsts.AgentUser));
            }
            else if (apiKeyIsValid)
            {
                authClaims.Add(new Claim(ClaimTypes.Role, AgentRolesConsts.AgentService));
            }

            // The signing key is the raw UTF-8 bytes of JWT:Secret. Every token issued in this
            // class uses the same secret, so any of them validates with a single key.
            var authSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_configuration["JWT:Secret"]));

            // The lifetime is JWT:Lifetime minutes. When the setting is missing, the ?. operator
            // yields null and the lifetime falls back to 30 minutes. No not-before time is passed
            // to the token.
            var token = new JwtSecurityToken(
                        issuer: _configuration["JWT:ValidIssuer"],
                        audience: _configuration["JWT:ValidAudience"],
                        expires: DateTime.UtcNow.AddMinutes(_configuration["JWT:Lifetime"]?.ToInt32() ?? 30),
                        claims: authClaims,
                        signingCredentials: new SigningCredentials(authSigningKey, SecurityAlgorithms.HmacSha256));

            // ValidFrom is a separate reading of the clock, taken after expires was computed. It
            // is not read back from the signed token.
            return new JwtCynedexToken
            {
                Token = new JwtSecurityTokenHandler().WriteToken(token),
                Expiration = token.ValidTo,
                ValidFrom = DateTime.UtcNow
            };
        }

        /// <summary>
        /// Authenticates a device by its apikey.
        /// </summary>
        [HttpPost()]
        public async Task<ActionResult<JwtCynedexToken>> RequestApiKeyToken(AgentAccount agentAccount)
        {
            // setting claims to new jwt token
            var authClaims = new List<Claim>
            {
                new Claim(ClaimTypes.Name, agentAccount.Login ?? ""),
                new Claim("DeviceGuid", agentAccount.DeviceGuid.ToString()),
                new Claim("jti", Guid.NewGuid().ToString()),
                new Claim("DeviceType", agentAccount.DeviceType?.ToString() ?? DeviceType.Windows.ToString())
            };

            // The presented key fingerprint lets repeated rejections be
            // correlated: the same fingerprint repeating means the rotated
            // key was never stored on the client.
            var presentedKeyFingerprint = ApiKeyFingerprint(agentAccount.ApiKey);

            // Adds the key fingerprint to the usual booleans, so that repeated attempts with the
            // same key can be matched across log lines.
            Log.WriteInfo($"RequestApiKeyToken Login: {agentAccount.Login?.AutoEllipses(5)}, " +
                          $"Password {!string.IsNullOrEmpty(agentAccount.Password)}, " +
                          $"Guid: {agentAccount.DeviceGuid.ToString().AutoEllipses(5)}, " +
                          $"ApiKey {!string.IsNullOrEmpty(agentAccount.ApiKey)}, " +
                          $"ApiKeyFingerprint {presentedKeyFingerprint}).");

            HttpContext.SetAgentTelemetry(agentAccount.DeviceGuid, agentAccount.Login, deviceType: agentAccount.DeviceType?.ToString());

            // A single call both checks the guid and key pair and returns the device's org. A null
            // result means the key was refused, and a non-positive value means the device has no
            // usable org. Those two cases are handled separately below.
            var orgItemId = await _proxyProvider.WindowsAgent.CheckGuidApiKeyAccessAndGetOrgItemIdAsync(agentAccount.DeviceGuid, agentAccount.ApiKey);
            if (!orgItemId.HasValue)
            {
                HttpContext.SetAgentTelemetry(outcome: "apikey_rejected");
                // A vanished device (client machine still holding its old
                // guid + key) lands at this branch with the same HTTP 401
                // as a genuinely rejected key. Correlate the fingerprint
                // against the history before reading this as a key refusal.
                Log.WriteWarning("RequestApiKeyToken REJECTED presented ApiKey. " +
                                 $"Guid: {agentAccount.DeviceGuid}, Login: {agentAccount.Login?.AutoEllipses(5)}, " +
                                 $"presented ApiKeyFingerprint {presentedKeyFingerprint}. " +
                                 "If this repeats with the SAME fingerprint, the device is holding a key the server " +
                                 "no longer accepts - compare against the NewApiKeyFingerprint of the most recent " +
                                 "WINDOWS_AGENT / API_KEY_ROTATED audit record for this device. A match on the OLD " +
                                 "fingerprint means the rotated key was never delivered (undeliverable-key lockout).");
                // The message echoes the login and the shortened guid back to the caller.
                return Unauthorized($"ApiKey for DeviceGuid is incorrect (Login: {agentAccount.Login}, Guid: {agentAccount.DeviceGuid.ToString().AutoEllipses(5)}).");
            }

            // A non-null, non-positive id is reported as a missing device rather than as a bad
            // key.
            if (orgItemId <= 0)
            {
                HttpContext.SetAgentTelemetry(outcome: "device_not_found");
                return Unauthorized("Device not found");
            }

            if (!await OrganizationItemGuard.IsOrganizationAsync(_proxyProvider, orgItemId.Value, "RequestApiKeyToken", agentAccount.DeviceGuid))
            {
                HttpContext.SetAgentTelemetry(item: orgItemId.Value, outcome: "item_not_organization");
                return Unauthorized("Device not found");
            }

            HttpContext.SetAgentTelemetry(item: orgItemId.Value, outcome: "ok");
            authClaims.Add(new Claim("OrgItemId", orgItemId.Value.ToString()));
            // A token from this endpoint carries only the AgentService role, because no password
            // is checked here.
            authClaims.Add(new Claim(ClaimTypes.Role, AgentRolesConsts.AgentService));

            var authSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_configuration["JWT:Secret"]));

            var token = new JwtSecurityToken(
                        issuer: _configuration["JWT:ValidIssuer"],
                        audience: _configuration["JWT:ValidAudience"],
                        expires: DateTime.UtcNow.AddMinutes(_configuration["JWT:Lifetime"]?.ToInt32() ?? 30),
                        claims: authClaims,
                        signingCredentials: new SigningCredentials(authSigningKey, SecurityAlgorithms.HmacSha256));

            return new JwtCynedexToken
            {
                Token = new JwtSecurityTokenHandler().WriteToken(token),
                Expiration = token.ValidTo,
                ValidFrom = DateTime.UtcNow
            };
        }

        /// <summary>
        /// Issues a user-only token. It needs a valid login and password, an org that passes the
        /// guard, and a device that has not been deleted in that org.
        /// </summary>
        [HttpPost()]
        public async Task<ActionResult<JwtCynedexToken>> RequestUserToken(AgentAccount agentAccount)
        {
            // setting claims to new jwt token
            var authClaims = new List<Claim>
            {
                new Claim(ClaimTypes.Name, agentAccount.Login ?? ""),
                new Claim("DeviceGuid", agentAccount.DeviceGuid.ToString()),
                new Claim("jti", Guid.NewGuid().ToString()),
                new Claim("DeviceType", agentAccount.DeviceType?.ToString() ?? DeviceType.Windows.ToString())
            };

            Log.WriteInfo($"RequestUserToken Login: {agentAccount.Login?.AutoEllipses(5)}, " +
                          $"Password {!string.IsNullOrEmpty(agentAccount.Password)}, " +
                          $"Guid: {agentAccount.DeviceGuid.ToString().AutoEllipses(5)}, " +
                          $"ApiKey {!string.IsNullOrEmpty(agentAccount.ApiKey)}).");

            HttpContext.SetAgentTelemetry(agentAccount.DeviceGuid, agentAccount.Login, deviceType: agentAccount.DeviceType?.ToString());

            var orgItemId = await ResolveOrgItemIdFromLoginAsync(agentAccount.Login);
            if (!orgItemId.HasValue || orgItemId.Value <= 0)
            {
                orgItemId = await _proxyProvider.WindowsAgent.GetDeviceOrgItemIdAsync(agentAccount.DeviceGuid);
                orgItemId = (orgItemId.HasValue && orgItemId.Value > 0) ? orgItemId : null;
            }
            if (!orgItemId.HasValue || orgItemId <= 0)
            {
                HttpContext.SetAgentTelemetry(outcome: "user_org_unresolved");
                return Unauthorized("User not found");
            }

            // A client-supplied login can resolve to ANY customer's
            // organization (ResolveOrgItemIdFromLoginAsync looks the login up
            // across all organizations). Without this guard a valid user of
            // one customer can mint a portal JWT for another customer's
            // organization. Bind the resolved organization to the requested
            // deviceGuid's own organization.
            if (!await OrganizationItemGuard.IsOrganizationAsync(_proxyProvider, orgItemId.Value, "RequestUserToken", agentAccount.DeviceGuid))
            {
                HttpContext.SetAgentTelemetry(item: orgItemId.Value, outcome: "item_not_organization");
                return Unauthorized("User not found");
            }

            // The credentials are checked against the resolved org id, so a correct password for a
            // login that belongs to a different org does not pass here.
            var userIsValid = await _deviceManager.ValidateCredentials(agentAccount.Login, agentAccount.Password, orgItemId);
            if (!userIsValid)
            {
                HttpContext.SetAgentTelemetry(item: orgItemId.Value, outcome: "bad_user_credentials");
                return Unauthorized($"Login or Password is incorrect (Login: {agentAccount.Login}, Guid: {agentAccount.DeviceGuid.ToString().AutoEllipses(5)}).");
            }

            // This check runs after the credentials are accepted. A device marked deleted in this
            // org gets no token, even with a valid user.
            var deviceIsDeleted = await _proxyProvider.WindowsAgent.IsDeviceDeletedInOrgAsync(agentAccount.DeviceGuid, orgItemId.Value);
            if (deviceIsDeleted)
            {
                HttpContext.SetAgentTelemetry(item: orgItemId.Value, outcome: "device_deleted_in_org");
                return Unauthorized("Device was deleted in this organization");
            }

            HttpContext.SetAgentTelemetry(item: orgItemId.Value, outcome: "ok");
            authClaims.Add(new Claim("OrgItemId", orgItemId.Value.ToString()));
            // Only the AgentUser role is added, even if the request also carried an API key.
            authClaims.Add( new Claim(ClaimTypes.Role, AgentRolesConsts.AgentUser));

            var authSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_configuration["JWT:Secret"]));

            var token = new JwtSecurityToken(
                issuer: _configuration["JWT:ValidIssuer"],
                audience: _configuration["JWT:ValidAudience"],
                expires: DateTime.UtcNow.AddMinutes(_configuration["JWT:Lifetime"]?.ToInt32() ?? 30),
                claims: authClaims,
                signingCredentials: new SigningCredentials(authSigningKey, SecurityAlgorithms.HmacSha256));

            return new JwtCynedexToken
            {
                Token = new JwtSecurityTokenHandler().WriteToken(token),
                Expiration = token.ValidTo,
                ValidFrom = DateTime.UtcNow
            };
        }

        /// <summary>
        /// Validates the Microsoft token of the add-in and issues a portal token.
        /// </summary>
        /// <param name="request"><see cref="TalleRex.Core.WebDavPortal.Server.ApiModel.SignatureAddin.SignatureAddinTokenRequest"/></param>
        [NotForAutopilot("Outlook signature add-in")]
        [HttpPost()]
        public async Task<IActionResult> RequestSignatureAddinTokenByNaa(ApiModel.SignatureAddin.SignatureAddinTokenRequest request)
        {
            // Both add-in endpoints share IssueSignatureAddinToken and differ only in the endpoint
            // name written to the audit entries.
            return await IssueSignatureAddinToken(request, nameof(RequestSignatureAddinTokenByNaa));
        }

        [NotForAutopilot("Outlook signature add-in")]
        [HttpPost()]
        public async Task<IActionResult> RequestSignatureAddinToken(ApiModel.SignatureAddin.SignatureAddinTokenRequest request)
        {
            return await IssueSignatureAddinToken(request, nameof(RequestSignatureAddinToken));
        }

        /// <summary>
        /// Validates the Microsoft token, maps its user principal name to a
        /// portal account and issues a portal token for that user.
        /// </summary>
        private async Task<IActionResult> IssueSignatureAddinToken(
            ApiModel.SignatureAddin.SignatureAddinTokenRequest request,
            string endpoint)
        {
            // The validator either returns the user or throws. Only SecurityTokenException and
            // ArgumentException are turned into a 401 with an audit entry. Any other exception
            // propagates out of the action.
            SignatureAddinUser user;
            try
            {
                user = await _signatureAddinTokenValidator.ValidateAsync(request?.AuthToken, HttpContext.RequestAborted);
            }
            catch (Exception e) when (e is SecurityTokenException || e is ArgumentException)
            {
                // The refusal audit includes the exception type and message, plus a description of
                // the token read without verification.
                SignatureAddinAudit.Write(
                    HttpContext,
                    AuditLogSeverity.Warning,
                    "SignatureAddinTokenRefused",
                    $"{endpoint}: the Microsoft token was refused: {e.GetType().Name}: {e.Message} " +
                    $"Token (not verified): {SignatureAddinAudit.DescribeUnverifiedToken(request?.AuthToken)}.");
                return Unauthorized("Token not valid");
            }

            // The validated user principal name must match a portal account. The account is only
            // tested for null, and its fields do not go into the token.
            var account = await _proxyProvider.Organizations.GetAccountByUserPrincipalNameAsync(user.UserPrincipalName);
            if (account is null)
            {
                SignatureAddinAudit.Write(
                    HttpContext,
                    AuditLogSeverity.Warning,
                    "SignatureAddinTokenRefused",
                    $"{endpoint}: a valid Microsoft token for {user.UserPrincipalName} (tenant {user.TenantId}), " +
                    "but the portal has no account with that user principal name.");
                return Unauthorized("User Name not valid");
            }

            // Unlike the agent tokens, this one has no name, DeviceGuid, jti or OrgItemId claim.
            // It has only the SignatureAddin role and the user principal name under a custom claim
            // type.
            var authClaims = new List<Claim>
            {
                new Claim(ClaimTypes.Role, AgentRolesConsts.SignatureAddin),
                new Claim("signature_addin_upn", user.UserPrincipalName)
            };

            var authSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_configuration["JWT:Secret"]));

            var token = new JwtSecurityToken(
                issuer: _configuration["JWT:ValidIssuer"],
                audience: _configuration["JWT:ValidAudience"],
                expires: DateTime.UtcNow.AddMinutes(_configuration["JWT:Lifetime"]?.ToInt32() ?? 30),
                claims: authClaims,
                signingCredentials: new SigningCredentials(authSigningKey, SecurityAlgorithms.HmacSha256));

            // The response is an anonymous object with the same three fields as JwtCynedexToken,
            // but it has no refresh token fields.
            return Ok(new
            {
                Token = new JwtSecurityTokenHandler().WriteToken(token),
                Expiration = token.ValidTo,
                ValidFrom = DateTime.UtcNow
            });
        }


        /// <summary>
        /// Validates a legacy Exchange identity token and issues a portal token.
        /// </summary>
        [NotForAutopilot("Outlook signature add-in")]
        [HttpPost()]
        public async Task<IActionResult> RequestSignatureAddinTokenByIdentity(ApiModel.SignatureAddin.SignatureAddinIdentityTokenRequest request)
        {
            // ValidateIdentityTokenRequest returns only when the token checks out. Every
            // exception, whether the typed one or anything thrown by parsing, fetching or
            // validation, becomes a 401 carrying the exception's message.
            try
            {
                await ValidateIdentityTokenRequest(request);
            }
            catch (SignatureAddinException e)
            {
                WriteLegacyIdentityTokenAudit(request, e.Message);
                return Unauthorized(e.Message);
            }
            catch (Exception e)
            {
                WriteLegacyIdentityTokenAudit(request, e.Message);
                return Unauthorized(e.Message);
            }

            // Successful calls are audited too, with Information severity, so both accepted and
            // refused legacy calls appear in the audit trail.
            WriteLegacyIdentityTokenAudit(request, rejectedReason: null);

            var issuer   = _configuration["JWT:ValidIssuer"];
            var audience = _configuration["JWT:ValidAudience"];
            var expires  = DateTime.UtcNow.AddMinutes(_configuration["JWT:Lifetime"]?.ToInt32() ?? 30);

            var authSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_configuration["JWT:Secret"]));
            // The token issued for a legacy identity token carries only the SignatureAddin role
            // and no user identifier.
            var authClaims = new List<Claim>
            {
                new Claim(ClaimTypes.Role, AgentRolesConsts.SignatureAddin)
            };

            var token = new JwtSecurityToken(
                issuer: issuer,
                audience: audience,
                expires: expires,
                claims: authClaims,
                signingCredentials: new SigningCredentials(authSigningKey, SecurityAlgorithms.HmacSha256));

            return Ok(new
            {
                Token = new JwtSecurityTokenHandler().WriteToken(token),
                Expiration = token.ValidTo,
                ValidFrom = DateTime.UtcNow
            });
        }

        [NotForAutopilot("not called by the current agent")]
        [HttpPost()]
        public async Task<IActionResult> CheckStatus(ApiModel.Auth.CheckStatusModel model)
        {
            // Checks the credentials without any org id, then looks at the user's mapped-drive
            // folders.
            var isValid = await _deviceManager.ValidateCredentials(model.Login, model.Password);
            if(!isValid)
            {
                return Unauthorized();
            }

            var sourceFolders = await _proxyProvider.CynedexCloudFolders.GetUserFoldersAsync(model.Login, onlyMappedDriveFolders: true);

            // Returns NotFound unless some folder has the expected drive letter. For example,
            // folders on drives H and P with ExpectedDrive P give 200. An empty folder list makes
            // All true, so it gives NotFound.
            if (sourceFolders.All(f => f.DriveLetter != model.ExpectedDrive))
                return NotFound();
            return Ok();
        }

        /// <summary>
        /// Has an empty body. The JwtAuthorize attribute does all the work, so a 200 means the
        /// caller's token was accepted for the user role or the API-key role.
        /// </summary>
        [HttpPost()]
        [JwtAuthorize(AgentRoles.UserOrApiKey)]
        public void AuthorizedPing()
        {
        }

        [HttpPost]
        public async Task<ActionResult<bool>> Validate(ApiModel.Auth.AccountModel model)
        {
            // Returns the credential check as a boolean. A failed login therefore still gets HTTP
            // 200 with false, not 401.
            var isValid = await _deviceManager.ValidateCredentials(model.Login, model.Password);
            return isValid;
        }

        /// <summary>
        /// Validates login/password and ensures that the device is registered
        /// in the login's organization.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult<bool>> ValidateNewCred(ApiModel.Auth.ValidateNewCredArg model)
        {
            // Each failure returns false rather than an error status. The steps are: credentials,
            // then the login's org, then the guard. Only when all three pass is the device ensured
            // in that org.
            var isValid = await _deviceManager.ValidateCredentials(model.Login, model.Password);
            if (!isValid)
                return false;

            var userOrgItemId = await ResolveOrgItemIdFromLoginAsync(model.Login);
            if (!userOrgItemId.HasValue || userOrgItemId.Value <= 0)
                return false;

            // model.DeviceGuid comes from the client, so bind the device's own
            // organization to the login's organization before acting.
            if (!await OrganizationItemGuard.IsOrganizationAsync(_proxyProvider, userOrgItemId.Value, "EnsureDeviceInUserOrg", model.DeviceGuid))
                return false;

            // Registers the device in the login's org when it is not there already. This runs only
            // after the guard has accepted the pairing.
            await _proxyProvider.WindowsAgent.EnsureDeviceForOrgAsync(model.DeviceGuid, userOrgItemId.Value);

            return true;
        }

        /// <summary>
        /// Initiates a browser-based device authentication flow.
        /// The agent calls this first, receives a session ID and a login URL,
        /// opens the browser and while polling awaits the result.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult<TalleRex.EnterpriseServer.Base.Auth.DeviceAuthInitiateResult>> DeviceAuthInitiate(
            [FromBody] TalleRex.EnterpriseServer.Base.Auth.DeviceAuthInitiateRequest request)
        {
            // Guid.Empty is rejected here, so no session is created without a device to bind the
            // later token to.
            if (request == null || request.DeviceGuid == Guid.Empty)
                return BadRequest("DeviceGuid is required.");

            Log.WriteInfo($"DeviceAuthInitiate: DeviceGuid={request.DeviceGuid.ToString().AutoEllipses(5)}, LoginHint={request.LoginHint?.AutoEllipses(5)}");

            // The session must exist before the URL is built, because the URL carries its id. The
            // login page later hands that id to CompleteDeviceAuth.
            var sessionId = _deviceAuthStore.CreateSession(request.DeviceGuid, request.LoginHint);

            var publicBase = await PortalAddress.PublicBaseUrlAsync(Request);
            var loginUrl = $"{publicBase}/auth/login?deviceSession={sessionId}";
            // The login hint is escaped before it is appended. For example, a hint of "a b&c"
            // becomes "a%20b%26c", so it cannot add or split query parameters.
            if (!string.IsNullOrEmpty(request.LoginHint))
                loginUrl += $"&loginHint={Uri.EscapeDataString(request.LoginHint)}";

            return new TalleRex.EnterpriseServer.Base.Auth.DeviceAuthInitiateResult
            {
                SessionId = sessionId,
                LoginUrl = loginUrl
            };
        }

        /// <summary>
        /// Polls the result of a device authentication session.
        /// Returns status "pending", "complete", "failed" or "expired".
        /// </summary>
        [HttpPost]
        public ActionResult<TalleRex.EnterpriseServer.Base.Auth.DeviceAuthPollResult> DeviceAuthPoll(
            [FromBody] TalleRex.EnterpriseServer.Base.Auth.DeviceAuthPollRequest request)
        {
            // Runs synchronously and only reads the store, so the agent can poll it repeatedly
            // without side effects.
            if (request == null || string.IsNullOrEmpty(request.SessionId))
                return BadRequest("SessionId is required.");

            var session = _deviceAuthStore.GetSession(request.SessionId);
            // Any id for which the store returns no session, including one that never existed, is
            // reported as "expired".
            if (session == null)
                return new TalleRex.EnterpriseServer.Base.Auth.DeviceAuthPollResult { Status = "expired" };

            // Username, Token and Error are copied as they stand. They are filled only once
            // CompleteDeviceAuth or a failure has changed the status.
            return new TalleRex.EnterpriseServer.Base.Auth.DeviceAuthPollResult
            {
                Status = session.Status,
                Username = session.Username,
                Token = session.Token,
                Error = session.Error
            };
        }

        /// <summary>
        /// Requires a signed-in portal user. It turns a pending browser session into a token that
        /// DeviceAuthPoll will hand to the agent.
        /// </summary>
        [NotForAutopilot("not called by the agent: the portal's login page completes device sign-in through AuthController")]
        [HttpPost]
        [Authorize]
        public async Task<IActionResult> CompleteDeviceAuth([FromBody] string sessionId)
        {
            if (string.IsNullOrEmpty(sessionId))
                return BadRequest("SessionId is required.");

            var session = _deviceAuthStore.GetSession(sessionId);
            if (session == null)
                return NotFound("Session expired or not found.");

            // Only a pending session can be completed. A second call after completion or failure
            // is refused, and the stored result is left as it is.
            if (session.Status != "pending")
                return BadRequest($"Session is already in state '{session.Status}'.");

            // The user name is the email-address claim when present, and otherwise the identity
            // name. It later becomes the Name claim and the owner of the refresh token.
            var userName = User.FindFirst("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress")?.Value
                           ?? User.Identity?.Name;
            if (string.IsNullOrEmpty(userName))
                return Unauthorized("User is not authenticated.");

            Log.WriteInfo($"CompleteDeviceAuth: sessionId={sessionId.AutoEllipses(5)}, user={userName.AutoEllipses(5)}, deviceGuid={session.DeviceGuid.ToString().AutoEllipses(5)}");

            var userOrgItemId = await ResolveOrgItemIdFromLoginAsync(userName);
            int orgItemId;
            // When the login maps to an org, the guard is checked first and the device is
            // registered after it. A guard refusal marks the session failed, so the polling agent
            // sees "failed" instead of waiting until the session expires.
            if (userOrgItemId.HasValue && userOrgItemId.Value > 0)
            {
                // Bind the login's organization to the device's own
                // organization before issuing a token for it.
                orgItemId = userOrgItemId.Value;
                if (!await OrganizationItemGuard.IsOrganizationAsync(_proxyProvider, orgItemId, "CompleteDeviceAuth", session.DeviceGuid))
                {
                    _deviceAuthStore.FailSession(sessionId, "Device not registered.");
                    return BadRequest("Device not registered.");
                }
                // Register the device in this organization if it is not
                // registered yet.
                await _proxyProvider.WindowsAgent.EnsureDeviceForOrgAsync(session.DeviceGuid, orgItemId);
            }
            else
            {
                // A login without an organization mapping falls back to the
                // device's own organization, re-validated like the mapped
                // branch.
                orgItemId = (await _proxyProvider.WindowsAgent.GetDeviceOrgItemIdAsync(session.DeviceGuid)) ?? 0;
                if (orgItemId > 0 && !await OrganizationItemGuard.IsOrganizationAsync(_proxyProvider, orgItemId, "CompleteDeviceAuth", session.DeviceGuid))
                    orgItemId = 0;
            }
            // This failure path is shared by both branches. It marks the session failed before
            // returning, so the agent's poll stops.
            if (orgItemId == 0)
            {
                _deviceAuthStore.FailSession(sessionId, "Device not registered.");
                return BadRequest("Device not registered.");
            }

            // The device type is always Windows here, because the browser flow's session does not
            // record one.
            var authClaims = new List<Claim>
            {
                new Claim(ClaimTypes.Name, userName),
                new Claim("DeviceGuid", session.DeviceGuid.ToString()),
                new Claim("jti", Guid.NewGuid().ToString()),
                new Claim("DeviceType", DeviceType.Windows.ToString())
            };
            authClaims.Add(new Claim("OrgItemId", orgItemId.ToString()));
            authClaims.Add(new Claim(ClaimTypes.Role, AgentRolesConsts.AgentUser));

            var authSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_configuration["JWT:Secret"]));
            var accessToken = new JwtSecurityToken(
                issuer: _configuration["JWT:ValidIssuer"],
                audience: _configuration["JWT:ValidAudience"],
                expires: DateTime.UtcNow.AddMinutes(_configuration["JWT:Lifetime"]?.ToInt32() ?? 30),
                claims: authClaims,
                signingCredentials: new SigningCredentials(authSigningKey, SecurityAlgorithms.HmacSha256));

            var jwtResult = new JwtCynedexToken
            {
                Token = new JwtSecurityTokenHandler().WriteToken(accessToken),
                Expiration = accessToken.ValidTo,
                ValidFrom = DateTime.UtcNow
            };

            // Generate a refresh token for the user so the agent can auto-renew
            // its JWT without requiring the user to log in again.
            try
            {
                var refreshResult = _authController.GenerateRefreshTokenForUser(userName);
                if (refreshResult.Result == JwtAuthResultCode.Successful)
                {
                    jwtResult.RefreshToken = refreshResult.RefreshToken;
                    jwtResult.RefreshTokenExpiration = refreshResult.RefreshTokenExpires;
                    Log.WriteInfo($"CompleteDeviceAuth: Refresh token generated for {userName.AutoEllipses(5)}, expires {refreshResult.RefreshTokenExpires}");
                }
                else
                {
                    Log.WriteWarning($"CompleteDeviceAuth: Refresh token generation failed for '{userName}': {refreshResult.Result} - {refreshResult.ErrorMessage}");
                }
            }
            catch (Exception ex)
            {
                Log.WriteWarning($"CompleteDeviceAuth: Refresh token generation threw for '{userName}': {ex.Message}");
            }

            // Storing the result is the last step, after the refresh token has been attached. A
            // poll therefore never sees a complete session that is missing a refresh token that
            // was generated.
            _deviceAuthStore.CompleteSession(sessionId, userName, jwtResult);

            return Ok();
        }

        /// <summary>
        /// Exchanges a refresh token for a new access token for the given device, with the
        /// AgentUser role. The org is derived from the refresh token's user, never from the
        /// request.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult<JwtCynedexToken>> RefreshAgentToken([FromBody] TalleRex.EnterpriseServer.Base.Auth.RefreshAgentTokenRequest request)
        {
            if (request == null || string.IsNullOrEmpty(request.RefreshToken) || request.DeviceGuid == Guid.Empty)
                return BadRequest("RefreshToken and DeviceGuid are required.");

            Log.WriteInfo($"RefreshAgentToken: DeviceGuid={request.DeviceGuid.ToString().AutoEllipses(5)}");

            var remoteIp = HttpContext.Connection.RemoteIpAddress?.ToString();
            // The caller's remote IP is passed along with the refresh token. When it is
            // unavailable, null is passed.
            var refreshResult = _authController.RefreshDeviceAgentToken(request.RefreshToken, remoteIp);

            if (refreshResult.Result != JwtAuthResultCode.Successful)
            {
                Log.WriteWarning($"RefreshAgentToken failed: {refreshResult.Result} - {refreshResult.ErrorMessage}");
                // The refresh result's own error message is returned when there is one, and
                // otherwise a generic text.
                return Unauthorized(refreshResult.ErrorMessage ?? "Invalid or expired refresh token.");
            }

            // The refresh token names the user but no device, so only the user's own organization can
            // be bound to the device: a login that maps to no organization gets no token.
            var userOrgItemId = await ResolveOrgItemIdFromLoginAsync(refreshResult.Username);
            // A non-positive or missing org id becomes 0, and 0 is refused on the next line.
            var orgItemId = userOrgItemId.HasValue && userOrgItemId.Value > 0
                ? userOrgItemId.Value
                : 0;

            if (orgItemId == 0)
                return Unauthorized("Device not registered.");

            // The refresh username is re-resolved from client-controlled
            // inputs, so bind the organization to the requested device - a
            // name-valid refresh token cannot mint a token for another org's
            // device.
            if (!await OrganizationItemGuard.IsOrganizationAsync(_proxyProvider, orgItemId, nameof(this.RefreshAgentToken), request.DeviceGuid))
                return Unauthorized("Device not registered.");

            var authClaims = new List<Claim>
            {
                new Claim(ClaimTypes.Name, refreshResult.Username),
                new Claim("DeviceGuid", request.DeviceGuid.ToString()),
                new Claim("jti", Guid.NewGuid().ToString()),
                new Claim("DeviceType", DeviceType.Windows.ToString())
            };
            authClaims.Add(new Claim("OrgItemId", orgItemId.ToString()));
            authClaims.Add(new Claim(ClaimTypes.Role, AgentRolesConsts.AgentUser));

            var authSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_configuration["JWT:Secret"]));
            var accessToken = new JwtSecurityToken(
                issuer: _configuration["JWT:ValidIssuer"],
                audience: _configuration["JWT:ValidAudience"],
                expires: DateTime.UtcNow.AddMinutes(_configuration["JWT:Lifetime"]?.ToInt32() ?? 30),
                claims: authClaims,
                signingCredentials: new SigningCredentials(authSigningKey, SecurityAlgorithms.HmacSha256));

            var jwtResult = new JwtCynedexToken
            {
                Token = new JwtSecurityTokenHandler().WriteToken(accessToken),
                Expiration = accessToken.ValidTo,
                ValidFrom = DateTime.UtcNow,
                RefreshToken = refreshResult.RefreshToken,
                RefreshTokenExpiration = refreshResult.RefreshTokenExpires
            };

            return jwtResult;
        }

        /// <summary>
        /// Returns the first claim whose type equals the given name under an invariant-culture
        /// comparison, or null when there is none. The caller must handle null.
        /// </summary>
        private static Claim GetClaimByName(string claimName, JwtSecurityToken jwtSecurityToken)
        {
            return Array.Find(jwtSecurityToken.Claims.ToArray(),
                c => c.Type.Equals(claimName, StringComparison.InvariantCulture));
        }

        /// <summary>
        /// Records a call on the legacy Exchange identity token flow.
        /// </summary>
        private void WriteLegacyIdentityTokenAudit(
            ApiModel.SignatureAddin.SignatureAddinIdentityTokenRequest request,
            string rejectedReason)
        {
            // A null reason marks success, which gives "token issued" with Information severity.
            // Any other reason gives "rejected: ..." with Warning severity.
            var outcome = rejectedReason is null
                ? "token issued"
                : $"rejected: {rejectedReason}";
            SignatureAddinAudit.Write(
                HttpContext,
                rejectedReason is null ? AuditLogSeverity.Information : AuditLogSeverity.Warning,
                "SignatureAddinLegacyIdentityToken",
                $"Legacy Exchange identity token call, {outcome}. " +
                $"Metadata host from the token (not verified): " +
                $"{GetLegacyTokenMetadataHost(request?.Token)}.");
        }

        /// <summary>
        /// Reads the metadata host named in the token as an unverified
        /// diagnostic tag - never used for a decision.
        /// </summary>
        private static string GetLegacyTokenMetadataHost(string token)
        {
            // Every failure maps to a short tag instead of throwing, because this helper runs
            // inside both the success and the failure audit paths. For example, a token with no
            // appctx claim gives "no appctx", and an amurl that is not an absolute URI gives "no
            // amurl".
            if (string.IsNullOrEmpty(token)) return "no token";
            try
            {
                var context = GetClaimByName("appctx", new JwtSecurityTokenHandler().ReadJwtToken(token));
                if (context is null) return "no appctx";
                var tokenContext = JsonConvert.DeserializeObject<ApiModel.SignatureAddin.SignatureAddinTokenContext>(context.Value);
                return Uri.TryCreate(tokenContext?.AmUrl, UriKind.Absolute, out var amUrl)
                    ? amUrl.Host
                    : "no amurl";
            }
            catch (ArgumentException)
            {
                // ArgumentException covers input that the handler cannot read as a JWT.
                return "not a readable JWT";
            }
            catch (JsonException)
            {
                // This is a Json.NET failure while parsing the appctx claim value.
                return "unreadable appctx";
            }
        }

        private async Task ValidateIdentityTokenRequest(ApiModel.SignatureAddin.SignatureAddinIdentityTokenRequest request)
        {
            // An empty token is refused before any parsing. The typed exception's message becomes
            // the 401 body.
            if (request == null || string.IsNullOrEmpty(request.Token))
                throw new SignatureAddinException("Not valid request");

            var tokenHandler = new JwtSecurityTokenHandler();
            // The token is read without verification, only to check that an appctx claim exists
            // and parses to a non-null object. Trust comes from ValidateToken at the end.
            var jwtToken = tokenHandler.ReadJwtToken(request.Token);
            
            var contextClaim = GetClaimByName("appctx", jwtToken);
            if (contextClaim == null)
                throw new SignatureAddinException("Token not valid");

            var tokenContext = JsonConvert.DeserializeObject<ApiModel.SignatureAddin.SignatureAddinTokenContext>(contextClaim.Value);
            if (tokenContext == null)
                throw new SignatureAddinException("Token not valid");

            // The keys, audience and issuer come from configuration, never from the token or the
            // request: the metadata address that the token names is not verified.
            var metadataUrl = _configuration["SignatureAddin:IdentityTokenMetadataUrl"];
            if (string.IsNullOrEmpty(metadataUrl))
                throw new SignatureAddinException("Identity tokens are not configured (SignatureAddin:IdentityTokenMetadataUrl).");

            // The manifest is fetched from the configured URL on every call, and a null result is
            // treated as an invalid token.
            var tokenManifest = await GetTokenManifest(metadataUrl);
            if (tokenManifest == null)
                throw new SignatureAddinException("Token not valid");

            // Each manifest key is expected to be a base64 X.509 certificate, and its public key
            // becomes a signing key. A value that is not base64 throws, and the caller turns that
            // into a 401.
            var signingKeys = tokenManifest.Keys.Select(k => 
                new X509SecurityKey(System.Security.Cryptography.X509Certificates.X509CertificateLoader.LoadCertificate(Convert.FromBase64String(k.KeyValue.Value))) as SecurityKey);

            // The audience, issuer and signing keys all come from configuration or from the
            // configured manifest. The token's signature has to match one of the manifest keys.
            var tokenValidationParameters = new TokenValidationParameters
            {
                ValidAudience = _configuration["SignatureAddin:IdentityTokenAudience"],
                ValidateAudience = true,
                ValidIssuer = _configuration["SignatureAddin:IdentityTokenIssuer"],
                ValidateIssuer = true,
                IssuerSigningKeys = signingKeys,
                ValidateSignatureLast = true
            };

            // ValidateToken throws on any failed check. Returning normally is the only success
            // signal, and the validated principal is discarded.
            tokenHandler.ValidateToken(request.Token, tokenValidationParameters, out _);
        }

        private static async Task<ApiModel.SignatureAddin.SignatureAddinTokenManifest> GetTokenManifest(string url)
        {
            // A new HttpClient is created and disposed on each call. The response body is
            // deserialized without its status code being looked at.
            using var httpClient = new HttpClient();
            var response = await httpClient.GetAsync(url);
            var stringResponse = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<ApiModel.SignatureAddin.SignatureAddinTokenManifest>(stringResponse);
        }

        /// <summary>
        /// Resolves the organization ItemId for a given login (domain or User Principal Name).
        /// </summary>
        /// <param name="login">The login/domain to resolve.</param>
        /// <returns>The organization ItemId, or null if not found.</returns>
        private async Task<int?> ResolveOrgItemIdFromLoginAsync(string login)
        {
            // A null or empty login returns null, which every caller treats the same as an
            // unresolved org.
            if (string.IsNullOrEmpty(login))
                return null;

            // If login contains "@", treat it as a User Principal Name.
            if (login.Contains("@"))
                return await _proxyProvider.Organizations.GetUserOrgItemIdAsync(login);

            // Otherwise treat it as a domain name.
            var domain = await _proxyProvider.Organizations.GetOrganizationDomainByDomainAsync(login);
            return domain?.ItemId;
        }
    }
}
