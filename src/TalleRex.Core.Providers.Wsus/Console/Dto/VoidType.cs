namespace TalleRex.Core.Providers.Wsus.Console.Dto;

/// <summary>Stands for "no argument" or "no result" in an Input or Output.</summary>
public class VoidType
{
}
