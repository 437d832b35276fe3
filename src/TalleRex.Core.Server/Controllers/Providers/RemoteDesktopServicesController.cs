/*
 * Exposes the remote desktop provider's operations as HTTP POST actions that require
 * authorization. Each action passes its call through to one IRemoteDesktopServices member that has
 * the same or nearly the same name. The provider is looked up lazily through the base class's
 * GetProvider and held in a field on the controller instance. Every action follows one path: it
 * logs a start line tagged with ProviderSettings.ProviderName, forwards its arguments unchanged,
 * logs an end line and returns the provider's value. On any exception it logs an error line with
 * the exception and rethrows it, so a failed call never writes an end line and the caller still
 * sees the original failure.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Log;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Server.Controllers.Providers
{
    using Log = TalleRex.Base.Log.Log; // the assembly's global alias Log names the namespace; this file means the class
    /// <summary>
    /// Every action requires authorization under the application's default policy. With the
    /// [controller]/[action] template, the path is the class name without its Controller suffix,
    /// then the method name, for example RemoteDesktopServices/GetCollection. No action overrides
    /// this template, so renaming a method changes its URL.
    /// </summary>
    [Authorize]
    [Route("[controller]/[action]")]
    public class RemoteDesktopServicesController : ApiControllerBase
    {
        /// <summary>
        /// Holds the resolved provider. It stays null until Provider is first read. It is an
        /// instance field, not static, so each controller instance does its own lookup.
        /// </summary>
        private IRemoteDesktopServices _provider;

        /// <summary>
        /// The constructor only hands the service provider to ApiControllerBase. The provider
        /// lookup waits until the Provider property is read. That read happens inside each action's
        /// try block, so a failed lookup is logged under that action's name.
        /// </summary>
        public RemoteDesktopServicesController(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
        }

        private IRemoteDesktopServices Provider
        {
            // The ?? stores the first non-null lookup and reuses it afterwards. If GetProvider
            // returns null, nothing is cached and the lookup runs again on the next read. The
            // calling action then makes a member call on null, which throws inside its try block,
            // is logged and is rethrown.
            get { return _provider ?? (_provider = GetProvider<IRemoteDesktopServices>()); }
        }

        /// <summary>
        /// Reached as POST RemoteDesktopServices/CreateCollection. It forwards the organization id,
        /// collection and O365 settings in the order received. It returns the provider's
        /// ExternalLogResult&lt;string&gt; object itself; the controller reads it only to write the
        /// end log line.
        /// </summary>
        [HttpPost]
        public ExternalLogResult<string> CreateCollection(string organizationId, RdsCollection collection, OrganizationO365Settings o365Settings)
        {
            // Provider is read inside this try, not before it. So a failed provider lookup follows
            // the same log-and-rethrow path as a failure in the provider's own work.
            try
            {
                // With provider name P, this writes 'P' CreateCollection. The quotes keep a
                // provider name that contains spaces visibly separate from the action label.
                Log.WriteStart($"'{ProviderSettings.ProviderName}' CreateCollection");
                var result = Provider.CreateCollection(organizationId, collection, o365Settings);
                // Unlike most actions, this end line also carries the inner Result value. The ?.
                // turns a null result into an empty segment rather than an exception. For example,
                // Result x gives 'P' CreateCollection: x, and a null result gives 'P'
                // CreateCollection: with nothing after the colon.
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' CreateCollection: {result?.Result}");
                return result;
            }
            catch (Exception exception)
            {
                // Only the provider name and action label go into the message text; the exception
                // object is passed separately. None of the organization id, collection or settings
                // is written.
                Log.WriteError($"'{ProviderSettings.ProviderName}' CreateCollection", exception);
                // A bare throw rethrows the same exception with its original stack trace. The
                // request therefore fails as it would without this wrapper; the only addition is
                // the error log entry.
                throw;
            }
        }

        /// <summary>
        /// Takes the same arguments as CreateCollection but returns a plain ExternalLog. Its end
        /// line carries only the label, with no result value.
        /// </summary>
        [HttpPost]
        public ExternalLog EditRdsCollectionSettings(string organizationId, RdsCollection collection,
            OrganizationO365Settings o365Settings)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' EditRdsCollectionSettings");
                var result = Provider.EditRdsCollectionSettings(organizationId, collection, o365Settings);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' EditRdsCollectionSettings");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' EditRdsCollectionSettings", exception);
                throw;
            }
        }

        /// <summary>
        /// This is a void action, so success is signalled only by the call finishing without an
        /// exception. ASP.NET Core then sends an empty response, and the client gets no value back
        /// to confirm the update.
        /// </summary>
        [HttpPost]
        public void UpdateRdsCollectionCustomSettings(RdsCollection collection)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' UpdateRdsCollectionCustomSettings");
                Provider.UpdateRdsCollectionCustomSettings(collection);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' UpdateRdsCollectionCustomSettings");
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' UpdateRdsCollectionCustomSettings", exception);
                throw;
            }
        }

        /// <summary>
        /// The enable flag is passed on as it is; the controller never branches on it, so one
        /// action serves both true and false. Its labels use nameof, which keeps the log text in
        /// step if the method is renamed. Labels written as literals elsewhere in this class do not
        /// update that way.
        /// </summary>
        [HttpPost]
        public void SetRdsCollectionUserProfileDisk(RdsCollectionProfileDisk profileDisk, string collectionName, bool enable)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(SetRdsCollectionUserProfileDisk)}");
                Provider.SetRdsCollectionUserProfileDisk(profileDisk, collectionName, enable);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(SetRdsCollectionUserProfileDisk)}");
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(SetRdsCollectionUserProfileDisk)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Returns the provider's list unchanged. An empty list and a null reference both reach the
        /// client as the provider gave them, because the controller never reads the result.
        /// </summary>
        [HttpPost]
        public List<RdsUserSession> GetRdsUserSessions(string collectionName)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' GetRdsUserSessions");
                var result = Provider.GetRdsUserSessions(collectionName);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' GetRdsUserSessions");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' GetRdsUserSessions", exception);
                throw;
            }
        }

        /// <summary>
        /// The whole array goes to the provider in a single call. A false return is not turned into
        /// an error: it still gets an end line and the request completes normally.
        /// </summary>
        [HttpPost]
        public bool AddRdsServersToDeployment(RdsServer[] servers)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' AddRdsServersToDeployment");
                var result = Provider.AddRdsServersToDeployment(servers);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' AddRdsServersToDeployment");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' AddRdsServersToDeployment", exception);
                throw;
            }
        }

        /// <summary>
        /// Only the collection name is sent to the provider. This action takes no organization id.
        /// </summary>
        [HttpPost]
        public RdsCollection GetCollection(string collectionName)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' GetCollection");
                var result = Provider.GetCollection(collectionName);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' GetCollection");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' GetCollection", exception);
                throw;
            }
        }

        /// <summary>
        /// The IList of servers is handed over as the same list object. The provider's bool outcome
        /// is returned without interpretation, so false reaches the client as a normal response.
        /// </summary>
        [HttpPost]
        public bool RemoveCollection(string organizationId, string collectionName, IList<RdsServer> servers, OrganizationO365Settings o365Settings)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' RemoveCollection");
                var result = Provider.RemoveCollection(organizationId, collectionName, servers, o365Settings);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' RemoveCollection");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' RemoveCollection", exception);
                throw;
            }
        }

        /// <summary>
        /// Takes users as IEnumerable&lt;string&gt; and forwards the same sequence object. The
        /// controller never enumerates it; only the provider does.
        /// </summary>
        [HttpPost]
        public ExternalLog SetUsersInCollection(string organizationId, string collectionName, IEnumerable<string> users, OrganizationO365Settings o365Settings)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' SetUsersInCollection");
                var result = Provider.SetUsersInCollection(organizationId, collectionName, users, o365Settings);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' SetUsersInCollection");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' SetUsersInCollection", exception);
                throw;
            }
        }

        /// <summary>
        /// Single-server counterpart of AddSessionHostServersToCollection. Both put the
        /// organization id, collection name and O365 settings in the same positions. They differ
        /// only in taking one RdsServer or a sequence of them.
        /// </summary>
        [HttpPost]
        public void AddSessionHostServerToCollection(string organizationId, string collectionName, RdsServer server, OrganizationO365Settings o365Settings)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(AddSessionHostServerToCollection)}");
                Provider.AddSessionHostServerToCollection(organizationId, collectionName, server, o365Settings);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(AddSessionHostServerToCollection)}");
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(AddSessionHostServerToCollection)}", exception);
                throw;
            }
        }

        /// <summary>
        /// The sequence goes whole into one provider call. The start and end lines bracket the
        /// entire batch, not each server in it.
        /// </summary>
        [HttpPost]
        public void AddSessionHostServersToCollection(string organizationId, string collectionName, IEnumerable<RdsServer> servers, OrganizationO365Settings o365Settings)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(AddSessionHostServersToCollection)}");
                Provider.AddSessionHostServersToCollection(organizationId, collectionName, servers, o365Settings);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(AddSessionHostServersToCollection)}");
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(AddSessionHostServersToCollection)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Same parameter shape as AddSessionHostServerToCollection. Because the action is void,
        /// only an exception reports a failure.
        /// </summary>
        [HttpPost]
        public void RemoveSessionHostServerFromCollection(string organizationId, string collectionName, RdsServer server , OrganizationO365Settings o365Settings)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(RemoveSessionHostServerFromCollection)}");
                Provider.RemoveSessionHostServerFromCollection(organizationId, collectionName, server, o365Settings);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(RemoveSessionHostServerFromCollection)}");
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(RemoveSessionHostServerFromCollection)}", exception);
                throw;
            }
        }

        /// <summary>
        /// A batch failure produces one error line for the whole call. This layer records no
        /// progress for individual servers before rethrowing.
        /// </summary>
        [HttpPost]
        public void RemoveSessionHostServersFromCollection(string organizationId, string collectionName, IEnumerable<RdsServer> servers, OrganizationO365Settings o365Settings)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(RemoveSessionHostServersFromCollection)}");
                Provider.RemoveSessionHostServersFromCollection(organizationId, collectionName, servers, o365Settings);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(RemoveSessionHostServersFromCollection)}");
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(RemoveSessionHostServersFromCollection)}", exception);
                throw;
            }
        }

        /// <summary>
        /// The flag comes first and the server second, matching the provider call. The controller
        /// does not inspect the flag, so one route carries both values.
        /// </summary>
        [HttpPost]
        public void SetRdServerNewConnectionAllowed(bool newConnectionAllowed, RdsServer server)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(SetRdServerNewConnectionAllowed)}");
                Provider.SetRdServerNewConnectionAllowed(newConnectionAllowed, server);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(SetRdServerNewConnectionAllowed)}");
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(SetRdServerNewConnectionAllowed)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Servers arrive here as a string array of names, not as RdsServer objects. Both the
        /// collection name and the array reach the provider unchanged.
        /// </summary>
        [HttpPost]
        public List<string> GetRemoteInstalledPrograms(string collectionName, string[] servers)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(GetRemoteInstalledPrograms)}");
                var result = Provider.GetRemoteInstalledPrograms(collectionName, servers);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(GetRemoteInstalledPrograms)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(GetRemoteInstalledPrograms)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Returns StartMenuApp entries for the named collection, passed through unchanged.
        /// </summary>
        [HttpPost]
        public List<StartMenuApp> GetAvailableRemoteApplications(string collectionName)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(GetAvailableRemoteApplications)}");
                var result = Provider.GetAvailableRemoteApplications(collectionName);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(GetAvailableRemoteApplications)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(GetAvailableRemoteApplications)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Keyed by collection name like GetAvailableRemoteApplications, but it returns
        /// RemoteApplication objects instead of StartMenuApp entries.
        /// </summary>
        [HttpPost]
        public List<RemoteApplication> GetCollectionRemoteApplications(string collectionName)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(GetCollectionRemoteApplications)}");
                var result = Provider.GetCollectionRemoteApplications(collectionName);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(GetCollectionRemoteApplications)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(GetCollectionRemoteApplications)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Returns a ResultObject rather than a bool. Whatever the provider puts in it reaches the
        /// client in the response body; the controller neither checks nor changes it.
        /// </summary>
        [HttpPost]
        public ResultObject AddRemoteApplication(string collectionName, RemoteApplication remoteApp)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(AddRemoteApplication)}");
                var result = Provider.AddRemoteApplication(collectionName, remoteApp);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(AddRemoteApplication)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(AddRemoteApplication)}", exception);
                throw;
            }
        }

        /// <summary>
        /// List form of AddRemoteApplication. It returns a single bool for the whole list, so this
        /// action gives no result for each application separately.
        /// </summary>
        [HttpPost]
        public bool AddRemoteApplications(string collectionName, List<RemoteApplication> remoteApps)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(AddRemoteApplications)}");
                var result = Provider.AddRemoteApplications(collectionName, remoteApps);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(AddRemoteApplications)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(AddRemoteApplications)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Passes the whole RemoteApplication object to the provider, not just a name, along with
        /// the collection name. The provider's bool is returned as is.
        /// </summary>
        [HttpPost]
        public bool RemoveRemoteApplication(string collectionName, RemoteApplication remoteApp)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(RemoveRemoteApplication)}");
                bool result = Provider.RemoveRemoteApplication(collectionName, remoteApp);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(RemoveRemoteApplication)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(RemoveRemoteApplication)}", exception);
                throw;
            }
        }

        /// <summary>
        /// The target server is identified only by its host name string.
        /// </summary>
        [HttpPost]
        public bool AddSessionHostFeatureToServer(string hostName)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(AddSessionHostFeatureToServer)}");
                bool result = Provider.AddSessionHostFeatureToServer(hostName);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(AddSessionHostFeatureToServer)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(AddSessionHostFeatureToServer)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Takes the same host name input as AddSessionHostFeatureToServer. The controller keeps no
        /// state between the two actions, so each call gets its answer fresh from the provider.
        /// </summary>
        [HttpPost]
        public bool CheckSessionHostFeatureInstallation(string hostName)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(CheckSessionHostFeatureInstallation)}");
                bool result = Provider.CheckSessionHostFeatureInstallation(hostName);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(CheckSessionHostFeatureInstallation)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(CheckSessionHostFeatureInstallation)}", exception);
                throw;
            }
        }

        /// <summary>
        /// A false from the provider comes back as false. If the provider throws instead, the
        /// client gets the exception path, not false.
        /// </summary>
        [HttpPost]
        public bool CheckServerAvailability(string hostName)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(CheckServerAvailability)}");
                bool result = Provider.CheckServerAvailability(hostName);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(CheckServerAvailability)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(CheckServerAvailability)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Takes no arguments but is still POST only, like every action in this class.
        /// </summary>
        [HttpPost]
        public string GetDomainName()
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(GetDomainName)}");
                var result = Provider.GetDomainName();
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(GetDomainName)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(GetDomainName)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Install, uninstall and upgrade share one shape: a host name plus a ChocoPackage. They
        /// differ only in which provider member they call, and none of them returns a value.
        /// </summary>
        [HttpPost]
        public void InstallChocoPackageOnServer(string hostName, ChocoPackage package)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(InstallChocoPackageOnServer)}");
                Provider.InstallChocoPackageOnServer(hostName, package);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(InstallChocoPackageOnServer)}");
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(InstallChocoPackageOnServer)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Same arguments as InstallChocoPackageOnServer. Its log lines use nameof for this
        /// method's own name, so the two actions can be told apart in the log.
        /// </summary>
        [HttpPost]
        public void UninstallChocoPackageOnServer(string hostName, ChocoPackage package)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(UninstallChocoPackageOnServer)}");
                Provider.UninstallChocoPackageOnServer(hostName, package);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(UninstallChocoPackageOnServer)}");
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(UninstallChocoPackageOnServer)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Same arguments as the install and uninstall actions. Failure shows only as a rethrown
        /// exception.
        /// </summary>
        [HttpPost]
        public void UpgradeChocoPackageOnServer(string hostName, ChocoPackage package)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(UpgradeChocoPackageOnServer)}");
                Provider.UpgradeChocoPackageOnServer(hostName, package);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(UpgradeChocoPackageOnServer)}");
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(UpgradeChocoPackageOnServer)}", exception);
                throw;
            }
        }

        /// <summary>
        /// The log lines use the label GetApplicationUsers, not this method's name. Search the logs
        /// for that text when tracing this action.
        /// </summary>
        [HttpPost]
        public string[] GetApplicationUserGroups(string collectionName, string applicationName)
        {
            try
            {
                // This literal label stays as it is when the method is renamed, because it is not
                // produced by nameof.
                Log.WriteStart($"'{ProviderSettings.ProviderName}' GetApplicationUsers");
                var result = Provider.GetApplicationUserGroups(collectionName, applicationName);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' GetApplicationUsers");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' GetApplicationUsers", exception);
                throw;
            }
        }

        /// <summary>
        /// The log label here is SetApplicationUsers. The full userGroups array goes to the
        /// provider in one call, with the RemoteApplication object rather than the application name
        /// used by GetApplicationUserGroups.
        /// </summary>
        [HttpPost]
        public bool SetApplicationUserGroups(string collectionName, RemoteApplication remoteApp, string[] userGroups)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' SetApplicationUsers");
                var result = Provider.SetApplicationUserGroups(collectionName, remoteApp, userGroups);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' SetApplicationUsers");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' SetApplicationUsers", exception);
                throw;
            }
        }

        /// <summary>
        /// The route uses this method's name, which is spelled differently from the provider member
        /// it calls. The log labels come from nameof, so they match the route, not the provider
        /// member.
        /// </summary>
        [HttpPost]
        public bool CheckRdsServerAvailable(string hostname)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(CheckRdsServerAvailable)}");
                bool result = Provider.CheckRdsServerAvaliable(hostname);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(CheckRdsServerAvailable)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(CheckRdsServerAvailable)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Takes no arguments and returns server names as plain strings, passed through unchanged.
        /// </summary>
        [HttpPost]
        public List<string> GetServersExistingInCollections()
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(GetServersExistingInCollections)}");
                var result = Provider.GetServersExistingInCollections();
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(GetServersExistingInCollections)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(GetServersExistingInCollections)}", exception);
                throw;
            }
        }

        /// <summary>
        /// The session id and the host server arrive as two separate strings. They are forwarded
        /// without any check here that they belong together.
        /// </summary>
        [HttpPost]
        public void LogOffRdsUser(string unifiedSessionId, string hostServer)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(LogOffRdsUser)}");
                Provider.LogOffRdsUser(unifiedSessionId, hostServer);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(LogOffRdsUser)}");
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(LogOffRdsUser)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Returns host names for one collection, as strings rather than RdsServer objects.
        /// </summary>
        [HttpPost]
        public List<string> GetRdsCollectionSessionHosts(string collectionName)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(GetRdsCollectionSessionHosts)}");
                var result = Provider.GetRdsCollectionSessionHosts(collectionName);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(GetRdsCollectionSessionHosts)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(GetRdsCollectionSessionHosts)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Returns an RdsServerInfo for a server name. GetRdsServerStatus takes the same input but
        /// returns a separate type, RdsServerStatusInfo.
        /// </summary>
        [HttpPost]
        public RdsServerInfo GetRdsServerInfo(string serverName)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(GetRdsServerInfo)}");
                var result = Provider.GetRdsServerInfo(serverName);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(GetRdsServerInfo)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(GetRdsServerInfo)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Same input as GetRdsServerInfo, with the result returned unchanged.
        /// </summary>
        [HttpPost]
        public RdsServerStatusInfo GetRdsServerStatus(string serverName)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(GetRdsServerStatus)}");
                var result = Provider.GetRdsServerStatus(serverName);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(GetRdsServerStatus)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(GetRdsServerStatus)}", exception);
                throw;
            }
        }

        /// <summary>
        /// This layer adds no confirmation step or wait. The request finishes as soon as the
        /// provider call returns.
        /// </summary>
        [HttpPost]
        public void ShutDownRdsServer(string serverName)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(ShutDownRdsServer)}");
                Provider.ShutDownRdsServer(serverName);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(ShutDownRdsServer)}");
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(ShutDownRdsServer)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Same shape as ShutDownRdsServer, with only the provider member differing.
        /// </summary>
        [HttpPost]
        public void RestartRdsServer(string serverName)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(RestartRdsServer)}");
                Provider.RestartRdsServer(serverName);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(RestartRdsServer)}");
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(RestartRdsServer)}", exception);
                throw;
            }
        }

        /// <summary>
        /// The parameters begin with users and hosts, while most actions here begin with
        /// organizationId. The provider call uses the same order, so keep both in step when
        /// editing.
        /// </summary>
        [HttpPost]
        public ExternalLog SaveRdsCollectionLocalAdmins(IList<string> users, IEnumerable<string> hosts, string organizationId, string collectionName, OrganizationO365Settings o365Settings)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(SaveRdsCollectionLocalAdmins)}");
                var result = Provider.SaveRdsCollectionLocalAdmins(users, hosts, organizationId, collectionName, o365Settings);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(SaveRdsCollectionLocalAdmins)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(SaveRdsCollectionLocalAdmins)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Returns the provider's IList unchanged. The three identifying arguments are forwarded in
        /// their received order.
        /// </summary>
        [HttpPost]
        public IList<string> GetRdsCollectionLocalAdmins(string organizationId, string collectionName, OrganizationO365Settings o365Settings)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(GetRdsCollectionLocalAdmins)}");
                var result = Provider.GetRdsCollectionLocalAdmins(organizationId, collectionName, o365Settings);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(GetRdsCollectionLocalAdmins)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(GetRdsCollectionLocalAdmins)}", exception);
                throw;
            }
        }

        /// <summary>
        /// The start and end lines use nameof, but the error line uses the literal
        /// MoveRdsServerToTenantOU with different capitals. A case-sensitive log search for one
        /// form misses the other.
        /// </summary>
        [HttpPost]
        public void MoveRdsServerToTenantOu(RdsServer rdsServer, string organizationId, OrganizationO365Settings o365Settings)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(MoveRdsServerToTenantOu)}");
                Provider.MoveRdsServerToTenantOu(rdsServer, organizationId, o365Settings);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(MoveRdsServerToTenantOu)}");
            }
            catch (Exception exception)
            {
                // This is the only line of the action whose label is not produced by nameof.
                Log.WriteError($"'{ProviderSettings.ProviderName}' MoveRdsServerToTenantOU", exception);
                throw;
            }
        }

        /// <summary>
        /// All three log lines use the literal label RemoveRdsServerFromTenantOU, so its capitals
        /// differ from the method name and route.
        /// </summary>
        [HttpPost]
        public void RemoveRdsServerFromTenantOu(RdsServer rdsServer, string organizationId, OrganizationO365Settings o365Settings)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' RemoveRdsServerFromTenantOU");
                Provider.RemoveRdsServerFromTenantOu(rdsServer, organizationId, o365Settings);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' RemoveRdsServerFromTenantOU");
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' RemoveRdsServerFromTenantOU", exception);
                throw;
            }
        }

        /// <summary>
        /// Only the provider name and action label are written in the three log lines. The
        /// certificate bytes, password and host list are not included in any of them.
        /// </summary>
        [HttpPost]
        public void InstallCertificate(byte[] certificate, string password, List<string> hostNames)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(InstallCertificate)}");
                Provider.InstallCertificate(certificate, password, hostNames);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(InstallCertificate)}");
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(InstallCertificate)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Unlike the tenant OU actions, this one takes no organization id. Only the server and the
        /// O365 settings are forwarded.
        /// </summary>
        [HttpPost]
        public void MoveSessionHostToRdsOu(RdsServer rdsServer, OrganizationO365Settings o365Settings)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' MoveSessionHostToRdsOU");
                Provider.MoveSessionHostToRdsOu(rdsServer, o365Settings);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' MoveSessionHostToRdsOU");
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' MoveSessionHostToRdsOU", exception);
                throw;
            }
        }

        /// <summary>
        /// Receives both collectionName and a full RdsCollection and forwards both. The controller
        /// does not compare them. Start and end lines use nameof ApplyGpo, while the error line
        /// uses the literal ApplyGPO.
        /// </summary>
        [HttpPost]
        public void ApplyGpo(string organizationId, string collectionName, RdsServerSettings serverSettings, OrganizationO365Settings o365Settings, RdsCollection collection)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(ApplyGpo)}");
                Provider.ApplyGpo(organizationId, collectionName, serverSettings, o365Settings, collection);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(ApplyGpo)}");
            }
            catch (Exception exception)
            {
                // The literal's capitals differ from the start and end labels, so a case-sensitive
                // log search must cover both forms.
                Log.WriteError($"'{ProviderSettings.ProviderName}' ApplyGPO", exception);
                throw;
            }
        }

        /// <summary>
        /// Here the servers come first and the collection name second, unlike the add and remove
        /// actions. Its three labels are literals ending in OU.
        /// </summary>
        [HttpPost]
        public void MoveSessionHostsToCollectionOu(IEnumerable<RdsServer> servers, string collectionName, string organizationId, OrganizationO365Settings o365Settings)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' MoveSessionHostsToCollectionOU");
                Provider.MoveSessionHostsToCollectionOu(servers, collectionName, organizationId, o365Settings);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' MoveSessionHostsToCollectionOU");
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' MoveSessionHostsToCollectionOU", exception);
                throw;
            }
        }

        /// <summary>
        /// Returns an ImportedRdsCollection, a different type from the RdsCollection returned by
        /// GetCollection for the same kind of input.
        /// </summary>
        [HttpPost]
        public ImportedRdsCollection GetExistingCollection(string collectionName)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(GetExistingCollection)}");
                var result = Provider.GetExistingCollection(collectionName);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(GetExistingCollection)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(GetExistingCollection)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Shaped like SetUsersInCollection, but it carries a full RdsCollection instead of a
        /// collection name. The users sequence is forwarded without being enumerated here.
        /// </summary>
        [HttpPost]
        public ExternalLog ImportCollection(string organizationId, RdsCollection collection, IEnumerable<string> users, OrganizationO365Settings o365Settings)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(ImportCollection)}");
                var result = Provider.ImportCollection(organizationId, collection, users, o365Settings);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(ImportCollection)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(ImportCollection)}", exception);
                throw;
            }
        }

        /// <summary>
        /// The message text and recipient list are sent to the provider but are not written to the
        /// log.
        /// </summary>
        [HttpPost]
        public void SendMessage(List<RdsMessageRecipient> recipients, string text)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(SendMessage)}");
                Provider.SendMessage(recipients, text);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(SendMessage)}");
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(SendMessage)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Returns the provider's bool. A false outcome still logs an end line and completes the
        /// request normally.
        /// </summary>
        [HttpPost]
        public bool RemoveRdServer(RdsServer server)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(RemoveRdServer)}");
                var result = Provider.RemoveRdServer(server);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(RemoveRdServer)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(RemoveRdServer)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Takes a fully qualified name and returns a string from the provider. This layer does no
        /// parsing or validation of either.
        /// </summary>
        [HttpPost]
        public string GetServerNetBiosName(string fqdName)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(GetServerNetBiosName)}");
                var result = Provider.GetServerNetBiosName(fqdName);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(GetServerNetBiosName)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(GetServerNetBiosName)}", exception);
                throw;
            }
        }

        /// <summary>
        /// The result is a string, not a parsed address. Whatever text the provider returns,
        /// including null, reaches the client unchanged.
        /// </summary>
        [HttpPost]
        public string GetServerIp(string serverName)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(GetServerIp)}");
                var result = Provider.GetServerIp(serverName);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(GetServerIp)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(GetServerIp)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Keyed by a collectionAlias parameter rather than the collectionName used by most
        /// collection actions here.
        /// </summary>
        [HttpPost]
        public RdsFullDesktopSettings GetFullDesktopSettings(string collectionAlias)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(GetFullDesktopSettings)}");
                var result = Provider.GetFullDesktopSettings(collectionAlias);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(GetFullDesktopSettings)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(GetFullDesktopSettings)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Returns ExternalLogResult&lt;bool&gt;. Unlike CreateCollection, this end line omits the
        /// inner Result value, so the log does not show the outcome.
        /// </summary>
        [HttpPost]
        public ExternalLogResult<bool> DuoInstalled(string server)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(DuoInstalled)}");
                var result = Provider.DuoInstalled(server);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(DuoInstalled)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(DuoInstalled)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Takes the same alias key as GetFullDesktopSettings plus the settings to apply. It
        /// returns an ExternalLog rather than echoing the settings back.
        /// </summary>
        [HttpPost]
        public ExternalLog SetFullDesktopSettings(string collectionAlias, RdsFullDesktopSettings settings)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(SetFullDesktopSettings)}");
                var result = Provider.SetFullDesktopSettings(collectionAlias, settings);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(SetFullDesktopSettings)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(SetFullDesktopSettings)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Takes a collection name and returns the provider's string unchanged.
        /// </summary>
        [HttpPost]
        public string GetRdsCollectionAlias(string collectionName)
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(GetRdsCollectionAlias)}");
                var result = Provider.GetRdsCollectionAlias(collectionName);
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(GetRdsCollectionAlias)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(GetRdsCollectionAlias)}", exception);
                throw;
            }
        }

        /// <summary>
        /// Takes no arguments and returns the provider's string unchanged. As with every action
        /// here, a failure is logged once and rethrown.
        /// </summary>
        [HttpPost]
        public string GetGatewayExternalFqdn()
        {
            try
            {
                Log.WriteStart($"'{ProviderSettings.ProviderName}' {nameof(GetGatewayExternalFqdn)}");
                var result = Provider.GetGatewayExternalFqdn();
                Log.WriteEnd($"'{ProviderSettings.ProviderName}' {nameof(GetGatewayExternalFqdn)}");
                return result;
            }
            catch (Exception exception)
            {
                Log.WriteError($"'{ProviderSettings.ProviderName}' {nameof(GetGatewayExternalFqdn)}", exception);
                throw;
            }
        }
    }
}
