namespace TalleRex.Providers.Base.ResultObjects;

/// <summary>
/// A result carrying a list of strings (e.g. the host names a certificate was issued for).
/// </summary>
public class StringArrayResultObject : ResultObject
{
    public string[] Value { get; set; }
}
