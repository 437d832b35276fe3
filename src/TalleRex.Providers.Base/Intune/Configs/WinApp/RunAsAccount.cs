using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TalleRex.Providers.Base.Intune.Configs.WinApp;

/// <summary>
/// The account a Win32 app installs under; the names are the Graph values ("system", "user").
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum RunAsAccount
{
    system = 0,
    user = 1
}
