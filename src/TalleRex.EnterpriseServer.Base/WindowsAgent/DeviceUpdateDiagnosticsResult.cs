using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device update diagnostics result.
/// </summary>
public class DeviceUpdateDiagnosticsResult
{
    public int Count { get; set; }
    public int CurrentMaxDays { get; set; }
    public int ExposedMaxDays { get; set; }
    public List<DeviceUpdateDiagnostic> Items { get; set; }
}
