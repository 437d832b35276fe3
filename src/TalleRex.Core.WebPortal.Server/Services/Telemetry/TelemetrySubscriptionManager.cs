using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Core.WebPortal.Server.Services.Telemetry;

/// <summary>
/// Which hub connections follow which device, so that the relay follows a device while one viewer watches it and
/// lets it go when the last one leaves.
/// </summary>
public class TelemetrySubscriptionManager
{
    private readonly object _lock = new();
    private readonly Dictionary<int, HashSet<string>> _connectionsByDevice = new();

    public void AddSubscription(int deviceId, string connectionId)
    {
        lock (_lock)
        {
            if (!_connectionsByDevice.TryGetValue(deviceId, out var connections))
                _connectionsByDevice[deviceId] = connections = new HashSet<string>();
            connections.Add(connectionId);
        }
    }

    /// <summary>True when the connection was the device's last one.</summary>
    public bool RemoveSubscription(int deviceId, string connectionId)
    {
        lock (_lock)
        {
            if (!_connectionsByDevice.TryGetValue(deviceId, out var connections) || !connections.Remove(connectionId))
                return false;
            if (connections.Count > 0)
                return false;
            _connectionsByDevice.Remove(deviceId);
            return true;
        }
    }

    /// <summary>Removes the connection from every device and returns the devices that no one follows any more.</summary>
    public IReadOnlyList<int> RemoveAllSubscriptions(string connectionId)
    {
        lock (_lock)
        {
            var abandoned = new List<int>();
            foreach (var (deviceId, connections) in _connectionsByDevice.ToList())
            {
                if (connections.Remove(connectionId) && connections.Count == 0)
                {
                    _connectionsByDevice.Remove(deviceId);
                    abandoned.Add(deviceId);
                }
            }
            return abandoned;
        }
    }

    public IReadOnlyList<int> GetSubscribedDeviceIds()
    {
        lock (_lock)
        {
            return _connectionsByDevice.Keys.OrderBy(id => id).ToList();
        }
    }
}
