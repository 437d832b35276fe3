/*
 * Wraps SharePoint Online and Microsoft Graph calls for OneDrive, list permissions, shortcuts,
 * usage reports, MFA registration data and subscriptions. Each SharePoint call builds its own
 * SharePointOnlineApiClient from GetApplicationCredentials and disposes it when the method ends,
 * and Graph clients take the tenant id as a hyphenated GUID string. GetOneDrives queries up to
 * four users at a time and gathers the results in a thread-safe bag. Several operations run
 * through RunSharePointOnlineOperation, which classifies any failure by HTTP status, stores that
 * kind in the exception's Data under "UserErrorKind", and rethrows the same exception.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading.Tasks;
using TalleRex.Base.Exceptions;
using TalleRex.Base.Extensions;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnline.ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
    {
        /// <summary>
        /// Builds the client from the admin username and the target user's principal name, so the
        /// call works on that user's OneDrive and removes ownerPrincipalName as a site collection
        /// admin there. Only o365Settings is checked for null.
        /// </summary>
        public void RemoveOneDriveOwner(
            OrganizationO365Settings o365Settings,
            string userPrincipalName,
            string ownerPrincipalName)
        {
            if (o365Settings is null)
            {
                throw new ArgumentNullException(nameof(o365Settings));
            }

            using var sharePointOnlineApiClient = new SharePointOnlineApiClient(o365Settings.Username, userPrincipalName, GetApplicationCredentials(o365Settings));
            sharePointOnlineApiClient.RemoveSiteCollectionAdmin(ownerPrincipalName);
        }

        /// <summary>
        /// Completes without doing anything when the settings carry no TenantId. A Graph OData
        /// error, raised directly or wrapped one level deep, becomes a business error exception,
        /// and any other exception propagates unchanged.
        /// </summary>
        public async Task RemoveOneDriveSharedLinksAsync(OrganizationO365Settings o365Settings, string userPrincipalName)
        {
            try
            {
                if (o365Settings.TenantId != null)
                {
                    await new MicrosoftGraphApiClientOneDrive(TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, o365Settings.TenantId.Value.ToString("D"))
                        .RemoveOneDriveSharedLinksAsync(userPrincipalName);
                }
            }
            catch (Microsoft.Graph.Models.ODataErrors.ODataError oDataError)
            {
                // Throwing from this catch clause skips the general catch below, so a mapped error
                // is not examined twice.
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(oDataError);
            }
            catch (Exception ex)
            {
                // Only the immediate InnerException is checked; an OData error nested two or more
                // levels deep is rethrown as the outer exception.
                if (ex.InnerException is Microsoft.Graph.Models.ODataErrors.ODataError innerException)
                {
                    throw BusinessErrorExceptionHelper.GetBusinessErrorException(innerException);
                }
                else
                {
                    // A bare throw keeps the original stack trace.
                    throw;
                }
            }
        }

        /// <summary>
        /// Leaves item counts unset; items are queried only for drives that report 1 MB or less, to
        /// decide whether their usage should read as 0.
        /// </summary>
        public List<O365OneDriveInfo> GetO365OneDrivesInfo(OrganizationO365Settings o365Settings, string[] usersPrincipalNames)
        {
            return GetOneDrives(o365Settings, usersPrincipalNames, nameof(GetO365OneDrivesInfo), false);
        }

        /// <summary>
        /// Returns an empty list when either input is null, skips and logs each user whose drive
        /// cannot be read, and returns an empty list, dropping any partial results, if the parallel
        /// loop itself fails. The returned list can therefore be shorter than the input, and its
        /// order does not follow the input.
        /// </summary>
        private List<O365OneDriveInfo> GetOneDrives(OrganizationO365Settings o365Settings, string[] usersPrincipalNames, string logTitle, bool isNeedItemsInfo = false)
        {
            Log.WriteStart(logTitle);

            // A ConcurrentBag because the parallel body adds from several threads at once; it does
            // not keep insertion order.
            var result = new ConcurrentBag<O365OneDriveInfo>();

            // These early returns happen before the try, so they log a start without a matching
            // end.
            if (usersPrincipalNames is null)
            {
                return [..result];
            }

            if (o365Settings is null)
            {
                return [..result];
            }

            try
            {
                // Runs at most four users at once, each with its own client and its own
                // credentials call. A null entry in usersPrincipalNames fails in the Replace call,
                // which is outside the per-user try, so the loop faults and the outer catch
                // returns an empty list.
                Parallel.ForEach(usersPrincipalNames, new ParallelOptions { MaxDegreeOfParallelism = 4 }, (string userPrincipalName) =>
                {
                    var sharepointUrl = string.Concat("my.sharepoint.com/personal/", userPrincipalName.Replace("@", "_").Replace(".", "_"));
                    try
                    {
                        using var sharePointOnlineApiClient = new SharePointOnlineApiClient(o365Settings.Username, userPrincipalName, GetApplicationCredentials(o365Settings));
                        var driveInfo = sharePointOnlineApiClient.GetDriveInfo();
                        driveInfo.UrlTitle = sharepointUrl;

                        // Drives above 1 MB keep their reported usage without any item query,
                        // unless item counts were requested.
                        if (driveInfo.StorageUsageCurrentMB <= 1 || isNeedItemsInfo)
                        {
                            bool isExistsOneDriveItems;
                            if (isNeedItemsInfo)
                            {
                                // When counts are requested, the count also serves as the
                                // existence test, so a second items call is not needed.
                                driveInfo.ItemsNumber = sharePointOnlineApiClient.GetItemsNumber();
                                isExistsOneDriveItems = driveInfo.ItemsNumber > 0;
                            }
                            else
                            {
                                isExistsOneDriveItems = sharePointOnlineApiClient.IsExistsOneDriveItems();
                            }

                            // Usage of 0.8 MB with no items becomes 0, and 0.8 MB with items stays
                            // 0.8. With counts requested, even 500 MB becomes 0 when ItemsNumber
                            // is 0.
                            driveInfo.StorageUsageCurrentMB = isExistsOneDriveItems ? driveInfo.StorageUsageCurrentMB : 0;
                        }

                        result.Add(driveInfo);
                    }
                    catch (WebException ex)
                    {
                        // A WebException is logged only at info level, and that user's drive is
                        // left out of the result.
                        Log.WriteInfo(ex.Message);
                    }
                    catch (Exception ex)
                    {
                        // Skip this OneDrive but keep processing others.
                        Log.WriteError(ex);
                    }
                });

                // Copies the bag into a new List once every iteration has finished.
                return [.. result];
            }
            catch (Exception ex)
            {
                Log.WriteError(ex);
                return [];
            }
            finally
            {
                Log.WriteEnd(logTitle);
            }
        }

        /// <summary>
        /// Like GetO365OneDrivesInfo, but it counts the items of every drive, which costs one extra
        /// call per user.
        /// </summary>
        public List<O365OneDriveInfo> GetO365OneDrivesInfoWithItemsNumber(OrganizationO365Settings o365Settings, string[] usersPrincipalNames)
        {
            return GetOneDrives(o365Settings, usersPrincipalNames, nameof(GetO365OneDrivesInfoWithItemsNumber), true);
        }

        public int GetSharePointOneDriveRetentionDays(OrganizationO365Settings o365Settings)
        {
            try
            {
                // Passes an empty string where the per-user calls pass a principal name, so this
                // client is not aimed at any one user's OneDrive.
                using var sharePointOnlineApiClient = new SharePointOnlineApiClient(o365Settings.Username, string.Empty, GetApplicationCredentials(o365Settings));
                return sharePointOnlineApiClient.GetRetentionPeriod();
            }
            catch (Exception ex)
            {
                // Any failure is logged and rethrown, so callers can tell a failed read from a value of 0.
                Log.WriteError(nameof(GetSharePointOneDriveRetentionDays), ex);
                throw;
            }
        }

        /// <summary>
        /// Has no logging or wrapping, so a failure reaches the caller as thrown.
        /// </summary>
        public void SetSharePointOneDriveRetentionDays(OrganizationO365Settings o365Settings, int retentionDays)
        {
            using var sharePointOnlineApiClient = new SharePointOnlineApiClient(o365Settings.Username, string.Empty, GetApplicationCredentials(o365Settings));
            sharePointOnlineApiClient.SetRetentionPeriod(retentionDays);
        }

        /// <summary>
        /// Wrapped so a failure carries its classified error kind in exception.Data; the
        /// single-list methods below are not wrapped, and their exceptions arrive without that
        /// entry.
        /// </summary>
        public List<SiteList> GetSiteContexts(OrganizationO365Settings o365Settings, string siteUrl)
        {
            return RunSharePointOnlineOperation(() =>
            {
                using var sharePointOnlineApiClient = new SharePointOnlineApiClient(siteUrl, GetApplicationCredentials(o365Settings));
                return sharePointOnlineApiClient.GetSiteContexts();
            });
        }

        /// <summary>
        /// Uses the site-URL constructor: the client targets siteUrl rather than a user's OneDrive.
        /// </summary>
        public string GetSharePointListNameById(OrganizationO365Settings o365Settings, string siteUrl, Guid id)
        {
            using var sharePointOnlineApiClient = new SharePointOnlineApiClient(siteUrl, GetApplicationCredentials(o365Settings));
            return sharePointOnlineApiClient.GetListNameById(id);
        }

        public ListUserMappedDrive GetSharePointListUserMappedDrive(OrganizationO365Settings o365Settings, string upn, string siteUrl, Guid id)
        {
            using var sharePointOnlineApiClient = new SharePointOnlineApiClient(siteUrl, GetApplicationCredentials(o365Settings));
            return sharePointOnlineApiClient.GetListUserMappedDrive(upn, siteUrl, id);
        }

        public ExternalLogResult<List<LibraryUserPermission>> GetListUserPermissions(OrganizationO365Settings o365Settings, string siteUrl, ExchangeAccount[] accounts, string listName)
        {
            using var sharePointOnlineApiClient = new SharePointOnlineApiClient(siteUrl, GetApplicationCredentials(o365Settings));
            return sharePointOnlineApiClient.GetListUserPermissions(accounts, listName);
        }

        /// <summary>
        /// Same lookup as GetListUserPermissions but selects the list by id, and it is wrapped so
        /// failures get an error kind.
        /// </summary>
        public ExternalLogResult<List<LibraryUserPermission>> GetListUserPermissionsById(OrganizationO365Settings o365Settings, string siteUrl, ExchangeAccount[] accounts, Guid listId)
        {
            return RunSharePointOnlineOperation(() =>
            {
                using var sharePointOnlineApiClient = new SharePointOnlineApiClient(siteUrl, GetApplicationCredentials(o365Settings));
                return sharePointOnlineApiClient.GetListUserPermissions(accounts, listId);
            });
        }

        public ExternalLogResult<LibraryUserPermission> GetListOneUserPermissions(OrganizationO365Settings o365Settings, string siteUrl, ExchangeAccount account, Guid listId)
        {
            using var sharePointOnlineApiClient = new SharePointOnlineApiClient(siteUrl, GetApplicationCredentials(o365Settings));
            return sharePointOnlineApiClient.GetListUserPermissions(account, listId);
        }

        public void AddListUserPermissionLevel(OrganizationO365Settings o365Settings, string siteUrl, string userPrincipalName, Guid listId, RoleDefinition roleDefinition)
        {
            using var sharePointOnlineApiClient = new SharePointOnlineApiClient(siteUrl, GetApplicationCredentials(o365Settings));
            sharePointOnlineApiClient.AddListUserPermissionLevel(userPrincipalName, listId, roleDefinition);
        }

        public void RemoveListUserPermissionLevel(OrganizationO365Settings o365Settings, string siteUrl, string userPrincipalName, Guid listId, RoleDefinition roleDefinition)
        {
            using var sharePointOnlineApiClient = new SharePointOnlineApiClient(siteUrl, GetApplicationCredentials(o365Settings));
            sharePointOnlineApiClient.RemoveListUserPermissionLevel(userPrincipalName, listId, roleDefinition);
        }

        /// <summary>
        /// Reads the web id and the site id through SharePoint, then asks Graph to create the
        /// shortcut in the user's OneDrive, and returns the string Graph gives back. If either
        /// lookup fails, Graph is never called.
        /// </summary>
        public string AddOneDriveSharepointShortcut(OrganizationO365Settings o365Settings, string userPrincipalName, string shortcutName, string siteUrl, Guid listId)
        {
            if (o365Settings is null)
            {
                throw new ArgumentNullException(nameof(o365Settings));
            }

            return RunSharePointOnlineOperation(() =>
            {
                // A missing TenantId makes .Value throw InvalidOperationException. Since that
                // happens inside the wrapper, the exception is still stamped, and it classifies as
                // Untyped.
                var graphClient = new GraphRestApiClientUsers(o365Settings.TenantId!.Value.ToString("D"), TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                using var sharePointOnlineApiClient = new SharePointOnlineApiClient(siteUrl, GetApplicationCredentials(o365Settings));

                var webId = sharePointOnlineApiClient.GetSpWebId();
                var siteId = sharePointOnlineApiClient.GetSpSiteId(siteUrl);
                return graphClient.AddOneDriveSharepointShortcut(userPrincipalName, shortcutName, listId.ToString(), siteId.ToString(), siteUrl, webId.ToString());
            });
        }

        /// <summary>
        /// Needs only Graph; no SharePoint client is built for deleting or renaming a shortcut.
        /// </summary>
        public void DeleteOneDriveSharepointShortcut(OrganizationO365Settings o365Settings, string userPrincipalName, string driveItemId)
        {
            if (o365Settings is null)
            {
                throw new ArgumentNullException(nameof(o365Settings));
            }

            RunSharePointOnlineOperation(() =>
            {
                var graphClient = new GraphRestApiClientUsers(o365Settings.TenantId!.Value.ToString("D"), TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                graphClient.DeleteOneDriveSharepointShortcut(userPrincipalName, driveItemId);
            });
        }

        public void RenameOneDriveSharepointShortcut(OrganizationO365Settings o365Settings, string userPrincipalName, string driveItemId, string shortcutName)
        {
            if (o365Settings is null)
            {
                throw new ArgumentNullException(nameof(o365Settings));
            }

            RunSharePointOnlineOperation(() =>
            {
                var graphClient = new GraphRestApiClientUsers(o365Settings.TenantId!.Value.ToString("D"), TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                graphClient.RenameOneDriveSharepointShortcut(userPrincipalName, driveItemId, shortcutName);
            });
        }

        /// <summary>
        /// Runs the operation and, on any exception, stamps an error kind before the bare throw.
        /// The caller therefore gets the same exception object with its stack trace kept.
        /// </summary>
        private static T RunSharePointOnlineOperation<T>(Func<T> operation)
        {
            try
            {
                return operation();
            }
            catch (Exception ex)
            {
                StampSharePointOnlineErrorKind(ex);
                throw;
            }
        }

        /// <summary>
        /// Adapts an Action to the Func overload; the true it returns is discarded.
        /// </summary>
        private static void RunSharePointOnlineOperation(Action operation)
        {
            RunSharePointOnlineOperation(() =>
            {
                operation();
                return true;
            });
        }

        /// <summary>
        /// Leaves an exception alone when UserErrorKindResolver already resolves a kind for it, so
        /// an earlier classification is not overwritten. Otherwise it writes the wire value of the
        /// classified kind, Untyped included.
        /// </summary>
        private static void StampSharePointOnlineErrorKind(Exception exception)
        {
            try
            {
                if (UserErrorKindResolver.Resolve(exception) != null)
                {
                    return;
                }

                exception.Data["UserErrorKind"] = SharePointOnlineErrorKindWire.ToWireValue(ClassifySharePointOnlineError(exception));
            }
            catch
            {
                // Never mask the SharePoint exception.
            }
        }

        /// <summary>Walks the inner chain so wrapped exceptions still classify; 0 = Untyped.</summary>
        private static SharePointOnlineErrorKind ClassifySharePointOnlineError(Exception exception)
        {
            // Walks from the outermost exception inward and returns the first kind found. For
            // example, an InvalidOperationException wrapping an HttpRequestException with status
            // 403 classifies as Forbidden.
            for (var current = exception; current != null; current = current.InnerException)
            {
                // Each aggregated inner exception is classified on its own, and the first kind
                // that is not Untyped wins. If none matches, the walk goes on through the
                // aggregate's InnerException, which is its first inner exception.
                if (current is AggregateException aggregateException)
                {
                    foreach (var aggregateInner in aggregateException.InnerExceptions)
                    {
                        var kind = ClassifySharePointOnlineError(aggregateInner);
                        if (kind != SharePointOnlineErrorKind.Untyped)
                        {
                            return kind;
                        }
                    }
                }

                // Exceptions without an HTTP status are passed over; they do not end the walk.
                if (GetHttpStatusCode(current) is not { } statusCode)
                {
                    continue;
                }

                // Any status not listed, and a 404 without the marker, falls through, so an inner
                // exception can still decide the kind.
                switch (statusCode)
                {
                    case HttpStatusCode.Forbidden:
                        return SharePointOnlineErrorKind.Forbidden;
                    // A 404 counts as an unprovisioned personal site only when the message
                    // contains the Graph marker; a plain 404 goes on walking.
                    case HttpStatusCode.NotFound when IsGraphMySiteNotFound(current):
                        return SharePointOnlineErrorKind.MySiteNotProvisioned;
                    // 423 Locked is the only status that maps to the retryable kind.
                    case HttpStatusCode.Locked:
                        return SharePointOnlineErrorKind.TransientRetryable;
                }
            }

            return SharePointOnlineErrorKind.Untyped;
        }

        /// <summary>
        /// HttpRequestException.StatusCode is nullable and holds a value only when a response
        /// arrived. A WebException yields a status only when its Response is an HttpWebResponse,
        /// and every other exception yields null.
        /// </summary>
        private static HttpStatusCode? GetHttpStatusCode(Exception exception)
        {
            if (exception is HttpRequestException httpRequestException && httpRequestException.StatusCode.HasValue)
            {
                return httpRequestException.StatusCode.Value;
            }

            if (exception is WebException webException && webException.Response is HttpWebResponse httpWebResponse)
            {
                return httpWebResponse.StatusCode;
            }

            return null;
        }

        /// <summary>
        /// Checks ShortMessage when the exception is an HttpRequestExceptionExt, and Message for
        /// every exception. Either match is enough.
        /// </summary>
        private static bool IsGraphMySiteNotFound(Exception exception)
        {
            return Contains(
                    (exception as HttpRequestExceptionExt)?.ShortMessage,
                    GraphMySiteNotFoundMarker)
                || Contains(exception.Message, GraphMySiteNotFoundMarker);
        }

        /// <summary>
        /// Null text gives false. The match ignores case and does not depend on culture.
        /// </summary>
        private static bool Contains(string text, string marker)
        {
            return text != null && text.IndexOf(marker, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Resolves the tenant id, builds a Graph reports client, and returns the CSV text for
        /// period, passed on unchanged. Failures are logged and rethrown, and start and end are
        /// logged either way.
        /// </summary>
        public string GetSharePointSiteUsageDetailCsv(OrganizationO365Settings o365Settings, string period)
        {
            Log.WriteStart(nameof(GetSharePointSiteUsageDetailCsv));

            try
            {
                GetClientParameters(o365Settings, out var tenantId);
                var graphClient = GetGraphReportsClient(tenantId);

                return graphClient.GetSharePointSiteUsageDetailCsv(period);
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetSharePointSiteUsageDetailCsv), ex);
                throw;
            }
            finally
            {
                Log.WriteEnd(nameof(GetSharePointSiteUsageDetailCsv));
            }
        }

        /// <summary>
        /// Follows the same resolve, build, log and rethrow pattern as the usage CSV call, but
        /// returns the tenant settings model.
        /// </summary>
        public SharePointTenantSettingsModel GetSharePointTenantSettings(OrganizationO365Settings o365Settings)
        {
            Log.WriteStart(nameof(GetSharePointTenantSettings));
            try
            {
                GetClientParameters(o365Settings, out var tenantId);
                var graphClient = GetGraphReportsClient(tenantId);
                return graphClient.GetSharePointTenantSettings();
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetSharePointTenantSettings), ex);
                throw;
            }
            finally
            {
                Log.WriteEnd(nameof(GetSharePointTenantSettings));
            }
        }

        public bool IsMfaEnabled(string userPrincipalName)
        {
            // Uses the partner application credentials and CSPartnerId rather than any
            // organization's settings.
            var client = new MicrosoftGraphApiClientUsersExt(TalleRexApplicationClientId, TalleRexApplicationClientSecret, CSPartnerId, HttpClientFactory);
            var authenticationMethods = client.GetUserAuthenticationMethods(userPrincipalName);
            // True when any registered method is something other than the password. Password only
            // gives false, password plus an authenticator app gives true, and no methods at all
            // gives false.
            return authenticationMethods.Any(m => !m.Id.EqualsCI(PasswordsAuthenticationMethodId));
        }

        /// <summary>
        /// Returns an empty model when there is no tenant id or no registrations. When the API
        /// reports an error, the URL, status and content are copied into the model, which is
        /// returned without users. Thrown exceptions are logged and rethrown.
        /// </summary>
        public UsersStrongAuthenticationModel GetAADUsersStrongAuthenticationData(OrganizationO365Settings settings)
        {
            var result = new UsersStrongAuthenticationModel();
            if (!settings.TenantId.HasValue)
            {
                return result;
            }

            try
            {
                var apiSettingsSoap = GetGraphRestApiClientUsers(settings);
                var registrations = apiSettingsSoap.GetUsersRegistrationDetails();

                if (registrations != null && registrations.HasErrors)
                {
                    result.ApiUrl = registrations.Url;
                    result.ErrorResponseContent = registrations.ErrorResponseContent;
                    result.ErrorStatusCode = registrations.ErrorStatusCode;
                    result.HasErrors = registrations.HasErrors;

                    return result;
                }

                if (registrations?.Value == null || !registrations.Value.Any())
                {
                    return result;
                }

                // "#EXT#" in a principal name marks an external (guest) account in Entra ID, so
                // guests are left out.
                result.UsersStrongAuthentication = registrations.Value
                    .Where(d => !d.UserPrincipalName.Contains("#EXT#"))
                    .Select(d => ConvertUserRegistrationDetails(d))
                    .ToArray();
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(GetAADUsersStrongAuthenticationData), e);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Returns null when settings or the tenant id is missing.
        /// </summary>
        public async Task<UserStrongAuthentication> GetAADUserStrongAuthenticationData(OrganizationO365Settings settings, string azureObjectId)
        {
            if (settings is null || !settings.TenantId.HasValue)
            {
                return null;
            }

            try
            {
                var apiSettings = GetGraphRestApiClientUsers(settings);
                var registrations = await apiSettings.GetUserRegistrationDetails(azureObjectId);

                return ConvertUserRegistrationDetails(registrations);
            }
            catch (AggregateException aggregateException)
            {
                Log.WriteError(nameof(GetAADUserStrongAuthenticationData), aggregateException);
                // Rethrows the first inner exception, or the aggregate itself when it has none,
                // and ExceptionDispatchInfo keeps that exception's own stack trace.
                ExceptionDispatchInfo.Capture(aggregateException.InnerException ?? aggregateException).Throw();

                throw;
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(GetAADUserStrongAuthenticationData), e);
                throw;
            }
        }

        /// <summary>
        /// Null in gives null out. MethodsRegistered is stored as StrongAuthenticationMethods, and
        /// the other fields copy one to one.
        /// </summary>
        private UserStrongAuthentication ConvertUserRegistrationDetails(UserRegistrationDetails userRegistrationDetails)
        {
            if (userRegistrationDetails is null)
            {
                return null;
            }

            return new UserStrongAuthentication
            {
                UserPrincipalName = userRegistrationDetails.UserPrincipalName,
                StrongAuthenticationMethods = userRegistrationDetails.MethodsRegistered,
                DefaultMfaMethod = userRegistrationDetails.DefaultMfaMethod,
                UserPreferredMethodForSecondaryAuthentication = userRegistrationDetails.UserPreferredMethodForSecondaryAuthentication,
                IsMfaCapable = userRegistrationDetails.IsMfaCapable,
                IsMfaRegistered = userRegistrationDetails.IsMfaRegistered,
            };
        }

        public async Task<List<MosSubscription>> GetMosSubscriptions(OrganizationO365Settings settings, O365Offer offer)
        {
            try
            {
                var result = new List<MosSubscription>();

                // Without a tenant id the list stays empty and Partner Center is not called.
                if (!settings.TenantId.HasValue)
                {
                    return result;
                }

                var response = await PartnerCenterApiClientSubscriptions.Value.GetMosSubscriptions(settings.TenantId.Value, offer);

                foreach (var subscription in response)
                {
                    // Subscriptions with an empty Payer get this account's id, parsed from the
                    // AccountId string; new Guid throws FormatException if that string is not a
                    // GUID.
                    if (subscription.Payer == Guid.Empty)
                    {
                        subscription.Payer = new Guid(AccountId);
                    }
                    result.Add(subscription);
                }

                return result;
            }
            catch (Exception ex)
            {
                Log.WriteError("GetMosSubscription", ex);
                // The exception actually thrown is the one that Throw returns for ex.
                throw Throw(ex);
            }
        }
    }
}
