/*
 * Exposes remote desktop operations as POST requests to a remote service, one route per operation
 * under the RemoteDesktopServices prefix. These cover collections, session hosts, remote
 * applications, packages, server power, OU placement, certificates and messaging. Every operation
 * comes as a blocking method and an awaitable method that post the same body to the same route:
 * the awaitable one awaits SendPostRequestAsync from the ServiceProxy base, and the blocking one
 * hands that same call to AsyncHelpers.RunSync. Both then read IsSuccess on the returned result,
 * throw the exception from GetException when it is false, and otherwise return Data or nothing.
 * The class declares no fields, so transport details come from the base class and
 * EnviromentHelper.
 */
using System.Collections.Generic;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Server.Client
{
    /// <summary>
    /// Derives from ServiceProxy, whose SendPostRequestAsync overloads do the sending. The generic
    /// overload is given the expected payload type and the body type, which is object in every call
    /// here, and yields a result carrying Data. The non-generic overload is used where the
    /// operation returns nothing, so its result is read only for IsSuccess and GetException.
    /// </summary>
    public class RemoteDesktopServicesProxy : TalleRex.Base.BaseProxy.Base.ServiceProxy
    {
        /// <summary>
        /// Posts the organization id, the collection and the O365 settings as one anonymous object
        /// to the CreateCollection route, and waits for the reply before returning. Data is itself
        /// an ExternalLogResult&lt;string&gt;, so the caller receives that wrapper rather than a
        /// bare string. A result whose IsSuccess is false never reaches the caller as a value,
        /// because it is turned into an exception first.
        /// </summary>
        public ExternalLogResult<string> CreateCollection(string organizationId, RdsCollection collection, OrganizationO365Settings o365Settings)
        {
            // The anonymous object is created inside the lambda, and C# takes its property names
            // from the variable names. Renaming organizationId, collection or o365Settings
            // therefore also renames the matching property of the posted body, and the same holds
            // for every wrapped body in this class.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExternalLogResult<string>, object>(EnviromentHelper.GetUri("RemoteDesktopServices/CreateCollection"), new { organizationId, collection, o365Settings }));
            // Failure is reported only by throwing. When IsSuccess is false the method never
            // returns, so a caller that must carry on after a failed call has to catch the
            // exception that GetException supplies.
            if (!result.IsSuccess)
                throw result.GetException();
            // On success Data is returned unchanged, with no null check or conversion in this
            // class; every value-returning method below ends the same way.
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of CreateCollection, with the same route, body shape and throw-on-failure
        /// rule, but no thread is blocked while the request is pending. A change to either method's
        /// route string or body members has to be copied to the other, or the two forms will stop
        /// matching.
        /// </summary>
        public async System.Threading.Tasks.Task<ExternalLogResult<string>> CreateCollectionAsync(string organizationId, RdsCollection collection, OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync<ExternalLogResult<string>, object>(EnviromentHelper.GetUri("RemoteDesktopServices/CreateCollection"), new { organizationId, collection, o365Settings });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Sends the same three values as CreateCollection, but to the EditRdsCollectionSettings
        /// route. It expects a plain ExternalLog as the payload instead of an
        /// ExternalLogResult&lt;string&gt;.
        /// </summary>
        public ExternalLog EditRdsCollectionSettings(string organizationId, RdsCollection collection, OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExternalLog, object>(EnviromentHelper.GetUri("RemoteDesktopServices/EditRdsCollectionSettings"), new { organizationId, collection, o365Settings }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Same request as EditRdsCollectionSettings; when IsSuccess is false the returned Task
        /// faults with the exception from GetException instead of yielding the ExternalLog.
        /// </summary>
        public async System.Threading.Tasks.Task<ExternalLog> EditRdsCollectionSettingsAsync(string organizationId, RdsCollection collection, OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync<ExternalLog, object>(EnviromentHelper.GetUri("RemoteDesktopServices/EditRdsCollectionSettings"), new { organizationId, collection, o365Settings });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Posts the collection object itself as the body, with no anonymous wrapper around it. It
        /// uses the non-generic send overload, so there is no Data to return, and success shows
        /// only as the absence of an exception.
        /// </summary>
        public void UpdateRdsCollectionCustomSettings(RdsCollection collection)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/UpdateRdsCollectionCustomSettings"), collection));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// When IsSuccess is false the exception from GetException surfaces as a faulted Task, so
        /// it is raised at the point where the caller awaits.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateRdsCollectionCustomSettingsAsync(RdsCollection collection)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/UpdateRdsCollectionCustomSettings"), collection);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Bundles the profile-disk description, the collection name and the enable flag into one
        /// body. Enabling and disabling share this route and differ only in the boolean sent as
        /// enable.
        /// </summary>
        public void SetRdsCollectionUserProfileDisk(RdsCollectionProfileDisk profileDisk, string collectionName, bool enable)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/SetRdsCollectionUserProfileDisk"), new { profileDisk, collectionName, enable }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable form of SetRdsCollectionUserProfileDisk, with the same three body members and
        /// no payload.
        /// </summary>
        public async System.Threading.Tasks.Task SetRdsCollectionUserProfileDiskAsync(RdsCollectionProfileDisk profileDisk, string collectionName, bool enable)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/SetRdsCollectionUserProfileDisk"), new { profileDisk, collectionName, enable });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Unlike the wrapped calls, collectionName is posted as the bare string, so the body is
        /// that value alone with no property name around it. The string is handed to the send call
        /// as the object body type.
        /// </summary>
        public RdsUserSession[] GetRdsUserSessions(string collectionName)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<RdsUserSession[], object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetRdsUserSessions"), collectionName));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Same bare-string body as GetRdsUserSessions; the session array comes from Data after the
        /// IsSuccess check.
        /// </summary>
        public async System.Threading.Tasks.Task<RdsUserSession[]> GetRdsUserSessionsAsync(string collectionName)
        {
            var result = await SendPostRequestAsync<RdsUserSession[], object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetRdsUserSessions"), collectionName);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Posts the servers array directly as the body and returns the boolean payload. Because an
        /// IsSuccess of false throws, a false return means the call itself succeeded and the
        /// payload was false.
        /// </summary>
        public bool AddRdsServersToDeployment(RdsServer[] servers)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/AddRdsServersToDeployment"), servers));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of AddRdsServersToDeployment. Failed calls fault the Task instead of
        /// returning false.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> AddRdsServersToDeploymentAsync(RdsServer[] servers)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/AddRdsServersToDeployment"), servers);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Fetches one collection by posting its name as a bare string, and returns the
        /// RdsCollection payload from Data.
        /// </summary>
        public RdsCollection GetCollection(string collectionName)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<RdsCollection, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetCollection"), collectionName));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Same bare-string request as GetCollection, awaited instead of run through
        /// AsyncHelpers.RunSync.
        /// </summary>
        public async System.Threading.Tasks.Task<RdsCollection> GetCollectionAsync(string collectionName)
        {
            var result = await SendPostRequestAsync<RdsCollection, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetCollection"), collectionName);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// The servers list is put into the body by reference, alongside the organization id, the
        /// collection name and the O365 settings. The proxy does not copy or check the list first.
        /// </summary>
        public bool RemoveCollection(string organizationId, string collectionName, IList<RdsServer> servers, OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/RemoveCollection"), new { organizationId, collectionName, servers, o365Settings }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of RemoveCollection with the same four body members; a true or false
        /// payload is returned only after IsSuccess passes.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> RemoveCollectionAsync(string organizationId, string collectionName, IList<RdsServer> servers, OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/RemoveCollection"), new { organizationId, collectionName, servers, o365Settings });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// users is an IEnumerable&lt;string&gt; stored in the body as the sequence object itself.
        /// A deferred query passed here is therefore not enumerated when the method is entered, but
        /// only when the body is read during the send.
        /// </summary>
        public ExternalLog SetUsersInCollection(string organizationId, string collectionName, IEnumerable<string> users, OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExternalLog, object>(EnviromentHelper.GetUri("RemoteDesktopServices/SetUsersInCollection"), new { organizationId, collectionName, users, o365Settings }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Same body as SetUsersInCollection, so the same deferred-enumeration rule applies to
        /// users while the request is awaited.
        /// </summary>
        public async System.Threading.Tasks.Task<ExternalLog> SetUsersInCollectionAsync(string organizationId, string collectionName, IEnumerable<string> users, OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync<ExternalLog, object>(EnviromentHelper.GetUri("RemoteDesktopServices/SetUsersInCollection"), new { organizationId, collectionName, users, o365Settings });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Single-server form: the body member is named server, whereas
        /// AddSessionHostServersToCollection sends a member named servers to a different route. The
        /// two calls send differently shaped bodies even when the plural form is given one element.
        /// </summary>
        public void AddSessionHostServerToCollection(string organizationId, string collectionName, RdsServer server, OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/AddSessionHostServerToCollection"), new { organizationId, collectionName, server, o365Settings }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable form of AddSessionHostServerToCollection; it returns nothing and throws
        /// through the Task on failure.
        /// </summary>
        public async System.Threading.Tasks.Task AddSessionHostServerToCollectionAsync(string organizationId, string collectionName, RdsServer server, OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/AddSessionHostServerToCollection"), new { organizationId, collectionName, server, o365Settings });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Posts a whole sequence of servers in one request instead of one call per server. As with
        /// SetUsersInCollection, the sequence is stored unevaluated in the body.
        /// </summary>
        public void AddSessionHostServersToCollection(string organizationId, string collectionName,
            IEnumerable<RdsServer> servers, OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/AddSessionHostServersToCollection"), new { organizationId, collectionName, servers, o365Settings }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable form of the plural add, with the same servers member and the same deferred
        /// reading of the sequence.
        /// </summary>
        public async System.Threading.Tasks.Task AddSessionHostServersToCollectionAsync(string organizationId, string collectionName,
            IEnumerable<RdsServer> servers, OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/AddSessionHostServersToCollection"), new { organizationId, collectionName, servers, o365Settings });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Counterpart of AddSessionHostServerToCollection, with the same four body members, sent
        /// to the removal route; nothing is returned.
        /// </summary>
        public void RemoveSessionHostServerFromCollection(string organizationId, string collectionName, RdsServer server, OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/RemoveSessionHostServerFromCollection"), new { organizationId, collectionName, server, o365Settings }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable single-server removal; failure faults the Task with the exception from
        /// GetException.
        /// </summary>
        public async System.Threading.Tasks.Task RemoveSessionHostServerFromCollectionAsync(string organizationId, string collectionName, RdsServer server, OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/RemoveSessionHostServerFromCollection"), new { organizationId, collectionName, server, o365Settings });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Plural removal in one request; the servers sequence is carried in the body under the
        /// member name servers.
        /// </summary>
        public void RemoveSessionHostServersFromCollection(string organizationId, string collectionName,
            IEnumerable<RdsServer> servers, OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/RemoveSessionHostServersFromCollection"), new { organizationId, collectionName, servers, o365Settings }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable plural removal with the same body shape as its blocking form.
        /// </summary>
        public async System.Threading.Tasks.Task RemoveSessionHostServersFromCollectionAsync(string organizationId, string collectionName,
            IEnumerable<RdsServer> servers, OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/RemoveSessionHostServersFromCollection"), new { organizationId, collectionName, servers, o365Settings });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// The flag comes first both in the parameter list and in the body. Passing false sends
        /// newConnectionAllowed as false for the given server on the same route used to allow
        /// connections again.
        /// </summary>
        public void SetRdServerNewConnectionAllowed(bool newConnectionAllowed, RdsServer server)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/SetRdServerNewConnectionAllowed"), new { newConnectionAllowed, server }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable form of SetRdServerNewConnectionAllowed; the body holds the flag and the
        /// server object.
        /// </summary>
        public async System.Threading.Tasks.Task SetRdServerNewConnectionAllowedAsync(bool newConnectionAllowed, RdsServer server)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/SetRdServerNewConnectionAllowed"), new { newConnectionAllowed, server });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Sends the collection name and an array of server names together in one body. The string
        /// array that comes back is taken from Data.
        /// </summary>
        public string[] GetRemoteInstalledPrograms(string collectionName, string[] servers)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetRemoteInstalledPrograms"), new { collectionName, servers }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Same two-member body as GetRemoteInstalledPrograms, awaited.
        /// </summary>
        public async System.Threading.Tasks.Task<string[]> GetRemoteInstalledProgramsAsync(string collectionName, string[] servers)
        {
            var result = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetRemoteInstalledPrograms"), new { collectionName, servers });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Posts only the collection name, as a bare string. This call expects StartMenuApp items,
        /// while GetCollectionRemoteApplications expects RemoteApplication items from a different
        /// route.
        /// </summary>
        public StartMenuApp[] GetAvailableRemoteApplications(string collectionName)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<StartMenuApp[], object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetAvailableRemoteApplications"), collectionName));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetAvailableRemoteApplications, returning StartMenuApp items.
        /// </summary>
        public async System.Threading.Tasks.Task<StartMenuApp[]> GetAvailableRemoteApplicationsAsync(string collectionName)
        {
            var result = await SendPostRequestAsync<StartMenuApp[], object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetAvailableRemoteApplications"), collectionName);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Posts the collection name bare and returns RemoteApplication items; these are the type
        /// that AddRemoteApplication, RemoveRemoteApplication and SetApplicationUserGroups take as
        /// input.
        /// </summary>
        public RemoteApplication[] GetCollectionRemoteApplications(string collectionName)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<RemoteApplication[], object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetCollectionRemoteApplications"), collectionName));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetCollectionRemoteApplications.
        /// </summary>
        public async System.Threading.Tasks.Task<RemoteApplication[]> GetCollectionRemoteApplicationsAsync(string collectionName)
        {
            var result = await SendPostRequestAsync<RemoteApplication[], object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetCollectionRemoteApplications"), collectionName);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Returns the ResultObject payload from Data. A call can pass the IsSuccess check and
        /// still carry a ResultObject, which the caller must inspect on its own.
        /// </summary>
        public ResultObject AddRemoteApplication(string collectionName, RemoteApplication remoteApp)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri("RemoteDesktopServices/AddRemoteApplication"), new { collectionName, remoteApp }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of AddRemoteApplication; the ResultObject payload is returned only when
        /// IsSuccess is true.
        /// </summary>
        public async System.Threading.Tasks.Task<ResultObject> AddRemoteApplicationAsync(string collectionName, RemoteApplication remoteApp)
        {
            var result = await SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri("RemoteDesktopServices/AddRemoteApplication"), new { collectionName, remoteApp });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Batch form that posts the array under remoteApps and expects a boolean payload, whereas
        /// the single form AddRemoteApplication returns a ResultObject.
        /// </summary>
        public bool AddRemoteApplications(string collectionName, RemoteApplication[] remoteApps)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/AddRemoteApplications"), new { collectionName, remoteApps }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable batch add, with the same remoteApps member and boolean payload.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> AddRemoteApplicationsAsync(string collectionName, RemoteApplication[] remoteApps)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/AddRemoteApplications"), new { collectionName, remoteApps });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Removes one application, sending the whole RemoteApplication object rather than a name,
        /// together with the collection name.
        /// </summary>
        public bool RemoveRemoteApplication(string collectionName, RemoteApplication remoteApp)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/RemoveRemoteApplication"), new { collectionName, remoteApp }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of RemoveRemoteApplication.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> RemoveRemoteApplicationAsync(string collectionName, RemoteApplication remoteApp)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/RemoveRemoteApplication"), new { collectionName, remoteApp });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// hostName is posted as a bare string, and the boolean answer is read from Data.
        /// </summary>
        public bool AddSessionHostFeatureToServer(string hostName)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/AddSessionHostFeatureToServer"), hostName));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of AddSessionHostFeatureToServer.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> AddSessionHostFeatureToServerAsync(string hostName)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/AddSessionHostFeatureToServer"), hostName);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Like every call here, this check is sent as a POST. hostName goes as the bare body and
        /// the boolean comes from Data.
        /// </summary>
        public bool CheckSessionHostFeatureInstallation(string hostName)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/CheckSessionHostFeatureInstallation"), hostName));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of CheckSessionHostFeatureInstallation.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> CheckSessionHostFeatureInstallationAsync(string hostName)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/CheckSessionHostFeatureInstallation"), hostName);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Same shape as CheckRdsServerAvailable, a bare host name in and a boolean out, but each
        /// call has its own route.
        /// </summary>
        public bool CheckServerAvailability(string hostName)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/CheckServerAvailability"), hostName));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of CheckServerAvailability.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> CheckServerAvailabilityAsync(string hostName)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/CheckServerAvailability"), hostName);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Takes no input, yet still posts a body: an empty anonymous object, so even calls with
        /// nothing to send carry a body.
        /// </summary>
        public string GetDomainName()
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetDomainName"), new { }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetDomainName, also posting an empty anonymous object.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetDomainNameAsync()
        {
            var result = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetDomainName"), new { });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Host name and ChocoPackage go in one body. Install, Uninstall and Upgrade all use this
        /// body shape and differ only in the route string.
        /// </summary>
        public void InstallChocoPackageOnServer(string hostName, ChocoPackage package)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/InstallChocoPackageOnServer"), new { hostName, package }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable install; the Task completes once the reply passes the IsSuccess check.
        /// </summary>
        public async System.Threading.Tasks.Task InstallChocoPackageOnServerAsync(string hostName, ChocoPackage package)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/InstallChocoPackageOnServer"), new { hostName, package });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Same hostName and package body as InstallChocoPackageOnServer, sent to the uninstall
        /// route.
        /// </summary>
        public void UninstallChocoPackageOnServer(string hostName, ChocoPackage package)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/UninstallChocoPackageOnServer"), new { hostName, package }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable uninstall with the same two body members.
        /// </summary>
        public async System.Threading.Tasks.Task UninstallChocoPackageOnServerAsync(string hostName, ChocoPackage package)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/UninstallChocoPackageOnServer"), new { hostName, package });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Same body again, sent to the upgrade route; nothing is returned.
        /// </summary>
        public void UpgradeChocoPackageOnServer(string hostName, ChocoPackage package)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/UpgradeChocoPackageOnServer"), new { hostName, package }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable upgrade with the same two body members.
        /// </summary>
        public async System.Threading.Tasks.Task UpgradeChocoPackageOnServerAsync(string hostName, ChocoPackage package)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/UpgradeChocoPackageOnServer"), new { hostName, package });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Identifies the application by name, while SetApplicationUserGroups takes the full
        /// RemoteApplication object plus the groups array.
        /// </summary>
        public string[] GetApplicationUserGroups(string collectionName, string applicationName)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetApplicationUserGroups"), new { collectionName, applicationName }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetApplicationUserGroups, with collectionName and applicationName in
        /// the body.
        /// </summary>
        public async System.Threading.Tasks.Task<string[]> GetApplicationUserGroupsAsync(string collectionName, string applicationName)
        {
            var result = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetApplicationUserGroups"), new { collectionName, applicationName });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Posts the collection name, the RemoteApplication object and the new group names
        /// together, and returns the boolean payload.
        /// </summary>
        public bool SetApplicationUserGroups(string collectionName, RemoteApplication remoteApp, string[] userGroups)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/SetApplicationUserGroups"), new { collectionName, remoteApp, userGroups }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of SetApplicationUserGroups.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> SetApplicationUserGroupsAsync(string collectionName, RemoteApplication remoteApp, string[] userGroups)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/SetApplicationUserGroups"), new { collectionName, remoteApp, userGroups });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Note the parameter is spelled hostname here rather than hostName; it is posted bare, so
        /// the spelling does not reach the body.
        /// </summary>
        public bool CheckRdsServerAvailable(string hostname)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/CheckRdsServerAvailable"), hostname));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of CheckRdsServerAvailable.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> CheckRdsServerAvailableAsync(string hostname)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/CheckRdsServerAvailable"), hostname);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Another input-less call that posts an empty anonymous object and returns a string array
        /// from Data.
        /// </summary>
        public string[] GetServersExistingInCollections()
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetServersExistingInCollections"), new { }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetServersExistingInCollections.
        /// </summary>
        public async System.Threading.Tasks.Task<string[]> GetServersExistingInCollectionsAsync()
        {
            var result = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetServersExistingInCollections"), new { });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Sends the session id together with the host server name, so the body names both the
        /// session and the server that holds it.
        /// </summary>
        public void LogOffRdsUser(string unifiedSessionId, string hostServer)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/LogOffRdsUser"), new { unifiedSessionId, hostServer }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable log-off; failure faults the Task.
        /// </summary>
        public async System.Threading.Tasks.Task LogOffRdsUserAsync(string unifiedSessionId, string hostServer)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/LogOffRdsUser"), new { unifiedSessionId, hostServer });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Posts the collection name bare and returns the host names as a string array.
        /// </summary>
        public string[] GetRdsCollectionSessionHosts(string collectionName)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetRdsCollectionSessionHosts"), collectionName));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetRdsCollectionSessionHosts.
        /// </summary>
        public async System.Threading.Tasks.Task<string[]> GetRdsCollectionSessionHostsAsync(string collectionName)
        {
            var result = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetRdsCollectionSessionHosts"), collectionName);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Posts the server name bare and returns the RdsServerInfo payload.
        /// </summary>
        public RdsServerInfo GetRdsServerInfo(string serverName)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<RdsServerInfo, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetRdsServerInfo"), serverName));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetRdsServerInfo.
        /// </summary>
        public async System.Threading.Tasks.Task<RdsServerInfo> GetRdsServerInfoAsync(string serverName)
        {
            var result = await SendPostRequestAsync<RdsServerInfo, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetRdsServerInfo"), serverName);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Same bare server-name request as GetRdsServerInfo, but to its own route and typed as
        /// RdsServerStatusInfo.
        /// </summary>
        public RdsServerStatusInfo GetRdsServerStatus(string serverName)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<RdsServerStatusInfo, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetRdsServerStatus"), serverName));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetRdsServerStatus.
        /// </summary>
        public async System.Threading.Tasks.Task<RdsServerStatusInfo> GetRdsServerStatusAsync(string serverName)
        {
            var result = await SendPostRequestAsync<RdsServerStatusInfo, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetRdsServerStatus"), serverName);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Uses the non-generic overload. The method returns as soon as the reply passes the
        /// IsSuccess check and does not poll the server afterwards.
        /// </summary>
        public void ShutDownRdsServer(string serverName)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/ShutDownRdsServer"), serverName));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable shutdown with the same bare server-name body.
        /// </summary>
        public async System.Threading.Tasks.Task ShutDownRdsServerAsync(string serverName)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/ShutDownRdsServer"), serverName);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Same bare-name body and the same return rule as ShutDownRdsServer, on the restart route.
        /// </summary>
        public void RestartRdsServer(string serverName)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/RestartRdsServer"), serverName));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable restart.
        /// </summary>
        public async System.Threading.Tasks.Task RestartRdsServerAsync(string serverName)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/RestartRdsServer"), serverName);
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Parameter order differs from most methods here: users and hosts come before
        /// organizationId, and the anonymous body lists its members in that same order.
        /// </summary>
        public ExternalLog SaveRdsCollectionLocalAdmins(IList<string> users, IEnumerable<string> hosts, string organizationId, string collectionName, OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExternalLog, object>(EnviromentHelper.GetUri("RemoteDesktopServices/SaveRdsCollectionLocalAdmins"), new { users, hosts, organizationId, collectionName, o365Settings }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of SaveRdsCollectionLocalAdmins, with the same five body members.
        /// </summary>
        public async System.Threading.Tasks.Task<ExternalLog> SaveRdsCollectionLocalAdminsAsync(IList<string> users, IEnumerable<string> hosts, string organizationId, string collectionName, OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync<ExternalLog, object>(EnviromentHelper.GetUri("RemoteDesktopServices/SaveRdsCollectionLocalAdmins"), new { users, hosts, organizationId, collectionName, o365Settings });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Returns an IList&lt;string&gt; from Data rather than an array, unlike the other
        /// string-list calls in this class.
        /// </summary>
        public IList<string> GetRdsCollectionLocalAdmins(string organizationId, string collectionName, OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<IList<string>, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetRdsCollectionLocalAdmins"), new { organizationId, collectionName, o365Settings }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetRdsCollectionLocalAdmins.
        /// </summary>
        public async System.Threading.Tasks.Task<IList<string>> GetRdsCollectionLocalAdminsAsync(string organizationId, string collectionName, OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync<IList<string>, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetRdsCollectionLocalAdmins"), new { organizationId, collectionName, o365Settings });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Sends the server object, the organization id and the O365 settings;
        /// RemoveRdsServerFromTenantOu uses exactly this body on its own route.
        /// </summary>
        public void MoveRdsServerToTenantOu(RdsServer rdsServer, string organizationId, OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/MoveRdsServerToTenantOu"), new { rdsServer, organizationId, o365Settings }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable form of MoveRdsServerToTenantOu.
        /// </summary>
        public async System.Threading.Tasks.Task MoveRdsServerToTenantOuAsync(RdsServer rdsServer, string organizationId, OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/MoveRdsServerToTenantOu"), new { rdsServer, organizationId, o365Settings });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Same three body members as MoveRdsServerToTenantOu; only the route differs.
        /// </summary>
        public void RemoveRdsServerFromTenantOu(RdsServer rdsServer, string organizationId, OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/RemoveRdsServerFromTenantOu"), new { rdsServer, organizationId, o365Settings }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable form of RemoveRdsServerFromTenantOu.
        /// </summary>
        public async System.Threading.Tasks.Task RemoveRdsServerFromTenantOuAsync(RdsServer rdsServer, string organizationId, OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/RemoveRdsServerFromTenantOu"), new { rdsServer, organizationId, o365Settings });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// The certificate bytes, its password and the target host names travel together in one
        /// body, and the proxy does not inspect or change any of them.
        /// </summary>
        public void InstallCertificate(byte[] certificate, string password, string[] hostNames)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/InstallCertificate"), new { certificate, password, hostNames }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable form of InstallCertificate.
        /// </summary>
        public async System.Threading.Tasks.Task InstallCertificateAsync(byte[] certificate, string password, string[] hostNames)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/InstallCertificate"), new { certificate, password, hostNames });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Unlike the tenant OU calls, this body has no organizationId, only the server and the
        /// O365 settings.
        /// </summary>
        public void MoveSessionHostToRdsOu(RdsServer rdsServer, OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/MoveSessionHostToRdsOu"), new { rdsServer, o365Settings }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable form of MoveSessionHostToRdsOu.
        /// </summary>
        public async System.Threading.Tasks.Task MoveSessionHostToRdsOuAsync(RdsServer rdsServer, OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/MoveSessionHostToRdsOu"), new { rdsServer, o365Settings });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Posts both collectionName and the whole collection object alongside the server settings
        /// and O365 settings. The proxy does not check that the name and the object refer to the
        /// same collection.
        /// </summary>
        public void ApplyGpo(string organizationId, string collectionName, RdsServerSettings serverSettings, OrganizationO365Settings o365Settings, RdsCollection collection)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/ApplyGpo"), new { organizationId, collectionName, serverSettings, o365Settings, collection }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable form of ApplyGpo, with the same five body members.
        /// </summary>
        public async System.Threading.Tasks.Task ApplyGpoAsync(string organizationId, string collectionName, RdsServerSettings serverSettings, OrganizationO365Settings o365Settings, RdsCollection collection)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/ApplyGpo"), new { organizationId, collectionName, serverSettings, o365Settings, collection });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// The server sequence is carried unevaluated in the body, together with the collection
        /// name, the organization id and the O365 settings.
        /// </summary>
        public void MoveSessionHostsToCollectionOu(IEnumerable<RdsServer> servers, string collectionName, string organizationId, OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/MoveSessionHostsToCollectionOu"), new { servers, collectionName, organizationId, o365Settings }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable form of MoveSessionHostsToCollectionOu.
        /// </summary>
        public async System.Threading.Tasks.Task MoveSessionHostsToCollectionOuAsync(IEnumerable<RdsServer> servers, string collectionName, string organizationId, OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/MoveSessionHostsToCollectionOu"), new { servers, collectionName, organizationId, o365Settings });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Posts the collection name bare but returns an ImportedRdsCollection, not the
        /// RdsCollection type that GetCollection returns.
        /// </summary>
        public ImportedRdsCollection GetExistingCollection(string collectionName)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ImportedRdsCollection, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetExistingCollection"), collectionName));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetExistingCollection.
        /// </summary>
        public async System.Threading.Tasks.Task<ImportedRdsCollection> GetExistingCollectionAsync(string collectionName)
        {
            var result = await SendPostRequestAsync<ImportedRdsCollection, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetExistingCollection"), collectionName);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Takes an RdsCollection plus a separate user sequence, and returns the ExternalLog
        /// payload.
        /// </summary>
        public ExternalLog ImportCollection(string organizationId, RdsCollection collection, IEnumerable<string> users, OrganizationO365Settings o365Settings)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExternalLog, object>(EnviromentHelper.GetUri("RemoteDesktopServices/ImportCollection"), new { organizationId, collection, users, o365Settings }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of ImportCollection.
        /// </summary>
        public async System.Threading.Tasks.Task<ExternalLog> ImportCollectionAsync(string organizationId, RdsCollection collection, IEnumerable<string> users, OrganizationO365Settings o365Settings)
        {
            var result = await SendPostRequestAsync<ExternalLog, object>(EnviromentHelper.GetUri("RemoteDesktopServices/ImportCollection"), new { organizationId, collection, users, o365Settings });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// The body member is named recipients explicitly and holds recipients?.ToList(), a list
        /// built from the array. With a null array the null-conditional operator yields null
        /// instead of throwing, so the body then carries a null recipients member.
        /// </summary>
        public void SendMessage(RdsMessageRecipient[] recipients, string text)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/SendMessage"), new { recipients = recipients?.ToList(), text }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Same list conversion and null handling as SendMessage, awaited.
        /// </summary>
        public async System.Threading.Tasks.Task SendMessageAsync(RdsMessageRecipient[] recipients, string text)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("RemoteDesktopServices/SendMessage"), new { recipients = recipients?.ToList(), text });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Posts the RdsServer object itself as the body, with no wrapper, and returns the boolean
        /// payload.
        /// </summary>
        public bool RemoveRdServer(RdsServer server)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/RemoveRdServer"), server));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of RemoveRdServer.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> RemoveRdServerAsync(RdsServer server)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("RemoteDesktopServices/RemoveRdServer"), server);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Posts the fully qualified name bare and returns the string from Data unchanged.
        /// </summary>
        public string GetServerNetBiosName(string fqdName)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetServerNetBiosName"), fqdName));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetServerNetBiosName.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetServerNetBiosNameAsync(string fqdName)
        {
            var result = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetServerNetBiosName"), fqdName);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Posts the server name bare; the address comes back as an unparsed string.
        /// </summary>
        public string GetServerIp(string serverName)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetServerIp"), serverName));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetServerIp.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetServerIpAsync(string serverName)
        {
            var result = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetServerIp"), serverName);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Keyed by collectionAlias rather than a collection name, like SetFullDesktopSettings. The
        /// alias is posted as a bare string.
        /// </summary>
        public RdsFullDesktopSettings GetFullDesktopSettings(string collectionAlias)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<RdsFullDesktopSettings, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetFullDesktopSettings"), collectionAlias));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetFullDesktopSettings.
        /// </summary>
        public async System.Threading.Tasks.Task<RdsFullDesktopSettings> GetFullDesktopSettingsAsync(string collectionAlias)
        {
            var result = await SendPostRequestAsync<RdsFullDesktopSettings, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetFullDesktopSettings"), collectionAlias);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Data is an ExternalLogResult&lt;bool&gt;, so the boolean answer arrives inside that
        /// wrapper rather than as a bare bool.
        /// </summary>
        public ExternalLogResult<bool> DuoInstalled(string server)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExternalLogResult<bool>, object>(EnviromentHelper.GetUri("RemoteDesktopServices/DuoInstalled"), server));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of DuoInstalled.
        /// </summary>
        public async System.Threading.Tasks.Task<ExternalLogResult<bool>> DuoInstalledAsync(string server)
        {
            var result = await SendPostRequestAsync<ExternalLogResult<bool>, object>(EnviromentHelper.GetUri("RemoteDesktopServices/DuoInstalled"), server);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Sends the alias together with the settings object and returns the ExternalLog payload.
        /// </summary>
        public ExternalLog SetFullDesktopSettings(string collectionAlias, RdsFullDesktopSettings settings)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExternalLog, object>(EnviromentHelper.GetUri("RemoteDesktopServices/SetFullDesktopSettings"), new { collectionAlias, settings }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of SetFullDesktopSettings.
        /// </summary>
        public async System.Threading.Tasks.Task<ExternalLog> SetFullDesktopSettingsAsync(string collectionAlias, RdsFullDesktopSettings settings)
        {
            var result = await SendPostRequestAsync<ExternalLog, object>(EnviromentHelper.GetUri("RemoteDesktopServices/SetFullDesktopSettings"), new { collectionAlias, settings });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Posts a collection name bare and returns a string. The settings calls above take a
        /// parameter named collectionAlias instead.
        /// </summary>
        public string GetRdsCollectionAlias(string collectionName)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetRdsCollectionAlias"), collectionName));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetRdsCollectionAlias.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetRdsCollectionAliasAsync(string collectionName)
        {
            var result = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetRdsCollectionAlias"), collectionName);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Input-less call that posts an empty anonymous object and returns the string payload.
        /// </summary>
        public string GetGatewayExternalFqdn()
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetGatewayExternalFqdn"), new { }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetGatewayExternalFqdn, with the same empty body.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetGatewayExternalFqdnAsync()
        {
            var result = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("RemoteDesktopServices/GetGatewayExternalFqdn"), new { });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
    }
}
