using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// The outcome of creating (or restoring) a Microsoft 365 user: the result (Value 101 when the user
/// already existed) and the user's directory object id.
/// </summary>
public class CreateO365UserResult
{
    public IntResult Result { get; set; }
    public string? AzureObjectId { get; set; }
}
