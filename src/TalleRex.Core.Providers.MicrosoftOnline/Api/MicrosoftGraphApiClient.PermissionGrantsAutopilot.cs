using AngleSharp.Common;
using Azure.Core;
using Azure.Identity;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Kiota.Abstractions.Authentication;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    using Group = Microsoft.Graph.Models.Group;
    public partial class MicrosoftGraphApiClient : IGraphApiClient
    {
        /// <summary>
        /// Grant (create) OAuth2PermissionGrant for service principals, multiple scopes separated by space
        /// </summary>
        /// <param name="clientServicePrincipalId">The object id of the client service principal to which this permission applies</param>
        /// <param name="resourceServicePrincipalId">The object id of the resource service principal to which this permission applies</param>
        /// <param name="scope">The scope of the OAuth2PermissionGrant, multiple scopes separated by space</param>
        public async Task<OAuth2PermissionGrant> GrantOauth2PermissionGrantATP(
            string clientServicePrincipalId,
            string resourceServicePrincipalId,
            string scope)
        {
            var oauth2PermissionGrants = await Client.Oauth2PermissionGrants.GetAsync(config =>
            {
                // Only tenant-wide (AllPrincipals) grants for this client and resource pair are
                // matched, so per-user grants are never extended here.
                config.QueryParameters.Filter = $"clientId eq '{clientServicePrincipalId}' and resourceId eq '{resourceServicePrincipalId}' and consentType eq 'AllPrincipals'";
            });
            // Null when no grant matches or the response has no value list; more than one matching
            // grant throws here.
            var existingGrant = oauth2PermissionGrants?.Value?.SingleOrDefault();
            // Missing grant is created with the given scope as is; an existing one is merged
            // instead, so previously granted scopes are kept.
            return existingGrant switch
            {
                null => await Client.Oauth2PermissionGrants.PostAsync(new OAuth2PermissionGrant // If the grant does not exist
                {
                    ClientId = clientServicePrincipalId,
                    ConsentType = "AllPrincipals",
                    ResourceId = resourceServicePrincipalId,
                    Scope = scope
                }),
                _ => await ModifyOauth2PermissionGrant(existingGrant, scope), // If the grant exists, modify it
            };
        }

        /// <summary>
        /// Modify an OAuth2PermissionGrant by adding new scopes and removing duplicates
        /// </summary>
        public async Task<OAuth2PermissionGrant> ModifyOauth2PermissionGrant(
            OAuth2PermissionGrant existingGrant,
            string scope)
        {
            ConvertScopesStringToStringArray(existingGrant.Scope, out string[] grantedScopes);
            ConvertScopesStringToStringArray(scope, out string[] newScopes);
            // Scopes already granted are dropped case-insensitively, so "mail.read" is not added
            // when "Mail.Read" exists.
            var newGrantedScopes = newScopes.Where(s => !grantedScopes.Contains(s, StringComparer.OrdinalIgnoreCase)).ToArray();

            // Existing scopes keep their order and new ones are appended, with blanks and
            // case-insensitive duplicates removed. For example "User.Read Mail.Read" plus
            // "mail.read Files.Read" gives "User.Read Mail.Read Files.Read".
            string mergedScope = string.Join(" ",
                grantedScopes
                    .Concat(newGrantedScopes)
                    .Where(s => !string.IsNullOrWhiteSpace(s))
                    .Distinct(StringComparer.OrdinalIgnoreCase));
            // Only Scope is set on the patch body, so the other properties of the grant are not
            // sent.
            return await Client.Oauth2PermissionGrants[existingGrant.Id].PatchAsync(new OAuth2PermissionGrant
            {
                Scope = mergedScope
            });
        }

        public async Task<List<AutopilotImportedDevice>> ListAllAutopilotDevicesAsync()
        {
            var result = new List<AutopilotImportedDevice>();
            ImportedWindowsAutopilotDeviceIdentityCollectionResponse response =
                        await Client.DeviceManagement.ImportedWindowsAutopilotDeviceIdentities.GetAsync(
                        (config) =>
                        {
                            // Sets the size of the first page only; the page iterator follows the
                            // next links for the rest.
                            config.QueryParameters.Top = PageSize;
                        }
                    );

           var pageIterator = PageIterator<ImportedWindowsAutopilotDeviceIdentity, ImportedWindowsAutopilotDeviceIdentityCollectionResponse>.CreatePageIterator(
                Client,
                response,
                device =>
                {
                    result.Add(new()
                    {
                        Id = device.Id,
                        AssignedUserPrincipalName = device.AssignedUserPrincipalName,
                        GroupTag = device.GroupTag,
                        HardwareIdentifier = device.HardwareIdentifier,
                        ImportId = device.ImportId,
                        SerialNumber = device.SerialNumber,
                        DeviceImportStatus = Enum.Parse<AutopilotDeviceImportStatus>((device.State?.DeviceImportStatus ?? default).ToString()),
                    });
                    // Returning true keeps the iterator going, so every page is read.
                    return true;
                }
            );

            // The result list is complete only after this returns.
            await pageIterator.IterateAsync();

            return result;
        }

        public async Task<ImportedWindowsAutopilotDeviceIdentity> ReadAutopilotDeviceIdentityAsync(string id)
        {
            var result = await Client.DeviceManagement.ImportedWindowsAutopilotDeviceIdentities[id].GetAsync();
            return result;
        }

        public async Task<ImportedWindowsAutopilotDeviceIdentity> ImportAutopilotDevice(ImportedWindowsAutopilotDeviceIdentity device)
        {
            return await Client.DeviceManagement.ImportedWindowsAutopilotDeviceIdentities.PostAsync(device);
        }

        public async Task<List<WindowsAutopilotDeviceIdentity?>?> GetAutopilotDeviceInfoByDeviceIdAsync(string deviceId)
        {
            var autopilotDevices = await Client
                .DeviceManagement
                .WindowsAutopilotDeviceIdentities
                .GetAsync(config =>
                {
                    config.QueryParameters.Filter =
                    $"azureActiveDirectoryDeviceId eq '{deviceId}'";
                });
            // Null when the response is null; an empty list when no device has this Azure AD
            // device id.
            return autopilotDevices?.Value;
        }

        public async Task DeleteAutopilotDeviceByAzureAdId(string azureAdDeviceId)
        {
            var autopiloteDevices = await Client.DeviceManagement.WindowsAutopilotDeviceIdentities
                .GetAsync(config =>
                {
                    config.QueryParameters.Filter =
                    $"azureActiveDirectoryDeviceId eq '{azureAdDeviceId}'";
                    config.QueryParameters.Select = ["id"];
                    // With Top set to 1, at most one device record is deleted per call.
                    config.QueryParameters.Top = 1;
                });

            // A null response or value list is treated as empty, so nothing is deleted.
            foreach (var autopilotDevice in autopiloteDevices?.Value ?? [])
            {
                await Client
                    .DeviceManagement
                    .WindowsAutopilotDeviceIdentities[autopilotDevice.Id]
            .DeleteAsync();
            }
        }

#if false // built once: DeleteManagedDevice of MicrosoftGraphApiClient.ManagedDevicesHelpers.cs is the one in force (this copy only looks the device up)
        public async Task DeleteManagedDevice(string azureAdDeviceId)
        {
            var messages = await Client.DeviceManagement
                .ManagedDevices
                .GetAsync((config) =>
                {
                    config.QueryParameters.Filter =
                    $"azureADDeviceId eq '{azureAdDeviceId}'";
                    config.QueryParameters.Select = ["id"];
                    config.QueryParameters.Top = 1;
                });

            var message = messages?.Value?.Single();
        }
#endif
    }
}
