using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Tests.CoreServer;

/// <summary>A Remote Desktop Services provider that records each call and answers what the test set for it.</summary>
public class RecordingRemoteDesktopServices : RecordingProvider, IRemoteDesktopServices
{
	public ExternalLogResult<string> CreateCollection(string organizationId, RdsCollection collection, OrganizationO365Settings o365Settings) => Answer<ExternalLogResult<string>>(nameof(CreateCollection), organizationId, collection, o365Settings);
	public ExternalLog EditRdsCollectionSettings(string organizationId, RdsCollection collection, OrganizationO365Settings o365Settings) => Answer<ExternalLog>(nameof(EditRdsCollectionSettings), organizationId, collection, o365Settings);
	public void UpdateRdsCollectionCustomSettings(RdsCollection collection) => Record(nameof(UpdateRdsCollectionCustomSettings), collection);
	public void SetRdsCollectionUserProfileDisk(RdsCollectionProfileDisk profileDisk, string collectionName, bool enable) => Record(nameof(SetRdsCollectionUserProfileDisk), profileDisk, collectionName, enable);
	public List<RdsUserSession> GetRdsUserSessions(string collectionName) => Answer<List<RdsUserSession>>(nameof(GetRdsUserSessions), collectionName);
	public bool AddRdsServersToDeployment(RdsServer[] servers) => Answer<bool>(nameof(AddRdsServersToDeployment), servers);
	public RdsCollection GetCollection(string collectionName) => Answer<RdsCollection>(nameof(GetCollection), collectionName);
	public bool RemoveCollection(string organizationId, string collectionName, IList<RdsServer> servers, OrganizationO365Settings o365Settings) => Answer<bool>(nameof(RemoveCollection), organizationId, collectionName, servers, o365Settings);
	public ExternalLog SetUsersInCollection(string organizationId, string collectionName, IEnumerable<string> users, OrganizationO365Settings o365Settings) => Answer<ExternalLog>(nameof(SetUsersInCollection), organizationId, collectionName, users, o365Settings);
	public void AddSessionHostServerToCollection(string organizationId, string collectionName, RdsServer server, OrganizationO365Settings o365Settings) => Record(nameof(AddSessionHostServerToCollection), organizationId, collectionName, server, o365Settings);
	public void AddSessionHostServersToCollection(string organizationId, string collectionName, IEnumerable<RdsServer> servers, OrganizationO365Settings o365Settings) => Record(nameof(AddSessionHostServersToCollection), organizationId, collectionName, servers, o365Settings);
	public void RemoveSessionHostServerFromCollection(string organizationId, string collectionName, RdsServer server, OrganizationO365Settings o365Settings) => Record(nameof(RemoveSessionHostServerFromCollection), organizationId, collectionName, server, o365Settings);
	public void RemoveSessionHostServersFromCollection(string organizationId, string collectionName, IEnumerable<RdsServer> servers, OrganizationO365Settings o365Settings) => Record(nameof(RemoveSessionHostServersFromCollection), organizationId, collectionName, servers, o365Settings);
	public void SetRdServerNewConnectionAllowed(bool newConnectionAllowed, RdsServer server) => Record(nameof(SetRdServerNewConnectionAllowed), newConnectionAllowed, server);
	public List<string> GetRemoteInstalledPrograms(string collectionName, string[] servers) => Answer<List<string>>(nameof(GetRemoteInstalledPrograms), collectionName, servers);
	public List<StartMenuApp> GetAvailableRemoteApplications(string collectionName) => Answer<List<StartMenuApp>>(nameof(GetAvailableRemoteApplications), collectionName);
	public List<RemoteApplication> GetCollectionRemoteApplications(string collectionName) => Answer<List<RemoteApplication>>(nameof(GetCollectionRemoteApplications), collectionName);
	public ResultObject AddRemoteApplication(string collectionName, RemoteApplication remoteApp) => Answer<ResultObject>(nameof(AddRemoteApplication), collectionName, remoteApp);
	public bool AddRemoteApplications(string collectionName, List<RemoteApplication> remoteApps) => Answer<bool>(nameof(AddRemoteApplications), collectionName, remoteApps);
	public bool RemoveRemoteApplication(string collectionName, RemoteApplication remoteApp) => Answer<bool>(nameof(RemoveRemoteApplication), collectionName, remoteApp);
	public bool AddSessionHostFeatureToServer(string hostName) => Answer<bool>(nameof(AddSessionHostFeatureToServer), hostName);
	public bool CheckSessionHostFeatureInstallation(string hostName) => Answer<bool>(nameof(CheckSessionHostFeatureInstallation), hostName);
	public bool CheckServerAvailability(string hostName) => Answer<bool>(nameof(CheckServerAvailability), hostName);
	public string GetDomainName() => Answer<string>(nameof(GetDomainName));
	public void InstallChocoPackageOnServer(string hostName, ChocoPackage package) => Record(nameof(InstallChocoPackageOnServer), hostName, package);
	public void UninstallChocoPackageOnServer(string hostName, ChocoPackage package) => Record(nameof(UninstallChocoPackageOnServer), hostName, package);
	public void UpgradeChocoPackageOnServer(string hostName, ChocoPackage package) => Record(nameof(UpgradeChocoPackageOnServer), hostName, package);
	public string[] GetApplicationUserGroups(string collectionName, string applicationName) => Answer<string[]>(nameof(GetApplicationUserGroups), collectionName, applicationName);
	public bool SetApplicationUserGroups(string collectionName, RemoteApplication remoteApp, string[] userGroups) => Answer<bool>(nameof(SetApplicationUserGroups), collectionName, remoteApp, userGroups);
	public bool CheckRdsServerAvaliable(string hostname) => Answer<bool>(nameof(CheckRdsServerAvaliable), hostname);
	public List<string> GetServersExistingInCollections() => Answer<List<string>>(nameof(GetServersExistingInCollections));
	public void LogOffRdsUser(string unifiedSessionId, string hostServer) => Record(nameof(LogOffRdsUser), unifiedSessionId, hostServer);
	public List<string> GetRdsCollectionSessionHosts(string collectionName) => Answer<List<string>>(nameof(GetRdsCollectionSessionHosts), collectionName);
	public RdsServerInfo GetRdsServerInfo(string serverName) => Answer<RdsServerInfo>(nameof(GetRdsServerInfo), serverName);
	public RdsServerStatusInfo GetRdsServerStatus(string serverName) => Answer<RdsServerStatusInfo>(nameof(GetRdsServerStatus), serverName);
	public void ShutDownRdsServer(string serverName) => Record(nameof(ShutDownRdsServer), serverName);
	public void RestartRdsServer(string serverName) => Record(nameof(RestartRdsServer), serverName);
	public ExternalLog SaveRdsCollectionLocalAdmins(IList<string> users, IEnumerable<string> hosts, string organizationId, string collectionName, OrganizationO365Settings o365Settings) => Answer<ExternalLog>(nameof(SaveRdsCollectionLocalAdmins), users, hosts, organizationId, collectionName, o365Settings);
	public IList<string> GetRdsCollectionLocalAdmins(string organizationId, string collectionName, OrganizationO365Settings o365Settings) => Answer<IList<string>>(nameof(GetRdsCollectionLocalAdmins), organizationId, collectionName, o365Settings);
	public void MoveRdsServerToTenantOu(RdsServer rdsServer, string organizationId, OrganizationO365Settings o365Settings) => Record(nameof(MoveRdsServerToTenantOu), rdsServer, organizationId, o365Settings);
	public void RemoveRdsServerFromTenantOu(RdsServer rdsServer, string organizationId, OrganizationO365Settings o365Settings) => Record(nameof(RemoveRdsServerFromTenantOu), rdsServer, organizationId, o365Settings);
	public void InstallCertificate(byte[] certificate, string password, List<string> hostNames) => Record(nameof(InstallCertificate), certificate, password, hostNames);
	public void MoveSessionHostToRdsOu(RdsServer rdsServer, OrganizationO365Settings o365Settings) => Record(nameof(MoveSessionHostToRdsOu), rdsServer, o365Settings);
	public void ApplyGpo(string organizationId, string collectionName, RdsServerSettings serverSettings, OrganizationO365Settings o365Settings, RdsCollection collection) => Record(nameof(ApplyGpo), organizationId, collectionName, serverSettings, o365Settings, collection);
	public void MoveSessionHostsToCollectionOu(IEnumerable<RdsServer> servers, string collectionName, string organizationId, OrganizationO365Settings o365Settings) => Record(nameof(MoveSessionHostsToCollectionOu), servers, collectionName, organizationId, o365Settings);
	public ImportedRdsCollection GetExistingCollection(string collectionName) => Answer<ImportedRdsCollection>(nameof(GetExistingCollection), collectionName);
	public ExternalLog ImportCollection(string organizationId, RdsCollection collection, IEnumerable<string> users, OrganizationO365Settings o365Settings) => Answer<ExternalLog>(nameof(ImportCollection), organizationId, collection, users, o365Settings);
	public void SendMessage(List<RdsMessageRecipient> recipients, string text) => Record(nameof(SendMessage), recipients, text);
	public bool RemoveRdServer(RdsServer server) => Answer<bool>(nameof(RemoveRdServer), server);
	public string GetServerNetBiosName(string fqdName) => Answer<string>(nameof(GetServerNetBiosName), fqdName);
	public string GetServerIp(string serverName) => Answer<string>(nameof(GetServerIp), serverName);
	public RdsFullDesktopSettings GetFullDesktopSettings(string collectionAlias) => Answer<RdsFullDesktopSettings>(nameof(GetFullDesktopSettings), collectionAlias);
	public ExternalLogResult<bool> DuoInstalled(string server) => Answer<ExternalLogResult<bool>>(nameof(DuoInstalled), server);
	public ExternalLog SetFullDesktopSettings(string collectionAlias, RdsFullDesktopSettings settings) => Answer<ExternalLog>(nameof(SetFullDesktopSettings), collectionAlias, settings);
	public string GetRdsCollectionAlias(string collectionName) => Answer<string>(nameof(GetRdsCollectionAlias), collectionName);
	public string GetGatewayExternalFqdn() => Answer<string>(nameof(GetGatewayExternalFqdn));
}
