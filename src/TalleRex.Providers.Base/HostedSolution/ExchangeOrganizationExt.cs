namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// Extended data of an Exchange organization; callers pass it through without reading members.
/// </summary>
public class ExchangeOrganizationExt
{
}
