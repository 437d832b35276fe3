using System.Collections.Generic;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Providers.Base.RemoteDesktopServices
{
    /// <summary>
    /// Remote Desktop Services provider: the operations that Core.Server's RemoteDesktopServicesController forwards to.
    /// CheckRdsServerAvaliable keeps the spelling the controller calls.
    /// </summary>
    public interface IRemoteDesktopServices
    {
        ExternalLogResult<string> CreateCollection(string organizationId, RdsCollection collection, OrganizationO365Settings o365Settings);
        ExternalLog EditRdsCollectionSettings(string organizationId, RdsCollection collection, OrganizationO365Settings o365Settings);
        void UpdateRdsCollectionCustomSettings(RdsCollection collection);
        void SetRdsCollectionUserProfileDisk(RdsCollectionProfileDisk profileDisk, string collectionName, bool enable);
        List<RdsUserSession> GetRdsUserSessions(string collectionName);
        bool AddRdsServersToDeployment(RdsServer[] servers);
        RdsCollection GetCollection(string collectionName);
        bool RemoveCollection(string organizationId, string collectionName, IList<RdsServer> servers, OrganizationO365Settings o365Settings);
        ExternalLog SetUsersInCollection(string organizationId, string collectionName, IEnumerable<string> users, OrganizationO365Settings o365Settings);
        void AddSessionHostServerToCollection(string organizationId, string collectionName, RdsServer server, OrganizationO365Settings o365Settings);
        void AddSessionHostServersToCollection(string organizationId, string collectionName, IEnumerable<RdsServer> servers, OrganizationO365Settings o365Settings);
        void RemoveSessionHostServerFromCollection(string organizationId, string collectionName, RdsServer server, OrganizationO365Settings o365Settings);
        void RemoveSessionHostServersFromCollection(string organizationId, string collectionName, IEnumerable<RdsServer> servers, OrganizationO365Settings o365Settings);
        void SetRdServerNewConnectionAllowed(bool newConnectionAllowed, RdsServer server);
        List<string> GetRemoteInstalledPrograms(string collectionName, string[] servers);
        List<StartMenuApp> GetAvailableRemoteApplications(string collectionName);
        List<RemoteApplication> GetCollectionRemoteApplications(string collectionName);
        ResultObject AddRemoteApplication(string collectionName, RemoteApplication remoteApp);
        bool AddRemoteApplications(string collectionName, List<RemoteApplication> remoteApps);
        bool RemoveRemoteApplication(string collectionName, RemoteApplication remoteApp);
        bool AddSessionHostFeatureToServer(string hostName);
        bool CheckSessionHostFeatureInstallation(string hostName);
        bool CheckServerAvailability(string hostName);
        string GetDomainName();
        void InstallChocoPackageOnServer(string hostName, ChocoPackage package);
        void UninstallChocoPackageOnServer(string hostName, ChocoPackage package);
        void UpgradeChocoPackageOnServer(string hostName, ChocoPackage package);
        string[] GetApplicationUserGroups(string collectionName, string applicationName);
        bool SetApplicationUserGroups(string collectionName, RemoteApplication remoteApp, string[] userGroups);
        bool CheckRdsServerAvaliable(string hostname);
        List<string> GetServersExistingInCollections();
        void LogOffRdsUser(string unifiedSessionId, string hostServer);
        List<string> GetRdsCollectionSessionHosts(string collectionName);
        RdsServerInfo GetRdsServerInfo(string serverName);
        RdsServerStatusInfo GetRdsServerStatus(string serverName);
        void ShutDownRdsServer(string serverName);
        void RestartRdsServer(string serverName);
        ExternalLog SaveRdsCollectionLocalAdmins(IList<string> users, IEnumerable<string> hosts, string organizationId, string collectionName, OrganizationO365Settings o365Settings);
        IList<string> GetRdsCollectionLocalAdmins(string organizationId, string collectionName, OrganizationO365Settings o365Settings);
        void MoveRdsServerToTenantOu(RdsServer rdsServer, string organizationId, OrganizationO365Settings o365Settings);
        void RemoveRdsServerFromTenantOu(RdsServer rdsServer, string organizationId, OrganizationO365Settings o365Settings);
        void InstallCertificate(byte[] certificate, string password, List<string> hostNames);
        void MoveSessionHostToRdsOu(RdsServer rdsServer, OrganizationO365Settings o365Settings);
        void ApplyGpo(string organizationId, string collectionName, RdsServerSettings serverSettings, OrganizationO365Settings o365Settings, RdsCollection collection);
        void MoveSessionHostsToCollectionOu(IEnumerable<RdsServer> servers, string collectionName, string organizationId, OrganizationO365Settings o365Settings);
        ImportedRdsCollection GetExistingCollection(string collectionName);
        ExternalLog ImportCollection(string organizationId, RdsCollection collection, IEnumerable<string> users, OrganizationO365Settings o365Settings);
        void SendMessage(List<RdsMessageRecipient> recipients, string text);
        bool RemoveRdServer(RdsServer server);
        string GetServerNetBiosName(string fqdName);
        string GetServerIp(string serverName);
        RdsFullDesktopSettings GetFullDesktopSettings(string collectionAlias);
        ExternalLogResult<bool> DuoInstalled(string server);
        ExternalLog SetFullDesktopSettings(string collectionAlias, RdsFullDesktopSettings settings);
        string GetRdsCollectionAlias(string collectionName);
        string GetGatewayExternalFqdn();
    }
}
