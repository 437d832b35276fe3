using System;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Commands;

/// <summary>
/// The first agent API's report that the device ran a command of its last heartbeat: the command's bit and the
/// agent's credentials, as a heartbeat carries them.
/// </summary>
public class CommandExecutedCommand
{
    public string? Login { get; set; }
    public string? Password { get; set; }
    public Guid DeviceGuid { get; set; }
    public string? ApiKey { get; set; }

    /// <summary>One bit (or bits) of the heartbeat command flag that the device was sent.</summary>
    public int CommandId { get; set; }
}
