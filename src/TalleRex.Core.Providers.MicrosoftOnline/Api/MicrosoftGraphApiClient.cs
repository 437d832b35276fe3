/*
 * Wraps one GraphServiceClient to read and change directory users: finding administrators,
 * getting, listing, creating, restoring, updating and deleting users, plus their manager
 * references and photos. Each constructor builds Client once, either with application credentials
 * for a tenant or delegated through a refresh token, and every later call goes through it. Most
 * public methods are synchronous and block on Graph's async calls through Task.Run(...).Result or
 * .Wait(), so an error reaches the caller wrapped in an AggregateException unless the method
 * catches it. UpdateAttributes is the one method that awaits. Users are turned into O365User
 * through Convert, and list reads use PageIterator, which starts from a first page of PageSize
 * users.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using AngleSharp.Common;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using TalleRex.Base.Extensions;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using GraphApi = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using User = Microsoft.Graph.Models.User;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
	public partial class MicrosoftGraphApiClient : IGraphApiClient
	{
		/// <summary>
		/// Sent as $top on the first user request; PageIterator then follows the server's next
		/// links, so this sets the size of each page, not a limit on the total.
		/// </summary>
		protected const int PageSize = 25;
		/// <summary>
		/// Base of the OData ids built for manager references, giving ".../directoryObjects/{id}".
		/// </summary>
		protected const string GraphUrl = "https://graph.microsoft.com/v1.0";
        /// <summary>
        /// Matched against the "OdataType" entry of each membership dictionary, so groups and other
        /// memberships are filtered out before the role template check.
        /// </summary>
        private const string MicrosoftGraphDirectoryRole = "#microsoft.graph.directoryRole";
        private const string AdminRoleTemplateId = "62e90394-69f5-4237-9190-012177145e10";
        private const string AzureHiddenGroupNameForMFAEnforcement = "CYNEDEX MFA Enforcement";
        private const string BlockLegacyAuthentication_AzureHiddenGroupName = "CYNEDEX Block Legacy Authentication Group";
        private const string LowRiskySignInRequireMfa_AzureHiddenGroupName = "CYNEDEX Low Risky Sign In - Re-Require MFA Group";
        private const string LowRiskyUserRequirePwChange_AzureHiddenGroupName = "CYNEDEX Low Risky User - Require PW Change Group";
        private const string MedHighRiskySignInBlock_AzureHiddenGroupName = "CYNEDEX Med/High Risky Sign In - Block Group";
        private const string MedHighRiskyUserBlock_AzureHiddenGroupName = "CYNEDEX Med/High Risky User - Block Group";
        private const string Microsoft365GroupType = "Unified";
        /// <summary>
        /// True for the constructors that don't take this flag.
        /// </summary>
        private readonly bool _removeHiddenGroupsFromResults;
        /// <summary>
        /// Null when a constructor gets no factory.
        /// </summary>
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly string[] _scopes = new[] { "https://graph.microsoft.com/.default" };
        private const int TokenAcquisitionMaxAttempts = 3;


		/// <summary>
		/// Application-credential client for a tenant, with hidden group removal turned on.
		/// </summary>
		public MicrosoftGraphApiClient(string clientId, string clientSecret, string tenantId)
		{
			_httpClientFactory = null;
			Client = InitializeApplicationClient(clientId, clientSecret, tenantId);
			_removeHiddenGroupsFromResults = true;
		}

		/// <param name="removeHiddenGroupsFromResults">Removes new groups from results are actually hidden Microsoft365 groups `true`</param>
		public MicrosoftGraphApiClient(string clientId, string clientSecret, string tenantId, bool removeHiddenGroupsFromResults)
		{
			_httpClientFactory = null;
			Client = InitializeApplicationClient(clientId, clientSecret, tenantId);
			_removeHiddenGroupsFromResults = removeHiddenGroupsFromResults;
		}

		/// <summary>
		/// The only constructor that uses delegated sign-in: its third argument is a refresh token,
		/// not a tenant id, and the factory is passed to InitializeDelegatedClient.
		/// </summary>
		public MicrosoftGraphApiClient(string clientId, string clientSecret, string refreshToken, IHttpClientFactory httpClientFactory)
		{
			_httpClientFactory = httpClientFactory;
			Client = InitializeDelegatedClient(clientId, clientSecret, refreshToken, httpClientFactory);
			_removeHiddenGroupsFromResults = true;
		}

		/// <param name="removeHiddenGroupsFromResults">Removes new groups from results are actually hidden Microsoft365 groups `true`</param>
		public MicrosoftGraphApiClient(string clientId, string clientSecret, string tenantId, bool removeHiddenGroupsFromResults, IHttpClientFactory httpClientFactory)
		{
			// The factory is stored but the client is still built with application credentials,
			// which don't take the factory.
			_httpClientFactory = httpClientFactory;
			Client = InitializeApplicationClient(clientId, clientSecret, tenantId);
			_removeHiddenGroupsFromResults = removeHiddenGroupsFromResults;
		}

		/// <summary>
		/// Set once in the constructor and never replaced, so all calls share one client and its
		/// credentials.
		/// </summary>
		public GraphServiceClient Client { get; }

        /// <summary>
        /// Walks every user page and makes one extra MemberOf request per user inside the page
        /// callback, so the number of requests grows with the number of users.
        /// </summary>
        public IEnumerable<SpoUser> GetCompanyAdministrators()
        {
            var companyAdministrators = new List<SpoUser>();
            var usersCollectionResponse = Task.Run(async () => await Client.Users.GetAsync(config => config.QueryParameters.Top = PageSize)).Result;
            var pageIterator = PageIterator<User, UserCollectionResponse>
                .CreatePageIterator(Client, usersCollectionResponse, (user) =>
                {

                    // Each membership becomes a dictionary. A user is kept when any membership is
                    // a directory role whose RoleTemplateId equals AdminRoleTemplateId.
                    if (Client.Users[user.Id].MemberOf.GetAsync().Result.Value.Select(r =>
                            {
                                var directoryObject = r;
                                return directoryObject.ToDictionary();
                            })
                            .Where(d => d["OdataType"] == MicrosoftGraphDirectoryRole)
                            .Any(d => d["RoleTemplateId"] == AdminRoleTemplateId))
                    {
                        companyAdministrators.Add(new SpoUser {DisplayName = user.DisplayName, LoginName = user.UserPrincipalName});
                    }

                    // Returning true tells PageIterator to keep going; false would stop it after
                    // this user.
                    return true;
                }
            );
            // The callback fills companyAdministrators, so the list is complete only after this
            // Wait returns.
            Task.Run(async () => await pageIterator.IterateAsync()).Wait();
            return companyAdministrators;
        }

        /// <summary>
        /// Any exception, such as a missing user, a permission error or a Convert failure, is
        /// swallowed and gives null.
        /// </summary>
        public GraphApi.O365User GetUser(string userPrincipalName)
		{
			try
			{
				var user = Task.Run(async () => await Client.Users[userPrincipalName]
					.GetAsync(config => config.QueryParameters.Select = GetUserProperties())).Result;
				return Convert(user);
			}
			catch
			{
				return null;
			}
		}

        public GraphApi.O365User GetUserByObjectId(string objectId, string userPrincipalName, string immutableId = null)
        {
            var result =  GetGraphUserByObjectId(objectId, userPrincipalName, immutableId);
            // Null from the lookup passes through as null, so callers can't tell "not found" from
            // a failed lookup.
            return result == null ? null : Convert(result);
        }
        public void DeleteUser(string objectId, string userPrincipalName)
		{
			// Addressed by objectId, with userPrincipalName as the alternative when
			// IsNullOrEmptyThen substitutes it. The same pattern picks the user id in the later
			// single-user updates.
			Task.Run(async () => await Client.Users[objectId.IsNullOrEmptyThen(userPrincipalName)]
				.DeleteAsync()).Wait();
		}

		public void SetUserPassword(string userPrincipalName, string password, string azureObjectId)
		{
			// A PATCH with only PasswordProfile set, so other user properties stay as they are.
			// ForceChangePasswordNextSignIn false means the user isn't asked to change the new
			// password.
			var updatedUser = new User()
			{
				PasswordProfile = new PasswordProfile
				{
					Password = password,
					ForceChangePasswordNextSignIn = false
				}
			};

			var user = Task.Run(async () => await Client.Users[azureObjectId.IsNullOrEmptyThen(userPrincipalName)]
				.PatchAsync(updatedUser)).Result;
		}

		public void SetUserEnabling(string userPrincipalName, string azureObjectId, bool isEnable)
		{
			var updatedUser = new User()
			{
				AccountEnabled = isEnable
			};

			// Only AccountEnabled is sent. The returned value is never used; .Result is there just
			// to block until the update finishes.
			var user = Task.Run(async () => await Client.Users[azureObjectId.IsNullOrEmptyThen(userPrincipalName)]
				.PatchAsync(updatedUser)).Result;
		}

		/// <summary>
		/// UPN-only overload: the value is used directly as the user key, with no object id
		/// fallback.
		/// </summary>
		public void DeleteUser(string userPrincipalName)
		{
			Task.Run(async () => await Client.Users[userPrincipalName].DeleteAsync()).Wait();
		}

	    /// <summary>
	    /// Retrieves all users page by page
	    /// </summary>
	    /// <returns>IEnumerable<IReadOnlyList<GraphApi.O365User>>. Each IReadOnlyList element contains a user collection page</returns>
	    public IEnumerable<IReadOnlyList<GraphApi.O365User>> GetUsersPaged()
	    {
	        foreach (var page in GetUsersPagedInternal(GetUserPropertiesExt(), null))
	            yield return page;
	    }

	    /// <summary>
	    /// Retrieves user page by page using specific parameters 
	    /// </summary>
	    /// <param name="licenseSkuIdForFilter">Ex: `$filter=assignedLicenses/any(s:s/skuId eq 6fd2c87f-b296-42f0-b197-1e91e994b900)&$count=true`</param>
	    public IEnumerable<IReadOnlyList<GraphApi.O365User>> GetUsersPaged(string[] extraUserProperties, string licenseSkuIdForFilter)
	    {
	        // Union drops property names listed in both arrays. A null extraUserProperties makes
	        // Union throw ArgumentNullException once the sequence is enumerated.
	        foreach (var page in GetUsersPagedInternal(GetUserPropertiesExt().Union(extraUserProperties).ToArray(), licenseSkuIdForFilter))
	            yield return page;
	    }

	    /// <summary>
	    /// An iterator, so no request is sent until the caller enumerates it. Every page is added
	    /// to the same thisBatch list, which is yielded once after iteration ends, so callers get
	    /// one list holding all users.
	    /// </summary>
	    private IEnumerable<IReadOnlyList<GraphApi.O365User>> GetUsersPagedInternal(string[] userPropertiesExt, string licenseSkuIdForFilter)
	    {
		        var thisBatch = new List<GraphApi.O365User>();
		        var usersCollectionResponse = Task.Run(async () => await Client.Users.GetAsync(config =>
		        {
			        config.QueryParameters.Top = PageSize;
			        config.QueryParameters.Select = userPropertiesExt;
			        if (licenseSkuIdForFilter != null)
			        {
				        // The argument goes straight in as the skuId literal. For example, "abc"
				        // gives assignedLicenses/any(s:s/skuId eq abc). $count=true is sent along
				        // with this filter.
				        config.QueryParameters.Filter = $"assignedLicenses/any(s:s/skuId eq {licenseSkuIdForFilter})";
				        config.QueryParameters.Count = true;
			        }

		        })).Result;
		        var pageIterator = PageIterator<User, UserCollectionResponse>
			        .CreatePageIterator(Client, usersCollectionResponse, (user) =>
				        {
					        GraphApi.O365User o365User = null;
					        try
					        {
						        o365User = Convert(user);
					        }
					        catch (Exception exception)
					        {
						        // A user that Convert can't handle is logged and left out, and
						        // paging goes on to the rest.
						        Log.WriteWarning("User Skipped: '{0}'", user);
						        Log.WriteError(exception);
					        }

					        if (o365User != null)
						        thisBatch.Add(o365User);

					        return true;
				        }
			        );
                Task.Run(async () => await pageIterator.IterateAsync()).Wait();
				yield return thisBatch;
	    }


		public GraphApi.O365User CreateUser(OrganizationUser user, bool syncImmutableId, string managerPrincipalName, string managerAzureObjectId, bool passwordNeverExpired = false)
		{
			var newUser = new User()
			{
				DisplayName = user.DisplayName,
				UserPrincipalName = user.UserPrincipalName,
				AccountEnabled = true,
				PasswordProfile = new PasswordProfile
				{
					Password = GeneratePassword(),
					ForceChangePasswordNextSignIn = false
				},
				MailNickname = user.UserPrincipalName.Split('@').First()
			};
			if (passwordNeverExpired)
			{
				// This policy value turns off password expiry for the new account.
				newUser.PasswordPolicies = "DisablePasswordExpiration";
			}

			// Optional fields are set only when non-empty, so blank source values are left out of
			// the create request.
			var firstName = user.FirstName;
			if (!string.IsNullOrEmpty(firstName)) newUser.GivenName = firstName;

			var lastName = user.LastName;
			if (!string.IsNullOrEmpty(lastName)) newUser.Surname = lastName;

			string country = user.Country;
			if (!string.IsNullOrEmpty(country))
			{
				// Country fills both UsageLocation and Country. Graph needs UsageLocation before
				// licenses can be assigned.
				newUser.UsageLocation = country;
				newUser.Country = country;
			}

			var zip = user.Zip;
			if (!string.IsNullOrEmpty(zip)) newUser.PostalCode = zip;

			var state = user.State;
			if (!string.IsNullOrEmpty(state)) newUser.State = state;

			var city = user.City;
			if (!string.IsNullOrEmpty(city)) newUser.City = city;

			var address = user.Address;
			if (!string.IsNullOrEmpty(address)) newUser.StreetAddress = address;

			var jobTitle = user.JobTitle;
			if (!string.IsNullOrEmpty(jobTitle)) newUser.JobTitle = jobTitle;

			var department = user.Department;
			if (!string.IsNullOrEmpty(department)) newUser.Department = department;

			var office = user.Office;
			if (!string.IsNullOrEmpty(office)) newUser.OfficeLocation = office;

			var businessPhone = user.BusinessPhone;
			// Only the bare number is stored here. UpdateAttributes adds Extension1 through
			// BuildPhoneWithExtension.
			if (!string.IsNullOrEmpty(businessPhone)) newUser.BusinessPhones = new List<string>() { businessPhone };

            var mobilePhone = user.MobilePhone;
			if (!string.IsNullOrEmpty(mobilePhone)) newUser.MobilePhone = mobilePhone;

			var fax = user.Fax;
			if (!string.IsNullOrEmpty(fax)) newUser.FaxNumber = fax;

			if (syncImmutableId)
			{
				// Built from the source Guid, or from a new random Guid when the source has none,
				// so such users get an id that doesn't match any source object.
				newUser.OnPremisesImmutableId = GetImmutableId(user.Guid ?? Guid.NewGuid());
			}

			var graphUser = Task.Run(async () => await Client.Users.PostAsync(newUser)).Result;
            //set manager
            if (!string.IsNullOrEmpty(managerPrincipalName) || !string.IsNullOrEmpty(managerAzureObjectId))
            {
                // The manager is looked up only after the new user exists, because the reference
                // is set on the created user's id. A manager that is not found is left unset, as
                // the user update does.
                var manager = GetGraphUserByObjectId(managerAzureObjectId, managerPrincipalName);
                if (manager != null)
                {
                    var managerAsReference = new ReferenceUpdate()
                    {
                        OdataId = $"{GraphUrl}/directoryObjects/{manager.Id}"
                    };
                    Task.Run(async () => await Client.Users[graphUser.Id].Manager.Ref.PutAsync(managerAsReference)).Wait();
                }
            }
            // Converted from the POST response, so the manager set above isn't reflected in the
            // result.
            return Convert(graphUser);
		}

        public GraphApi.O365User RestoreDeletedUser(string azureObjectId)
        {
            var restoredUser = Task.Run(async () => await Client.Directory.DeletedItems[azureObjectId].Restore.PostAsync()).Result;
            // Restore returns a DirectoryObject; only a User result is converted, and anything
            // else gives null.
            return restoredUser is User user ? Convert(user) : null;
        }

        public GraphApi.O365User CreateUserInAAD(string userPrincipalName, string country, bool passwordNeverExpired = false)
		{
            var userName = userPrincipalName.Split('@');
            var newUser = new User()
            {
                DisplayName = userName.First(),
                MailNickname = userName.First(),
                UserPrincipalName = userPrincipalName,
                AccountEnabled = true,
                PasswordProfile = new PasswordProfile
                {
                    Password = GeneratePassword(),
                    ForceChangePasswordNextSignIn = false
                }
            };

            if (passwordNeverExpired)
            {
                newUser.PasswordPolicies = "DisablePasswordExpiration";
            }

            var firstName = userName.First();
            if (!string.IsNullOrEmpty(firstName)) newUser.GivenName = firstName;

            if (!string.IsNullOrEmpty(country))
            {
                newUser.UsageLocation = country;
                newUser.Country = country;
            }
            var graphUser = Task.Run(async () => await Client.Users.PostAsync(newUser)).Result;
            return Convert(graphUser);
        }

    

        public void SetImmutableId(string userPrincipalName, Guid objectId)
		{
			var onPremiseId = GetImmutableId(objectId);
			// Addressed by UPN only, with the id taken from GetImmutableId of the given Guid.
			var user = Task.Run(async () => await Client.Users[userPrincipalName]
				.PatchAsync(new User { OnPremisesImmutableId = onPremiseId })).Result;
        }


        public async Task UpdateAttributes(OrganizationUser adUser, OrganizationUser orgUser, string objectId,
            string managerPrincipalName, string managerObjectId, bool syncImmutableId)
        {
            // The current user is read first, both to return early when it doesn't exist and to
            // compare its manager at the end.
            var graphUser = GetGraphUserByObjectId(objectId, orgUser.UserPrincipalName);
            if (graphUser == null) return;

            // Empty source values are set to null rather than left out, and AccountEnabled is the
            // inverse of Disabled.
            var updatedUser = new User()
            {
                DisplayName = orgUser.DisplayName,
                GivenName = !string.IsNullOrEmpty(orgUser.FirstName) ? orgUser.FirstName : null,
                Surname = !string.IsNullOrEmpty(orgUser.LastName) ? orgUser.LastName : null,
                UsageLocation = !string.IsNullOrEmpty(orgUser.Country) ? orgUser.Country : null,
                Country = !string.IsNullOrEmpty(orgUser.Country) ? orgUser.Country : null,
                PostalCode = !string.IsNullOrEmpty(orgUser.Zip) ? orgUser.Zip : null,
                State = !string.IsNullOrEmpty(orgUser.State) ? orgUser.State : null,
                City = !string.IsNullOrEmpty(orgUser.City) ? orgUser.City : null,
                StreetAddress = !string.IsNullOrEmpty(orgUser.Address) ? orgUser.Address : null,
                JobTitle = !string.IsNullOrEmpty(orgUser.JobTitle) ? orgUser.JobTitle : null,
                Department = !string.IsNullOrEmpty(orgUser.Department) ? orgUser.Department : null,
                OfficeLocation = !string.IsNullOrEmpty(orgUser.Office) ? orgUser.Office : null,
                /*Can be none number by default*/
                BusinessPhones = (!string.IsNullOrEmpty(orgUser.BusinessPhone) ? new []{ADPhoneFormatUtils.BuildPhoneWithExtension(orgUser.BusinessPhone, orgUser.Extension1)} : Array.Empty<string>()).ToList(),
                MobilePhone = !string.IsNullOrEmpty(orgUser.MobilePhone) ? orgUser.MobilePhone : null,
                FaxNumber = !string.IsNullOrEmpty(orgUser.Fax) ? orgUser.Fax : null,
                AccountEnabled = !orgUser.Disabled
            };

            if (syncImmutableId)
            {
                // With no adUser, or an adUser with no Guid, the immutable id comes from a new
                // random Guid.
                updatedUser.OnPremisesImmutableId = adUser == null ? GetImmutableId(Guid.NewGuid()) : GetImmutableId(adUser.Guid ?? Guid.NewGuid());
            }

            string userId = objectId.IsNullOrEmptyThen(orgUser.UserPrincipalName);

            await Client.Users[userId]
                .PatchAsync(updatedUser);

            // With neither manager key given, any existing manager reference is removed.
            if (string.IsNullOrEmpty(managerPrincipalName) && string.IsNullOrEmpty(managerObjectId))
            {
                await Client.Users[userId].Manager.Ref.DeleteAsync();
                return;
            }

            var manager = GetGraphUserByObjectId(managerObjectId, managerPrincipalName);
            if (manager == null) return;
            // The PUT is skipped when the current manager id already matches, compared
            // case-insensitively.
            if (graphUser.Manager != null && graphUser.Manager.Id.EqualsCI(manager.Id)) return;

            var managerAsReference = new ReferenceUpdate()
            {
                OdataId = $"{GraphUrl}/directoryObjects/{manager.Id}"
            };

            await Client.Users[userId].Manager.Ref.PutAsync(managerAsReference);
        }

        public void UpdateUserThumbnailPhoto(string objectId, string userPrincipalName, byte[] photo)
        {
            string userId = objectId.IsNullOrEmptyThen(userPrincipalName);
            // The whole byte array is wrapped in a MemoryStream and sent as the photo content.
            var stream = new MemoryStream(photo);

            var result = Task.Run(async () => await Client.Users[userId].Photo.Content.PutAsync(stream)).Result;
        }

        /// <summary>
        /// Any failure is logged and gives null, so a user with no photo and a failed request look
        /// the same to callers.
        /// </summary>
        public byte[] GetUserThumbnailPhoto(string objectId, string userPrincipalName)
        {
            {
                try
                {
                    string userId = objectId.IsNullOrEmptyThen(userPrincipalName);
                    var response = Task.Run(async () => await Client.Users[userId].Photo.Content.GetAsync()).Result;

                    using (var memoryStream = new MemoryStream())
                    {
                        // The response stream is copied fully into memory before the bytes are
                        // returned.
                        response.CopyTo(memoryStream);
                        return memoryStream.ToArray();
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteError(ex);
                }
            }

            return null;
        }

        public void UpdateMobilePhone(string userPrincipalName, string objectId, string mobilePhone)
        {
            // Only MobilePhone is sent. A null value leaves the property unset in the request
            // object.
            var updatedUser = new User()
            {
                MobilePhone = mobilePhone
            };
            Task.Run(async () => await Client.Users[objectId.IsNullOrEmptyThen(userPrincipalName)]
                .PatchAsync(updatedUser)).Wait();
        }

        public void UpdateOffice(string userPrincipalName, string objectId, string office)
        {
            // Only OfficeLocation is sent, addressed by object id with the UPN as the alternative.
            var updatedUser = new User()
            {
                OfficeLocation = office
            };

            Task.Run(async () => await Client.Users[objectId.IsNullOrEmptyThen(userPrincipalName)]
                .PatchAsync(updatedUser)).Wait();
        }
    }
}
