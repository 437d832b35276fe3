// Plain stand-in of the Azure IoT hub (see AzureIoTHub.csproj): one hub per process; a device's side (its
// reported properties and telemetry) is written by whoever plays the device.
using System.Collections.Concurrent;
using System.Threading.Channels;

namespace AzureIoTHub;

public sealed class IoTHub
{
    public static IoTHub Instance { get; } = new();

    private readonly ConcurrentDictionary<string, IoTDevice> _devices = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Registers the device (or finds it registered).</summary>
    public IoTDevice AddDevice(string deviceId) => _devices.GetOrAdd(deviceId, id => new IoTDevice(id));

    public bool RemoveDevice(string deviceId) => _devices.TryRemove(deviceId, out _);

    /// <summary>The registered device; a hub answers DeviceNotFound for any other.</summary>
    public IoTDevice GetDevice(string deviceId) =>
        _devices.TryGetValue(deviceId, out var device) ? device : throw new KeyNotFoundException($"DeviceNotFound: {deviceId}");

    /// <summary>The devices whose telemetry is being read.</summary>
    public int OpenStreams => _devices.Values.Sum(d => d.Readers);
}

public sealed class IoTDevice(string id)
{
    private readonly Channel<string> _telemetry = Channel.CreateUnbounded<string>();
    private readonly ConcurrentQueue<(DateTime Received, string Message)> _stored = new();
    private int _readers;

    public string Id { get; } = id;
    public ConcurrentDictionary<string, string> Desired { get; } = new();
    public ConcurrentDictionary<string, string> Reported { get; } = new();

    /// <summary>When the device last reported or sent telemetry.</summary>
    public DateTime? LastActivity { get; private set; }

    /// <summary>Connected while the device was active in the last two minutes.</summary>
    public bool IsConnected => LastActivity > DateTime.UtcNow.AddMinutes(-2);

    public int Readers => _readers;

    /// <summary>The telemetry messages the device sent, with their time of receipt (the hub's route to storage).</summary>
    public IReadOnlyCollection<(DateTime Received, string Message)> Stored => _stored.ToArray();

    public void Report(IDictionary<string, string> properties)
    {
        foreach (var p in properties)
            Reported[p.Key] = p.Value;
        LastActivity = DateTime.UtcNow;
    }

    public void SendTelemetry(string json)
    {
        _telemetry.Writer.TryWrite(json);
        LastActivity = DateTime.UtcNow;
        _stored.Enqueue((LastActivity.Value, json));
    }

    /// <summary>The device's telemetry messages as they arrive, until cancelled.</summary>
    public async IAsyncEnumerable<string> ReadTelemetry([System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken ct)
    {
        Interlocked.Increment(ref _readers);
        try
        {
            while (await _telemetry.Reader.WaitToReadAsync(ct))
                while (_telemetry.Reader.TryRead(out var message))
                    yield return message;
        }
        finally
        {
            Interlocked.Decrement(ref _readers);
        }
    }
}
