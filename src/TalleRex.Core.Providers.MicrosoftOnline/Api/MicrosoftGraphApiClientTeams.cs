/*
 * Wraps Microsoft Graph calls that roll out a Teams app: reading a user's presence, finding the
 * app in the organization catalog, installing it for a user, and granting delegated scopes and
 * application roles. Every request goes through the inherited Client and blocks until it
 * completes, so each public method returns only after its Graph calls finish. The install and
 * grant methods first read the current state and then write only what is missing. They report
 * through a BoolResult that starts as success and switches to failure, carrying the exception
 * message, when a write throws.
 */
#nullable disable
using Microsoft.Graph;
using Microsoft.Graph.Models;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.ResultObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class MicrosoftGraphApiClientTeams : MicrosoftGraphApiClient
    {

        /// <summary>
        /// Both constructors only pass their arguments to the base class: this one takes a refresh
        /// token and an HTTP client factory, the other a tenant id, so the credentials Client uses
        /// depend on which constructor is called.
        /// </summary>
        public MicrosoftGraphApiClientTeams(string clientId, string clientSecret, string refreshToken, System.Net.Http.IHttpClientFactory httpClientFactory) : base(clientId, clientSecret, refreshToken, httpClientFactory)
        {
        }

        public MicrosoftGraphApiClientTeams(string clientId, string clientSecret, string tenantId) : base(clientId, clientSecret, tenantId)
        {
        }

        /// <summary>
        /// Runs the presence request on the thread pool and blocks on its result, which is typed as
        /// object, so callers cast it back to the Graph presence model.
        /// </summary>
        public object GetPresence(string userObjectId) => Task.Run(async () =>
            await Client.Users[userObjectId].Presence.GetAsync()).Result;

        /// <summary>
        /// Despite the Async suffix, this method blocks until the catalog query returns.
        /// </summary>
        public TeamsAppInstallationStatus CheckTeamsAppVersionAsync(string teamsAppManifestExternalId)
        {
            // The null-conditional on Client cuts off the whole chain, including .Result, so a
            // null Client gives a null response and falls through to the not-installed branch.
            var teamsApp = Client?.AppCatalogs.TeamsApps
                .GetAsync(requestConfiguration =>
                {
                    // Single quotes in the id are doubled, as OData string literals require, so an
                    // id such as ab'c becomes 'ab''c' instead of ending the literal early.
                    requestConfiguration.QueryParameters.Filter = $"externalId eq '{teamsAppManifestExternalId?.Replace("'", "''")}'";
                    // Expanding appDefinitions returns the definitions in the same response, and
                    // the installed branch reads them without a second request.
                    requestConfiguration.QueryParameters.Expand = new string[] { "appDefinitions" };
                }).Result;

            if (teamsApp?.Value != null && teamsApp.Value.Any())
            {
                // Only the first matching app and its first definition are read, so with several
                // definitions the reported version follows the order Graph returns them in.
                return new TeamsAppInstallationStatus()
                {
                    IsInstalled = true,
                    InternalAppId = teamsApp.Value.First().AppDefinitions.First().TeamsAppId,
                    InstalledVersion = teamsApp.Value.First().AppDefinitions.First().Version
                };
            }
            else
            {
                // InternalAppId is left unset when no catalog entry matches.
                return new TeamsAppInstallationStatus()
                {
                    IsInstalled = false,
                    InstalledVersion = null
                };
            }
        }


        /// <summary>
        /// Filters the user's installed apps on the catalog app id, so an empty Value means the app
        /// is not installed for that user.
        /// </summary>
        private UserScopeTeamsAppInstallationCollectionResponse GetUserInstalledApp(string azureObjectId, string teamsAppManifestId)
        {
            var installedApps = Client.Users[azureObjectId].Teamwork.InstalledApps
                    .GetAsync(requestConfiguration =>
                    {
                        requestConfiguration.QueryParameters.Filter = $"teamsApp/id eq '{teamsAppManifestId?.Replace("'", "''")}'";
                    }).Result;

            return installedApps;

        }


        public BoolResult AddTeamsAppForOrganizationUser(string azureObjectId, string teamsAppManifestId)
        {
            var installedApps = GetUserInstalledApp(azureObjectId, teamsAppManifestId);
            // The result starts as success with an already-installed note, and that note is
            // cleared only when the lookup finds no installation.
            var returnValue = new BoolResult() { IsSuccess = true, InfoMessages = new List<string>() { "App is already installed" } };

            if (installedApps.Value.Any() == false)
            {
                returnValue.InfoMessages.Clear();

                try
                {
                    // The @odata.bind entry links the installation to the catalog app by URL
                    // instead of embedding an app object, with teamsAppManifestId appended as
                    // given.
                    var teamsAppInstallation = new UserScopeTeamsAppInstallation()
                    {
                        AdditionalData = new Dictionary<string, object>()
                        {
                            {"teamsApp@odata.bind", "https://graph.microsoft.com/v1.0/appCatalogs/teamsApps/" + teamsAppManifestId}
                        }
                    };

                    // The created installation is not read back, so only an exception changes the
                    // outcome.
                    var result = Client.Users[azureObjectId].Teamwork.InstalledApps.PostAsync(teamsAppInstallation).Result;
                }
                catch( Exception ex)
                {
                    returnValue.AddError(ex.Message);
                    returnValue.IsSuccess = false;
                }

            }

            return returnValue;
        }

        public BoolResult AddOrUpdateConsentTeamsAppForOrganizationUser(string azureObjectId, string applicationServicePrincipalId, string microsoftGraphServicePrincipalId)
        {
            // These names are compared as exact, case-sensitive strings against the entries of the
            // grant's space-separated Scope.
            List<string> requiredScopes =
            [
                "Calendars.ReadWrite",
                "offline_access",
                "User.Read",
                "Tasks.ReadWrite",
                "ChannelMessage.Read.All"
            ];

            var returnValue = new BoolResult() { IsSuccess = true, InfoMessages = new List<string>() };

            // For a newly created grant this yields the Scope "Calendars.ReadWrite offline_access
            // User.Read Tasks.ReadWrite ChannelMessage.Read.All".
            var cleanedNeededScope = string.Join(" ",requiredScopes);

            // The lookup runs before the try, so a failure here propagates to the caller instead
            // of being recorded as an error in the result.
            var currentPermission = Client.Oauth2PermissionGrants
          .GetAsync(requestConfiguration => { requestConfiguration.QueryParameters.Filter = $"clientId eq '{applicationServicePrincipalId?.Replace("'", "''")}' and principalId eq '{azureObjectId?.Replace("'", "''")}'"; }).Result;

            try
            {


                var currentPermissionValue = new List<string>();

                if (currentPermission.Value.Any())
                {
                    // Only the first grant matching this client and principal is examined.
                    var permissionGrant = currentPermission.Value.FirstOrDefault();
                    if (permissionGrant != null )
                    {
                        if (permissionGrant.Scope != null)
                        {
                            // RemoveEmptyEntries drops the blanks left by repeated spaces, so
                            // "User.Read  offline_access" gives two entries.
                            currentPermissionValue = permissionGrant.Scope.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
                        }
                    }

                    // Example: with a current Scope of "User.Read offline_access", the missing
                    // list holds Calendars.ReadWrite, Tasks.ReadWrite and ChannelMessage.Read.All,
                    // so the grant is patched.
                    var missingScopesForConsent = requiredScopes.Except(currentPermissionValue).ToList();

                    if (missingScopesForConsent.Any())
                    {

                        // Update permission
                        var updatedPermission = new OAuth2PermissionGrant
                        {
                            Scope = string.Join(" ", currentPermissionValue.Union(requiredScopes))
                        };

                        // The grant's Scope becomes the scopes already granted merged with the
                        // whole required list.
                        var result = Client.Oauth2PermissionGrants[permissionGrant.Id].PatchAsync(updatedPermission).Result;

                    }
                    else
                    {
                        // Returns success with a note and makes no write when every required scope
                        // is already granted.
                        returnValue.InfoMessages.Add("No additional scopes need to be consented.");
                        return  returnValue;
                    }
                }
                else
                {
                    // Without an existing grant, a Principal (single-user) grant is created for
                    // the application service principal against the Graph resource service
                    // principal, holding exactly the required scopes.
                    var newPermission = new OAuth2PermissionGrant
                    {
                        ClientId = applicationServicePrincipalId,
                        ConsentType = "Principal",
                        PrincipalId = azureObjectId,
                        ResourceId = microsoftGraphServicePrincipalId,
                        Scope = cleanedNeededScope
                    };

                    var result = Client.Oauth2PermissionGrants.PostAsync(newPermission).Result;

                }
            }
            catch (Exception ex)
            {
                returnValue.AddError(ex.Message);
                returnValue.IsSuccess = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Assigns application roles rather than delegated scopes, and the roles are fixed by the
        /// list of app role ids below.
        /// </summary>
        public BoolResult AddOrUpdateTeamsAppApplicationPermisionForOrganization(string applicationServicePrincipalId, string microsoftGraphServicePrincipalId)
        {
            var returnValue = new BoolResult() { IsSuccess = true, InfoMessages = new List<string>() };

            // Pemrissions: https://learn.microsoft.com/en-us/graph/permissions-reference

            var requiredPermissions = new List<string>
            {
                "9ce09611-f4f7-4abd-a629-a05450422a97",
                "df021288-bdef-4463-88db-98f22de89214",
                "7b2449af-6ccd-4f4d-9f78-e550c193f0d1",
                "32ca478f-f89e-41d0-aaf8-101deb7da510",
                "3b55498e-47ec-484f-8136-9013221c06a9",
                "b9bb2381-47a4-46cd-aafb-00cb12f68504",
                "6b7d71aa-70aa-4810-a8d9-5d9fb2830017"
            };

            // Existing assignments are read before the try, and each AppRoleId is turned into a
            // lowercase hyphenated GUID string so it can match the list's format.
            var currentPermissions = Client.ServicePrincipals[applicationServicePrincipalId].AppRoleAssignments.GetAsync().Result.Value.Select(a => a.AppRoleId.ToString()).ToList();

            try
            {

                // Each missing role is posted on its own, so if one post throws, the roles already
                // posted stay assigned and the remaining ones are not tried.
                foreach (var permission in requiredPermissions)
                {
                    if(currentPermissions.Contains(permission) == false)
                    {
                        // Guid.Parse throws a FormatException for ids that are not GUIDs, and the
                        // catch turns that into a failed result.
                        var appPermission = new AppRoleAssignment
                        {
                            PrincipalId = Guid.Parse(applicationServicePrincipalId),
                            ResourceId = Guid.Parse(microsoftGraphServicePrincipalId),
                            AppRoleId = Guid.Parse(permission)
                        };

                        // The assignment is posted to the resource service principal's
                        // appRoleAssignedTo collection, with the application named as principal.
                        var result = Client.ServicePrincipals[microsoftGraphServicePrincipalId].AppRoleAssignedTo.PostAsync(appPermission).GetAwaiter().GetResult();
                    }

                }
            }
            catch (Exception ex)
            {
                returnValue.AddError(ex.Message);
                returnValue.IsSuccess = false;
            }

            return returnValue;
        }
    }
}
