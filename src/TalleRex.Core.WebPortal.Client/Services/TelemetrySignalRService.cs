/*
 * Shares one SignalR connection to "hubs/telemetry" among components that want live telemetry for
 * particular devices. SubscribeAsync connects lazily and stores the callback. For a device's first
 * subscriber, it first fetches a token over HTTP and asks the hub to subscribe. The returned
 * handle removes its callback, and when a device's last callback goes, the device is dropped and
 * the hub is told to unsubscribe. Incoming "ReceiveTelemetry" messages fan out to the callbacks of
 * their device. SubscribeAsync, RenewSubscriptionAsync and UnsubscribeIfLastAsync serialize
 * through one semaphore. Reconnects, fresh starts and "ReauthorizeRequired" requests re-subscribe
 * devices with new tokens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Core.WebPortal.Client.Services
{
    public class TelemetrySignalRService : IAsyncDisposable
    {
        private HttpClient _httpClient;
        /// <summary>
        /// NavigationManager.BaseUri ends with "/", so the hub path is appended directly.
        /// </summary>
        private readonly string _baseAddress;
        
        private HubConnection? _hubConnection;
        /// <summary>
        /// Device id to its callbacks. A key is added only after the hub subscribe call succeeds,
        /// and it is removed when its list empties.
        /// </summary>
        private readonly Dictionary<int, List<Action<TelemetryInfoUi>>> _handlers;
        private readonly Dictionary<int, string> _tokens; // deviceId -> authorization token
        /// <summary>
        /// Single slot, so only one of the locked paths runs at a time.
        /// </summary>
        private readonly SemaphoreSlim _lock;

        public TelemetrySignalRService(NavigationManager navigationManager, HttpClient httpClient)
        {
            _httpClient = httpClient;
            _baseAddress = navigationManager.BaseUri;
            _handlers = new Dictionary<int, List<Action<TelemetryInfoUi>>>();
            _tokens = new Dictionary<int, string>();
            _lock = new SemaphoreSlim(1, 1);
        }

        /// <summary>
        /// Reports Disconnected until a connection has been built.
        /// </summary>
        public HubConnectionState ConnectionState => _hubConnection?.State ?? HubConnectionState.Disconnected;

        /// <summary>
        /// Raised with Connected after a start or reconnect, and with Reconnecting or Disconnected
        /// from the hub's own events.
        /// </summary>
        public event Action<HubConnectionState>? ConnectionStateChanged;

        /// <summary>
        /// Relays the server's "EventHubStatus" boolean unchanged.
        /// </summary>
        public event Action<bool>? EventHubStatusChanged;

        public async Task<IAsyncDisposable> SubscribeAsync(int deviceId, Action<TelemetryInfoUi> onTelemetry)
        {
            // The lock spans connecting, fetching the token and subscribing, so two concurrent
            // first subscribers for one device cannot both take the first-subscriber path.
            await _lock.WaitAsync();
            try
            {
                await EnsureConnectedAsync();

                var isFirstHandler = !_handlers.ContainsKey(deviceId);

                if (isFirstHandler)
                {
                    // The token is fetched and the hub subscribed before the device is added, so a
                    // failed authorization or subscribe leaves no entry and the next call retries the
                    // first-subscriber path.
                    var token = await GetAuthTokenAsync(deviceId);
                    await _hubConnection!.InvokeAsync("SubscribeToDevice", deviceId, token);
                    _handlers[deviceId] = new List<Action<TelemetryInfoUi>>();
                    _tokens[deviceId] = token;
                }

                // Later subscribers skip the HTTP and hub round trip. Adding the same delegate
                // twice creates two entries, and each entry needs its own handle disposed.
                _handlers[deviceId].Add(onTelemetry);
                return new Subscription(this, deviceId, onTelemetry);
            }
            finally
            {
                _lock.Release();
            }
        }

        private async Task<string> GetAuthTokenAsync(int deviceId)
        {
            // A bodyless POST relative to the HttpClient base address. A non-success status throws
            // with the status code and response body, and the exception reaches the caller.
            var response = await _httpClient.PostAsync($"api/telemetry/authorize/{deviceId}",null);
            
            if (!response.IsSuccessStatusCode)
            {
                var body = await response.Content.ReadAsStringAsync();
                throw new HttpRequestException($"Telemetry authorization for device {deviceId} failed ({(int)response.StatusCode}): {body}", null, response.StatusCode);
            }
            
            var data = await response.Content.ReadFromJsonAsync<TokenResponse>();
            // A null body or a missing token both end in InvalidOperationException.
            return data?.Token ?? throw new InvalidOperationException("No token received");
        }

        private async Task EnsureConnectedAsync()
        {
            // Any other state, Reconnecting included, leads to the old connection being disposed
            // and a new one built.
            if (_hubConnection?.State == HubConnectionState.Connected)
                return;

            if (_hubConnection != null)
                await _hubConnection.DisposeAsync();

            _hubConnection = new HubConnectionBuilder()
                .WithUrl(_baseAddress + "hubs/telemetry")
                .WithAutomaticReconnect(new[]
                {
                    TimeSpan.Zero,
                    TimeSpan.FromSeconds(2),
                    TimeSpan.FromSeconds(5),
                    TimeSpan.FromSeconds(10),
                    TimeSpan.FromSeconds(30)
                })
                .AddNewtonsoftJsonProtocol()
                .Build();

            _hubConnection.On<TelemetryInfoUi>("ReceiveTelemetry", OnReceiveTelemetry);
            _hubConnection.On<bool>("EventHubStatus", connected => EventHubStatusChanged?.Invoke(connected));
            // Started on Task.Run and discarded, so the hub callback does not wait on the lock;
            // failures are logged inside RenewSubscriptionAsync.
            _hubConnection.On<int>("ReauthorizeRequired", deviceId => _ = Task.Run(() => RenewSubscriptionAsync(deviceId)));

            _hubConnection.Reconnected += OnReconnected;
            _hubConnection.Closed += _ =>
            {
                ConnectionStateChanged?.Invoke(HubConnectionState.Disconnected);
                return Task.CompletedTask;
            };
            _hubConnection.Reconnecting += _ =>
            {
                ConnectionStateChanged?.Invoke(HubConnectionState.Reconnecting);
                return Task.CompletedTask;
            };

            // Start is cancelled after 15 seconds, and the exception leaves SubscribeAsync. The
            // unstarted connection stays in _hubConnection and is disposed and rebuilt on the next
            // call.
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(15));
            
            await _hubConnection.StartAsync(cts.Token);
            ConnectionStateChanged?.Invoke(HubConnectionState.Connected);

            // (Re-)subscribe to all already known devices with a fresh token
            foreach (var deviceId in _handlers.Keys.ToArray())
            {
                try
                {
                    var token = await GetAuthTokenAsync(deviceId);
                    _tokens[deviceId] = token;
                    await _hubConnection.InvokeAsync("SubscribeToDevice", deviceId, token);
                }
                catch
                {
                }
            }
        }

        private void OnReceiveTelemetry(TelemetryInfoUi data)
        {
            if (_handlers.TryGetValue(data.DeviceId, out var handlers))
            {
                // Iterates a snapshot, so a list change during dispatch cannot break the
                // enumeration.
                foreach (var handler in handlers.ToArray())
                {
                    try
                    {
                        handler(data);
                    }
                    catch
                    {
                        // faulty component should not disrupt the others
                    }
                }
            }
        }

        // Called when the server requests reauthorization: fetches a fresh token for the device,
        // stores it for future (re-)subscriptions and subscribes the device again with it.
        private async Task RenewSubscriptionAsync(int deviceId)
        {
            await _lock.WaitAsync();
            try
            {
                // Skips devices that were unsubscribed in the meantime, and skips work while
                // disconnected because reconnecting re-subscribes every device anyway.
                if (!_handlers.ContainsKey(deviceId) || _hubConnection?.State != HubConnectionState.Connected)
                    return;

                var token = await GetAuthTokenAsync(deviceId);

                _tokens[deviceId] = token;
                await _hubConnection.InvokeAsync("SubscribeToDevice", deviceId, token);
            }
            catch (Exception ex)
            {
                // The error is only logged; the device stays in _handlers.
                Console.Error.WriteLine($"[Telemetry] Could not renew the live telemetry subscription of device {deviceId}: {ex.Message}");
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// Runs without taking _lock, unlike the other subscribe paths.
        /// </summary>
        private async Task OnReconnected(string? arg)
        {
            ConnectionStateChanged?.Invoke(HubConnectionState.Connected);
            // subscription is per hub session, so re-subscribe all devices after reconnection
            foreach (var deviceId in _handlers.Keys.ToArray())
            {
                try
                {
                    var token = await GetAuthTokenAsync(deviceId);
                    _tokens[deviceId] = token;
                    await _hubConnection!.InvokeAsync("SubscribeToDevice", deviceId, token);
                }
                catch
                {
                }
            }
        }

        private async Task UnsubscribeIfLastAsync(int deviceId, Action<TelemetryInfoUi> handler)
        {
            await _lock.WaitAsync();
            try
            {
                // A device that was already removed is left alone.
                if (!_handlers.TryGetValue(deviceId, out var handlers))
                    return;

                handlers.Remove(handler);

                // Only removing the last callback unsubscribes; the device is dropped locally even
                // when the hub call is skipped or fails, so reconnects no longer re-subscribe it.
                if (handlers.Count == 0)
                {
                    _handlers.Remove(deviceId);
                    _tokens.Remove(deviceId);
                    if (_hubConnection?.State == HubConnectionState.Connected)
                    {
                        try
                        {
                            await _hubConnection.InvokeAsync("UnsubscribeFromDevice", deviceId);
                        }
                        catch
                        {
                            // connection already gone
                        }
                    }
                }
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// The connection is disposed first so no further messages reach the cleared handlers.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            if (_hubConnection != null)
            {
                await _hubConnection.DisposeAsync();
                _hubConnection = null;
            }

            _handlers.Clear();
            _lock.Dispose();
        }

        /// <summary>
        /// The handle given to subscribers; disposing it removes this one callback for this one
        /// device.
        /// </summary>
        private sealed class Subscription : IAsyncDisposable
        {
            private readonly TelemetrySignalRService _service;
            private readonly int _deviceId;
            private readonly Action<TelemetryInfoUi> _handler;

            public Subscription(TelemetrySignalRService service, int deviceId, Action<TelemetryInfoUi> handler)
            {
                _service = service;
                _deviceId = deviceId;
                _handler = handler;
            }

            public async ValueTask DisposeAsync()
            {
                await _service.UnsubscribeIfLastAsync(_deviceId, _handler);
            }
        }

        /// <summary>
        /// Shape of the authorize response JSON.
        /// </summary>
        private sealed class TokenResponse
        {
            public string? Token { get; set; }
        }
    }
}
