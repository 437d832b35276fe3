using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Logging;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Server.Hubs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Services.Telemetry;

/// <summary>
/// Reads the live telemetry of a device out of the Enterprise Server and passes it on to the browsers of
/// that device.
///
/// A stream runs only while somebody watches the device: it is opened by <see cref="Follow"/> and closed
/// by <see cref="Unfollow"/>. The session token the browser hands over is presented as an HTTP header for
/// as long as it is valid, and the browsers of the device are asked for a new one shortly before it runs
/// out. A stream the Enterprise Server ends early is opened again after a growing pause, or as soon as the
/// browser hands over a fresh token.
///
/// One row of telemetry is a line of JSON.
/// </summary>
public sealed partial class TelemetryRelayClient : IDisposable
{
    /// <summary>
    /// The name of the <see cref="IHttpClientFactory"/> pipeline that reaches the Enterprise Server.
    /// <see cref="RunAsync"/> retries the connection itself with an interruptible delay.
    /// </summary>
    public const string HttpClientName = "TelemetryRelay";

    /// <summary>The HTTP header under which the session token is presented.</summary>
    public const string TokenHeader = "X-Telemetry-Token";

    private readonly IHttpClientFactory _httpClientFactory;
    private readonly IHubContext<TelemetryHub> _hub;
    private readonly ILogger<TelemetryRelayClient> _logger;
    private readonly TelemetryRelayTimings _timings;
    private readonly ConcurrentDictionary<int, DeviceStream> _streams = new ConcurrentDictionary<int, DeviceStream>();
    private readonly CancellationTokenSource _stopping = new CancellationTokenSource();

    public TelemetryRelayClient(IHttpClientFactory httpClientFactory, IHubContext<TelemetryHub> hub, ILogger<TelemetryRelayClient> logger, TelemetryRelayTimings? timings = null)
    {
        _httpClientFactory = httpClientFactory;
        _hub = hub;
        _logger = logger;
        // Without timings, the defaults of TelemetryRelayTimings apply.
        _timings = timings ?? new TelemetryRelayTimings();
    }

    /// <summary>The devices whose live stream is currently read.</summary>
    public IReadOnlyCollection<int> FollowedDevices => _streams.Keys.ToArray();

    /// <summary>
    /// Reads the live telemetry of <paramref name="deviceId"/>, on behalf of the <paramref name="token"/>
    /// the browser presents.
    ///
    /// Every call refreshes the token of an existing stream, and opens a new stream when there is none.
    /// </summary>
    public void Follow(int deviceId, string token)
    {
        // Once the client is stopping, no new stream is created.
        if (_stopping.IsCancellationRequested)
        {
            return;
        }

        DateTimeOffset tokenExpiry = TokenExpiry(token);

        while (true)
        {
            if (!_streams.TryGetValue(deviceId, out DeviceStream? stream))
            {
                // The source is linked to _stopping, so Dispose cancels every stream loop at once.
                DeviceStream created = new DeviceStream(deviceId, CancellationTokenSource.CreateLinkedTokenSource(_stopping.Token));
                if (!_streams.TryAdd(deviceId, created))
                {
                    // Another browser of the same device opened the stream in the meantime
                    created.Cts.Dispose();
                    continue;
                }
                stream = created;
            }

            CancellationToken streamToken;
            bool closed;
            try
            {
                // RunAsync disposes the token source in its finally once the loop is over. Reading
                // Token may then throw, which is caught below.
                streamToken = stream.Cts.Token;
                closed = streamToken.IsCancellationRequested;
            }
            catch (ObjectDisposedException)
            {
                // The loop of the stream may have ended and let go of its token source in the meantime
                closed = true;
                streamToken = default;
            }

            if (closed)
            {
                // The entry is removed only if it is still this closed stream. A stream another
                // caller added in its place stays.
                _streams.TryRemove(new KeyValuePair<int, DeviceStream>(deviceId, stream));
                // A closed stream is taken out of the table and a fresh one opened, unless the whole
                // client is stopping.
                if (_stopping.IsCancellationRequested)
                {
                    break;
                }

                continue;
            }

            // The token is offered before Start, so the loop's first look at Current already finds
            // it.
            stream.Offer(token, tokenExpiry);
            // Start runs the loop at most once per DeviceStream. On an existing stream this call
            // only refreshes the token and wakes the loop through NextToken.
            stream.Start(() => RunAsync(stream, streamToken));
            break;
        }
    }

    /// <summary>Stops the stream of <paramref name="deviceId"/>. Called when the last browser of the device lets it go.</summary>
    public void Unfollow(int deviceId)
    {
        if (_streams.TryRemove(deviceId, out DeviceStream? stream))
        {
            stream.Close();
            _logger.LogInformation("Telemetry: the live stream of device {DeviceId} was closed, nobody watches it", deviceId);
        }
    }

    /// <summary>
    /// Answers whether the stream of <paramref name="deviceId"/> reads the Event Hub of the Enterprise
    /// Server right now, or <c>null</c> when there is no stream for it.
    /// </summary>
    public bool? EventHubConnected(int deviceId)
    {
        DeviceStream? stream;
        // Connected itself stays null until the stream has reported a status.
        return _streams.TryGetValue(deviceId, out stream) ? stream.Connected : null;
    }

    /// <summary>Closes every stream. Called when the portal shuts down.</summary>
    public void Dispose()
    {
        _stopping.Cancel();
        // Clearing only empties the table. The loops end through their linked tokens and remove
        // nothing else.
        _streams.Clear();
    }

    /// <summary>
    /// Reads the expiry out of a session token: the fourth of its five dot-separated parts, in Unix
    /// seconds. A token that cannot be read is given no lifetime, which makes the stream refuse to ride on
    /// it and ask the browser for a fresh one first.
    /// </summary>
    internal static DateTimeOffset TokenExpiry(string? token)
    {
        string[] parts = (token ?? string.Empty).Split('.');
        // NumberStyles.None rejects signs, spaces and separators. A part such as "-5" or " 90"
        // makes the token unreadable.
        if (parts.Length != 5 || !long.TryParse(parts[3], NumberStyles.None, CultureInfo.InvariantCulture, out long exp))
        {
            // UnixEpoch is always in the past, so the check in RunAsync treats such a token as
            // expired and asks for a new one.
            return DateTimeOffset.UnixEpoch;
        }

        // A fourth part of "90" gives the epoch plus 90 seconds.
        return DateTimeOffset.FromUnixTimeSeconds(exp);
    }

    // -------------------------------------------------------------------------
    // The stream itself
    // -------------------------------------------------------------------------

    private async Task RunAsync(DeviceStream stream, CancellationToken ct)
    {
        TimeSpan retry = _timings.RetryMin;
        try
        {
            while (!ct.IsCancellationRequested)
            {
                // Grab the signal before the token, so a token that arrives in between is not missed
                Task newToken = stream.NextToken;
                (string? token, DateTimeOffset expiry) = stream.Current;

                // A token with less than two seconds left counts as expired, so a stream is never
                // opened on a token about to lapse mid-request. For example, with an expiry at
                // 10:00:01 and the time now 09:59:59.5, the loop asks for a new token and waits
                // instead of connecting.
                if (token is null || expiry <= DateTimeOffset.UtcNow.AddSeconds(2))
                {
                    // No valid token yet. The wait below is interrupted as soon as a fresh one arrives.
                    await SendToDeviceAsync(stream.DeviceId, "ReauthorizeRequired", stream.DeviceId, ct);
                    // Task.WhenAny does not throw when the delay is cancelled. The loop condition
                    // then sees the cancellation and ends the loop. A fresh token completes
                    // newToken and cuts the TokenWait short.
                    await Task.WhenAny(newToken, Task.Delay(_timings.TokenWait, ct));
                    continue;
                }

                DateTime startedAt = DateTime.UtcNow;
                Outcome outcome = await ReadStreamAsync(stream, token, expiry, ct);
                if (ct.IsCancellationRequested)
                {
                    break;
                }

                TimeSpan openedFor = DateTime.UtcNow - startedAt;
                // With RetryMin at 2 s, a stream the server ends after 1 s is treated as Failed
                // and pauses before reopening, so a server that ends streams at once is not
                // hammered.
                if (outcome == Outcome.Ended && openedFor < _timings.RetryMin)
                {
                    // A stream that ends right after it was opened counts as a failure, so it is not
                    // opened again at once.
                    outcome = Outcome.Failed;
                }
                else if (openedFor > _timings.RetryMax)
                {
                    // After a round longer than RetryMax, the backoff restarts. A Failed round
                    // still waits this reset pause and doubles it below: 2 s, then 4 s next time.
                    retry = _timings.RetryMin; // it ran long enough, the pauses start over
                }

                if (outcome == Outcome.Ended)
                {
                    retry = _timings.RetryMin;
                }
                else
                {
                    if (outcome == Outcome.Refused)
                    {
                        // A refused token is never good again, the browser gets asked for another one
                        stream.Discard(token);
                        await SendToDeviceAsync(stream.DeviceId, "ReauthorizeRequired", stream.DeviceId, ct);
                    }
                    // NextToken is read fresh here, after Discard, so a token the browser sends in
                    // answer ends the pause early.
                    await Task.WhenAny(stream.NextToken, Task.Delay(retry, ct)); // but wake up early when the browser answers
                    // With the defaults the pauses run 2, 4, 8, 16, 32, 60, 60 s. Doubling happens
                    // after the wait, so the current pause is the one just used.
                    retry = TimeSpan.FromSeconds(Math.Min(retry.TotalSeconds * 2, _timings.RetryMax.TotalSeconds));
                }
            }
        }
        catch (OperationCanceledException)
        {
            // The stream was closed on purpose
        }
        catch (Exception error)
        {
            _logger.LogError(error, "Telemetry: the live stream of device {DeviceId} stopped unexpectedly", stream.DeviceId);
        }
        finally
        {
            // Only this exact DeviceStream is removed. A newer stream that Follow put in for the
            // same device keeps its entry.
            _streams.TryRemove(new KeyValuePair<int, DeviceStream>(stream.DeviceId, stream));
            stream.Close();
            stream.Cts.Dispose();
        }
    }

    private async Task<Outcome> ReadStreamAsync(DeviceStream stream, string token, DateTimeOffset expiry, CancellationToken ct)
    {
        using HttpClient client = _httpClientFactory.CreateClient(HttpClientName);
        using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, "esTelemetryRelay/StreamDevice")
        {
            Content = new StringContent("{\"deviceId\":" + stream.DeviceId.ToString(CultureInfo.InvariantCulture) + "}", Encoding.UTF8, "application/json")
        };
        request.Headers.TryAddWithoutValidation(TokenHeader, token);

        HttpResponseMessage response;
        try
        {
            // Only the headers are awaited here, the body is read as it comes
            response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, ct);
        }
        catch (Exception error) when ((error is HttpRequestException || error is TaskCanceledException) && !ct.IsCancellationRequested)
        {
            string message = $"The Enterprise Server at {client.BaseAddress} could not be reached for the live telemetry of device {stream.DeviceId} " +
                $"({error.GetType().Name}: {error.Message}). Check EnterpriseServerUrl in the WebPortal configuration and that the Enterprise Server is running.";
            await SetConnectedAsync(stream, connected: false, message: message, ct);
            return Outcome.Failed;
        }

        using (response)
        {
            if (!response.IsSuccessStatusCode)
            {
                // The refusal body is read before the response is disposed on leaving this block.
                string? refusal = await ReadRefusalAsync(response, ct);
                string message = $"The Enterprise Server refused the live telemetry stream of device {stream.DeviceId} ({(int)response.StatusCode}): {refusal}";
                await SetConnectedAsync(stream, connected: false, message: message, ct);
                // A server error says nothing about the token, so the round only counts as failed.
                return (int)response.StatusCode >= 500 ? Outcome.Failed : Outcome.Refused;
            }

            using CancellationTokenSource proactive = CancellationTokenSource.CreateLinkedTokenSource(ct);
            // The reminder runs on its own and is not awaited. The finally cancels it, so it never
            // asks for a token after this round is over.
            _ = AskBeforeExpiryAsync(stream, expiry, proactive.Token);
            try
            {
                Stream body = await response.Content.ReadAsStreamAsync(ct);
                // Closes the body when leaving, in case the loop throws
                await using (body)
                using (StreamReader reader = new StreamReader(body, Encoding.UTF8))
                {
                    return await ReadLinesAsync(stream, reader, ct);
                }
            }
            finally
            {
                // Cancelled before proactive is disposed, so a pending delay in
                // AskBeforeExpiryAsync ends with OperationCanceledException.
                proactive.Cancel();
            }
        }
    }

    /// <summary>Asks the browser for a new token shortly before the current one runs out.</summary>
    private async Task AskBeforeExpiryAsync(DeviceStream stream, DateTimeOffset expiry, CancellationToken ct)
    {
        try
        {
            // With an expiry 5 minutes away and ReauthorizeBefore at 45 s, the wait is 4 min 15 s.
            // A wait of zero or less sends the request at once.
            TimeSpan wait = expiry - _timings.ReauthorizeBefore - DateTimeOffset.UtcNow;
            if (wait > TimeSpan.Zero)
            {
                await Task.Delay(wait, ct);
            }

            // A newer token would have raised Current.Expiry above the expiry this round started
            // with. Only when none has come are the browsers asked again.
            if (stream.Current.Expiry <= expiry)
            {
                // The browser has not handed over a newer token yet
                await SendToDeviceAsync(stream.DeviceId, "ReauthorizeRequired", stream.DeviceId, ct);
            }
        }
        catch (OperationCanceledException)
        {
            // The stream ended first
        }
    }

    /// <summary>Handles one line of the stream. Returns true when the Enterprise Server ended the stream.</summary>
    private async Task<bool> HandleLineAsync(DeviceStream stream, string line, CancellationToken ct)
    {
        if (string.IsNullOrWhiteSpace(line))
        {
            return false;
        }

        JObject? doc;
        try
        {
            doc = JObject.Parse(line);
        }
        catch (JsonReaderException error)
        {
            _logger.LogWarning(error, "Telemetry: a line of the live stream of device {DeviceId} is not JSON, skipped", stream.DeviceId);
            return false;
        }

        switch (doc["type"]?.Value<string>())
        {
            case "telemetry":
                TelemetryInfoUi? telemetry;
                try
                {
                    // A "telemetry" line without "data" gives null and is skipped below.
                    telemetry = doc["data"]?.ToObject<TelemetryInfoUi>();
                }
                catch (Exception error) when (error is JsonException || error is FormatException || error is InvalidCastException)
                {
                    _logger.LogWarning(error, "Telemetry: a telemetry line of device {DeviceId} cannot be read, skipped", stream.DeviceId);
                    return false;
                }

                if (telemetry is null)
                {
                    _logger.LogWarning("Telemetry: a telemetry line of device {DeviceId} carries no data, skipped", stream.DeviceId);
                    return false;
                }

                telemetry.DeviceId = stream.DeviceId;
                // The server's date is used only when it parses as a JSON date. Otherwise the time
                // of receipt is used, in UTC.
                telemetry.Date = doc["date"]?.Type == JTokenType.Date ? doc["date"]!.Value<DateTime>().ToUniversalTime() : DateTime.UtcNow;
                await SendToDeviceAsync(stream.DeviceId, "ReceiveTelemetry", telemetry, ct);
                return false;

            case "status":
                // A status line without "connected" is treated as not connected.
                bool connected = doc["connected"]?.Value<bool>() ?? false;
                await SetConnectedAsync(stream, connected, doc["message"]?.Value<string>(), ct);
                return false;

            case "end":
                _logger.LogDebug("Telemetry: the live stream of device {DeviceId} ended: {Reason}", stream.DeviceId, doc["reason"]?.Value<string>());
                return true;

            default:
                // Unknown line types are ignored, so new kinds of line do not end the stream.
                return false;
        }
    }

    /// <summary>
    /// Reads the reason the Enterprise Server sends along with an HTTP status code, falling back to the
    /// reason phrase when the body carries no readable message.
    /// </summary>
    private static async Task<string> ReadRefusalAsync(HttpResponseMessage response, CancellationToken ct)
    {
        try
        {
            string body = await response.Content.ReadAsStringAsync(ct);
            // The message is used only when the body is a JSON object with a "message" string.
            // Otherwise the reason phrase is used, then a fixed text.
            return JObject.Parse(body)["message"]?.Value<string>() ?? response.ReasonPhrase ?? "no reason given";
        }
        catch (Exception error) when (error is JsonReaderException || error is HttpRequestException)
        {
            return response.ReasonPhrase ?? "no reason given";
        }
    }

    /// <summary>
    /// Passes the status of the Event Hub on to the browsers of the device, and remembers it for the ones
    /// that join a moment later. Only a change reaches the browsers.
    /// </summary>
    private async Task SetConnectedAsync(DeviceStream stream, bool connected, string? message, CancellationToken ct)
    {
        if (!stream.SetStatus(connected, message))
        {
            return;
        }

        if (connected)
        {
            _logger.LogInformation("Telemetry: the Enterprise Server reads the Event Hub for device {DeviceId}", stream.DeviceId);
        }
        else
        {
            _logger.LogWarning("Telemetry: no live telemetry for device {DeviceId}: {Message}", stream.DeviceId,
                string.IsNullOrEmpty(message) ? "the Enterprise Server's Event Hub reader is not connected (yet)." : message);
        }

        await SendToDeviceAsync(stream.DeviceId, "EventHubStatus", connected, ct);
    }

    private async Task SendToDeviceAsync(int deviceId, string method, object argument, CancellationToken ct)
    {
        try
        {
            // All browsers of the device are reached through the group "device_{id}".
            await _hub.Clients.Group($"device_{deviceId}").SendAsync(method, argument, ct);
        }
        catch (Exception error) when (!(error is OperationCanceledException))
        {
            // Browsers that cannot be reached do not stop the stream
            _logger.LogDebug(error, "Telemetry: could not send {Method} for device {DeviceId} to its browsers", method, deviceId);
        }
    }

    /// <summary>One device's live stream, shared by all the browsers that watch the device.</summary>
    private sealed class DeviceStream
    {
        private readonly object _gate = new object();
        private string? _token;
        /// <summary>
        /// MinValue lets the first offered token be adopted even when its expiry is the epoch. An
        /// unreadable token is held, and then refused by the expiry check in RunAsync.
        /// </summary>
        private DateTimeOffset _expiry = DateTimeOffset.MinValue;
        private TaskCompletionSource _nextToken = NewSignal();
        private Task? _loop;
        private bool? _connected;
        private string? _message;

        public DeviceStream(int deviceId, CancellationTokenSource cts)
        {
            DeviceId = deviceId;
            Cts = cts;
        }

        public int DeviceId { get; }

        public CancellationTokenSource Cts { get; }

        public void Close()
        {
            try
            {
                Cts.Cancel();
            }
            catch (ObjectDisposedException)
            {
                // Already let go of, nothing is left to cancel
            }
        }

        public (string? Token, DateTimeOffset Expiry) Current
        {
            get { lock (_gate) { return (_token, _expiry); } }
        }

        /// <summary>Answers whether the Event Hub reads, or <c>null</c> while the stream has said nothing yet.</summary>
        public bool? Connected
        {
            get { lock (_gate) { return _connected; } }
        }

        /// <summary>The signal a new token fires. A new one is taken before the current one is looked at.</summary>
        public Task NextToken
        {
            get { lock (_gate) { return _nextToken.Task; } }
        }

        /// <summary>Adopts a token that runs past the one already held. An older one is kept out.</summary>
        public void Offer(string token, DateTimeOffset expiry)
        {
            lock (_gate)
            {
                // An expiry equal to or older than the one held is ignored. After Discard,
                // offering the same token again does not bring it back; only a token that runs
                // later does.
                if (expiry <= _expiry)
                {
                    return;
                }

                _token = token;
                _expiry = expiry;
                TaskCompletionSource previous = _nextToken;
                _nextToken = NewSignal();
                // The signal is swapped before the old one completes, so a waiter that re-reads
                // NextToken gets the new signal. RunContinuationsAsynchronously keeps the woken
                // loop from running inside the lock.
                previous.TrySetResult();
            }
        }

        /// <summary>Gives the token up when the Enterprise Server refused it, unless a newer one is already there.</summary>
        public void Discard(string token)
        {
            lock (_gate)
            {
                // Only the refused token is dropped. If Offer has already put a newer one in
                // place, it stays.
                if (_token == token)
                {
                    _token = null;
                }
            }
        }

        /// <summary>Starts the loop of the stream, at most once. The loop ends with the cancellation token.</summary>
        public void Start(Func<Task> run)
        {
            lock (_gate)
            {
                if (_loop is null)
                {
                    _loop = Task.Run(run);
                }
            }
        }

        /// <summary>Remembers the status of the Event Hub. Returns whether it changed, and so whether it is to be passed on.</summary>
        public bool SetStatus(bool connected, string? message)
        {
            lock (_gate)
            {
                // A change of the message alone also counts as a change and is passed on again.
                if (_connected == connected && string.Equals(_message, message, StringComparison.Ordinal))
                {
                    return false;
                }

                _connected = connected;
                _message = message;
                return true;
            }
        }

        private static TaskCompletionSource NewSignal() => new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    /// <summary>How one round at the Enterprise Server ended.</summary>
    private enum Outcome
    {
        /// <summary>The Enterprise Server ended the stream, so it is opened again right away.</summary>
        Ended,

        /// <summary>The connection was lost, so the stream waits a little before it is opened again.</summary>
        Failed,

        /// <summary>The Enterprise Server refused the token, the browser is asked for a new one.</summary>
        Refused
    }
}
