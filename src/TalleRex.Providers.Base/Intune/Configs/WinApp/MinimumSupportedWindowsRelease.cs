using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TalleRex.Providers.Base.Intune.Configs.WinApp;

/// <summary>
/// The oldest Windows 10 release a Win32 app installs on, sent to Graph as the release number.
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum MinimumSupportedWindowsRelease
{
    [EnumMember(Value = "1607")]
    Val1607 = 0
}
