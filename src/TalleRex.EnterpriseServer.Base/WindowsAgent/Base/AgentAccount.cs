namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// The credentials a Windows agent sends with its requests: a user login and password (or the
/// userless registration's credentials), the device guid and its API key, and the device type.
/// </summary>
public class AgentAccount
{
    public string Login { get; set; }

    public string Password { get; set; }

    public Guid DeviceGuid { get; set; }

    public string ApiKey { get; set; }

    /// <summary>The call's own argument, e.g. a ScreenConnect client name or session id, or a device's new name.</summary>
    public string Arg { get; set; }

    /// <summary>The organization from the agent's token; 0 when it carries none.</summary>
    public int OrgItemId { get; set; }

    /// <summary>Null when the agent does not send it.</summary>
    public DeviceType? DeviceType { get; set; }

    /// <summary>A Windows device unless the agent names another type.</summary>
    public DeviceType DeviceTypeOrDefault => DeviceType ?? global::TalleRex.EnterpriseServer.Base.WindowsAgent.Base.DeviceType.Windows;

    /// <summary>A userless registration logs in with a domain name instead of a user principal name.</summary>
    public bool IsUserlessRegistration => !IsServiceLevel && !Login.Contains("@");

    /// <summary>A service-level agent sends no login: it is checked by its device guid and API key alone.</summary>
    public bool IsServiceLevel => string.IsNullOrEmpty(Login);
}
