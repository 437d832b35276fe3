namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>A domain of a hosted organization, kept as a service item.</summary>
public class ExchangeDomain : TalleRex.Providers.Base.Common.ServiceProviderItem
{
}
