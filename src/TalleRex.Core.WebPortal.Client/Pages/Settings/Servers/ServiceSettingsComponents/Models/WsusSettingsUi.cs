/*
 * Model for WSUS settings; null certificate fields are left out of the saved dictionary.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

public class WsusSettingsUi
{
    public string? CertificateSerialNumber { get; set; }
    public string? CertificateData { get; set; }

    /// <summary>
    /// Required by the LocRequired validation attribute.
    /// </summary>
    [LocRequired]
    public string AutopilotRootComputerGroup { get; set; }
}
