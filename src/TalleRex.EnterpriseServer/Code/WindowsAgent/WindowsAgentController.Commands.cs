using System;
using System.Linq;
using Newtonsoft.Json;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Commands;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

public partial class WindowsAgentController
{
    private const string CommandsNamespace = "TalleRex.EnterpriseServer.Base.WindowsAgent.Commands.";
    private const string CommandsAssembly = ", TalleRex.EnterpriseServer.Base";

    /// <summary>
    /// Queues a command for the device's agent: it takes the lowest bit that no waiting command of the device holds,
    /// sets it in the device's heartbeat flag and answers the command's row id.
    /// </summary>
    private int QueueCommand(int deviceId, string commandName, object? content) => Queue(_db, AccessibleDevice(deviceId), commandName, content);

    /// <summary>The queueing itself, for a device already checked (or reached by its own agent).</summary>
    internal static int Queue(Data.Entity.EnterpriseServerContext db, DeviceEntity device, string commandName, object? content)
    {
        var deviceId = device.ID;
        var used = db.Set<DeviceCommandsEntity>().Where(c => c.DeviceId == deviceId && c.Executed == null).Select(c => c.Flag).ToList()
            .Aggregate(device.HeartbeatCommandFlag, (a, f) => a | f);
        var flag = Enumerable.Range(0, 30).Select(b => 1 << b).FirstOrDefault(b => (used & b) == 0);
        if (flag == 0)
            throw new InvalidOperationException($"Device {deviceId} has too many commands waiting for its agent.");

        var command = new DeviceCommandsEntity
        {
            DeviceId = deviceId, Flag = flag, Created = DateTime.UtcNow,
            CommandType = CommandsNamespace + commandName + CommandsAssembly,
            SerializedContent = content == null ? null : JsonConvert.SerializeObject(content),
        };
        db.Add(command);
        device.HeartbeatCommandFlag |= flag;
        db.SaveChanges();
        return command.ID;
    }

    public HeartbeatCommandFlag GetHeartbeatCommandFlag(int deviceId) =>
        (HeartbeatCommandFlag)_db.Device.Where(d => d.ID == deviceId).Select(d => d.HeartbeatCommandFlag).FirstOrDefault();

    public HeartbeatCommandFlag GetHeartbeatCommandFlagByGuid(Guid guid) =>
        (HeartbeatCommandFlag)Devices().Where(d => d.Guid == guid).Select(d => d.HeartbeatCommandFlag).ToList().Aggregate(0, (a, f) => a | f);

    /// <summary>The agent has run the commands of these bits: they end, and the bits are cleared.</summary>
    public void RemoveHeartbeatCommandFlagByGuid(Guid guid, HeartbeatCommandFlag flag)
    {
        var bits = (int)flag;
        foreach (var device in Devices().Where(d => d.Guid == guid).ToList())
        {
            device.HeartbeatCommandFlag &= ~bits;
            foreach (var command in _db.Set<DeviceCommandsEntity>().Where(c => c.DeviceId == device.ID && c.Executed == null).ToList()
                         .Where(c => (c.Flag & bits) != 0))
                command.Executed = DateTime.UtcNow;
        }
        _db.SaveChanges();
    }

    /// <summary>The waiting commands, each with its flag bit as the id that the agent reports back when it has run it.</summary>
    public DeviceCommandInfo[] GetDeviceCommandsByDeviceId(int deviceId) =>
        _db.Set<DeviceCommandsEntity>().Where(c => c.DeviceId == deviceId && c.Executed == null).OrderBy(c => c.ID)
            .Select(c => new DeviceCommandInfo { ID = c.Flag, DeviceUserId = c.DeviceUserId, CommandType = c.CommandType, SerializedContent = c.SerializedContent })
            .ToArray();

    public int RebootDevice(int deviceId) => QueueCommand(deviceId, "RebootCommand", null);

    public int RepairSettings(int deviceId) => QueueCommand(deviceId, "RepairSettingsCommand", null);

    public int ResetAipSettings(int deviceId) => QueueCommand(deviceId, "ResetAipSettingsCommand", null);

    public int UpdateAgent(int deviceId) => QueueCommand(deviceId, "UpdateAgentCommand", null);

    public int InstallUpdates(int deviceId) => QueueCommand(deviceId, "InstallUpdatesCommand", null);

    public int HideWindowsUpdate(int deviceId, string updateTitle) =>
        QueueCommand(deviceId, "HideWindowsUpdateCommand", new { UpdateTitle = updateTitle });

    /// <summary>Writes a line to the device's event log through its agent.</summary>
    public int AddDeviceLog(int deviceId, WriteLogCommandLogType logType, string source, string message) =>
        QueueCommand(deviceId, "WriteLogCommand", new { LogType = logType, Source = source, Message = message });

    /// <summary>Tells the agent to remove itself; the device is marked deleted at once.</summary>
    public int SendDeleteDeviceCommand(int deviceId)
    {
        var id = QueueCommand(deviceId, "DeleteDeviceCommand", null);
        var device = AccessibleDevice(deviceId);
        device.Deleted = true;
        _db.SaveChanges();
        return id;
    }

    public void DeleteDevice(Guid guid)
    {
        foreach (var device in Devices().Where(d => d.Guid == guid).ToList())
        {
            CheckOrgItemAccess(device.ItemID);
            device.Deleted = true;
        }
        _db.SaveChanges();
    }

    public void RecoverDeletedDevice(int deviceId)
    {
        var device = AccessibleDevice(deviceId);
        device.Deleted = false;
        _db.SaveChanges();
    }

    public void RenameDevice(int deviceId, string name) => QueueCommand(deviceId, "RenameDeviceCommand", new { Name = name });

    public void SetFriendlyName(int deviceId, string friendlyName)
    {
        var device = AccessibleDevice(deviceId);
        device.FriendlyName = friendlyName;
        _db.SaveChanges();
    }
}
