/*
 * Manages Microsoft Graph group membership for devices and users, and looks up domain DNS records
 * and service principals, as one part of the Graph client class. Most methods wrap Graph SDK calls
 * in Task.Run and block on Wait or Result, so Graph failures reach callers wrapped in
 * AggregateException. The device methods record each device's outcome in a success list and an
 * error map keyed by device id instead of throwing. The member listings request a first page with
 * Top = PageSize, then let PageIterator follow the remaining pages, adding into a local list from
 * a callback. Group and user resolution is done by the class's GetGraphGroup, GetGroup and
 * GetGraphUserByObjectId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Base.Log;
using System.Threading.Tasks;
using Microsoft.Graph;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using Microsoft.Graph.Models;
using Microsoft.Graph.Models.ODataErrors;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Management.Automation;
using Microsoft.Graph.Reports;
using System.Web;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public partial class MicrosoftGraphApiClient : IGraphApiClient
    {
        /// <summary>
        /// Matches each requested id against existingDevices by DeviceId to get the directory
        /// ObjectId, then posts a member reference. Each device is handled on its own, so one
        /// failure does not stop the rest. If an id appears twice, its errors entry is overwritten
        /// and success can list it twice.
        /// </summary>
        public DeviceGroupOperationResult AddDevicesToGroup(
            O365Group group,
            string[] devicesIds,
            ManagedDeviceInfo[] existingDevices)
        {
            if (group is null)
            {
                throw new ArgumentNullException(nameof(group));
            }

            List<string> success = new List<string>();
            Dictionary<string, string> errors = new Dictionary<string, string>();

            // A null or empty id list returns an empty result instead of throwing.
            if (devicesIds is null || !devicesIds.Any())
                return new DeviceGroupOperationResult(group.DisplayName, group.ObjectId, success, errors);

            // Groups whose types include Microsoft365GroupType are rejected before any Graph call.
            // Every requested id gets the same message, and success stays empty.
            if (group.GroupTypes != null && group.GroupTypes.Contains(Microsoft365GroupType))
            {
                string errorMessage = $"Group '{group.DisplayName}' (id: {group.ObjectId}): {"Target group is a Microsoft 365 (Unified) group; devices can only be added to security groups. Remove the group manually in Azure and it will be recreated as a security group and re-pointed to Autopilot/Intune assignments."}";
                foreach (string deviceId in devicesIds)
                    errors[deviceId] = errorMessage;
                return new DeviceGroupOperationResult(group.DisplayName, group.ObjectId, success, errors);
            }

            foreach (string deviceId in devicesIds)
            {
                try
                {
                    // The lookup key is DeviceId, but membership references need the directory
                    // ObjectId of the matched record, which is a different identifier.
                    ManagedDeviceInfo discoveredDevice = existingDevices.FirstOrDefault(d => d.DeviceId == deviceId);
                    if (discoveredDevice == null)
                    {
                        // Unmatched ids are reported as errors here, while RemoveDevicesFromGroup
                        // skips them silently.
                        errors[deviceId] = "Device not found in Azure AD devices.";
                        continue;
                    }

                    // The reference points at the generic directoryObjects path, so the same shape
                    // serves for devices and users.
                    ReferenceCreate userToAddToGroup = new ReferenceCreate
                    {
                        OdataId = $"https://graph.microsoft.com/v1.0/directoryObjects/{discoveredDevice.ObjectId}"
                    };

                    // Blocks until the post completes. A Graph failure arrives at the catch
                    // wrapped in an AggregateException, and that wrapper's Message is what gets
                    // stored in errors.
                    Task.Run(async () =>
                    {
                        await Client.Groups[group.ObjectId].Members.Ref.PostAsync(userToAddToGroup);
                    }).Wait();
                    // Reached only after the post has succeeded.
                    success.Add(deviceId);
                }
                catch (Exception ex)
                {
                    Log.WriteError(ex);
                    errors[deviceId] = ex.Message;
                    continue;
                }
            }

            return new DeviceGroupOperationResult(group.DisplayName, group.ObjectId, success, errors);
        }

        /// <summary>
        /// Removes each matched device's membership by its directory ObjectId. Ids with no match in
        /// existingDevices are skipped and appear in neither success nor errors. There is no
        /// Unified-group check and no empty-list shortcut, so devicesIds must be non-null.
        /// </summary>
        public DeviceGroupOperationResult RemoveDevicesFromGroup(
            O365Group group,
            string[] devicesIds,
            ManagedDeviceInfo[] existingDevices)
        {
            if (group is null)
            {
                throw new ArgumentNullException(nameof(group));
            }

            List<string> success = new List<string>();
            Dictionary<string, string> errors = new Dictionary<string, string>();

            foreach (string deviceId in devicesIds)
            {
                try
                {
                    ManagedDeviceInfo device = existingDevices.FirstOrDefault(d => d.DeviceId == deviceId);
                    if (device is null)
                        continue;
                    Task.Run(async () =>
                    {
                        // Deletes only the membership reference, not the device object.
                        await Client.Groups[group.ObjectId].Members[device.ObjectId].Ref.DeleteAsync();
                    }).Wait();
                    success.Add(deviceId);
                }
                catch (Exception ex)
                {
                    Log.WriteError(ex);
                    errors[deviceId] = ex.Message;
                }
            }

            return new DeviceGroupOperationResult(group.DisplayName, group.ObjectId, success, errors);
        }

        #region csom

        /// <summary>
        /// Returns the DeviceId values of the group's direct device members. These are the same
        /// kind of id that AddDevicesToGroup and RemoveDevicesFromGroup take. An unknown group name
        /// yields an empty list.
        /// </summary>
        public IEnumerable<string> GetGroupDevicesIds(string groupName)
        {
            Group graphGroup = GetGraphGroup(groupName);

            List<string> devicesIds = new List<string>();

            if (graphGroup is not null)
            {
                // Fetches only the first page. Further pages are retrieved by the iterator below.
                DirectoryObjectCollectionResponse groupDevices = Task.Run(async () =>
                {
                    return await Client.Groups[graphGroup.Id].Members.GetAsync((config) =>
                    {
                        config.QueryParameters.Top = PageSize;
                    });
                }).Result;

                // The iterator walks the first page and then follows next links. Returning true
                // from the callback keeps it going to the end.
                PageIterator<DirectoryObject, DirectoryObjectCollectionResponse> pageIterator =
                    PageIterator<DirectoryObject, DirectoryObjectCollectionResponse>.CreatePageIterator(
                        Client,
                        groupDevices,
                        (m) =>
                        {
                            // Users, groups and other member types are ignored.
                            if (m is Device device)
                                devicesIds.Add(device.DeviceId);
                            return true;
                        });
                Task.Run(async () =>
                {
                    await pageIterator.IterateAsync();
                }).Wait();
            }

            return devicesIds;
        }

        /// <summary>
        /// Throws ItemNotFoundException through GetUser when neither objectId nor upn resolves to a
        /// user. It does not check existing membership, unlike the name-based overload.
        /// </summary>
        public void AddUserToGroup(O365Group group, string upn, string objectId = null)
        {
            if (group is null)
            {
                throw new ArgumentNullException(nameof(group));
            }
            Microsoft.Graph.Models.User graphUser = GetUser(upn, objectId, throwOnNotFound: true);

            var userToAddToGroup = new ReferenceCreate
            {
                OdataId = $"https://graph.microsoft.com/v1.0/directoryObjects/{graphUser.Id}"
            };

            // A group without an ObjectId is resolved again by display name. For example, ObjectId
            // "" with DisplayName "Sales" uses GetGroup("Sales").ObjectId.
            string graphGroupId = !string.IsNullOrEmpty(group.ObjectId)
                ? group.ObjectId
                : GetGroup(group.DisplayName).ObjectId;

            Task.Run(async () =>
            {
                await Client.Groups[graphGroupId].Members.Ref.PostAsync(userToAddToGroup);
            }).Wait();
        }

        /// <summary>
        /// With throwOnNotFound false, an unresolved user comes back as null and callers must check
        /// for it.
        /// </summary>
        private Microsoft.Graph.Models.User GetUser(string upn, string objectId, bool throwOnNotFound = true)
        {
            Microsoft.Graph.Models.User graphUser = GetGraphUserByObjectId(objectId, upn);
            if (graphUser is null && throwOnNotFound)
            {
                throw new ItemNotFoundException($"Attempt to add non-o365 user to group. {nameof(upn)}='{upn}', {nameof(objectId)}='{objectId}'");
            }

            return graphUser;
        }

        /// <summary>
        /// Adds through the REST client instead of the SDK. upn must be non-null because Contains
        /// is called on it.
        /// </summary>
        private void AddUserToGroup(
            O365Group group,
            string upn, string objectId,
            GraphRestApiClientGroups restClient,
            bool throwOnNotFoundUser)
        {
            if (restClient is null)
            {
                throw new ArgumentNullException(nameof(restClient));
            }
            if (group is null)
            {
                throw new ArgumentNullException(nameof(group));
            }

            // A UPN containing the #EXT# marker skips the user lookup and adds the caller-supplied
            // objectId as given.
            if (upn.Contains("#EXT#"))
            {
                restClient.AddMemberToGroup(group.ObjectId, objectId);
                return;
            }
            // When throwOnNotFoundUser is false and the user is not found, nothing is added and no
            // error is raised.
            Microsoft.Graph.Models.User graphUser = GetUser(upn, objectId, throwOnNotFoundUser);
            if (graphUser is not null)
            {
                restClient.AddMemberToGroup(group.ObjectId, graphUser.Id);
            }
        }

        /// <summary>
        /// Async twin of the REST overload above, with the same rules. The user lookup through
        /// GetUser remains synchronous.
        /// </summary>
        private async Task AddUserToGroupAsync(
            O365Group group,
            string upn, string objectId,
            GraphRestApiClientGroups restClient,
            bool throwOnNotFoundUser)
        {
            if (restClient is null)
            {
                throw new ArgumentNullException(nameof(restClient));
            }
            if (group is null)
            {
                throw new ArgumentNullException(nameof(group));
            }

            if (upn.Contains("#EXT#"))
            {
                await restClient.AddMemberToGroupAsync(group.ObjectId, objectId);
                return;
            }
            Microsoft.Graph.Models.User graphUser = GetUser(upn, objectId, throwOnNotFoundUser);
            if (graphUser is not null)
            {
                await restClient.AddMemberToGroupAsync(group.ObjectId, graphUser.Id);
            }
        }

        /// <summary>
        /// Throws a plain Exception if the group or the user cannot be resolved. Adding someone who
        /// is already a direct member is a no-op.
        /// </summary>
        public void AddUserToGroup(string groupName, string upn, string objectId = null)
        {
            O365Group targetGroup = GetGroup(groupName);
            if (targetGroup is null)
            {
                throw new Exception($"Attempt to add user to group which doesn't exists. {nameof(groupName)}='{groupName}'");
            }

            Microsoft.Graph.Models.User graphUser = GetGraphUserByObjectId(objectId, upn);

            if (graphUser is null)
            {
                throw new Exception($"Attempt to add non-o365 user to group. {nameof(upn)}='{upn}', {nameof(objectId)}='{objectId}'");
            }

            // Lists every page of the group's direct user members before deciding, so the cost
            // grows with group size. Ids are compared case-insensitively.
            bool groupAlreadyHasUser = GetGroupUsers(targetGroup.DisplayName).ToList().Any(x => x.ObjectId.Equals(graphUser.Id, StringComparison.InvariantCultureIgnoreCase));

            if (!groupAlreadyHasUser)
            {
                ReferenceCreate userToAddToGroup = new ReferenceCreate
                {
                    OdataId = $"https://graph.microsoft.com/v1.0/directoryObjects/{graphUser.Id}"
                };

                Task.Run(async () =>
                {
                    await Client.Groups[targetGroup.ObjectId].Members.Ref.PostAsync(userToAddToGroup);
                }).Wait();
            }
        }

        /// <summary>
        /// Resolves the user by objectId or UPN and removes them without checking membership first.
        /// The group id comes from group.ObjectId, falling back to a display-name lookup.
        /// </summary>
        public void RemoveUserFromGroup(O365Group group, O365User user)
        {
            Microsoft.Graph.Models.User graphUser = GetGraphUserByObjectId(user?.ObjectId, user?.UserPrincipalName);
            // A non-null group with an empty ObjectId uses GetGroup(DisplayName).ObjectId. A group
            // with an ObjectId uses it as is, and a null group gives a null id.
            string groupObjectId = group is not null && string.IsNullOrEmpty(group.ObjectId) ? GetGroup(group.DisplayName).ObjectId : group?.ObjectId;

            Task.Run(async () =>
            {
                await Client.Groups[groupObjectId].Members[graphUser.Id].Ref.DeleteAsync();
            }).Wait();
        }

        /// <summary>
        /// Passes both ObjectIds straight to the REST client with no lookup, so both objects must
        /// already carry their ObjectId.
        /// </summary>
        private static void RemoveUserFromGroup(O365Group group, O365User user, GraphRestApiClientGroups restClient)
        {
            restClient.RemoveMemberFromGroup(group.ObjectId, user.ObjectId);
        }

        private static async Task RemoveUserFromGroupAsync(O365Group group, O365User user, GraphRestApiClientGroups restClient)
        {
            await restClient.RemoveMemberFromGroupAsync(group.ObjectId, user.ObjectId);
        }
        #endregion

        /// <summary>
        /// Throws if the group is missing but returns quietly if the user is missing. It deletes
        /// only when the user is a current direct member, so removing a non-member does nothing.
        /// </summary>
        public void RemoveUserFromGroup(string groupName, string upn, string objectId)
        {
            O365Group targetGroup = GetGroup(groupName);
            if (targetGroup is null)
            {
                throw new Exception($"Attempt to remove user from group which doesn't exists. {nameof(groupName)}='{groupName}'");
            }

            Microsoft.Graph.Models.User graphUser = GetGraphUserByObjectId(objectId, upn);

            if (graphUser is null)
            {
                return;
            }

            // Same full member listing as in the add overload, with ids compared
            // case-insensitively.
            bool groupHasUser = GetGroupUsers(targetGroup.DisplayName).ToList().Any(x => x.ObjectId.Equals(graphUser.Id, StringComparison.InvariantCultureIgnoreCase));

            if (groupHasUser)
            {
                Task.Run(async () =>
                {
                    await Client.Groups[targetGroup.ObjectId].Members[graphUser.Id].Ref.DeleteAsync();
                }).Wait();
            }
        }

        /// <summary>
        /// Returns the group's direct members that are users, converted to O365User. Devices and
        /// nested groups are skipped. The argument is passed to GetGraphGroup as either a name or
        /// an id, and an unresolved group yields an empty list.
        /// </summary>
        public IEnumerable<O365User> GetGroupUsers(string groupNameOrId)
        {
            Group graphGroup = GetGraphGroup(groupNameOrId);

            List<O365User> users = new List<O365User>();

            if (graphGroup is not null)
            {
                DirectoryObjectCollectionResponse groupMembers = Task.Run(async () =>
                {
                    return await Client.Groups[graphGroup.Id].Members.GetAsync((config) =>
                    {
                        config.QueryParameters.Top = PageSize;
                    });
                }).Result;

                PageIterator<DirectoryObject, DirectoryObjectCollectionResponse> pageIterator =
                    PageIterator<DirectoryObject, DirectoryObjectCollectionResponse>.CreatePageIterator(
                        Client,
                        groupMembers,
                        (m) =>
                        {
                            if (m is Microsoft.Graph.Models.User user)
                                users.Add(Convert(user));
                            return true;
                        });
                Task.Run(async () =>
                {
                    await pageIterator.IterateAsync();
                }).Wait();
            }
            return users;
        }

        /// <summary>
        /// Same result as GetGroupUsers, but it awaits the Graph calls instead of blocking a thread
        /// on them. The group lookup itself is still synchronous.
        /// </summary>
        public async Task<List<O365User>> GetGroupUsersAsync(string groupNameOrId)
        {
            Group graphGroup = GetGraphGroup(groupNameOrId);

            List<O365User> users = new List<O365User>();

            if (graphGroup is not null)
            {
                DirectoryObjectCollectionResponse groupMembers = await Client.Groups[graphGroup.Id].Members.GetAsync((config) =>
                {
                    config.QueryParameters.Top = PageSize;
                });

                PageIterator<DirectoryObject, DirectoryObjectCollectionResponse> pageIterator =
                    PageIterator<DirectoryObject, DirectoryObjectCollectionResponse>.CreatePageIterator(
                        Client,
                        groupMembers,
                        (m) =>
                        {
                            if (m is Microsoft.Graph.Models.User user)
                                users.Add(Convert(user));
                            return true;
                        });

                await pageIterator.IterateAsync();
            }

            return users;
        }

        /// <summary>
        /// Uses transitiveMembers, so members of nested groups are included, along with objects of
        /// any type that have a non-empty Id. These are directory object ids, not device DeviceId
        /// values.
        /// </summary>
        public List<string> GetGroupTransitiveMemberIds(string groupNameOrId)
        {
            Group graphGroup = GetGraphGroup(groupNameOrId);
            List<string> ids = new List<string>();

            if (graphGroup is not null)
            {
                DirectoryObjectCollectionResponse groupMembers = Task.Run(async () =>
                {
                    return await Client.Groups[graphGroup.Id].TransitiveMembers.GetAsync((config) =>
                    {
                        config.QueryParameters.Top = PageSize;
                    });
                }).Result;

                PageIterator<DirectoryObject, DirectoryObjectCollectionResponse> pageIterator =
                    PageIterator<DirectoryObject, DirectoryObjectCollectionResponse>.CreatePageIterator(
                        Client,
                        groupMembers,
                        (m) =>
                        {
                            if (!string.IsNullOrEmpty(m.Id))
                                ids.Add(m.Id);
                            return true;
                        });
                Task.Run(async () =>
                {
                    await pageIterator.IterateAsync();
                }).Wait();
            }

            return ids;
        }

        /// <summary>
        /// Fetches the domain's service configuration records, blocking until the response arrives.
        /// Each record is converted lazily by Select when the caller enumerates the result. Only
        /// the records in the returned response are included, because no page iterator is used.
        /// </summary>
        public IEnumerable<Entities.GraphApi.DomainDnsRecord> GetDomainDnsRecord(string domain)
        {
            return Task.Run(async () =>
            {
                DomainDnsRecordCollectionResponse domainDnsRecords =
                    await Client
                        .Domains[domain]
                        .ServiceConfigurationRecords
                        .GetAsync();
                return domainDnsRecords;
            }).Result.Value.Select(Convert);
        }

        #region CSOM

        /// <summary>
        /// Filters service principals by appId and returns the first match. When nothing matches,
        /// null is passed to Convert.
        /// </summary>
        public O365ServicePrincipal GetServicePrincipal(string appId)
        {
            ServicePrincipalCollectionResponse servicePrincipalCollectionResponse = Task.Run(async () =>
            {
                return await Client
                    .ServicePrincipals
                    .GetAsync(config =>
                    {
                        // OData string literals escape a single quote by doubling it. For example,
                        // o'app becomes appId eq 'o''app'. A null appId produces appId eq ''.
                        config.QueryParameters.Filter = $"appId eq '{appId?.Replace("'", "''")}'";
                        config.QueryParameters.Top = PageSize;
                    });
            }).Result;

            var servicePrincipal = servicePrincipalCollectionResponse.Value.FirstOrDefault();

            return Convert(servicePrincipal);
        }

        /// <summary>
        /// Display names are not unique, so when several principals share a name, only the first
        /// returned one is converted.
        /// </summary>
        public O365ServicePrincipal GetServicePrincipalByName(string appName)
        {
            ServicePrincipalCollectionResponse servicePrincipalCollectionResponse = Task.Run(async () =>
            {
                return await Client
                    .ServicePrincipals
                    .GetAsync(config =>
                    {
                        config.QueryParameters.Filter = $"displayName eq '{appName?.Replace("'", "''")}'";
                        config.QueryParameters.Top = PageSize;
                    });
            }).Result;

            var servicePrincipal = servicePrincipalCollectionResponse.Value.FirstOrDefault();

            return Convert(servicePrincipal);
        }

        /// <summary>
        /// Creates a service principal for the given appId and discards the created object.
        /// Failures surface from Wait as AggregateException.
        /// </summary>
        public void NewServicePrincipal(string appId)
        {
            Task.Run(async () =>
            {
                ServicePrincipal servicePrincipal = await Client
                    .ServicePrincipals
                    .PostAsync(new ServicePrincipal()
                    {
                        AppId = appId
                    });
            }).Wait();
        }
        #endregion
    }
}
