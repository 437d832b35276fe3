namespace TalleRex.Providers.Base.Common;

/// <summary>
/// A string key and value pair (query arguments, headers).
/// </summary>
public class KeyValue
{
    public string Key { get; set; }
    public string Value { get; set; }
}
