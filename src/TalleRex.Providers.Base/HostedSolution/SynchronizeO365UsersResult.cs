using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// The outcome of synchronising the directory users of a tenant with the stored organization
/// users: the result and the accounts read.
/// </summary>
public class SynchronizeO365UsersResult
{
    public IntResult Result { get; set; }
    public ExchangeAccount[] UsersList { get; set; } = Array.Empty<ExchangeAccount>();
}
