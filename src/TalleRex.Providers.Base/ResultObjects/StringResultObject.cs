namespace TalleRex.Providers.Base.ResultObjects;

/// <summary>
/// A result carrying one string (e.g. the names of the volumes an import brought in).
/// </summary>
public class StringResultObject : ResultObject
{
    public string Value { get; set; }
}
