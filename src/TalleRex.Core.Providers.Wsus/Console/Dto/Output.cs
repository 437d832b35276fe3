namespace TalleRex.Core.Providers.Wsus.Console.Dto;

/// <summary>What the helper writes to its "output" file: a result, or the exception it met.</summary>
public class Output<T>
{
    public T? Result { get; set; }

    public OutputException? Exception { get; set; }
}
