namespace TalleRex.Providers.Base.ResultObjects;

/// <summary>
/// A result carrying a yes/no answer (e.g. whether a provider is installed).
/// </summary>
public class BoolResult : ResultObject
{
    public bool Value { get; set; }
}
