/*
 * Intune managed-device helpers, Graph client construction and lookups that turn Graph users,
 * groups and DNS records into the local entity types. Every call goes through the shared Client;
 * the two Initialize methods build such a client from _scopes and, when set, _httpClientFactory.
 * The device methods are async. The user and group lookups block on Graph by wrapping each call in
 * Task.Run(...).Result, so callers get a plain value or an AggregateException. Lookups by id fall
 * back to a display-name or immutable-id filter when nothing was found, and the Convert overloads
 * map the result, with null mapping to null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

using JsonSubTypes;

using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Reports;
using Microsoft.Identity.Client;
using Microsoft.Kiota.Abstractions;
using Microsoft.Kiota.Abstractions.Authentication;
using Microsoft.Kiota.Abstractions.Serialization;

using TalleRex.Base.Extensions;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

using Newtonsoft.Json;

using EntraModel = Microsoft.Graph.Models;
using DomainDnsRecord = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi.DomainDnsRecord;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public partial class MicrosoftGraphApiClient : IGraphApiClient
    {
        /// <summary>
        /// Both ids are inserted into the URL and the JSON body exactly as given, without escaping,
        /// so they must already be bare Graph object ids; the request adapter awaits a response
        /// with no content.
        /// </summary>
        public async Task SetManagedDevicePrimaryUser(string managedDeviceId, string azureObjectId)
        {
            // POST /deviceManagement/managedDevices('{managedDeviceId}')/users/$ref - body is an odata.id link to the new primary user.
            var requestInformation = new RequestInformation
            {
                HttpMethod = Method.POST,
                UrlTemplate = $"https://graph.microsoft.com/v1.0/deviceManagement/managedDevices('{managedDeviceId}')/users/$ref"
            };
            // Graph reads the $ref body as JSON only with this content type.
            requestInformation.Headers.Add("Content-Type", "application/json");
            var body = $"{{\"@odata.id\":\"https://graph.microsoft.com/v1.0/users/{azureObjectId}\"}}";
            var bytes = Encoding.UTF8.GetBytes(body);
            requestInformation.Content = new MemoryStream(bytes);
            await Client.RequestAdapter.SendNoContentAsync(requestInformation);
        }

        /// <summary>
        /// Only userId and userPrincipalName are requested, because those are the only fields
        /// copied into the result.
        /// </summary>
        public async Task<ManagedDevicePrimaryUser> GetManagedDevicePrimaryUser(string managedDeviceId)
        {
            var device = await Client.DeviceManagement.ManagedDevices[managedDeviceId].GetAsync(config =>
            {
                config.QueryParameters.Select = new[] { "userId", "userPrincipalName" };
            });

            // Covers both a missing device and a device with no primary user; in either case no
            // object is returned, while a found user may still have a null UserPrincipalName.
            if (string.IsNullOrEmpty(device?.UserId))
            {
                return null;
            }

             return new ManagedDevicePrimaryUser
             {
                UserId = device.UserId,
                UserPrincipalName = device.UserPrincipalName
             };
        }

        /// <summary>
        /// Returns null when the Azure AD device has no Intune record, but an empty array when the
        /// record exists and no ring has a matching state, so callers can tell the two apart.
        /// </summary>
        public async Task<DeviceUpdateRingState[]> GetDeviceUpdateRingStates(string azureAdDeviceId)
        {
            var managedDeviceId = await FindManagedDeviceIdByAzureAdDeviceId(azureAdDeviceId);
            if (string.IsNullOrEmpty(managedDeviceId))
            {
                return null;
            }

            var rings = new List<EntraModel.DeviceConfiguration>();
            var configurationsResponse = await Client.DeviceManagement.DeviceConfigurations.GetAsync(config =>
            {
                // The isof filter keeps only Windows Update for Business configurations, and the
                // select trims each to the two fields used for matching and output.
                config.QueryParameters.Filter = "isof('microsoft.graph.windowsUpdateForBusinessConfiguration')";
                config.QueryParameters.Select = new[] { "id", "displayName" };
            });

            // The page iterator follows next-page links; returning true from the callback keeps it
            // going, so every ring of every page is collected before the states are read.
            await PageIterator<EntraModel.DeviceConfiguration, EntraModel.DeviceConfigurationCollectionResponse>
                .CreatePageIterator(Client, configurationsResponse, ring =>
                {
                    rings.Add(ring);
                    return true;
                })
                .IterateAsync();

            var states = new List<EntraModel.DeviceConfigurationState>();
            // No select here, because State and SettingStates are both read further down.
            var statesResponse = await Client.DeviceManagement.ManagedDevices[managedDeviceId].DeviceConfigurationStates.GetAsync();
            await PageIterator<EntraModel.DeviceConfigurationState, EntraModel.DeviceConfigurationStateCollectionResponse>
                .CreatePageIterator(Client, statesResponse, state =>
                {
                    states.Add(state);
                    return true;
                })
                .IterateAsync();

            var results = new List<DeviceUpdateRingState>();
            foreach (var ring in rings)
            {
                // A state belongs to a ring when its Id starts with the ring Id or its display
                // name equals the ring name, both ignoring case; when several match, the one with
                // the lowest GetConfirmationRank of its mapped state is taken.
                var state = states
                    .Where(s => (!string.IsNullOrEmpty(s.Id) && s.Id.StartsWith(ring.Id, StringComparison.OrdinalIgnoreCase))
                        || string.Equals(s.DisplayName, ring.DisplayName, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(s => ToDeviceUpdateRingApplyState(s).GetConfirmationRank())
                    .FirstOrDefault();

                // Rings with no state on this device are left out of the result rather than
                // reported with a default state.
                if (state == null)
                {
                    continue;
                }

                // A setting counts as failed when it has a nonzero error code or any description;
                // for SettingName null, Setting "Deferral", description "Not applicable" and code
                // 1 the entry reads "Deferral: Not applicable (0x00000001)".
                var errors = state.SettingStates?
                    .Where(s => (s.ErrorCode != null && s.ErrorCode != 0) || !string.IsNullOrEmpty(s.ErrorDescription))
                    .Select(s => $"{s.SettingName ?? s.Setting}: {s.ErrorDescription} (0x{s.ErrorCode:X8})")
                    .ToArray();

                // SettingErrors joins the entries with "; " and stays null when there are none or
                // when SettingStates is null.
                results.Add(new DeviceUpdateRingState
                {
                    RingId = ring.Id,
                    RingName = ring.DisplayName,
                    State = ToDeviceUpdateRingApplyState(state),
                    SettingErrors = errors != null && errors.Length > 0 ? string.Join("; ", errors) : null
                });
            }

            return results.ToArray();
        }

        /// <summary>
        /// Maps the Graph enum to the local one by its name, ignoring case; a null state, or a name
        /// the local enum lacks, yields the local enum's default value.
        /// </summary>
        private static DeviceUpdateRingApplyState ToDeviceUpdateRingApplyState(EntraModel.DeviceConfigurationState state) =>
            Enum.TryParse<DeviceUpdateRingApplyState>(state.State?.ToString(), true, out var result)
                ? result
                : default;

        /// <summary>
        /// The id goes to the /devices collection, so it must be that collection's object id, not
        /// an Intune managed-device id.
        /// </summary>
        public async Task DeleteManagedDevice(string deviceId) => await Client.Devices[deviceId].DeleteAsync();

        /// <summary>
        /// A device without an Intune record is only logged, so the call completes without error
        /// and deletes nothing.
        /// </summary>
        public async Task DeleteIntuneManagedDevice(string azureAdDeviceId)
        {
            var managedDeviceId = await FindManagedDeviceIdByAzureAdDeviceId(azureAdDeviceId);
            if (string.IsNullOrEmpty(managedDeviceId))
            {
                Log.WriteInfo($"DeleteIntuneManagedDevice: No Intune managed device found for Azure AD device {azureAdDeviceId}");
                return;
            }

            await Client.DeviceManagement.ManagedDevices[managedDeviceId].DeleteAsync();
            Log.WriteInfo($"DeleteIntuneManagedDevice: Deleted Intune managed device {managedDeviceId} (Azure AD device {azureAdDeviceId})");
        }

        /// <summary>
        /// App-only client: MSAL acquires tokens for _scopes with the client secret in the given
        /// tenant, and Graph traffic uses the factory's "GraphSdkClient" HttpClient when a factory
        /// was injected, else the MicrosoftCloudAddresses default.
        /// </summary>
        private GraphServiceClient InitializeApplicationClient(
            string clientId,
            string clientSecret,
            string tenantId)
        {
            var app = ConfidentialClientApplicationBuilder.Create(clientId)
                .WithTenantId(tenantId)
                .WithClientSecret(clientSecret)
                .WithHttpClientFactory(MicrosoftCloudAddresses.Msal)
                .Build();

            var authProvider = new BaseBearerTokenAuthenticationProvider(new ApplicationClientTokenProvider(app, _scopes));
            return _httpClientFactory != null
                ? new GraphServiceClient(_httpClientFactory.CreateClient("GraphSdkClient"), authProvider)
                : new GraphServiceClient(MicrosoftCloudAddresses.GraphSdkClient(), authProvider);
        }

        /// <summary>
        /// Delegated client: tokens come from the refresh token; the httpClientFactory argument is
        /// only handed to the token provider, while the Graph HttpClient is still picked from the
        /// _httpClientFactory field.
        /// </summary>
        private GraphServiceClient InitializeDelegatedClient(
            string clientId,
            string clientSecret,
            string refreshToken,
            IHttpClientFactory httpClientFactory)
        {
            var authProvider = new BaseBearerTokenAuthenticationProvider(
                new DelegatedClientTokenProvider(clientId, clientSecret, refreshToken, httpClientFactory, _scopes));

            return _httpClientFactory != null
                ? new GraphServiceClient(_httpClientFactory.CreateClient("GraphSdkClient"), authProvider)
                : new GraphServiceClient(MicrosoftCloudAddresses.GraphSdkClient(), authProvider);
        }

        /// <summary>
        /// TelephoneNumber takes only the first business phone; LastSignInDateTime stays null
        /// unless SignInActivity was loaded, and the date fields stay null for users fetched with
        /// GetUserProperties, which does not list them.
        /// </summary>
        protected static O365User Convert(User user) {
            if (user == null) return null;
            return new O365User {
                City = user.City,
                Country = user.Country,
                Department = user.Department,
                Mail = user.Mail,
                Mobile = user.MobilePhone,
                State = user.State,
                Surname = user.Surname,
                AccountEnabled = user.AccountEnabled,
                DisplayName = user.DisplayName,
                GivenName = user.GivenName,
                ImmutableId = user.OnPremisesImmutableId,
                JobTitle = user.JobTitle,
                ObjectId = user.Id,
                PostalCode = user.PostalCode,
                StreetAddress = user.StreetAddress,
                TelephoneNumber = user.BusinessPhones?.FirstOrDefault(),
                UsageLocation = user.UsageLocation,
                FacsimileTelephoneNumber = user.FaxNumber,
                UserPrincipalName = user.UserPrincipalName,
                CompanyName = user.CompanyName,
                PhysicalDeliveryOfficeName = user.OfficeLocation,
                LastPasswordChangeDateTime = user.LastPasswordChangeDateTime,
                LastSignInDateTime = user.SignInActivity?.LastSignInDateTime,
                CreatedDateTime = user.CreatedDateTime
            };
        }

        /// <summary>
        /// Copies only the listed fields into a new User; BusinessPhones is the same list
        /// reference, so changing it through either object affects both.
        /// </summary>
        private static User Clone(User user) {
            if (user == null) return null;
            return new User {
                City = user.City,
                Country = user.Country,
                Department = user.Department,
                Mail = user.Mail,
                MobilePhone = user.MobilePhone,
                State = user.State,
                Surname = user.Surname,
                AccountEnabled = user.AccountEnabled,
                DisplayName = user.DisplayName,
                GivenName = user.GivenName,
                OnPremisesImmutableId = user.OnPremisesImmutableId,
                JobTitle = user.JobTitle,
                Id = user.Id,
                PostalCode = user.PostalCode,
                StreetAddress = user.StreetAddress,
                BusinessPhones = user.BusinessPhones,
                UsageLocation = user.UsageLocation,
                FaxNumber = user.FaxNumber,
                UserPrincipalName = user.UserPrincipalName,
                CompanyName = user.CompanyName,
                OfficeLocation = user.OfficeLocation
            };
        }

        /// <summary>
        /// Looks the user up by a key chosen by IsNullOrEmptyThen from objectId and
        /// userPrincipalName, since Users[...] accepts either; if that finds nothing and
        /// immutableId is given, it filters on onPremisesImmutableId; null means no match.
        /// </summary>
        protected User GetGraphUserByObjectId(string objectId, string userPrincipalName, string immutableId = null) {
            var id = objectId.IsNullOrEmptyThen(userPrincipalName);
            User res = null;
            if (!id.IsNullOrEmpty()) {
                try {
                    // The Graph call is run to completion synchronously. Failures come out of
                    // the two .Result calls wrapped twice in an AggregateException, so the checks
                    // below look at the base exception.
                    res = Task.Run<User>(async () => {
                        return await Task.FromResult(Client.Users[id].GetAsync(q => {
                            q.QueryParameters.Select = GetUserProperties();
                        }).Result);
                    }).Result;
                } catch (Exception e) {
                    // A ServiceException is swallowed, which leaves res null and lets the
                    // immutable-id fallback run.
                    if (e.GetBaseException() is ServiceException) {
                        //Noop - no info in documentation
                    } else if (e.GetBaseException() is Microsoft.Graph.Models.ODataErrors.ODataError) {
                        // A 404 means no such user and falls through to the fallback; any other
                        // status is rethrown as the original AggregateException.
                        if ((e.GetBaseException() as Microsoft.Graph.Models.ODataErrors.ODataError).ResponseStatusCode != 404) {
                            throw;
                        }
                    } else {
                        throw;
                    }
                }
            }
            if (res == null && immutableId != null) {
                // Single quotes are doubled as OData string literals require, so an immutable id
                // ab'c becomes 'ab''c'.
                var filter = $"onPremisesImmutableId eq '{immutableId.Replace("'", "''")}'";
                // This filter call has no try block, so its failures reach the caller; with
                // several matches the first one returned wins.
                res = Task.Run<UserCollectionResponse>(async () => {
                    return await Task.FromResult(Client.Users.GetAsync(q => {
                        q.QueryParameters.Select = GetUserProperties();
                        q.QueryParameters.Filter = filter;
                    }).Result);
                }).Result.Value.FirstOrDefault();
            }
            return res;
        }

        /// <summary>
        /// Shared $select list for user lookups; a field that Convert or Clone maps but that is not
        /// named here, such as CreatedDateTime, comes back null.
        /// </summary>
        private static string[] GetUserProperties() {
            return new[] { "City", "Country", "Department", "Mail", "MobilePhone", "State", "Surname", "AccountEnabled", "DisplayName", "GivenName", "OnPremisesImmutableId", "JobTitle", "Id", "PostalCode", "StreetAddress", "BusinessPhones", "UsageLocation", "FaxNumber", "UserPrincipalName", "CompanyName", "Manager", "OfficeLocation", "OnPremisesSyncEnabled" };
        }

        private static string[] GetUserPropertiesExt() {
            return new[] { "lastPasswordChangeDateTime", "CreatedDateTime" };
        }

        /// <summary>
        /// Length is PageSize, and each character is drawn with the cryptographic
        /// RandomNumberGenerator from the 64-character alphabet, whose upper bound is exclusive, so
        /// every index from 0 to 63 can occur.
        /// </summary>
        private string GeneratePassword() {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789!=";
            var chr = new char[PageSize];
            for (var i = 0; i < chr.Length; i++) {
                chr[i] = chars[RandomNumberGenerator.GetInt32(chars.Length)];
            }
            return new string(chr);
        }

        /// <summary>
        /// Guid.ToByteArray puts the first three fields in little-endian order, and its 16 bytes
        /// always encode to 24 Base64 characters ending in "==".
        /// </summary>
        private string GetImmutableId(Guid objectId) {
            return System.Convert.ToBase64String(objectId.ToByteArray());
        }

        /// <summary>
        /// A blank input gives null; a GUID is fetched directly by id, and any other string is
        /// treated as a display name, with mailEnabled, when set, narrowing the result to groups
        /// with that flag.
        /// </summary>
        private Group GetGraphGroup(string groupNameOrId, bool? mailEnabled = null) {
            if (string.IsNullOrWhiteSpace(groupNameOrId)) return null;

            if (Guid.TryParse(groupNameOrId, CultureInfo.InvariantCulture, out _)) {
                var group = Task.Run(async () => {
                    return await Task.FromResult(Client.Groups[groupNameOrId].GetAsync(q => {
                        q.QueryParameters.Select = new[] { "Id", "Description", "Mail", "DisplayName", "MailEnabled", "MailNickname", "SecurityEnabled", "GroupTypes", "CreatedDateTime", "Classification", "SecurityIdentifier", "ProxyAddresses" };
                    }).Result);
                }).Result;
                // With mailEnabled true, a missing group or one with MailEnabled false gives null;
                // with mailEnabled null the group is returned as fetched. Errors here are not
                // caught and surface as an AggregateException.
                return mailEnabled.HasValue && (group == null || group.MailEnabled != mailEnabled) ? null : group;
            }

            // Quotes are doubled for the OData literal, so O'Neil Team becomes 'O''Neil Team'.
            var escapedName = groupNameOrId.Replace("'", "''");
            var filter = $"displayName eq '{escapedName}'";

            var list = Task.Run(async () => {
                return await Task.FromResult(Client.Groups.GetAsync(q => {
                    q.QueryParameters.Select = new[] { "Id", "Description", "Mail", "DisplayName", "MailEnabled", "MailNickname", "SecurityEnabled", "GroupTypes", "CreatedDateTime", "Classification", "SecurityIdentifier", "ProxyAddresses" };
                    q.QueryParameters.Filter = filter;
                }).Result);
            }).Result.Value.FindAll(g => mailEnabled == null || g.MailEnabled == mailEnabled);

            if (list.Count > 1)
            {
                Log.WriteWarning($"Group display name '{groupNameOrId}' matches {list.Count} groups in Entra ({string.Join(", ", list.Select(g => g.Id))}). Resolving a group by name is ambiguous; the first match is used.");
            }

            var match = list.FirstOrDefault();
            // No match gives null, and a match without an Id is returned as it is instead of being
            // fetched again.
            if (match?.Id == null) return match;

            // The first match is loaded again by its id with the same $select list.
            return Task.Run(async () => {
                return await Task.FromResult(Client.Groups[match.Id].GetAsync(q => {
                    q.QueryParameters.Select = new[] { "Id", "Description", "Mail", "DisplayName", "MailEnabled", "MailNickname", "SecurityEnabled", "GroupTypes", "CreatedDateTime", "Classification", "SecurityIdentifier", "ProxyAddresses" };
                }).Result);
            }).Result;
        }

        /// <summary>
        /// GroupTypes becomes an empty array when null; Owners keeps only directory objects typed
        /// as users and stays null when owners were not loaded, which is the case for groups read
        /// with GetGraphGroup's select list.
        /// </summary>
        private static O365Group Convert(Group group) {
            if (group == null) return null;
            return new O365Group {
                Description = group.Description,
                Mail = group.Mail,
                DisplayName = group.DisplayName,
                MailNickname = group.MailNickname,
                ObjectId = group.Id,
                SecurityEnabled = group.SecurityEnabled,
                MailEnabled = group.MailEnabled,
                GroupTypes = group.GroupTypes?.ToArray() ?? Array.Empty<string>(),
                Owners = group.Owners?.Where(d => d.OdataType == "#microsoft.graph.user").Cast<User>().Select(u => u.UserPrincipalName).ToArray()
            };
        }

        /// <summary>
        /// Fetches by id first; a group found there is returned only when not mail-enabled, with a
        /// null MailEnabled counting as not mail-enabled. The display-name fallback keeps only
        /// groups whose MailEnabled is exactly false.
        /// </summary>
        private Group GetGraphGroupByObjectId(string objectId, string groupName) {
            var getOptions = new[] { "CreatedDateTime", "Description", "DisplayName", "Id", "IsAssignableToRole", "OnPremisesLastSyncDateTime", "ProxyAddresses", "MailNickname", "Visibility", "SecurityEnabled", "MailEnabled", "Owners", "Members" };

            Group res = null;
            if (!objectId.IsNullOrEmpty()) {
                try {
                    res = Task.Run(async () => {
                        return await Client.Groups[objectId].GetAsync(q => {
                            q.QueryParameters.Select = getOptions;
                        });
                    }).Result;
                } catch (Exception e) {
                    // Only failures whose inner exception is a ServiceException or a 404
                    // ODataError leave res null here; other failures are rethrown.
                    ProcessException(e);
                }
            }
            if (res != null) {
                return (res.MailEnabled ?? false) ? null : res;
            }

            // res is always null at this point, so a blank name ends the lookup with null.
            if (string.IsNullOrWhiteSpace(groupName)) return res;

            var filter = $"displayName eq '{groupName.Replace("'", "''")}'";
            var list = Task.Run(async () => {
                return await Task.FromResult(Client.Groups.GetAsync(q => {
                    q.QueryParameters.Select = getOptions;
                    q.QueryParameters.Filter = filter;
                }).Result);
            }).Result.Value?.FindAll(g => g.MailEnabled == false);
            if (list != null && list.Count > 1)
            {
                Log.WriteWarning($"Group display name '{groupName}' matches {list.Count} groups in Entra ({string.Join(", ", list.Select(g => g.Id))}). Resolving a group by name is ambiguous; the first match is used.");
            }
            return list?.FirstOrDefault();
        }

        /// <summary>
        /// Checks only one level of InnerException, which matches calls whose Graph task is awaited
        /// inside Task.Run, so .Result wraps the failure once. A ServiceException or a 404
        /// ODataError is swallowed; anything else is rethrown.
        /// </summary>
        private static void ProcessException(Exception e) {
            if (e.InnerException is ServiceException) {
                //Noop - no info in documentation
            } else if (e.InnerException is Microsoft.Graph.Models.ODataErrors.ODataError == true) {
                if ((e.InnerException as Microsoft.Graph.Models.ODataErrors.ODataError).ResponseStatusCode != 404) {
                    throw e;
                }
            } else {
                throw e;
            }
        }

        /// <summary>
        /// The user is looked up by objectId or upn without an immutable id; when it is not found
        /// and throwOnNotFoundUser is false, the converted user passed on is null.
        /// </summary>
        private void RemoveUserFromGroup(Group group, string upn, string objectId, GraphRestApiClientGroups restClient, bool throwOnNotFoundUser) {
            var user = GetGraphUserByObjectId(objectId, upn);
            if (user == null && throwOnNotFoundUser) {
                throw new System.Management.Automation.ItemNotFoundException("Attempt to remove non-o365 user to group");
            }
            RemoveUserFromGroup(Convert(group), Convert(user), restClient);
        }

        /// <summary>
        /// The user lookup still blocks synchronously; only the removal itself is awaited.
        /// </summary>
        private async Task RemoveUserFromGroupAsync(Group group, string upn, string objectId, GraphRestApiClientGroups restClient, bool throwOnNotFoundUser) {
            var user = GetGraphUserByObjectId(objectId, upn);
            if (user == null && throwOnNotFoundUser) {
                throw new System.Management.Automation.ItemNotFoundException("Attempt to remove non-o365 user to group");
            }
            await RemoveUserFromGroupAsync(Convert(group), Convert(user), restClient);
        }

        /// <summary>
        /// Copies through a Newtonsoft JSON round trip, so a value carries over only where a
        /// serialized property name of the Graph record matches one on the local type; the rest
        /// keep their defaults.
        /// </summary>
        private static DomainDnsRecord Convert(EntraModel.DomainDnsRecord dnsRecord) {
            if (dnsRecord == null) return null;
            return JsonConvert.DeserializeObject<DomainDnsRecord>(JsonConvert.SerializeObject(dnsRecord));
        }
    }
}
