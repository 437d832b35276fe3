using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using TalleRex.Core.WebPortal.Server.Common;

namespace TalleRex.Core.WebPortal.Server.Services.Telemetry;

/// <summary>
/// The portal's reading of the telemetry setup (the settings page's status, the device pages, the authorize
/// endpoint and the hub). One per process: it keeps its last reading for <see cref="Lifetime"/>, so the hub's
/// per-message checks don't go to the Enterprise Server each time, and a save or a refused token drops it at once
/// (<see cref="Invalidate"/>) so that a changed key heals on the next request.
/// </summary>
public class TelemetrySettingsProvider
{
    internal static readonly TimeSpan Lifetime = TimeSpan.FromMinutes(5);

    /// <summary>The default that the settings page shows and writes when no consumer group is stored.</summary>
    public const string DefaultConsumerGroup = "tallerex-realtime";

    private readonly SemaphoreSlim _loading = new(1, 1);
    private volatile Reading? _reading;

    private sealed record Reading(TelemetryStatus Status, string ConsumerGroup, string? PublicKeyPem, DateTime LoadedAtUtc);

    /// <summary>The consumer group that the Enterprise Server's reader joins, as last read.</summary>
    public string ConsumerGroup => _reading?.ConsumerGroup ?? DefaultConsumerGroup;

    /// <summary>The public key that checks the viewers' tokens (PEM), or null while none can be had.</summary>
    public string? TokenPublicKeyPem => _reading?.PublicKeyPem;

    /// <summary>
    /// Until a first load, the status says so rather than claiming a configuration that no one has read.
    /// </summary>
    public TelemetryStatus GetStatus() =>
        _reading?.Status ?? TelemetryStatus.Unavailable("they have not been loaded yet.");

    public void Invalidate() => _reading = null;

    /// <summary>
    /// Reads the stored section and the signing key afresh through the request's proxies. A key that can't be made
    /// (no CryptoKey configured) is the signing-key issue; any other failure leaves the reason in the status.
    /// </summary>
    public async Task RefreshAsync(IProxyProvider proxies, ILogger logger)
    {
        await _loading.WaitAsync();
        try
        {
            _reading = await LoadAsync(proxies, logger);
        }
        finally
        {
            _loading.Release();
        }
    }

    /// <summary>
    /// For callers outside a controller's scope (singletons, the hub): loads in a scope of its own, only when the
    /// last reading is missing or older than <see cref="Lifetime"/>.
    /// </summary>
    public async Task EnsureLoadedAsync(IServiceScopeFactory scopeFactory, ILogger logger)
    {
        if (IsFresh(_reading))
            return;

        await _loading.WaitAsync();
        try
        {
            if (IsFresh(_reading))
                return;
            using var scope = scopeFactory.CreateScope();
            var proxies = scope.ServiceProvider.GetRequiredService<IProxyProvider>();
            _reading = await LoadAsync(proxies, logger);
        }
        finally
        {
            _loading.Release();
        }
    }

    private static bool IsFresh(Reading? reading) =>
        reading is not null && DateTime.UtcNow - reading.LoadedAtUtc < Lifetime;

    private static async Task<Reading> LoadAsync(IProxyProvider proxies, ILogger logger)
    {
        var consumerGroup = DefaultConsumerGroup;
        try
        {
            var section = await proxies.System.GetSystemSettingsAsync(EnterpriseServer.Base.System.SystemSettings.TelemetrySettings);
            var stored = section?["ConsumerGroup"];
            if (!string.IsNullOrWhiteSpace(stored))
                consumerGroup = stored;

            var publicKey = await proxies.WindowsAgent.GetTelemetryTokenPublicKeyAsync();
            return string.IsNullOrEmpty(publicKey)
                ? new Reading(TelemetryStatus.TokenSigningKeyMissing, consumerGroup, null, DateTime.UtcNow)
                : new Reading(TelemetryStatus.Configured, consumerGroup, publicKey, DateTime.UtcNow);
        }
        catch (InvalidOperationException ex) when (ex.Message.Contains("CryptoKey", StringComparison.Ordinal))
        {
            logger.LogWarning("Telemetry: {Message}", ex.Message);
            return new Reading(TelemetryStatus.TokenSigningKeyMissing, consumerGroup, null, DateTime.UtcNow);
        }
        catch (Exception ex)
        {
            logger.LogWarning(ex, "Telemetry: the settings could not be read from the Enterprise Server");
            return new Reading(TelemetryStatus.Unavailable(ex.Message), consumerGroup, null, DateTime.UtcNow);
        }
    }
}
