using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TalleRex.Providers.Base.Intune.Configs.WinApp;

/// <summary>
/// What the device does after a Win32 app installs; the names are the Graph values.
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum DeviceRestartBehavior
{
    allow = 0,
    suppress = 1,
    basedOnReturnCode = 2,
    force = 3
}
