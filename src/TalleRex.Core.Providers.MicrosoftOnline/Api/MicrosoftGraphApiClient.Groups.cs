/*
 * Groups and user attributes in the Microsoft Graph directory are read and written here, returning
 * the portal's own OrganizationUser and O365Group models. Each Graph call is awaited synchronously
 * inside Task.Run, except SetGroupMembersAsync, which keeps the membership sync asynchronous.
 * Group lookups go through GetGraphGroup or GetGraphGroupByObjectId and then Convert, so mutating
 * methods first resolve a name or id to a Graph group. Membership sync compares the desired and
 * previous member lists against the group's live members, then adds and removes through
 * AddUserToGroup and RemoveUserFromGroup with the caller's REST client.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Azure.Identity;
using Microsoft.AspNetCore.Http.Features;
using TalleRex.Base.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using TalleRex.Providers.Base.HostedSolution;
using Newtonsoft.Json;
using Microsoft.Graph;
using Microsoft.Graph.Groups;
using Microsoft.Graph.Models;
using Microsoft.Kiota.Abstractions;
using Microsoft.Kiota.Abstractions.Serialization;
using File = System.IO.File;
using Group = Microsoft.Graph.Models.Group;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public partial class MicrosoftGraphApiClient : IGraphApiClient
{
    /// <summary>
    /// Returns a semicolon-separated log of the attributes sent, such as
    /// "UsageLocation=US;Country=US;City=Springfield;", or an empty string when nothing was
    /// written. The user is looked up by object id with the UPN passed alongside.
    /// </summary>
    public string SetAadUserLocationAttributes(OrganizationUser adUser, string objectId)
    {
        var returnResult = ""; 
        var graphUser = GetGraphUserByObjectId(objectId, adUser.UserPrincipalName);
        if (graphUser == null)
        {
            return string.Empty;
        }

        // An existing usage location stops the method before any write, so none of the address
        // fields are touched either.
        if (!string.IsNullOrEmpty(graphUser.UsageLocation))
        {
            return returnResult;
        }
        
        // The patch target is the object id, falling back through IsNullOrEmptyThen to the UPN
        // when the id is empty.
        var userId = objectId.IsNullOrEmptyThen(adUser.UserPrincipalName);
        // For users synced from on-premises, at most one field is sent: UsageLocation, copied from
        // the portal's Country value. An empty Country means no request at all.
        if (graphUser.OnPremisesSyncEnabled.GetValueOrDefault())
        {
            var countryString = adUser.Country;
            if (string.IsNullOrEmpty(countryString))
            {
                return returnResult;
            }

            // Task.Run moves the Graph call to the thread pool, and Wait blocks until it finishes.
            // Any failure surfaces as an AggregateException.
            Task.Run(async () => await Client.Users[userId].PatchAsync(new User { UsageLocation = countryString })).Wait();
            
            return $"UsageLocation={countryString};";
        }
        
        var userLocationToUpdate = new User();
        // The portal's Country value feeds both UsageLocation and Country. A user with Country
        // "US" therefore gets both fields and both log entries.
        var usageLocationString = adUser.Country;
        if (!string.IsNullOrEmpty(usageLocationString))
        {
            userLocationToUpdate.UsageLocation = usageLocationString;
            returnResult += $"UsageLocation={usageLocationString};";
        }
        
        var countryString2 = adUser.Country;
        if (!string.IsNullOrEmpty(countryString2))
        {
            userLocationToUpdate.Country = countryString2;
            returnResult += $"Country={countryString2};";
        }
        
        var zipString = adUser.Zip;
        if (!string.IsNullOrEmpty(zipString))
        {
            userLocationToUpdate.PostalCode = zipString;
            returnResult += $"PostalCode={zipString};";
        }
        
        var stateString = adUser.State;
        if (!string.IsNullOrEmpty(stateString))
        {
            userLocationToUpdate.State = stateString;
            returnResult += $"State={stateString};";
        }
        
        var cityString = adUser.City;
        if (!string.IsNullOrEmpty(cityString))
        {
            userLocationToUpdate.City = cityString;
            returnResult += $"City={cityString};";
        }
        
        var addressString = adUser.Address;
        if (!string.IsNullOrEmpty(addressString))
        {
            userLocationToUpdate.StreetAddress = addressString;
            returnResult += $"StreetAddress={addressString};";
        }
        
        // The patch is sent even when every field was empty. In that case the body is a bare User
        // object and the result is "".
        Task.Run(async () => await Client.Users[userId].PatchAsync(userLocationToUpdate)).Wait();

        return returnResult;
    }

    /// <summary>
    /// Returns null when Graph has no such user. Otherwise the fields are copied one to one, apart
    /// from the manager and the phone split.
    /// </summary>
    public OrganizationUser GetADUserFromAADUser(string userPrincipalName, string azureObjectId)
    {
        var user = new OrganizationUser
        {
            AzureObjectId = azureObjectId,
            UserPrincipalName = userPrincipalName
        };

        var response = GetGraphUserByObjectId(azureObjectId, userPrincipalName);
        if (response == null)
        {
            return null;
        }

        user.DisplayName = response.DisplayName;
        // A manager object is always created. With no manager in the response, its AzureObjectId
        // is null and its UPN comes from a lookup by null id.
        user.Manager = new OrganizationUser
        {
            AzureObjectId = response.Manager?.Id,
            UserPrincipalName = GetGraphUserByObjectId(response.Manager?.Id, "")?.UserPrincipalName,
        };
        user.FirstName = response.GivenName;
        user.LastName = response.Surname;
        user.Country = response.Country;
        user.Zip = response.PostalCode;
        user.State = response.State;
        user.City = response.City;
        user.Address = response.StreetAddress;
        user.JobTitle = response.JobTitle;
        user.Department = response.Department;
        user.Office = response.OfficeLocation;
        // Only the first business phone is used. ADPhoneFormatUtils splits it into a base number
        // here and an extension on the next line.
        user.BusinessPhone = ADPhoneFormatUtils.GetPhoneNumberWithoutExtension(response.BusinessPhones?.FirstOrDefault());
        user.Extension1 = ADPhoneFormatUtils.GetExtensionFromPhoneNumber(response.BusinessPhones?.FirstOrDefault());
        user.MobilePhone = response.MobilePhone;
        user.Fax = response.FaxNumber;
        // A missing AccountEnabled is read as enabled, so Disabled is false unless Graph
        // explicitly reports false.
        user.Disabled = !response.AccountEnabled.GetValueOrDefault(true);

        return user;
    }

    public O365Group GetGroup(string groupNameOrId)
    {
        return Convert(GetGraphGroup(groupNameOrId));
    }

    public O365Group GetGroup(string groupNameOrId, bool? mailEnabled)
    {
        return Convert(GetGraphGroup(groupNameOrId, mailEnabled));
    }

    public O365Group GetGroupByObjectId(string objectId, string groupName)
    {
        return Convert(GetGraphGroupByObjectId(objectId, groupName));
    }

    /// <summary>
    /// Matches the exact display name and returns only groups whose MailEnabled is false. A null
    /// MailEnabled compares unequal to false, so such groups are dropped.
    /// </summary>
    public List<O365Group> GetGroupsByDisplayName(string displayName)
    {
        if (string.IsNullOrWhiteSpace(displayName))
        {
            return new List<O365Group>();
        }
        
        // Single quotes are doubled, as OData string literals require: O'Brien becomes 'O''Brien'.
        var filter = $"displayName eq '{displayName.Replace("'", "''")}'";
        
        // Only the first response page is read, at most PageSize groups. No page iterator follows
        // nextLink here.
        var groupsResponse = Task.Run(async () => 
            await Client.Groups.GetAsync(config =>
            {
                config.QueryParameters.Filter = filter;
                config.QueryParameters.Top = PageSize;
                config.QueryParameters.Expand = new []{ "Owners" };
            })).Result;
        
        var groupsList = groupsResponse.Value;
        if (groupsList == null)
        {
            return new List<O365Group>();
        }
        
        return groupsList
            .FindAll(g => g.MailEnabled == false)
            .ConvertAll(Convert);
    }

    /// <summary>
    /// Reads every group, with owners expanded, then optionally removes the fixed set of hidden
    /// policy groups named by the class constants.
    /// </summary>
    public List<O365Group> GetAllGroups()
    {
        var result = new List<O365Group>();
        
        var groupsResponse = Task.Run(async () => 
            await Client.Groups.GetAsync(config =>
            {
                config.QueryParameters.Top = PageSize;
                config.QueryParameters.Expand = new []{ "Owners" };
            })).Result;

        // The iterator follows nextLink across all pages. The callback converts and collects each
        // group and returns true, which keeps iteration going.
        var pageIterator = PageIterator<Group, GroupCollectionResponse>
            .CreatePageIterator(
                Client,
                groupsResponse,
                (group) =>
                {
                    result.Add(Convert(group));
                    return true;
                });

        Task.Run(async () => await pageIterator.IterateAsync()).Wait();
        
        if (_removeHiddenGroupsFromResults)
        {
            // Names are compared ignoring case. Groups with a null or empty display name are
            // always kept.
            result = result.Where(x => string.IsNullOrEmpty(x.DisplayName) ||
                                       (!x.DisplayName.Equals(AzureHiddenGroupNameForMFAEnforcement,
                                            StringComparison.InvariantCultureIgnoreCase)
                                        && !x.DisplayName.Equals(BlockLegacyAuthentication_AzureHiddenGroupName,
                                            StringComparison.InvariantCultureIgnoreCase)
                                        && !x.DisplayName.Equals(LowRiskySignInRequireMfa_AzureHiddenGroupName,
                                            StringComparison.InvariantCultureIgnoreCase)
                                        && !x.DisplayName.Equals(LowRiskyUserRequirePwChange_AzureHiddenGroupName,
                                            StringComparison.InvariantCultureIgnoreCase)
                                        && !x.DisplayName.Equals(MedHighRiskySignInBlock_AzureHiddenGroupName,
                                            StringComparison.InvariantCultureIgnoreCase)
                                        && !x.DisplayName.Equals(MedHighRiskyUserBlock_AzureHiddenGroupName,
                                            StringComparison.InvariantCultureIgnoreCase))).ToList();
        }

        return result;
    }

    /// <summary>
    /// Returns the new group's id, or null if the post yields no object. The nickname is sanitized
    /// first, and an empty description is left unset rather than sent as "".
    /// </summary>
    public string CreateGroup(string groupName, string description, string mailNickname, bool mailEnabled = false, bool securityEnabled = true)
    {
        var newGroup = new Group
        {
            DisplayName = groupName,
            MailNickname = SanitizeMailNickname(mailNickname),
            MailEnabled = mailEnabled,
            SecurityEnabled = securityEnabled,
        };
        if (!string.IsNullOrEmpty(description))
        {
            newGroup.Description = description;
        }
        var newO365 = Task.Run(async () => await Client.Groups.PostAsync(newGroup)).Result;
        return newO365?.Id;
    }

    /// <summary>
    /// Graph enforces - for Microsoft 365 groups: mail nickname must be 64 chars or less,
    /// consist of ASCII letters/numbers/hyphens/periods, not start or end with a hyphen or period,
    /// and it cannot contain spaces or characters like @ ( ) [ ] \ " ; : &lt; &gt; ,
    /// </summary>
    private static string SanitizeMailNickname(string mailNickname)
    {
        // A null nickname is treated as empty, which ends in the generated "group-" fallback
        // below.
        var builder = new StringBuilder((mailNickname ?? string.Empty).Length);
        foreach (var character in mailNickname ?? string.Empty)
        {
            // Each whitespace character becomes a hyphen, so "Sales Team" yields "Sales-Team".
            if (char.IsWhiteSpace(character))
            {
                builder.Append('-');
                continue;
            }

            // Non-ASCII characters and the listed punctuation are dropped. Any other ASCII
            // character is kept as it is.
            if (character <= 0x7F && "@()[]\\\";:<>,".IndexOf(character) < 0)
            {
                builder.Append(character);
            }
        }

        // Runs of hyphens collapse to one, and hyphens or periods are trimmed from both ends. For
        // example, "  (EU) Sales  " becomes "--EU-Sales--", then "-EU-Sales-", then "EU-Sales".
        var value = Regex.Replace(builder.ToString(), "-{2,}", "-").Trim('-', '.');
        if (value.Length == 0)
        {
            // Input with nothing usable left gets a random name: "group-" plus the first eight hex
            // digits of a new GUID.
            value = "group-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        if (value.Length <= 64)
        {
            return value;
        }

        // Cutting at 64 characters can leave a hyphen or period at the end, so the trim runs
        // again. The result may then be shorter than 64.
        return value.Substring(0, 64).Trim('-', '.');
    }

    /// <summary>
    /// Only DisplayName and, when not empty, Description are patched. An empty description leaves
    /// the stored one unchanged.
    /// </summary>
    public void UpdateSecurityGroup(string groupId, string groupName, string description)
    {
        var newGroup = new Group
        {
            DisplayName = groupName,
        };
        if (!string.IsNullOrEmpty(description))
        {
            newGroup.Description = description;
        }
        Task.Run(async () => await Client.Groups[groupId].PatchAsync(newGroup)).Wait();
    }

    /// <summary>
    /// Creates a mail-enabled, non-security group tagged with Microsoft365GroupType. The nickname
    /// is passed through unsanitized, and the response is dereferenced without a null check.
    /// </summary>
    public string CreateMicrosoft365Group(string displayName, string mailNickname, string description)
    {
        var newGroup = new Group
        {
            Description = description,
            DisplayName = displayName,
            MailNickname = mailNickname,
            MailEnabled = true,
            SecurityEnabled = false,
            GroupTypes = new List<string> { Microsoft365GroupType },
        };

        var response = Task.Run(async () => await Client.Groups.PostAsync(newGroup)).Result;
        return response.Id;
    }

    /// <summary>
    /// Loads all groups through GetAllGroups, including the hidden-group filter, and keeps those
    /// whose GroupTypes contain the Microsoft 365 type.
    /// </summary>
    public O365Group[] GetMicrosoft365Groups()
    {
        return GetAllGroups()
            .Where(g => g.GroupTypes != null && g.GroupTypes.Contains(Microsoft365GroupType))
            .ToArray();
    }

    public void UpdateMicrosoft365Group(string groupId, string displayName, string mailNickname, string description)
    {
        var group = new Group
        {
            Description = description,
            DisplayName = displayName,
            MailNickname = mailNickname
        };
            
        // All three fields are assigned even when null.
        Client.Groups[groupId].PatchAsync(group).Wait();
    }

    /// <summary>
    /// The owner is resolved from the UPN to an object id. A directoryObjects reference to that id
    /// is then posted to the group's owners.
    /// </summary>
    public void AddGroupOwner(string groupId, string ownerUserUpn)
    {
        var owner = GetUser(ownerUserUpn);
        var requestBody = new ReferenceCreate
        {
            OdataId = $"https://graph.microsoft.com/v1.0/directoryObjects/{owner.ObjectId}",
        };
        Client.Groups[groupId].Owners.Ref.PostAsync(requestBody).Wait();
    }

    /// <summary>
    /// Deletes the owner reference by the owner's object id, so the UPN must first resolve to a
    /// user.
    /// </summary>
    public void RemoveGroupOwner(string groupId, string ownerUserUpn)
    {
        var owner = GetUser(ownerUserUpn);
        Client.Groups[groupId].Owners[owner.ObjectId].Ref.DeleteAsync().Wait();
    }

    /// <summary>
    /// Looks the group up by name and does nothing if it is not found.
    /// </summary>
    public void DeleteGroup(string groupName)
    {
        var group = GetGraphGroup(groupName);
        if (group != null)
        {
            Task.Run(async () => await Client.Groups[group.Id].DeleteAsync()).Wait();
        }
    }

    /// <summary>
    /// Looks the group up by name; an unknown name is a no-op. Otherwise only HideFromAddressLists
    /// is patched, set to true.
    /// </summary>
    public void HideGroupFromAddressLists(string groupName)
    {
        var group = GetGraphGroup(groupName);
        if (group != null)
        {
            Task.Run(async () => await Client.Groups[group.Id]
                .PatchAsync(new Group { HideFromAddressLists = true })).Wait();
        }
    }

    /// <summary>
    /// Uses no mail-enabled filter for the lookup and throws when a user cannot be found.
    /// </summary>
    public Collection<string> SetGroupMembers(string groupNameOrId, Collection<ExchangeAccount> newMembers, Collection<ExchangeAccount> oldMembers, GraphRestApiClientGroups restClient)
    {
        return SetGroupMembersInternal(groupNameOrId, newMembers, oldMembers, restClient, null, true);
    }
        
    public Collection<string> SetGroupMembers(string groupNameOrId, Collection<ExchangeAccount> newMembers, Collection<ExchangeAccount> oldMembers, GraphRestApiClientGroups restClient, bool? mailEnabled, bool throwOnNotFoundUser = true)
    {
        return SetGroupMembersInternal(groupNameOrId, newMembers, oldMembers, restClient, mailEnabled, throwOnNotFoundUser);
    }

    /// <summary>
    /// Throws ItemNotFoundException unless the id resolves to a group carrying the Microsoft 365
    /// type. The add always throws on an unknown user.
    /// </summary>
    public void AddUserToMicrosoft365Group(string groupId, string upn, string objectId, GraphRestApiClientGroups restClient)
    {
        var group = GetGroup(groupId);
        if (group == null || group.GroupTypes == null || !group.GroupTypes.Contains(Microsoft365GroupType))
        {
            throw new ItemNotFoundException("Microsoft 365 Group not found");
        }

        AddUserToGroup(group, upn, objectId, restClient, true);
    }

    /// <summary>
    /// Returns one log line per add or removal. The group's current members are read once, before
    /// any change is made.
    /// </summary>
    private Collection<string> SetGroupMembersInternal(string groupNameOrId, Collection<ExchangeAccount> newMembers, Collection<ExchangeAccount> oldMembers, GraphRestApiClientGroups restClient, bool? mailEnabled, bool throwOnNotFoundUser)
    {
        var returnResult = new Collection<string>();
            
        var group = GetGraphGroup(groupNameOrId, mailEnabled);
        if (group == null)
        {
            throw new ItemNotFoundException("Group not found");
        }
        var groupMembers = GetGroupUsers(group.Id).ToList();

        foreach (var member in newMembers)
        {
            // A new member is added only if no current member matches by object id or by UPN.
            // Either match counts as already present.
            if (groupMembers.TrueForAll(x =>
                    !x.ObjectId.EqualsCI(member.AzureObjectId) &&
                    !x.UserPrincipalName.EqualsCI(member.UserPrincipalName)))
            {
                AddUserToGroup(Convert(group), member.UserPrincipalName, member.AzureObjectId, restClient, throwOnNotFoundUser);
                returnResult.Add($"'{member.UserPrincipalName}' added to AAD group '{group.DisplayName}'");
            }
        }
        // An old member is scheduled for removal only when neither its object id nor its UPN
        // matches any entry in the new list. Example: old {A, B} and new {B, C} gives removal {A}.
        var forRemoval = oldMembers
            .Where(x => newMembers.All(z => !z.AzureObjectId.EqualsCI(x.AzureObjectId) &&
                                            !z.UserPrincipalName.EqualsCI(x.UserPrincipalName)))
            .ToList();
        foreach (var member in forRemoval)
        {
            // Removal also requires the member to be in the group's current membership, so members
            // already gone produce no call and no log line.
            if (groupMembers.Exists(x => x.ObjectId.EqualsCI(member.AzureObjectId) ||
                                         x.UserPrincipalName.EqualsCI(member.UserPrincipalName)))
            {
                RemoveUserFromGroup(group, member.UserPrincipalName, member.AzureObjectId, restClient, throwOnNotFoundUser);
                returnResult.Add($"'{member.UserPrincipalName}' removed from AAD group '{group.DisplayName}'");
            }
        }

        return returnResult;
    }
        
    /// <summary>
    /// Follows the same steps and matching rules as SetGroupMembersInternal, awaiting the member
    /// read, adds and removals in sequence. The group lookup itself stays synchronous.
    /// </summary>
    private async Task<Collection<string>> SetGroupMembersInternalAsync(string groupNameOrId, Collection<ExchangeAccount> newMembers, Collection<ExchangeAccount> oldMembers, GraphRestApiClientGroups restClient, bool? mailEnabled, bool throwOnNotFoundUser)
    {
        var returnResult = new Collection<string>();
            
        var group = GetGraphGroup(groupNameOrId, mailEnabled);
        if (group == null)
        {
            throw new ItemNotFoundException("Group not found");
        }
        var groupMembers = await GetGroupUsersAsync(group.Id);

        foreach (var member in newMembers)
        {
            if (groupMembers.TrueForAll(x =>
                    !x.ObjectId.EqualsCI(member.AzureObjectId) &&
                    !x.UserPrincipalName.EqualsCI(member.UserPrincipalName)))
            {
                await AddUserToGroupAsync(Convert(group), member.UserPrincipalName, member.AzureObjectId, restClient, throwOnNotFoundUser);
                returnResult.Add($"'{member.UserPrincipalName}' added to AAD group '{group.DisplayName}'");
            }
        }
        var forRemoval = oldMembers
            .Where(x => newMembers.All(z => !z.AzureObjectId.EqualsCI(x.AzureObjectId) &&
                                            !z.UserPrincipalName.EqualsCI(x.UserPrincipalName)))
            .ToList();
        foreach (var member in forRemoval)
        {
            if (groupMembers.Exists(x => x.ObjectId.EqualsCI(member.AzureObjectId) ||
                                         x.UserPrincipalName.EqualsCI(member.UserPrincipalName)))
            {
                await RemoveUserFromGroupAsync(group, member.UserPrincipalName, member.AzureObjectId, restClient, throwOnNotFoundUser);
                returnResult.Add($"'{member.UserPrincipalName}' removed from AAD group '{group.DisplayName}'");
            }
        }

        return returnResult;
    }

    /// <summary>
    /// The optional throwOnNotFoundUser defaults to true, matching the synchronous overload.
    /// </summary>
    public Task<Collection<string>> SetGroupMembersAsync(string groupNameOrId, Collection<ExchangeAccount> newMembers, Collection<ExchangeAccount> oldMembers, GraphRestApiClientGroups restClient, bool? mailEnabled, bool throwOnNotFoundUser = true)
    {
        return SetGroupMembersInternalAsync(groupNameOrId, newMembers, oldMembers, restClient, mailEnabled, throwOnNotFoundUser);
    }
}
