using System;

namespace TalleRex.Core.WebPortal.Server.Services.Telemetry;

/// <summary>
/// The timing of the live telemetry stream. Kept together so the relay and its tests agree on everything
/// a stream is measured against.
/// </summary>
public sealed record TelemetryRelayTimings
{
    /// <summary>How long before the expiry of the session token the browser is asked for a new one.</summary>
    public TimeSpan ReauthorizeBefore { get; init; } = TimeSpan.FromSeconds(45);

    /// <summary>The longest a stream waits for a fresh session token, when the old one has expired.</summary>
    public TimeSpan TokenWait { get; init; } = TimeSpan.FromSeconds(30);

    /// <summary>The first pause between two tries of the same stream.</summary>
    public TimeSpan RetryMin { get; init; } = TimeSpan.FromSeconds(2);

    /// <summary>The longest pause between two tries of the same stream.</summary>
    public TimeSpan RetryMax { get; init; } = TimeSpan.FromSeconds(60);

    /// <summary>How long the stream of the Enterprise Server may lie quiet before it is given up.</summary>
    public TimeSpan ReadTimeout { get; init; } = TimeSpan.FromSeconds(60);
}
