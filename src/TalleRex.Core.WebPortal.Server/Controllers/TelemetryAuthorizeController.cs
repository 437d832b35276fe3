/*
 * Handles POST api/telemetry/authorize/{deviceId} and answers with a JSON body holding a subscribe
 * token for that device. It first makes sure the telemetry settings are loaded and refuses with
 * 503 while they report not configured. Otherwise it resolves the caller's user id and asks the
 * Windows agent proxy for a hub token. An empty result invalidates the cached settings. Failures
 * become 403 or 502 responses with a JSON error body.
 */
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services.Telemetry;

namespace TalleRex.Core.WebPortal.Server.Controllers
{
    // Issues the Telemetry Hub subscribe tokens for the signed-in user. The portal asks the
    // Enterprise Server to issue a token on its behalf.
    [Authorize]
    [Route("api/telemetry")]
    public class TelemetryAuthorizeController : ControllerBase
    {
        private readonly IProxyProvider _proxyProvider;
        private readonly TelemetrySettingsProvider _telemetrySettings;
        private readonly IServiceScopeFactory _scopeFactory;
        private readonly ILogger<TelemetryAuthorizeController> _logger;

        public TelemetryAuthorizeController(
            IProxyProvider proxyProvider,
            TelemetrySettingsProvider settingsProvider,
            IServiceScopeFactory scopeFactory,
            ILogger<TelemetryAuthorizeController> logger
        )
        {
            _proxyProvider = proxyProvider;
            _telemetrySettings = settingsProvider;
            _scopeFactory = scopeFactory;
            _logger = logger;
        }

        [HttpPost("authorize/{deviceId}")]
        public async Task<IActionResult> AuthorizeDevice(int deviceId)
        {
            // This is awaited first so that GetStatus reads settings that have already been
            // loaded.
            await _telemetrySettings.EnsureLoadedAsync(_scopeFactory, _logger);
            TelemetryStatus Status = _telemetrySettings.GetStatus();

            if (!Status.IsConfigured)
            {
                // Say precisely why there is no token.
                _logger.LogWarning(
                    "Telemetry: authorize for device {DeviceId} refused ({Issue}): {Message}",
                    deviceId,
                    Status.Issue,
                    Status.Message
                );
                // The code field carries the TelemetryIssue name as text, which lets a client tell
                // the configuration problems apart.
                return StatusCode(
                    503,
                    new { error = "TelemetryNotConfigured", code = Status.Issue.ToString(), message = Status.Message }
                );
            }

            try
            {
                // The user id comes from the name-identifier claim, falling back to the identity
                // name. If neither exists, the throw lands in the UnauthorizedAccessException
                // handler below and gives 403 rather than 502.
                var UserId = User.FindFirst("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier")?.Value
                          ?? User.Identity?.Name
                          ?? throw new UnauthorizedAccessException();

                // Any exception from this call other than UnauthorizedAccessException is caught
                // below and reported as 502.
                var Result = await _proxyProvider.WindowsAgent.GetTelemetryHubTokenAsync(deviceId, UserId);

                if (Result == null || string.IsNullOrEmpty(Result.Token))
                {
                    // The cached status claimed "configured", but no token was issued.
                    // Ask again on the next attempt rather than trusting the cached reading.
                    string Reason = Result?.Error ?? "The Enterprise Server returned no token.";

                    _telemetrySettings.Invalidate();
                    _logger.LogWarning(
                        "Telemetry: the Enterprise Server issued no token for device {DeviceId}: {Error}",
                        deviceId,
                        Reason
                    );

                    // Whatever Result.Error says, code always reports TokenSigningKeyMissing here,
                    // while message carries the actual reason.
                    return StatusCode(
                        503,
                        new { error = "TelemetryTokenNotIssued", code = TelemetryIssue.TokenSigningKeyMissing.ToString(), message = Reason }
                    );
                }

                // On success the response is 200 with a body holding only the token.
                return Ok(new { token = Result.Token });
            }
            catch (UnauthorizedAccessException)
            {
                // This is reached both when no user id was found and when the proxy throws
                // UnauthorizedAccessException. Forbid returns a ForbidResult, which the
                // authentication scheme handles.
                _logger.LogWarning("Telemetry: the signed-in user may not subscribe to device {DeviceId}", deviceId);
                return Forbid();
            }
            catch (Exception ex)
            {
                // 502 marks a failed upstream call, and the exception message is copied into the
                // response text.
                _logger.LogError(ex, "Telemetry: failed to authorize the subscription to device {DeviceId}", deviceId);

                return StatusCode(
                    502,
                    new
                    {
                        error = "TelemetryAuthorizeFailed",
                        message = $"The telemetry subscription for device {deviceId} could not be authorized: {ex.Message}",
                    }
                );
            }
        }
    }
}
