namespace TalleRex.Core.Providers.Wsus.Console.Dto;

/// <summary>The call written to the helper's "input" file.</summary>
public class Input<T>
{
    public Guid Id { get; set; }

    public Method Method { get; set; }

    public T? Arg { get; set; }
}
