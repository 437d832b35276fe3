using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using TalleRex.Core.WebPortal.Server.Services.Telemetry;

namespace TalleRex.Core.WebPortal.Server.Hubs;

[Authorize]
public class TelemetryHub : Hub
{
    readonly TelemetrySubscriptionManager _subscriptionManager;
    readonly TelemetryTokenService _tokenService;
    readonly TelemetrySettingsProvider _settingsProvider;
    readonly TelemetryRelayClient _relayClient;
    readonly ILogger<TelemetryHub> _logger;

    public TelemetryHub(
        TelemetrySubscriptionManager subscriptionManager,
        TelemetryTokenService tokenService,
        TelemetrySettingsProvider settingsProvider,
        TelemetryRelayClient relayClient,
        ILogger<TelemetryHub> logger)
    {
        _subscriptionManager = subscriptionManager;
        _tokenService = tokenService;
        _settingsProvider = settingsProvider;
        _relayClient = relayClient;
        _logger = logger;
    }

    public async Task SubscribeToDevice(int deviceId, string authToken)
    {
        // Falls back to the identity name when no user identifier is set. Null and empty both end
        // the call before any token check.
        var userId = Context.UserIdentifier ?? Context.User?.Identity?.Name;
        if (string.IsNullOrEmpty(userId))
            throw new HubException("Not authenticated");

        // The user and device are passed along with the token, so the result is specific to this
        // pair.
        var check = _tokenService.Check(authToken, userId, deviceId);
        if (check != TokenCheck.OK)
        {
            _logger.LogWarning(
                "TelemetryHub: token validation failed for user '{User}', deviceId={DeviceId}: {Reason}",
                userId, deviceId, check);

            // A load failure or a rejected signature both invalidate the cache, so the next
            // attempt re-reads the key instead of waiting a full TTL — and so a rotated key heals.
            if (check == TokenCheck.SigningKeyNotAvailable || check == TokenCheck.BadSignature)
                _settingsProvider.Invalidate();

            // Say why, the client logs the message verbatim.
            throw new HubException(DeniedMessage(check));
        }

        // The group name must match the one UnsubscribeFromDevice removes, e.g. device 42 gives
        // "device_42".
        await Groups.AddToGroupAsync(Context.ConnectionId, $"device_{deviceId}");
        _subscriptionManager.AddSubscription(deviceId, Context.ConnectionId);

        // Active device group members over SignalR, listed only — count separately if
        // the connection number stops being proportional to the user count.
        _logger.LogInformation(
            "TelemetryHub: user '{User}' subscribed to device {DeviceId} (connection={ConnectionId}, active subscriptions: [{Devices}])",
            userId, deviceId, Context.ConnectionId,
            string.Join(", ", _subscriptionManager.GetSubscribedDeviceIds()));

        // SignalR subscribers proxy to the relay, which uses the last token seen for a follow.
        _relayClient.Follow(deviceId, authToken);

        // The client paints idle until told otherwise, so respond to a misconfiguration here or it lies silently.
        var eventHubState = _relayClient.EventHubConnected(deviceId);
        // Null means there is no state to report, so nothing is sent.
        if (eventHubState is not null)
            await Clients.Caller.SendAsync("EventHubStatus", eventHubState.Value);
    }

    /// <summary>
    /// Only a missing key and expiry get specific text. Every other failure, including a bad
    /// signature, is reported as plain "Access denied".
    /// </summary>
    private static string DeniedMessage(TokenCheck check) => check switch
    {
        // Distinct from "access denied": nothing that signs in can be authorized at all.
        // The remedy — configuring the key — is the server administrator's, not the user's.
        TokenCheck.SigningKeyNotAvailable => "Live telemetry is not available. " + TelemetryStatus.TokenSigningKeyMissing.Message,

        TokenCheck.Expired => "The live telemetry subscription expired. Reload the page.",
        _ => "Access denied",
    };

    public async Task UnsubscribeFromDevice(int deviceId)
    {
        // The group is left even if this connection never subscribed. Whether the relay is
        // unfollowed depends only on RemoveSubscription's result.
        await Groups.RemoveFromGroupAsync(Context.ConnectionId, $"device_{deviceId}");

        // Last tab closed -> let the device drop its cloud session and let the relay release the connection.
        if (_subscriptionManager.RemoveSubscription(deviceId, Context.ConnectionId))
        {
            _relayClient.Unfollow(deviceId);
        }

        _logger.LogInformation(
            "TelemetryHub: unsubscribed from device {DeviceId} (connection={ConnectionId})",
            deviceId, Context.ConnectionId);
    }

    public override async Task OnDisconnectedAsync(Exception? exception)
    {
        // Release every device this connection was following. This is what makes an
        // abrupt browser-tab close end the cloud session — server only decides, device acts.
        var abandonedDevices = _subscriptionManager.RemoveAllSubscriptions(Context.ConnectionId);
        // Each device returned is unfollowed once. An empty result means the connection followed
        // nothing.
        foreach (var deviceId in abandonedDevices)
        {
            _relayClient.Unfollow(deviceId);
        }

        _logger.LogInformation(
            "TelemetryHub: connection {ConnectionId} disconnected",
            Context.ConnectionId);
        // Base handling runs only after relay cleanup has been issued.
        await base.OnDisconnectedAsync(exception);
    }
}
