/*
 * Reads and changes Microsoft Graph directory data for one tenant through the inherited
 * RestApiClient, and most methods block on the asynchronous calls. Listing methods follow Graph
 * next links until the last page, then map the Graph user entities into the provider User model
 * through Convert or ConvertOrigin. GetUsers runs a delta query and then makes one extra request
 * per user to fill in the manager's UPN, whereas GetUsersFullData expands the manager in the same
 * listing. Other methods search deleted directory items, find objects that hold an address, read
 * authentication-method registration reports, and patch users, drive items and devices.
 */
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Core.Providers.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.MainOperations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using System.Dynamic;
using System.Net;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public partial class GraphRestApiClientUsers: GraphRestApiClientBase
{
    /// <summary>
    /// Builds the client from partner admin credentials for a customer tenant; the two trailing
    /// flags passed to the base constructor are fixed for this class.
    /// </summary>
    public GraphRestApiClientUsers(string applicationDisplayName, string partnerId, string tenantId, string cspApplicationId, string cspApplicationSecret, string partnerAdminRefreshToken, IHttpClientFactory httpClientFactory)
        : base(applicationDisplayName, partnerId, tenantId, cspApplicationId, cspApplicationSecret, partnerAdminRefreshToken, httpClientFactory, true, false)
    {
    }

    /// <summary>
    /// Builds the client from an application registered in the tenant itself.
    /// </summary>
    public GraphRestApiClientUsers(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory)
        : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
    {
    }

    /// <summary>
    /// With no deltaUrl, a full delta round starts over all users. Passing the delta link from an
    /// earlier result returns only the changes since then, including users marked removed. The
    /// result holds every page's users and the final delta link.
    /// </summary>
    public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.UsersResponse GetUsers(string? deltaUrl = null)
    {
        var usersResponse = new TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.UsersResponse();
        var url = deltaUrl;
        url ??= "https://graph.microsoft.com/v1.0/users/delta/?$select=id,userPrincipalName,displayName,givenName,surname,streetAddress,city,state,postalCode,country,jobTitle,department,officeLocation,businessPhones,faxNumber,mobilePhone,accountEnabled,Manager";
        do
        {
            var response = this.RestApiClient.GetAsync<TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.UsersResponse>(url).Result;
            
            usersResponse.Users.AddRange(Convert(response.Users));
            usersResponse.DeltaLink = response.DeltaLink;
            // Graph puts the delta link only on the last page, and the earlier pages carry a next
            // link instead, so the loop stops as soon as a delta link appears.
            if (!string.IsNullOrEmpty(usersResponse.DeltaLink)) break;
            url = response.NextLink;
        } while (true);

        // Each user whose ManagerId is set costs one extra request. Users without a manager, or
        // whose manager was removed, have a null ManagerId, so no call is made and ManagerUpn
        // stays null.
        foreach (var user in usersResponse.Users)
        {
            var manager = GetUserById(user.ManagerId);
            user.ManagerUpn = manager?.UserPrincipalName;
        }

        return usersResponse;
    }   

    private GraphUser? GetUserById(string? azureObjectId)
    {
        // A null id returns null without any request.
        if (azureObjectId == null) return null;
        
        var url = "https://graph.microsoft.com/v1.0/users/" + azureObjectId;
        return this.RestApiClient.GetAsync<GraphUser>(url).Result;
    }

    // graph api, delta not supporting marking found deleted users 

    public bool DeletedUserExistsById(string azureObjectId)
    {
        var url = "https://graph.microsoft.com/v1.0/directory/deletedItems/" + azureObjectId;

        var response = AsyncHelpers.RunSync(() => this.RestApiClient.GetAsyncResponseMessage(url));
        // A 404 means the object is not in the deleted items. Any other status that is not 200
        // throws with the response body included.
        if (response.StatusCode == System.Net.HttpStatusCode.NotFound) return false;
        if (response.StatusCode != System.Net.HttpStatusCode.OK)
        {
            var errorContent = response.Content.ReadAsStringAsync().Result;
            throw new Exception($"Unxpected error on calling API endpoint:'{url}'. Status Code:'{(int)response.StatusCode}'. Message:'{errorContent}'");
        }

        return true;
    }

    /// <summary>
    /// Loads every deleted user before matching. It returns the id of the first user who matches by
    /// UPN, or by a non-empty on-premises immutable id compared case-sensitively, and returns null
    /// if none match.
    /// </summary>
    public string? GetDeletedUserId(string userPrincipalName, string? immutableId)
    {
        var url = "https://graph.microsoft.com/v1.0/directory/deletedItems/microsoft.graph.user?$top=10&$select=id,userPrincipalName,onPremisesImmutableId";
        var response = this.RestApiClient.GetAsync<TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.UsersResponse>(url).Result;
        var users = response.Users;
        // The pages hold 10 items each, and all pages are kept in memory before matching starts.
        while (response.NextLink != null)
        {
            response = this.RestApiClient.GetAsync<TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.UsersResponse>(response.NextLink).Result;
            users.AddRange(response.Users);
        }

        return users.FirstOrDefault(u => IsDeletedUserPrincipalNameMatch(u, userPrincipalName) || 
                                         (!string.IsNullOrEmpty(immutableId) && !string.IsNullOrEmpty(u.OnPremisesImmutableId) && u.OnPremisesImmutableId.Equals(immutableId)))?.Id;
    }

    public List<O365AddressHolder> FindAddressHolders(string address)
    {
        var holders = new List<O365AddressHolder>();
        // A blank address returns an empty list and sends no request.
        if (string.IsNullOrWhiteSpace(address))
        {
            return holders;
        }

        // Doubling the single quotes escapes them inside the OData string literal, so o'neil
        // becomes o''neil. The result is then percent-encoded so it can sit in the query string.
        var escapedAddress = Uri.EscapeDataString(address.Trim().Replace("'", "''"));
        var proxyAddressFilter = $"proxyAddresses/any(p:p eq 'smtp:{escapedAddress}')";

        // Users are searched by SMTP proxy address and by UPN, while groups and contacts are
        // searched by proxy address only. Every holder keeps the caller's untrimmed address.
        AddAddressHolders(holders, address, "user", $"https://graph.microsoft.com/v1.0/users?$filter={proxyAddressFilter}&$select=id,displayName,userPrincipalName");
        AddAddressHolders(holders, address, "user", $"https://graph.microsoft.com/v1.0/users?$filter=userPrincipalName eq '{escapedAddress}'&$select=id,displayName,userPrincipalName");
        AddAddressHolders(holders, address, "group", $"https://graph.microsoft.com/v1.0/groups?$filter={proxyAddressFilter}&$select=id,displayName");
        AddAddressHolders(holders, address, "contact", $"https://graph.microsoft.com/v1.0/contacts?$filter={proxyAddressFilter}&$select=id,displayName");

        // Removes duplicates by object id, ignoring case, and keeps the first entry. A user found
        // by both the proxy-address query and the UPN query therefore appears once, as the entry
        // from the proxy-address query.
        return holders
            .GroupBy(h => h.ObjectId, StringComparer.OrdinalIgnoreCase)
            .Select(g => g.First())
            .ToList();
    }

    private void AddAddressHolders(List<O365AddressHolder> holders, string address, string objectType, string url)
    {
        // Reads only the value array of this one response. A missing value, or one that is not an
        // array, adds nothing.
        var root = RestApiClient.GetAsync<JObject>(url).Result;
        var values = root?["value"] as JArray;
        if (values == null) return;

        // Groups and contacts leave UserPrincipalName null because their queries do not select it.
        holders.AddRange(values.Select(item => new O365AddressHolder
        {
            Address = address,
            ObjectId = (string?)item["id"],
            ObjectType = objectType,
            DisplayName = (string?)item["displayName"],
            UserPrincipalName = (string?)item["userPrincipalName"]
        }));
    }

    /// <summary>
    /// Returns true if the deleted UPN equals the given UPN, or equals the object id without
    /// hyphens followed by the given UPN, with case ignored in both cases. For example, id ab-12
    /// and UPN j@x match the deleted UPN AB12j@x. Empty values never match.
    /// </summary>
    private static bool IsDeletedUserPrincipalNameMatch(GraphUser deletedUser, string userPrincipalName)
    {
        if (string.IsNullOrEmpty(deletedUser.UserPrincipalName) || string.IsNullOrEmpty(userPrincipalName)) return false;

        if (deletedUser.UserPrincipalName.Equals(userPrincipalName, StringComparison.InvariantCultureIgnoreCase)) return true;

        var id = deletedUser.Id?.Replace("-", string.Empty) ?? string.Empty;
        return deletedUser.UserPrincipalName.Equals(id + userPrincipalName, StringComparison.InvariantCultureIgnoreCase);
    }

    private static IEnumerable<User> Convert(IEnumerable<GraphUser> users) => users.Select(Convert);
    /// <summary>
    /// The user counts as removed when the Removed marker is present. The last entry of Managers
    /// decides the manager. A manager carrying a Removed marker yields a null ManagerId and sets
    /// ManagerRemoved to true.
    /// </summary>
    public static User Convert(GraphUser user)
    {
        var manager = user.Managers?.LastOrDefault();
        return new User
        {
            Id = user.Id,
            City = user.City,
            Country = user.Country,
            Department = user.Department,
            State = user.State,
            Surname = user.Surname,
            BusinessPhones = user.BusinessPhones,
            DisplayName = user.DisplayName,
            FaxNumber = user.FaxNumber,
            GivenName = user.GivenName,
            JobTitle = user.JobTitle,
            MobilePhone = user.MobilePhone,
            OfficeLocation = user.OfficeLocation,
            PostalCode = user.PostalCode,
            StreetAddress = user.StreetAddress,
            UserPrincipalName = user.UserPrincipalName,
            Removed = user.Removed != null,
            AccountEnabled = user.AccountEnabled,
            BirthDate = user.BirthDate,
            HireDate = user.HireDate,
            ManagerId = manager?.Removed == null ? manager?.Id : null,
            ManagerRemoved = manager?.Removed != null,
        };
    }

    /// <summary>
    /// Runs a plain listing rather than a delta query. Expanding manager supplies each manager's id
    /// and UPN in the same response, so no per-user lookups are needed.
    /// </summary>
    public User[] GetUsersFullData()
    {

        var url = "https://graph.microsoft.com/v1.0/users?$select=id,userPrincipalName,displayName,givenName,surname,streetAddress,city,state,postalCode,country,jobTitle,department,officeLocation,businessPhones,faxNumber,mobilePhone,accountEnabled&$expand=manager";
        // Every page is read, following the next links until none is left.
        var usersResponse = this.RestApiClient.GetAsync<TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.UsersResponse>(url).Result;
        var users = usersResponse.Users;
        while (usersResponse.NextLink != null)
        {
            usersResponse = this.RestApiClient.GetAsync<TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.UsersResponse>(usersResponse.NextLink).Result;
            users.AddRange(usersResponse.Users);
        }
        return ConvertOrigin(users).ToArray();
    }

    private static IEnumerable<User> ConvertOrigin(IEnumerable<GraphUser> users) => users.Select(ConvertOrigin);

    /// <summary>
    /// Reads the single expanded Manager instead of the Managers list, and leaves BirthDate,
    /// HireDate and ManagerRemoved unset.
    /// </summary>
    public static User ConvertOrigin(GraphUser user) =>
        new()
        {
            Id = user.Id,
            City = user.City,
            Country = user.Country,
            Department = user.Department,
            State = user.State,
            Surname = user.Surname,
            BusinessPhones = user.BusinessPhones,
            DisplayName = user.DisplayName,
            FaxNumber = user.FaxNumber,
            GivenName = user.GivenName,
            JobTitle = user.JobTitle,
            MobilePhone = user.MobilePhone,
            OfficeLocation = user.OfficeLocation,
            PostalCode = user.PostalCode,
            StreetAddress = user.StreetAddress,
            UserPrincipalName = user.UserPrincipalName,
            Removed = user.Removed != null,
            AccountEnabled = user.AccountEnabled,
            ManagerId = user.Manager?.Id,
            ManagerUpn = user.Manager?.UserPrincipalName,
        };

    /// <summary>
    /// Selects birthDay and employeeHireDate, which Convert maps to BirthDate and HireDate.
    /// </summary>
    public User GetUser(string userIdentifier)
    {
        var url = "https://graph.microsoft.com/v1.0/users/" + userIdentifier + 
                  "/?$select=id,userPrincipalName,displayName,givenName,surname,streetAddress,city,state,postalCode,country,jobTitle,department,officeLocation,businessPhones,faxNumber,mobilePhone,birthDay,employeeHireDate,accountEnabled,Manager";
        var response = this.RestApiClient.GetAsync<GraphUser>(url).Result;
        return Convert(response);
    }

    /// <summary>
    /// Same as GetUser except that birthDay is not selected, so BirthDate comes back unset.
    /// </summary>
    public User GetUserWithoutSharepointData(string userIdentifier)
    {
        var url = "https://graph.microsoft.com/v1.0/users/" + userIdentifier +
                  "/?$select=id,userPrincipalName,displayName,givenName,surname,streetAddress,city,state,postalCode,country,jobTitle,department,officeLocation,businessPhones,faxNumber,mobilePhone,employeeHireDate,accountEnabled,Manager";
        var response = this.RestApiClient.GetAsync<GraphUser>(url).Result;
        return Convert(response);
    }

    public void SetUserDateProperty(string userIdentifier, string propertyName, DateTime value)
    {
        var url = "https://graph.microsoft.com/v1.0/users/" + userIdentifier;
        // Drops the time of day and sends midnight UTC of the value's calendar date, in the form
        // yyyy-MM-ddT00:00:00Z.
        var json = $"{value:yyyy-MM-dd}T00:00:00Z";
        // The property name supplied by the caller becomes the JSON key sent in the PATCH, and the
        // response is discarded.
        var data = new JObject { [propertyName] = json };
        _ = this.RestApiClient.PatchAsync<JObject>(url, data).Result;
    }

    /// <summary>
    /// Reads the beta registration report page by page. If any page fails, that page's error
    /// response is returned at once and the pages already read are dropped. Otherwise all rows are
    /// joined into one result.
    /// </summary>
    public UsersRegistrationDetails GetUsersRegistrationDetails()
    {
        var result = new List<UserRegistrationDetails>();
        var url = "https://graph.microsoft.com/beta/reports/authenticationMethods/userRegistrationDetails";
        var response = this.RestApiClient.GetAsyncWithErrorContent<UsersRegistrationDetails>(url).Result;
        if (response.HasErrors) return response;
        result.AddRange(response.Value);
        while (response.NextLink != null)
        {
            response = this.RestApiClient.GetAsyncWithErrorContent<UsersRegistrationDetails>(response.NextLink).Result;
            if (response.HasErrors) return response;
            result.AddRange(response.Value);
        }

        return new UsersRegistrationDetails { HasErrors = false, Value = result.ToArray() };
    }

    /// <summary>
    /// Returns null on 404 and throws on any other status that is not 200. The lookup fetches one
    /// user's row from the same report.
    /// </summary>
    public async Task<UserRegistrationDetails?> GetUserRegistrationDetails(string azureObjectId)
    {
        var url = $"https://graph.microsoft.com/beta/reports/authenticationMethods/userRegistrationDetails/" + azureObjectId;
        var response = await this.RestApiClient.GetAsyncResponseMessage(url);
        if (response.StatusCode == System.Net.HttpStatusCode.NotFound) return null;
        if (response.StatusCode != System.Net.HttpStatusCode.OK)
        {
            var errorContent = response.Content.ReadAsStringAsync().Result;
            throw new Exception($"Unxpected error on calling API endpoint:'{url}'. Status Code:'{(int)response.StatusCode}'. Message:'{errorContent}'");
        }

        return await this.RestApiClient.ProcessAsyncResponseMessage<UserRegistrationDetails>(response);
    }

    /// <summary>
    /// Accepts the exception itself, or the first inner exception of an AggregateException as
    /// thrown by .Result, if it is an HttpRequestExceptionExt. Otherwise it returns null.
    /// </summary>
    private static Extensions.HttpRequestExceptionExt? UnwrapHttpException(Exception ex)
        => ex as Extensions.HttpRequestExceptionExt ?? (ex as AggregateException)?.InnerException as Extensions.HttpRequestExceptionExt;


    /// <summary>
    /// Renames the item by patching only its name in the user's drive. GraphUrl comes from the base
    /// class.
    /// </summary>
    public void RenameOneDriveSharepointShortcut(string userIdentifier, string driveItemId, string shortcutName)
    {
        // https://learn.microsoft.com/en-us/graph/api/driveitem-update?view=graph-rest-1.0&tabs=http
        var url = $"{GraphUrl}/users/{userIdentifier}/drive/items/{driveItemId}";
        AsyncHelpers.RunSync(() =>this.RestApiClient.PatchAsync(url, new { name = shortcutName }));
    }

    public void DisableDevice(string deviceId)
    {
        var url = $"https://graph.microsoft.com/v1.0/devices/{deviceId}";
        // Blocks any sign-in with the device by setting accountEnabled to false. deviceId is
        // placed in the path as the device object's id.
        AsyncHelpers.RunSync(() =>this.RestApiClient.PatchAsync<JObject>(url, new { accountEnabled = false }));
    }
}
