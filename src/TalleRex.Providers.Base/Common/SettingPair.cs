namespace TalleRex.Providers.Base.Common;

/// <summary>
/// One provider setting as a name and its value.
/// </summary>
public class SettingPair
{
    public string Name { get; set; }
    public string Value { get; set; }
}
