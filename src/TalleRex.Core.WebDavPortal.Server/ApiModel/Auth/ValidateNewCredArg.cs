using System;

namespace TalleRex.Core.WebDavPortal.Server.ApiModel.Auth;

/// <summary>
/// Arguments for validating new credentials.
/// </summary>
public class ValidateNewCredArg
{
    /// <summary>
    /// password value.
    /// </summary>
    public string Password { get; set; }

    /// <summary>
    /// login name.
    /// </summary>
    public string Login { get; set; }

    /// <summary>
    /// Device GUID.
    /// </summary>
    public Guid DeviceGuid { get; set; }
}
