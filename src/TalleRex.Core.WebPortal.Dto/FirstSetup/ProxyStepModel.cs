/*
 * Proxy settings from the first setup: on or off, address, optional credentials, a password marked
 * WriteOnlySecret, and UseExistingPassword, which starts true.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.FirstSetup;

public class ProxyStepModel
{
    public bool Enabled { get; set; }
    public string? Address { get; set; }
    public bool UseCredentials { get; set; }
    public string? UserName { get; set; }

    [WriteOnlySecret]
    public string? Password { get; set; }

    public bool UseExistingPassword { get; set; } = true;
}
