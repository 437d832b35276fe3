namespace TalleRex.Providers.Base.ResultObjects;

/// <summary>
/// Outcome of an operation that produces a number (e.g. the id of what it created).
/// </summary>
public class IntResult : ResultObject
{
    public int Value { get; set; }
}
