namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// An integer key with its display text.
/// </summary>
public class IntKeyValue
{
    public int Key { get; set; }
    public string Value { get; set; }
}
