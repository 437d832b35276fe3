namespace TalleRex.Providers.Base.SharePointOnlineServices;

/// <summary>
/// The SharePoint Online side of the Microsoft 365 provider (MicrosoftOnlineServices implements it).
/// No caller reaches the provider through this interface: Core.Server's MicrosoftOnlineServicesController
/// and the proxies call SharePoint Online members through IMicrosoftOnlineServices, so it declares none.
/// </summary>
public interface ISharePointOnlineService
{
}
