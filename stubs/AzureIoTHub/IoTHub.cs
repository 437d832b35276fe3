// Plain stand-in of the Azure IoT hub (see AzureIoTHub.csproj): one hub per process, or, where IOTHUB_STUB_DATA names a
// folder, the hub of the processes that share it; a device's side (its reported properties and telemetry) is written
// by whoever plays the device.
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading.Channels;

namespace AzureIoTHub;

public sealed class IoTHub
{
    public static IoTHub Instance { get; } = new();

    /// <summary>
    /// The device's file in the folder of IOTHUB_STUB_DATA, if set: a device registered on the hub is a file there (its
    /// id, ".log") that holds the messages it sent, a line each ("received time TAB message", the hub's route to
    /// storage); a script plays the device by adding lines.
    /// </summary>
    internal static string? FileOf(string deviceId) =>
        Environment.GetEnvironmentVariable("IOTHUB_STUB_DATA") is { Length: > 0 } folder ? Path.Combine(folder, deviceId + ".log") : null;

    private readonly ConcurrentDictionary<string, IoTDevice> _devices = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Registers the device (or finds it registered).</summary>
    public IoTDevice AddDevice(string deviceId)
    {
        var device = _devices.GetOrAdd(deviceId, id => new IoTDevice(id));
        if (device.LogFile is { } file && !File.Exists(file))
            File.AppendAllText(file, "");
        return device;
    }

    public bool RemoveDevice(string deviceId)
    {
        var file = FileOf(deviceId);
        var shared = File.Exists(file);
        if (shared)
            File.Delete(file!);
        return _devices.TryRemove(deviceId, out _) || shared;
    }

    /// <summary>The registered device; a hub answers DeviceNotFound for any other.</summary>
    public IoTDevice GetDevice(string deviceId) =>
        FileOf(deviceId) is { } file ? File.Exists(file) ? AddDevice(deviceId) : throw new KeyNotFoundException($"DeviceNotFound: {deviceId}")
        : _devices.TryGetValue(deviceId, out var device) ? device : throw new KeyNotFoundException($"DeviceNotFound: {deviceId}");

    /// <summary>The devices whose telemetry is being read.</summary>
    public int OpenStreams => _devices.Values.Sum(d => d.Readers);
}

public sealed class IoTDevice(string id)
{
    private readonly Channel<string> _telemetry = Channel.CreateUnbounded<string>();
    private readonly ConcurrentQueue<(DateTime Received, string Message)> _stored = new();
    private int _readers;
    private DateTime? _lastActivity;

    public string Id { get; } = id;
    public ConcurrentDictionary<string, string> Desired { get; } = new();
    public ConcurrentDictionary<string, string> Reported { get; } = new();

    /// <summary>The file of the hub's shared folder that holds the device's messages, if the hub has one.</summary>
    internal string? LogFile => IoTHub.FileOf(Id);

    /// <summary>When the device last reported or sent telemetry.</summary>
    public DateTime? LastActivity { get => Stored.Select(m => (DateTime?)m.Received).Append(_lastActivity).Max(); private set => _lastActivity = value; }

    /// <summary>Connected while the device was active in the last two minutes.</summary>
    public bool IsConnected => LastActivity > DateTime.UtcNow.AddMinutes(-2);

    public int Readers => _readers;

    /// <summary>The telemetry messages the device sent, with their time of receipt (the hub's route to storage).</summary>
    public IReadOnlyCollection<(DateTime Received, string Message)> Stored => LogFile is { } file && File.Exists(file)
        ? File.ReadAllLines(file).Where(l => l.Contains('\t')).Select(l => l.Split('\t', 2))
            .Select(l => (DateTime.Parse(l[0], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal), l[1])).ToArray()
        : _stored.ToArray();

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
        if (LogFile is { } file)
            File.AppendAllText(file, $"{_lastActivity:o}\t{json.ReplaceLineEndings(" ")}\n");
        else
            _stored.Enqueue((_lastActivity!.Value, json));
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
