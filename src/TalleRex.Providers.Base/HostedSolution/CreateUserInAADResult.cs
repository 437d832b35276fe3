using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// The outcome of creating a user in Entra ID: the result (Value 101 when a user with the UPN already
/// existed) and the user's directory object id.
/// </summary>
public class CreateUserInAADResult
{
    public IntResult Result { get; set; }
    public string? AzureObjectId { get; set; }
}
