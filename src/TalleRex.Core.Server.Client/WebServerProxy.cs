/*
 * Wraps each remote WebServer operation in a pair of client methods, one blocking and one
 * returning a Task, and both members of a pair send the same request. Each method builds its
 * target with EnviromentHelper.GetUri from "WebServer/" plus its own name without the Async
 * suffix. It posts one of three payloads: an anonymous object whose property names copy the
 * parameter names, an empty object when there are no parameters, or a single argument as it is. It
 * then throws the exception from GetException if IsSuccess is false, and otherwise returns Data,
 * or nothing for void methods. The class declares no fields, so each call stands alone apart from
 * the inherited helpers.
 */
using System.Threading.Tasks;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.Web;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Common;

// This source code was auto-generated.
namespace TalleRex.Core.Server.Client
{
    using TalleRex.Base.BaseProxy.Base;
    using TalleRex.Base.BaseProxy.Base.Models;
    using TalleRex.Base.BaseProxy.Helpers;

    /// <summary>
    /// Client proxy whose members all follow one template: build the URI, post, check IsSuccess,
    /// then throw or return. SendPostRequestAsync and EnviromentHelper are not declared here and
    /// are reached without qualification or through this, so they come from ServiceProxy. A new
    /// endpoint needs a sync and an async member with the same path string and the same payload
    /// shape; if the two drift apart, they behave differently for the same call.
    /// </summary>
    public class WebServerProxy : ServiceProxy
    {
    /// <summary>
    /// The caller waits here, because RunSync hands back a finished response that is read at once.
    /// The payload is an empty anonymous object rather than null, the same as in IsUnixHostAsync.
    /// Data is a bool, so the call returns true or false only when IsSuccess holds.
    /// </summary>
    public System.Boolean IsUnixHost()
      {
        ///<inheritdoc cref="IsUnixHostAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("WebServer/IsUnixHost"),new { }));
        // IsSuccess must be checked before Data is touched. A failed call throws the exception
        // built by GetException, so callers never receive a Data value from a failed response.
        // Because this throw sits outside the RunSync lambda, the exception reaches the caller as
        // it is and not wrapped by the task machinery.
        if (!response.IsSuccess)
            throw response.GetException();
        // Reached only on success. For a bool result, whatever value Data holds is passed straight
        // through without any further check.
        return response.Data;
      }

        /// <summary>
        /// Awaits the same call that IsUnixHost runs through RunSync. A failure is thrown inside
        /// this async method, so it faults the returned Task and surfaces when the caller awaits
        /// it, not at the moment the method is called.
        /// </summary>
        public async Task<System.Boolean> IsUnixHostAsync()
        {

            // The path string has to match the one in IsUnixHost exactly; GetUri is the only place
            // where the relative path becomes the address that is posted to.
            var response = await SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("WebServer/IsUnixHost"), new { });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Nothing on the client ties this answer to IsUnixHost. Each flag comes from its own request,
    /// so the two values can only be compared after both calls have succeeded, and this code never
    /// checks whether they agree.
    /// </summary>
    public System.Boolean IsWindowsHost()
      {
        ///<inheritdoc cref="IsWindowsHostAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("WebServer/IsWindowsHost"),new { }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        /// <summary>
        /// Async twin of IsWindowsHost, with the same empty payload and the same bool result read
        /// from Data after the success check.
        /// </summary>
        public async Task<System.Boolean> IsWindowsHostAsync()
        {

            var response = await SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("WebServer/IsWindowsHost"), new { });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Returns the Platforms enum value carried in Data. No mapping or validation happens here, so
    /// whatever the response holds for that enum is returned unchanged.
    /// </summary>
    public TalleRex.Providers.Base.OS.Platforms HostPlatform()
      {
        ///<inheritdoc cref="HostPlatformAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.OS.Platforms, object>(this.EnviromentHelper.GetUri("WebServer/HostPlatform"),new { }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        /// <summary>
        /// Same request as HostPlatform, awaited. A failure faults the returned Task with the
        /// exception from GetException.
        /// </summary>
        public async Task<TalleRex.Providers.Base.OS.Platforms> HostPlatformAsync()
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.OS.Platforms, object>(this.EnviromentHelper.GetUri("WebServer/HostPlatform"), new { });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Reads an HttpServers value from Data. The pattern is the same as HostPlatform: empty
    /// payload, success check, direct return.
    /// </summary>
    public TalleRex.Providers.Base.Web.HttpServers HostServer()
      {
        ///<inheritdoc cref="HostServerAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.HttpServers, object>(this.EnviromentHelper.GetUri("WebServer/HostServer"),new { }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        /// <summary>
        /// Async twin of HostServer. Keep the generic arguments, HttpServers and object, identical
        /// to the sync member so both read the same type from Data.
        /// </summary>
        public async Task<TalleRex.Providers.Base.Web.HttpServers> HostServerAsync()
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.HttpServers, object>(this.EnviromentHelper.GetUri("WebServer/HostServer"), new { });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Data is typed as System.Version, a reference type. No null check is made after a successful
    /// response, so a null Data reaches the caller as null.
    /// </summary>
    public System.Version HostVersion()
      {
        ///<inheritdoc cref="HostVersionAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.Version, object>(this.EnviromentHelper.GetUri("WebServer/HostVersion"),new { }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        /// <summary>
        /// Awaits the HostVersion request. As in every async member here, the only branch is the
        /// IsSuccess check, and there is no retry.
        /// </summary>
        public async Task<System.Version> HostVersionAsync()
        {

            var response = await SendPostRequestAsync<System.Version, object>(this.EnviromentHelper.GetUri("WebServer/HostVersion"), new { });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Uses the overload without type arguments because nothing is read back, so success is known
    /// only from the absence of an exception. The posted object has three properties named siteId,
    /// accountName and accountPassword, and the password travels as one of them.
    /// </summary>
    public void GrantWebDeployPublishingAccess(string siteId, string accountName, string accountPassword)
      {
        ///<inheritdoc cref="GrantWebDeployPublishingAccessAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/GrantWebDeployPublishingAccess"),new { siteId, accountName, accountPassword }));
        // The void members still check IsSuccess. Without this check a failed grant would return
        // normally and the caller could not tell it apart from a grant that worked.
        if (!response.IsSuccess)
            throw response.GetException();
      }

        /// <summary>
        /// Async twin of GrantWebDeployPublishingAccess. The anonymous object must keep the same
        /// three parameter names, since renaming a parameter renames the posted property.
        /// </summary>
        public async Task GrantWebDeployPublishingAccessAsync(string siteId, string accountName, string accountPassword)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/GrantWebDeployPublishingAccess"), new { siteId, accountName, accountPassword });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Counterpart payload with only siteId and accountName and no password. It is a void call, so
    /// only a thrown exception reports a failure.
    /// </summary>
    public void RevokeWebDeployPublishingAccess(string siteId, string accountName)
      {
        ///<inheritdoc cref="RevokeWebDeployPublishingAccessAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/RevokeWebDeployPublishingAccess"),new { siteId, accountName }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        /// <summary>
        /// Awaits the revoke request. The method completes normally only when IsSuccess is true.
        /// </summary>
        public async Task RevokeWebDeployPublishingAccessAsync(string siteId, string accountName)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/RevokeWebDeployPublishingAccess"), new { siteId, accountName });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Two success signals are layered here. IsSuccess decides whether an exception is thrown,
    /// while the ResultObject in Data is returned without being examined. A call can therefore
    /// return normally and still carry whatever outcome the ResultObject describes.
    /// </summary>
    public TalleRex.Providers.Base.ResultObjects.ResultObject InstallWordpress(TalleRex.Providers.Base.Web.WebSite site, TalleRex.Providers.Base.Web.WordpressInstallSettings settings)
      {
        ///<inheritdoc cref="InstallWordpressAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.ResultObject, object>(this.EnviromentHelper.GetUri("WebServer/InstallWordpress"),new { site, settings }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        /// <summary>
        /// Posts an object with properties site and settings, and returns the ResultObject
        /// unexamined after the transport-level check.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> InstallWordpressAsync(TalleRex.Providers.Base.Web.WebSite site, TalleRex.Providers.Base.Web.WordpressInstallSettings settings)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.ResultObject, object>(this.EnviromentHelper.GetUri("WebServer/InstallWordpress"), new { site, settings });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Returns the PhpVersion array from Data as it is. This method neither replaces a null array
    /// with an empty one nor filters the elements, so callers handle both cases.
    /// </summary>
    public TalleRex.Providers.Base.Web.PhpVersion[] GetAllPhpVersionsOnServer()
      {
        ///<inheritdoc cref="GetAllPhpVersionsOnServerAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.PhpVersion[], object>(this.EnviromentHelper.GetUri("WebServer/GetAllPhpVersionsOnServer"),new { }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        /// <summary>
        /// Async twin with the same empty payload. Keep the array element type in step with the
        /// sync member.
        /// </summary>
        public async Task<TalleRex.Providers.Base.Web.PhpVersion[]> GetAllPhpVersionsOnServerAsync()
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.PhpVersion[], object>(this.EnviromentHelper.GetUri("WebServer/GetAllPhpVersionsOnServer"), new { });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// The WebSite is posted bare as the whole payload, not wrapped as a property named site. The
    /// result is a PhpVersion array, the same type that GetAllPhpVersionsOnServer returns.
    /// </summary>
    public TalleRex.Providers.Base.Web.PhpVersion[] GetPhpExe(TalleRex.Providers.Base.Web.WebSite site)
      {
        ///<inheritdoc cref="GetPhpExeAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.PhpVersion[], object>(this.EnviromentHelper.GetUri("WebServer/GetPhpExe"), site));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        /// <summary>
        /// Same bare-site payload as GetPhpExe. Wrapping it here as new { site } would change the
        /// posted shape for this path only, and the two twins would no longer match.
        /// </summary>
        public async Task<TalleRex.Providers.Base.Web.PhpVersion[]> GetPhpExeAsync(TalleRex.Providers.Base.Web.WebSite site)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.PhpVersion[], object>(this.EnviromentHelper.GetUri("WebServer/GetPhpExe"), site);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts the WebSite bare and returns a string array. A null or empty array from Data is passed
    /// through unchanged.
    /// </summary>
    public System.String[] GetWordpressInstallFolders(TalleRex.Providers.Base.Web.WebSite site)
      {
        ///<inheritdoc cref="GetWordpressInstallFoldersAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.String[], object>(this.EnviromentHelper.GetUri("WebServer/GetWordpressInstallFolders"), site));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        /// <summary>
        /// Async twin of GetWordpressInstallFolders; the request and result handling are identical.
        /// </summary>
        public async Task<System.String[]> GetWordpressInstallFoldersAsync(TalleRex.Providers.Base.Web.WebSite site)
        {

            var response = await SendPostRequestAsync<System.String[], object>(this.EnviromentHelper.GetUri("WebServer/GetWordpressInstallFolders"), site);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts an object with properties site and phpPath. phpPath is sent as given, with no
    /// client-side check that it names one of the entries from GetAllPhpVersionsOnServer.
    /// </summary>
    public void SetActivePhpHandler(TalleRex.Providers.Base.Web.WebSite site, System.String phpPath)
      {
        ///<inheritdoc cref="SetActivePhpHandlerAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/SetActivePhpHandler"),new { site, phpPath }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        /// <summary>
        /// Awaits the same two-property request. Success is known only because no exception is
        /// thrown.
        /// </summary>
        public async Task SetActivePhpHandlerAsync(TalleRex.Providers.Base.Web.WebSite site, System.String phpPath)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/SetActivePhpHandler"), new { site, phpPath });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts site and phpExePath and returns the WordpressInfo from Data. The executable path is
    /// posted exactly as the caller supplies it.
    /// </summary>
    public TalleRex.Providers.Base.ResultObjects.WordpressInfo GetWordpressInfo(TalleRex.Providers.Base.Web.WebSite site, System.String phpExePath)
      {
        ///<inheritdoc cref="GetWordpressInfoAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.WordpressInfo, object>(this.EnviromentHelper.GetUri("WebServer/GetWordpressInfo"),new { site, phpExePath }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        /// <summary>
        /// Async twin; the property names site and phpExePath must stay the same as in the sync
        /// member.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.WordpressInfo> GetWordpressInfoAsync(TalleRex.Providers.Base.Web.WebSite site, System.String phpExePath)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.WordpressInfo, object>(this.EnviromentHelper.GetUri("WebServer/GetWordpressInfo"), new { site, phpExePath });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Returns an array of WordpressUpdatePluginResult for one pluginName, so a single call can
    /// yield several entries. The array is returned as Data holds it, without inspecting individual
    /// results.
    /// </summary>
    public TalleRex.Providers.Base.ResultObjects.WordpressUpdatePluginResult[] UpdateWordpressPlugin(TalleRex.Providers.Base.Web.WebSite site, System.String phpExePath, System.String pluginName)
      {
        ///<inheritdoc cref="UpdateWordpressPluginAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.WordpressUpdatePluginResult[], object>(this.EnviromentHelper.GetUri("WebServer/UpdateWordpressPlugin"),new { site, phpExePath, pluginName }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        /// <summary>
        /// Posts three properties: site, phpExePath and pluginName. A failed response throws before
        /// any per-plugin result is seen.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.WordpressUpdatePluginResult[]> UpdateWordpressPluginAsync(TalleRex.Providers.Base.Web.WebSite site, System.String phpExePath, System.String pluginName)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.WordpressUpdatePluginResult[], object>(this.EnviromentHelper.GetUri("WebServer/UpdateWordpressPlugin"), new { site, phpExePath, pluginName });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts an empty object and reads nothing back. Its only observable outcome is whether it
    /// throws, which shows whether a round trip to this path succeeds.
    /// </summary>
    public void Echo()
      {
        ///<inheritdoc cref="EchoAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/Echo"),new { }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        /// <summary>
        /// Async twin of Echo. The returned Task completes normally when IsSuccess is true and
        /// faults otherwise.
        /// </summary>
        public async Task EchoAsync()
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/Echo"), new { });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts siteId and state, where state is a ServerState enum value. ChangeAppPoolState also
    /// posts a property named state, but of type AppPoolState, so the two payloads look alike but
    /// carry different enums.
    /// </summary>
    public void ChangeSiteState(System.String siteId, TalleRex.Providers.Base.Common.ServerState state)
      {
        ///<inheritdoc cref="ChangeSiteStateAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/ChangeSiteState"),new { siteId, state }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        /// <summary>
        /// Async twin of ChangeSiteState, with the same two-property object.
        /// </summary>
        public async Task ChangeSiteStateAsync(System.String siteId, TalleRex.Providers.Base.Common.ServerState state)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/ChangeSiteState"), new { siteId, state });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Returns the string from Data with an empty payload. A null string on success passes through
    /// unchecked.
    /// </summary>
    public System.String GetAppPoolUsername()
      {
        ///<inheritdoc cref="GetAppPoolUsernameAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.String, object>(this.EnviromentHelper.GetUri("WebServer/GetAppPoolUsername"),new { }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<System.String> GetAppPoolUsernameAsync()
        {

            var response = await SendPostRequestAsync<System.String, object>(this.EnviromentHelper.GetUri("WebServer/GetAppPoolUsername"), new { });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts the siteId string itself as the payload, not an object with a siteId property, and
    /// reads a ServerState value back.
    /// </summary>
    public TalleRex.Providers.Base.Common.ServerState GetSiteState(System.String siteId)
      {
        ///<inheritdoc cref="GetSiteStateAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Common.ServerState, object>(this.EnviromentHelper.GetUri("WebServer/GetSiteState"), siteId));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        /// <summary>
        /// Keeps the bare-string payload of GetSiteState; changing it to new { siteId } would alter
        /// what this path receives.
        /// </summary>
        public async Task<TalleRex.Providers.Base.Common.ServerState> GetSiteStateAsync(System.String siteId)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Common.ServerState, object>(this.EnviromentHelper.GetUri("WebServer/GetSiteState"), siteId);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts siteName bare and returns a string read from Data. The client does not check whether
    /// the name matched a site; a null or empty result is passed through.
    /// </summary>
    public System.String GetSiteId(System.String siteName)
      {
        ///<inheritdoc cref="GetSiteIdAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.String, object>(this.EnviromentHelper.GetUri("WebServer/GetSiteId"), siteName));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        /// <summary>
        /// Async twin of GetSiteId, with the same bare string payload and the same string result.
        /// </summary>
        public async Task<System.String> GetSiteIdAsync(System.String siteName)
        {

            var response = await SendPostRequestAsync<System.String, object>(this.EnviromentHelper.GetUri("WebServer/GetSiteId"), siteName);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts the siteIds array bare and returns a string array. Nothing here checks that the
    /// result's length or order matches the input, so with three IDs posted the returned array may
    /// still hold any number of entries.
    /// </summary>
    public System.String[] GetSitesAccounts(System.String[] siteIds)
      {
        ///<inheritdoc cref="GetSitesAccountsAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.String[], object>(this.EnviromentHelper.GetUri("WebServer/GetSitesAccounts"), siteIds));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        /// <summary>
        /// Async twin of GetSitesAccounts; the array is passed straight through as the payload.
        /// </summary>
        public async Task<System.String[]> GetSitesAccountsAsync(System.String[] siteIds)
        {

            var response = await SendPostRequestAsync<System.String[], object>(this.EnviromentHelper.GetUri("WebServer/GetSitesAccounts"), siteIds);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Returns the bool from Data for a bare siteId. A false result and a failed request differ:
    /// false is returned, while a failure throws.
    /// </summary>
    public System.Boolean SiteExists(System.String siteId)
      {
        ///<inheritdoc cref="SiteExistsAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("WebServer/SiteExists"), siteId));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        /// <summary>
        /// Async twin of SiteExists. Await it inside a try block if a failed lookup has to be told
        /// apart from a site that does not exist.
        /// </summary>
        public async Task<System.Boolean> SiteExistsAsync(System.String siteId)
        {

            var response = await SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("WebServer/SiteExists"), siteId);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Returns the string array from Data with an empty payload.
    /// </summary>
    public System.String[] GetSites()
      {
        ///<inheritdoc cref="GetSitesAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.String[], object>(this.EnviromentHelper.GetUri("WebServer/GetSites"),new { }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<System.String[]> GetSitesAsync()
        {

            var response = await SendPostRequestAsync<System.String[], object>(this.EnviromentHelper.GetUri("WebServer/GetSites"), new { });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Returns the WebSite for a bare siteId. A null Data on success reaches the caller as null,
    /// because no check is made here.
    /// </summary>
    public TalleRex.Providers.Base.Web.WebSite GetSite(System.String siteId)
      {
        ///<inheritdoc cref="GetSiteAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.WebSite, object>(this.EnviromentHelper.GetUri("WebServer/GetSite"), siteId));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.WebSite> GetSiteAsync(System.String siteId)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.WebSite, object>(this.EnviromentHelper.GetUri("WebServer/GetSite"), siteId);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Returns the ServerBinding array for a bare siteId. UpdateSiteBindings later posts an array
    /// of the same element type.
    /// </summary>
    public TalleRex.Providers.Base.Common.ServerBinding[] GetSiteBindings(System.String siteId)
      {
        ///<inheritdoc cref="GetSiteBindingsAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Common.ServerBinding[], object>(this.EnviromentHelper.GetUri("WebServer/GetSiteBindings"), siteId));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Common.ServerBinding[]> GetSiteBindingsAsync(System.String siteId)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Common.ServerBinding[], object>(this.EnviromentHelper.GetUri("WebServer/GetSiteBindings"), siteId);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts the WebSite bare and returns the string from Data. The site object passed in is not
    /// modified by this method, so any value produced by the call is only in the return value.
    /// </summary>
    public System.String CreateSite(TalleRex.Providers.Base.Web.WebSite site)
      {
        ///<inheritdoc cref="CreateSiteAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.String, object>(this.EnviromentHelper.GetUri("WebServer/CreateSite"), site));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<System.String> CreateSiteAsync(TalleRex.Providers.Base.Web.WebSite site)
        {

            var response = await SendPostRequestAsync<System.String, object>(this.EnviromentHelper.GetUri("WebServer/CreateSite"), site);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Same bare-site payload and string result as CreateSite; only the path differs.
    /// </summary>
    public System.String CloneSite(TalleRex.Providers.Base.Web.WebSite site)
      {
        ///<inheritdoc cref="CloneSiteAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.String, object>(this.EnviromentHelper.GetUri("WebServer/CloneSite"), site));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<System.String> CloneSiteAsync(TalleRex.Providers.Base.Web.WebSite site)
        {

            var response = await SendPostRequestAsync<System.String, object>(this.EnviromentHelper.GetUri("WebServer/CloneSite"), site);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Void call with the site posted bare. A failure throws; there is no partial result to
    /// inspect.
    /// </summary>
    public void CreateSiteDirectories(TalleRex.Providers.Base.Web.WebSite site)
      {
        ///<inheritdoc cref="CreateSiteDirectoriesAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/CreateSiteDirectories"), site));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task CreateSiteDirectoriesAsync(TalleRex.Providers.Base.Web.WebSite site)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/CreateSiteDirectories"), site);
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts an object with properties source and dest taken from the parameter names, so swapping
    /// the arguments at the call site swaps the direction of the copy.
    /// </summary>
    public void CopySiteDirectory(System.String source, System.String dest)
      {
        ///<inheritdoc cref="CopySiteDirectoryAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/CopySiteDirectory"),new { source, dest }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        /// <summary>
        /// Async twin of CopySiteDirectory; the order and names of the two properties must stay the
        /// same.
        /// </summary>
        public async Task CopySiteDirectoryAsync(System.String source, System.String dest)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/CopySiteDirectory"), new { source, dest });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts the whole WebSite bare as the update payload. Success is shown only by the absence of
    /// an exception.
    /// </summary>
    public void UpdateSite(TalleRex.Providers.Base.Web.WebSite site)
      {
        ///<inheritdoc cref="UpdateSiteAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UpdateSite"), site));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task UpdateSiteAsync(TalleRex.Providers.Base.Web.WebSite site)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UpdateSite"), site);
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts siteId, bindings and emptyBindingsAllowed as three properties. The client does not
    /// check whether the bindings array is empty or null; the flag simply travels with the array.
    /// </summary>
    public void UpdateSiteBindings(System.String siteId, TalleRex.Providers.Base.Common.ServerBinding[] bindings, System.Boolean emptyBindingsAllowed)
      {
        ///<inheritdoc cref="UpdateSiteBindingsAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UpdateSiteBindings"), new { siteId, bindings, emptyBindingsAllowed }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        /// <summary>
        /// Async twin of UpdateSiteBindings. Keep the bool parameter name emptyBindingsAllowed,
        /// since it becomes the property name in the posted object.
        /// </summary>
        public async Task UpdateSiteBindingsAsync(System.String siteId, TalleRex.Providers.Base.Common.ServerBinding[] bindings, System.Boolean emptyBindingsAllowed)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UpdateSiteBindings"), new { siteId, bindings, emptyBindingsAllowed });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts site together with a separate bindings array, so the bindings sent can differ from
    /// those in the site object.
    /// </summary>
    public void UpdateHostsEntry(TalleRex.Providers.Base.Web.WebSite site, TalleRex.Providers.Base.Common.ServerBinding[] bindings)
      {
        ///<inheritdoc cref="UpdateHostsEntryAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UpdateHostsEntry"),new { site, bindings }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task UpdateHostsEntryAsync(TalleRex.Providers.Base.Web.WebSite site, TalleRex.Providers.Base.Common.ServerBinding[] bindings)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UpdateHostsEntry"), new { site, bindings });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts the WebSite bare, the same shape as UpdateSite but to a different path.
    /// </summary>
    public void UpdateSiteHeaders(TalleRex.Providers.Base.Web.WebSite site)
      {
        ///<inheritdoc cref="UpdateSiteHeadersAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UpdateSiteHeaders"), site));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task UpdateSiteHeadersAsync(TalleRex.Providers.Base.Web.WebSite site)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UpdateSiteHeaders"), site);
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Takes a WebVirtualDirectory rather than a site and posts it bare.
    /// </summary>
    public void SetCommonUrlRewriteRules(TalleRex.Providers.Base.Web.WebVirtualDirectory virtualDir)
      {
        ///<inheritdoc cref="SetCommonUrlRewriteRulesAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/SetCommonUrlRewriteRules"), virtualDir));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task SetCommonUrlRewriteRulesAsync(TalleRex.Providers.Base.Web.WebVirtualDirectory virtualDir)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/SetCommonUrlRewriteRules"), virtualDir);
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts siteId and the inStorage flag. For example, siteId "a1" with inStorage true is sent as
    /// an object whose siteId is "a1" and whose inStorage is true.
    /// </summary>
    public void DeleteSite(System.String siteId, System.Boolean inStorage)
      {
        ///<inheritdoc cref="DeleteSiteAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/DeleteSite"),new { siteId, inStorage }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        /// <summary>
        /// Async twin of DeleteSite with the same two properties.
        /// </summary>
        public async Task DeleteSiteAsync(System.String siteId, System.Boolean inStorage)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/DeleteSite"), new { siteId, inStorage });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts siteId and state, where state here is an AppPoolState value.
    /// </summary>
    public void ChangeAppPoolState(System.String siteId, TalleRex.Providers.Base.Common.AppPoolState state)
      {
        ///<inheritdoc cref="ChangeAppPoolStateAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/ChangeAppPoolState"),new { siteId, state }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task ChangeAppPoolStateAsync(System.String siteId, TalleRex.Providers.Base.Common.AppPoolState state)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/ChangeAppPoolState"), new { siteId, state });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Returns an AppPoolState for a bare siteId. It mirrors GetSiteState, which returns a
    /// ServerState for the same kind of input.
    /// </summary>
    public TalleRex.Providers.Base.Common.AppPoolState GetAppPoolState(System.String siteId)
      {
        ///<inheritdoc cref="GetAppPoolStateAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Common.AppPoolState, object>(this.EnviromentHelper.GetUri("WebServer/GetAppPoolState"), siteId));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Common.AppPoolState> GetAppPoolStateAsync(System.String siteId)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Common.AppPoolState, object>(this.EnviromentHelper.GetUri("WebServer/GetAppPoolState"), siteId);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts the WebSite bare. Whatever CPU settings the site object carries go out unchanged,
    /// since this method sets none.
    /// </summary>
    public void SetAppPoolCpuLimit(TalleRex.Providers.Base.Web.WebSite site)
      {
        ///<inheritdoc cref="SetAppPoolCpuLimitAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/SetAppPoolCpuLimit"), site));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task SetAppPoolCpuLimitAsync(TalleRex.Providers.Base.Web.WebSite site)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/SetAppPoolCpuLimit"), site);
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts siteId and directory and returns a bool. As with SiteExists, false and failure are
    /// distinct: false is returned and failure throws.
    /// </summary>
    public System.Boolean VirtualDirectoryExists(System.String siteId, System.String directory)
      {
        ///<inheritdoc cref="VirtualDirectoryExistsAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("WebServer/VirtualDirectoryExists"),new { siteId, directory }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<System.Boolean> VirtualDirectoryExistsAsync(System.String siteId, System.String directory)
        {

            var response = await SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("WebServer/VirtualDirectoryExists"), new { siteId, directory });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Returns the WebVirtualDirectory array for a bare siteId, passed through from Data.
    /// </summary>
    public TalleRex.Providers.Base.Web.WebVirtualDirectory[] GetVirtualDirectories(System.String siteId)
      {
        ///<inheritdoc cref="GetVirtualDirectoriesAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.WebVirtualDirectory[], object>(this.EnviromentHelper.GetUri("WebServer/GetVirtualDirectories"), siteId));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.WebVirtualDirectory[]> GetVirtualDirectoriesAsync(System.String siteId)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.WebVirtualDirectory[], object>(this.EnviromentHelper.GetUri("WebServer/GetVirtualDirectories"), siteId);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts siteId and directory as two properties. GetVirtualDirectories posts siteId bare
    /// instead.
    /// </summary>
    public TalleRex.Providers.Base.Web.WebVirtualDirectory GetVirtualDirectory(System.String siteId, System.String directory)
      {
        ///<inheritdoc cref="GetVirtualDirectoryAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.WebVirtualDirectory, object>(this.EnviromentHelper.GetUri("WebServer/GetVirtualDirectory"),new { siteId, directory }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.WebVirtualDirectory> GetVirtualDirectoryAsync(System.String siteId, System.String directory)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.WebVirtualDirectory, object>(this.EnviromentHelper.GetUri("WebServer/GetVirtualDirectory"), new { siteId, directory });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts siteId and a WebVirtualDirectory under the property name directory.
    /// DeleteVirtualDirectory uses the same property name for a plain string.
    /// </summary>
    public void CreateVirtualDirectory(System.String siteId, TalleRex.Providers.Base.Web.WebVirtualDirectory directory)
      {
        ///<inheritdoc cref="CreateVirtualDirectoryAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/CreateVirtualDirectory"),new { siteId, directory }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task CreateVirtualDirectoryAsync(System.String siteId, TalleRex.Providers.Base.Web.WebVirtualDirectory directory)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/CreateVirtualDirectory"), new { siteId, directory });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Identical payload shape to CreateVirtualDirectory; only the path differs, and that alone
    /// decides which endpoint is called.
    /// </summary>
    public void CreateEnterpriseStorageVirtualDirectory(System.String siteId, TalleRex.Providers.Base.Web.WebVirtualDirectory directory)
      {
        ///<inheritdoc cref="CreateEnterpriseStorageVirtualDirectoryAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/CreateEnterpriseStorageVirtualDirectory"),new { siteId, directory }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task CreateEnterpriseStorageVirtualDirectoryAsync(System.String siteId, TalleRex.Providers.Base.Web.WebVirtualDirectory directory)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/CreateEnterpriseStorageVirtualDirectory"), new { siteId, directory });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Same siteId and directory payload as the create call, sent to the update path.
    /// </summary>
    public void UpdateVirtualDirectory(System.String siteId, TalleRex.Providers.Base.Web.WebVirtualDirectory directory)
      {
        ///<inheritdoc cref="UpdateVirtualDirectoryAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UpdateVirtualDirectory"),new { siteId, directory }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task UpdateVirtualDirectoryAsync(System.String siteId, TalleRex.Providers.Base.Web.WebVirtualDirectory directory)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UpdateVirtualDirectory"), new { siteId, directory });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Update counterpart for the enterprise storage path, with the same two-property object.
    /// </summary>
    public void UpdateEnterpriseStorageVirtualDirectory(System.String siteId, TalleRex.Providers.Base.Web.WebVirtualDirectory directory)
      {
        ///<inheritdoc cref="UpdateEnterpriseStorageVirtualDirectoryAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UpdateEnterpriseStorageVirtualDirectory"),new { siteId, directory }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task UpdateEnterpriseStorageVirtualDirectoryAsync(System.String siteId, TalleRex.Providers.Base.Web.WebVirtualDirectory directory)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UpdateEnterpriseStorageVirtualDirectory"), new { siteId, directory });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts siteId and directory, where directory is a string here rather than a
    /// WebVirtualDirectory.
    /// </summary>
    public void DeleteVirtualDirectory(System.String siteId, System.String directory)
      {
        ///<inheritdoc cref="DeleteVirtualDirectoryAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/DeleteVirtualDirectory"),new { siteId, directory }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task DeleteVirtualDirectoryAsync(System.String siteId, System.String directory)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/DeleteVirtualDirectory"), new { siteId, directory });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Identifies the site by a websiteName property rather than siteId, as do all the IP security
    /// members. Passing a site ID here would post it under the name websiteName.
    /// </summary>
    public void AddIpSecurityToLocation(System.String websiteName, System.String location, TalleRex.Providers.Base.Web.WebIpSecurityAddress ipSecurityAddress)
      {
        ///<inheritdoc cref="AddIpSecurityToLocationAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/AddIpSecurityToLocation"),new { websiteName, location, ipSecurityAddress }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task AddIpSecurityToLocationAsync(System.String websiteName, System.String location, TalleRex.Providers.Base.Web.WebIpSecurityAddress ipSecurityAddress)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/AddIpSecurityToLocation"), new { websiteName, location, ipSecurityAddress });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts the whole array under the property ipSecurityAddresses in one request. The array is
    /// not split into one call per address.
    /// </summary>
    public void AddIpSecurityRangeToLocation(System.String websiteName, System.String location, TalleRex.Providers.Base.Web.WebIpSecurityAddress[] ipSecurityAddresses)
      {
        ///<inheritdoc cref="AddIpSecurityRangeToLocationAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/AddIpSecurityRangeToLocation"),new { websiteName, location, ipSecurityAddresses }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task AddIpSecurityRangeToLocationAsync(System.String websiteName, System.String location, TalleRex.Providers.Base.Web.WebIpSecurityAddress[] ipSecurityAddresses)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/AddIpSecurityRangeToLocation"), new { websiteName, location, ipSecurityAddresses });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Removal counterpart of AddIpSecurityToLocation, with the same three properties.
    /// </summary>
    public void RemoveIpSecurityFromLocation(System.String websiteName, System.String location, TalleRex.Providers.Base.Web.WebIpSecurityAddress ipSecurityAddress)
      {
        ///<inheritdoc cref="RemoveIpSecurityFromLocationAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/RemoveIpSecurityFromLocation"),new { websiteName, location, ipSecurityAddress }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task RemoveIpSecurityFromLocationAsync(System.String websiteName, System.String location, TalleRex.Providers.Base.Web.WebIpSecurityAddress ipSecurityAddress)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/RemoveIpSecurityFromLocation"), new { websiteName, location, ipSecurityAddress });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts only websiteName and location, with no address list, and reads nothing back.
    /// </summary>
    public void RemoveAllIpSecurityFromLocation(System.String websiteName, System.String location)
      {
        ///<inheritdoc cref="RemoveAllIpSecurityFromLocationAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/RemoveAllIpSecurityFromLocation"),new { websiteName, location }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task RemoveAllIpSecurityFromLocationAsync(System.String websiteName, System.String location)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/RemoveAllIpSecurityFromLocation"), new { websiteName, location });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Returns the WebIpSecurityAddress array for a websiteName and location, passed through from
    /// Data.
    /// </summary>
    public TalleRex.Providers.Base.Web.WebIpSecurityAddress[] GetIpSecurityFromLocation(System.String websiteName, System.String location)
      {
        ///<inheritdoc cref="GetIpSecurityFromLocationAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.WebIpSecurityAddress[], object>(this.EnviromentHelper.GetUri("WebServer/GetIpSecurityFromLocation"),new { websiteName, location }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.WebIpSecurityAddress[]> GetIpSecurityFromLocationAsync(System.String websiteName, System.String location)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.WebIpSecurityAddress[], object>(this.EnviromentHelper.GetUri("WebServer/GetIpSecurityFromLocation"), new { websiteName, location });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts websiteName bare, not wrapped, and returns an IpSecureFolder array.
    /// </summary>
    public TalleRex.Providers.Base.Web.IpSecureFolder[] GetIpSecureFolders(System.String websiteName)
      {
        ///<inheritdoc cref="GetIpSecureFoldersAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.IpSecureFolder[], object>(this.EnviromentHelper.GetUri("WebServer/GetIpSecureFolders"), websiteName));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.IpSecureFolder[]> GetIpSecureFoldersAsync(System.String websiteName)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.IpSecureFolder[], object>(this.EnviromentHelper.GetUri("WebServer/GetIpSecureFolders"), websiteName);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts path, siteId and permission, where permission is an NTFSPermission value.
    /// </summary>
    public void GrantWebSiteAccessNTFS(System.String path, System.String siteId, TalleRex.Providers.Base.Common.NTFSPermission permission)
      {
        ///<inheritdoc cref="GrantWebSiteAccessNTFSAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/GrantWebSiteAccessNTFS"),new { path, siteId, permission }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task GrantWebSiteAccessNTFSAsync(System.String path, System.String siteId, TalleRex.Providers.Base.Common.NTFSPermission permission)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/GrantWebSiteAccessNTFS"), new { path, siteId, permission });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Same property names as GrantWebSiteAccessNTFS, but permission is a UnixPermission. The
    /// posted shape matches; only the value type and the path differ.
    /// </summary>
    public void GrantWebSiteAccessUnix(System.String path, System.String siteId, TalleRex.Providers.Base.OS.UnixPermission permission)
      {
        ///<inheritdoc cref="GrantWebSiteAccessUnixAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/GrantWebSiteAccessUnix"),new { path, siteId, permission }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task GrantWebSiteAccessUnixAsync(System.String path, System.String siteId, TalleRex.Providers.Base.OS.UnixPermission permission)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/GrantWebSiteAccessUnix"), new { path, siteId, permission });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts siteId bare and reads nothing back.
    /// </summary>
    public void InstallSecuredFolders(System.String siteId)
      {
        ///<inheritdoc cref="InstallSecuredFoldersAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/InstallSecuredFolders"), siteId));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task InstallSecuredFoldersAsync(System.String siteId)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/InstallSecuredFolders"), siteId);
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Counterpart of InstallSecuredFolders, with the same bare siteId payload.
    /// </summary>
    public void UninstallSecuredFolders(System.String siteId)
      {
        ///<inheritdoc cref="UninstallSecuredFoldersAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UninstallSecuredFolders"), siteId));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task UninstallSecuredFoldersAsync(System.String siteId)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UninstallSecuredFolders"), siteId);
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Returns the WebFolder array for a bare siteId.
    /// </summary>
    public TalleRex.Providers.Base.Web.WebFolder[] GetFolders(System.String siteId)
      {
        ///<inheritdoc cref="GetFoldersAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.WebFolder[], object>(this.EnviromentHelper.GetUri("WebServer/GetFolders"), siteId));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.WebFolder[]> GetFoldersAsync(System.String siteId)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.WebFolder[], object>(this.EnviromentHelper.GetUri("WebServer/GetFolders"), siteId);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts siteId and folderPath and returns one WebFolder, with no null check on Data.
    /// </summary>
    public TalleRex.Providers.Base.Web.WebFolder GetFolder(System.String siteId, System.String folderPath)
      {
        ///<inheritdoc cref="GetFolderAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.WebFolder, object>(this.EnviromentHelper.GetUri("WebServer/GetFolder"),new { siteId, folderPath }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.WebFolder> GetFolderAsync(System.String siteId, System.String folderPath)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.WebFolder, object>(this.EnviromentHelper.GetUri("WebServer/GetFolder"), new { siteId, folderPath });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts siteId and a WebFolder object under the property name folder.
    /// </summary>
    public void UpdateFolder(System.String siteId, TalleRex.Providers.Base.Web.WebFolder folder)
      {
        ///<inheritdoc cref="UpdateFolderAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UpdateFolder"), new { siteId, folder }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task UpdateFolderAsync(System.String siteId, TalleRex.Providers.Base.Web.WebFolder folder)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UpdateFolder"), new { siteId, folder });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts siteId and folderPath, the same pair that GetFolder uses.
    /// </summary>
    public void DeleteFolder(System.String siteId, System.String folderPath)
      {
        ///<inheritdoc cref="DeleteFolderAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/DeleteFolder"),new { siteId, folderPath }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task DeleteFolderAsync(System.String siteId, System.String folderPath)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/DeleteFolder"), new { siteId, folderPath });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts siteId bare and returns the string from Data unexamined.
    /// </summary>
    public System.String RestoreSiteContentFolder(System.String siteId)
      {
        ///<inheritdoc cref="RestoreSiteContentFolderAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.String, object>(this.EnviromentHelper.GetUri("WebServer/RestoreSiteContentFolder"), siteId));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<System.String> RestoreSiteContentFolderAsync(System.String siteId)
        {

            var response = await SendPostRequestAsync<System.String, object>(this.EnviromentHelper.GetUri("WebServer/RestoreSiteContentFolder"), siteId);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Returns the WebUser array for a bare siteId.
    /// </summary>
    public TalleRex.Providers.Base.Web.WebUser[] GetUsers(System.String siteId)
      {
        ///<inheritdoc cref="GetUsersAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.WebUser[], object>(this.EnviromentHelper.GetUri("WebServer/GetUsers"), siteId));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.WebUser[]> GetUsersAsync(System.String siteId)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.WebUser[], object>(this.EnviromentHelper.GetUri("WebServer/GetUsers"), siteId);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts siteId and userName and returns one WebUser, with no null check on Data.
    /// </summary>
    public TalleRex.Providers.Base.Web.WebUser GetUser(System.String siteId, System.String userName)
      {
        ///<inheritdoc cref="GetUserAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.WebUser, object>(this.EnviromentHelper.GetUri("WebServer/GetUser"),new { siteId, userName }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.WebUser> GetUserAsync(System.String siteId, System.String userName)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.WebUser, object>(this.EnviromentHelper.GetUri("WebServer/GetUser"), new { siteId, userName });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts siteId and a WebUser object under the property name user.
    /// </summary>
    public void UpdateUser(System.String siteId, TalleRex.Providers.Base.Web.WebUser user)
      {
        ///<inheritdoc cref="UpdateUserAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UpdateUser"), new { siteId, user }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task UpdateUserAsync(System.String siteId, TalleRex.Providers.Base.Web.WebUser user)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UpdateUser"), new { siteId, user });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts siteId and userName; a failed delete throws and reports nothing more.
    /// </summary>
    public void DeleteUser(System.String siteId, System.String userName)
      {
        ///<inheritdoc cref="DeleteUserAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/DeleteUser"), new { siteId, userName }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task DeleteUserAsync(System.String siteId, System.String userName)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/DeleteUser"), new { siteId, userName });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Returns the WebGroup array for a bare siteId, mirroring GetUsers.
    /// </summary>
    public TalleRex.Providers.Base.Web.WebGroup[] GetGroups(System.String siteId)
      {
        ///<inheritdoc cref="GetGroupsAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.WebGroup[], object>(this.EnviromentHelper.GetUri("WebServer/GetGroups"), siteId));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.WebGroup[]> GetGroupsAsync(System.String siteId)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.WebGroup[], object>(this.EnviromentHelper.GetUri("WebServer/GetGroups"), siteId);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts siteId and groupName and returns one WebGroup.
    /// </summary>
    public TalleRex.Providers.Base.Web.WebGroup GetGroup(System.String siteId, System.String groupName)
      {
        ///<inheritdoc cref="GetGroupAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.WebGroup, object>(this.EnviromentHelper.GetUri("WebServer/GetGroup"),new { siteId, groupName }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.WebGroup> GetGroupAsync(System.String siteId, System.String groupName)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.WebGroup, object>(this.EnviromentHelper.GetUri("WebServer/GetGroup"), new { siteId, groupName });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts siteId and a WebGroup object under the property name group.
    /// </summary>
    public void UpdateGroup(System.String siteId, TalleRex.Providers.Base.Web.WebGroup group)
      {
        ///<inheritdoc cref="UpdateGroupAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UpdateGroup"), new { siteId, group }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task UpdateGroupAsync(System.String siteId, TalleRex.Providers.Base.Web.WebGroup group)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/UpdateGroup"), new { siteId, group });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts siteId and groupName for removal.
    /// </summary>
    public void DeleteGroup(System.String siteId, System.String groupName)
      {
        ///<inheritdoc cref="DeleteGroupAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/DeleteGroup"),new { siteId, groupName }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task DeleteGroupAsync(System.String siteId, System.String groupName)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/DeleteGroup"), new { siteId, groupName });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Returns a bool with an empty payload. This method does not cache the answer, so every call
    /// makes a new request.
    /// </summary>
    public System.Boolean CheckLoadUserProfile()
      {
        ///<inheritdoc cref="CheckLoadUserProfileAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("WebServer/CheckLoadUserProfile"),new { }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<System.Boolean> CheckLoadUserProfileAsync()
        {

            var response = await SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("WebServer/CheckLoadUserProfile"), new { });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Empty-payload void call. It does not call CheckLoadUserProfile first, so the caller decides
    /// whether to check before enabling.
    /// </summary>
    public void EnableLoadUserProfile()
      {
        ///<inheritdoc cref="EnableLoadUserProfileAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/EnableLoadUserProfile"),new { }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task EnableLoadUserProfileAsync()
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/EnableLoadUserProfile"), new { });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Returns the bool from Data with an empty payload.
    /// </summary>
    public System.Boolean IsMsDeployInstalled()
      {
        ///<inheritdoc cref="IsMsDeployInstalledAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("WebServer/IsMsDeployInstalled"),new { }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<System.Boolean> IsMsDeployInstalledAsync()
        {

            var response = await SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("WebServer/IsMsDeployInstalled"), new { });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts accountName bare and returns a bool, with false distinct from a thrown failure.
    /// </summary>
    public System.Boolean CheckWebManagementAccountExists(System.String accountName)
      {
        ///<inheritdoc cref="CheckWebManagementAccountExistsAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("WebServer/CheckWebManagementAccountExists"), accountName));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<System.Boolean> CheckWebManagementAccountExistsAsync(System.String accountName)
        {

            var response = await SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("WebServer/CheckWebManagementAccountExists"), accountName);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts the password string bare as the whole payload and returns the ResultObject unexamined,
    /// so the outcome of the complexity check is left to the caller.
    /// </summary>
    public TalleRex.Providers.Base.ResultObjects.ResultObject CheckWebManagementPasswordComplexity(System.String accountPassword)
      {
        ///<inheritdoc cref="CheckWebManagementPasswordComplexityAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.ResultObject, object>(this.EnviromentHelper.GetUri("WebServer/CheckWebManagementPasswordComplexity"), accountPassword));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> CheckWebManagementPasswordComplexityAsync(System.String accountPassword)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.ResultObject, object>(this.EnviromentHelper.GetUri("WebServer/CheckWebManagementPasswordComplexity"), accountPassword);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts siteId, accountName and accountPassword, the same three names that
    /// GrantWebDeployPublishingAccess uses, but to a different path.
    /// </summary>
    public void GrantWebManagementAccess(System.String siteId, System.String accountName, System.String accountPassword)
      {
        ///<inheritdoc cref="GrantWebManagementAccessAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/GrantWebManagementAccess"),new { siteId, accountName, accountPassword }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task GrantWebManagementAccessAsync(System.String siteId, System.String accountName, System.String accountPassword)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/GrantWebManagementAccess"), new { siteId, accountName, accountPassword });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts siteId and accountName, with no password.
    /// </summary>
    public void RevokeWebManagementAccess(System.String siteId, System.String accountName)
      {
        ///<inheritdoc cref="RevokeWebManagementAccessAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/RevokeWebManagementAccess"),new { siteId, accountName }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task RevokeWebManagementAccessAsync(System.String siteId, System.String accountName)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/RevokeWebManagementAccess"), new { siteId, accountName });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts accountName and accountPassword only, with no siteId, so the change is addressed by
    /// account name alone.
    /// </summary>
    public void ChangeWebManagementAccessPassword(System.String accountName, System.String accountPassword)
      {
        ///<inheritdoc cref="ChangeWebManagementAccessPasswordAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/ChangeWebManagementAccessPassword"),new { accountName, accountPassword }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task ChangeWebManagementAccessPasswordAsync(System.String accountName, System.String accountPassword)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/ChangeWebManagementAccessPassword"), new { accountName, accountPassword });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts the certificate bare and returns the SSLCertificate read from Data. This method never
    /// writes to the argument, so callers must use the returned object to see anything the call
    /// produced.
    /// </summary>
    public TalleRex.Providers.Base.Web.SSLCertificate GenerateCSR(TalleRex.Providers.Base.Web.SSLCertificate certificate)
      {
        ///<inheritdoc cref="GenerateCSRAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.SSLCertificate, object>(this.EnviromentHelper.GetUri("WebServer/GenerateCSR"), certificate));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.SSLCertificate> GenerateCSRAsync(TalleRex.Providers.Base.Web.SSLCertificate certificate)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.SSLCertificate, object>(this.EnviromentHelper.GetUri("WebServer/GenerateCSR"), certificate);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Same payload and return shape as GenerateCSR, sent to the renewal path.
    /// </summary>
    public TalleRex.Providers.Base.Web.SSLCertificate GenerateRenewalCSR(TalleRex.Providers.Base.Web.SSLCertificate certificate)
      {
        ///<inheritdoc cref="GenerateRenewalCSRAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.SSLCertificate, object>(this.EnviromentHelper.GetUri("WebServer/GenerateRenewalCSR"), certificate));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.SSLCertificate> GenerateRenewalCSRAsync(TalleRex.Providers.Base.Web.SSLCertificate certificate)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.SSLCertificate, object>(this.EnviromentHelper.GetUri("WebServer/GenerateRenewalCSR"), certificate);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts the WebSite bare and returns an SSLCertificate, with no null check on Data.
    /// </summary>
    public TalleRex.Providers.Base.Web.SSLCertificate GetCertificate(TalleRex.Providers.Base.Web.WebSite site)
      {
        ///<inheritdoc cref="GetCertificateAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.SSLCertificate, object>(this.EnviromentHelper.GetUri("WebServer/GetCertificate"), site));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.SSLCertificate> GetCertificateAsync(TalleRex.Providers.Base.Web.WebSite site)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.SSLCertificate, object>(this.EnviromentHelper.GetUri("WebServer/GetCertificate"), site);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts certificate and website as two properties and returns the SSLCertificate from Data
    /// rather than the argument.
    /// </summary>
    public TalleRex.Providers.Base.Web.SSLCertificate InstallCertificate(TalleRex.Providers.Base.Web.SSLCertificate certificate, TalleRex.Providers.Base.Web.WebSite website)
      {
        ///<inheritdoc cref="InstallCertificateAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.SSLCertificate, object>(this.EnviromentHelper.GetUri("WebServer/InstallCertificate"), new { certificate, website }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.SSLCertificate> InstallCertificateAsync(TalleRex.Providers.Base.Web.SSLCertificate certificate, TalleRex.Providers.Base.Web.WebSite website)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.SSLCertificate, object>(this.EnviromentHelper.GetUri("WebServer/InstallCertificate"), new { certificate, website });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts the raw certificate bytes, the password and the website together as one object. The
    /// byte array becomes the property named certificate.
    /// </summary>
    public TalleRex.Providers.Base.Web.SSLCertificate InstallPFX(System.Byte[] certificate, System.String password, TalleRex.Providers.Base.Web.WebSite website)
      {
        ///<inheritdoc cref="InstallPFXAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.SSLCertificate, object>(this.EnviromentHelper.GetUri("WebServer/InstallPFX"),new { certificate, password, website }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.SSLCertificate> InstallPFXAsync(System.Byte[] certificate, System.String password, TalleRex.Providers.Base.Web.WebSite website)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.SSLCertificate, object>(this.EnviromentHelper.GetUri("WebServer/InstallPFX"), new { certificate, password, website });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts serialNumber and password and returns the byte array from Data as it is, with no
    /// length or null check.
    /// </summary>
    public System.Byte[] ExportCertificate(System.String serialNumber, System.String password)
      {
        ///<inheritdoc cref="ExportCertificateAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.Byte[], object>(this.EnviromentHelper.GetUri("WebServer/ExportCertificate"), new { serialNumber, password }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<System.Byte[]> ExportCertificateAsync(System.String serialNumber, System.String password)
        {

            var response = await SendPostRequestAsync<System.Byte[], object>(this.EnviromentHelper.GetUri("WebServer/ExportCertificate"), new { serialNumber, password });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Returns the SSLCertificate array with an empty payload.
    /// </summary>
    public TalleRex.Providers.Base.Web.SSLCertificate[] GetServerCertificates()
      {
        ///<inheritdoc cref="GetServerCertificatesAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.SSLCertificate[], object>(this.EnviromentHelper.GetUri("WebServer/GetServerCertificates"),new { }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.SSLCertificate[]> GetServerCertificatesAsync()
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.SSLCertificate[], object>(this.EnviromentHelper.GetUri("WebServer/GetServerCertificates"), new { });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts certificate and website and returns a ResultObject unexamined, the same two-layer
    /// pattern as InstallWordpress.
    /// </summary>
    public TalleRex.Providers.Base.ResultObjects.ResultObject DeleteCertificate(TalleRex.Providers.Base.Web.SSLCertificate certificate, TalleRex.Providers.Base.Web.WebSite website)
      {
        ///<inheritdoc cref="DeleteCertificateAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.ResultObject, object>(this.EnviromentHelper.GetUri("WebServer/DeleteCertificate"), new { certificate, website }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeleteCertificateAsync(TalleRex.Providers.Base.Web.SSLCertificate certificate, TalleRex.Providers.Base.Web.WebSite website)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.ResultObject, object>(this.EnviromentHelper.GetUri("WebServer/DeleteCertificate"), new { certificate, website });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts the WebSite bare and returns the SSLCertificate read from Data.
    /// </summary>
    public TalleRex.Providers.Base.Web.SSLCertificate ImportCertificate(TalleRex.Providers.Base.Web.WebSite website)
      {
        ///<inheritdoc cref="ImportCertificateAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.SSLCertificate, object>(this.EnviromentHelper.GetUri("WebServer/ImportCertificate"), website));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.SSLCertificate> ImportCertificateAsync(TalleRex.Providers.Base.Web.WebSite website)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.SSLCertificate, object>(this.EnviromentHelper.GetUri("WebServer/ImportCertificate"), website);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts the site under the parameter name webSite, bare, and returns a bool. False is
    /// returned, while a failed request throws.
    /// </summary>
    public System.Boolean CheckCertificate(TalleRex.Providers.Base.Web.WebSite webSite)
      {
        ///<inheritdoc cref="CheckCertificateAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("WebServer/CheckCertificate"), webSite));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<System.Boolean> CheckCertificateAsync(TalleRex.Providers.Base.Web.WebSite webSite)
        {

            var response = await SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("WebServer/CheckCertificate"), webSite);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts five properties: webSite, hostName, SANs, vaultProfile and email. The array property
    /// is spelled SANs here and sans in the named-site members, so the two payloads differ in case.
    /// </summary>
    public TalleRex.Providers.Base.ResultObjects.LetsEncryptResult InstallLetsEncryptCertificate(TalleRex.Providers.Base.Web.WebSite webSite, System.String hostName, System.String[] SANs, System.String vaultProfile, System.String email)
      {
        ///<inheritdoc cref="InstallLetsEncryptCertificateAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.LetsEncryptResult, object>(this.EnviromentHelper.GetUri("WebServer/InstallLetsEncryptCertificate"),new { webSite, hostName, SANs, vaultProfile, email }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        /// <summary>
        /// Async twin; keep the parameter names exactly as in the sync member, including the
        /// capitalised SANs.
        /// </summary>
        public async Task<TalleRex.Providers.Base.ResultObjects.LetsEncryptResult> InstallLetsEncryptCertificateAsync(TalleRex.Providers.Base.Web.WebSite webSite, System.String hostName, System.String[] SANs, System.String vaultProfile, System.String email)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.LetsEncryptResult, object>(this.EnviromentHelper.GetUri("WebServer/InstallLetsEncryptCertificate"), new { webSite, hostName, SANs, vaultProfile, email });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts iisSiteName, primaryHost, sans, email and httpsPort, and returns the LetsEncryptResult
    /// from Data. httpsPort is an Int32 and is sent without any range check here.
    /// </summary>
    public TalleRex.Providers.Base.ResultObjects.LetsEncryptResult InstallLetsEncryptForNamedSite(System.String iisSiteName, System.String primaryHost, System.String[] sans, System.String email, System.Int32 httpsPort)
      {
        ///<inheritdoc cref="InstallLetsEncryptForNamedSiteAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.LetsEncryptResult, object>(this.EnviromentHelper.GetUri("WebServer/InstallLetsEncryptForNamedSite"),new { iisSiteName, primaryHost, sans, email, httpsPort }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.ResultObjects.LetsEncryptResult> InstallLetsEncryptForNamedSiteAsync(System.String iisSiteName, System.String primaryHost, System.String[] sans, System.String email, System.Int32 httpsPort)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.LetsEncryptResult, object>(this.EnviromentHelper.GetUri("WebServer/InstallLetsEncryptForNamedSite"), new { iisSiteName, primaryHost, sans, email, httpsPort });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Same five-property payload as InstallLetsEncryptForNamedSite, but it uses the overload
    /// without type arguments, so no LetsEncryptResult is read back. Success is shown only by the
    /// absence of an exception.
    /// </summary>
    public void StartInstallLetsEncryptForNamedSite(System.String iisSiteName, System.String primaryHost, System.String[] sans, System.String email, System.Int32 httpsPort)
      {
        ///<inheritdoc cref="StartInstallLetsEncryptForNamedSiteAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/StartInstallLetsEncryptForNamedSite"),new { iisSiteName, primaryHost, sans, email, httpsPort }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task StartInstallLetsEncryptForNamedSiteAsync(System.String iisSiteName, System.String primaryHost, System.String[] sans, System.String email, System.Int32 httpsPort)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/StartInstallLetsEncryptForNamedSite"), new { iisSiteName, primaryHost, sans, email, httpsPort });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Posts iisSiteName bare and returns a PortalLetsEncryptInstallStatus. The client does not
    /// link this call to StartInstallLetsEncryptForNamedSite; callers choose when to ask.
    /// </summary>
    public TalleRex.Providers.Base.ResultObjects.PortalLetsEncryptInstallStatus GetInstallLetsEncryptStatus(System.String iisSiteName)
      {
        ///<inheritdoc cref="GetInstallLetsEncryptStatusAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.PortalLetsEncryptInstallStatus, object>(this.EnviromentHelper.GetUri("WebServer/GetInstallLetsEncryptStatus"), iisSiteName));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.ResultObjects.PortalLetsEncryptInstallStatus> GetInstallLetsEncryptStatusAsync(System.String iisSiteName)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.ResultObjects.PortalLetsEncryptInstallStatus, object>(this.EnviromentHelper.GetUri("WebServer/GetInstallLetsEncryptStatus"), iisSiteName);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Returns the WebSiteHSTSSetting for a bare siteId.
    /// </summary>
    public TalleRex.Providers.Base.Web.WebSiteHSTSSetting GetHSTSSettings(System.String siteId)
      {
        ///<inheritdoc cref="GetHSTSSettingsAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.WebSiteHSTSSetting, object>(this.EnviromentHelper.GetUri("WebServer/GetHSTSSettings"), siteId));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.WebSiteHSTSSetting> GetHSTSSettingsAsync(System.String siteId)
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.WebSiteHSTSSetting, object>(this.EnviromentHelper.GetUri("WebServer/GetHSTSSettings"), siteId);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts siteId and the settings object. GetHSTSSettings returns the same type, so a fetched
    /// value can be modified and posted back.
    /// </summary>
    public void SetHSTSSettings(System.String siteId, TalleRex.Providers.Base.Web.WebSiteHSTSSetting settings)
      {
        ///<inheritdoc cref="SetHSTSSettingsAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/SetHSTSSettings"),new { siteId, settings }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task SetHSTSSettingsAsync(System.String siteId, TalleRex.Providers.Base.Web.WebSiteHSTSSetting settings)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/SetHSTSSettings"), new { siteId, settings });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Returns a bool for a bare siteId.
    /// </summary>
    public System.Boolean GetDirectoryBrowseEnabled(System.String siteId)
      {
        ///<inheritdoc cref="GetDirectoryBrowseEnabledAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("WebServer/GetDirectoryBrowseEnabled"), siteId));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<System.Boolean> GetDirectoryBrowseEnabledAsync(System.String siteId)
        {

            var response = await SendPostRequestAsync<System.Boolean, object>(this.EnviromentHelper.GetUri("WebServer/GetDirectoryBrowseEnabled"), siteId);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Posts siteId and enabled as two properties; unlike the getter, siteId is wrapped here.
    /// </summary>
    public void SetDirectoryBrowseEnabled(System.String siteId, System.Boolean enabled)
      {
        ///<inheritdoc cref="SetDirectoryBrowseEnabledAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/SetDirectoryBrowseEnabled"), new { siteId, enabled }));
        if (!response.IsSuccess)
            throw response.GetException();
      }

        public async Task SetDirectoryBrowseEnabledAsync(System.String siteId, System.Boolean enabled)
        {

            var response = await SendPostRequestAsync(this.EnviromentHelper.GetUri("WebServer/SetDirectoryBrowseEnabled"), new { siteId, enabled });
            if (!response.IsSuccess)
                throw response.GetException();
        }
    /// <summary>
    /// Returns the ApplicationPoolInfo array with an empty payload.
    /// </summary>
    public TalleRex.Providers.Base.Web.ApplicationPoolInfo[] GetAllApplicationPools()
      {
        ///<inheritdoc cref="GetAllApplicationPoolsAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TalleRex.Providers.Base.Web.ApplicationPoolInfo[], object>(this.EnviromentHelper.GetUri("WebServer/GetAllApplicationPools"),new { }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<TalleRex.Providers.Base.Web.ApplicationPoolInfo[]> GetAllApplicationPoolsAsync()
        {

            var response = await SendPostRequestAsync<TalleRex.Providers.Base.Web.ApplicationPoolInfo[], object>(this.EnviromentHelper.GetUri("WebServer/GetAllApplicationPools"), new { });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Returns a string array of pool names with an empty payload. It is a separate request from
    /// GetAllApplicationPools, so the two results are not guaranteed to match.
    /// </summary>
    public System.String[] GetApplicationPoolNames()
      {
        ///<inheritdoc cref="GetApplicationPoolNamesAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<System.String[], object>(this.EnviromentHelper.GetUri("WebServer/GetApplicationPoolNames"),new { }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<System.String[]> GetApplicationPoolNamesAsync()
        {

            var response = await SendPostRequestAsync<System.String[], object>(this.EnviromentHelper.GetUri("WebServer/GetApplicationPoolNames"), new { });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    /// <summary>
    /// Returns the int from Data. Because int is a value type, only a successful response returns
    /// normally, and the number is passed through without interpretation.
    /// </summary>
    public int GetInstalledIisVersion()
      {
        ///<inheritdoc cref="GetInstalledIisVersionAsync"/>
        var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<int, object>(this.EnviromentHelper.GetUri("WebServer/GetInstalledIisVersion"),new { }));
        if (!response.IsSuccess)
            throw response.GetException();
        return response.Data;
      }

        public async Task<int> GetInstalledIisVersionAsync()
        {

            // Keep the generic arguments as int and object to match the sync twin, so both read
            // the same type from Data.
            var response = await SendPostRequestAsync<int, object>(this.EnviromentHelper.GetUri("WebServer/GetInstalledIisVersion"), new { });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    }
}
