namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

/// <summary>
/// The Microsoft Teams side of the Microsoft 365 provider (MicrosoftOnlineServices implements it).
/// No caller reaches the provider through this interface: Core.Server's MicrosoftOnlineServicesController
/// and the proxies call Teams members through IMicrosoftOnlineServices, so it declares none.
/// </summary>
public interface ITeamsService
{
}
