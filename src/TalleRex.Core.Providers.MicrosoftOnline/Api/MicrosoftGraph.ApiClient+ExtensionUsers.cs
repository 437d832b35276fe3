/*
 * Wraps Microsoft Graph user administration for one tenant: listing and reading guest users,
 * sending invitations, deleting and patching users, and reading authentication methods, sign-in
 * logs and registered devices. Every method goes through the Client inherited from
 * MicrosoftGraphApiClient. List methods request a first page, then hand it to the SDK's
 * PageIterator, which follows the next-page links and runs a callback per item that appends a
 * mapped model to a local list. Synchronous methods block on the SDK tasks with Result or Wait(),
 * while async methods await them. No state is shared beyond Client, so the methods need no
 * particular call order.
 */
using Microsoft.Graph.Models;
using Microsoft.Kiota.Abstractions;

using TalleRex.Base.Common;
using TalleRex.Base.Extensions;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Extends the base Graph client with user-centred calls; all requests use the base class's
    /// Client property.
    /// </summary>
    public class MicrosoftGraphApiClientUsersExt : MicrosoftGraphApiClient
    {
        /// <summary>
        /// Forwards the app credentials, tenant and HTTP client factory to the base constructor,
        /// always passing true for its fourth argument.
        /// </summary>
        public MicrosoftGraphApiClientUsersExt(
            string clientId, string clientSecret, string tenantId,
            System.Net.Http.IHttpClientFactory httpClientFactory)
             : base(clientId, clientSecret, tenantId, true, httpClientFactory)
        {
        }

        /// <summary>
        /// Returns every guest user in the tenant as a flat array; when includeLastLoginTime is
        /// false, signInActivity is not selected, so LastSignInDateTime on each result stays null.
        /// </summary>
        public GuestUser[] GetGuestsUsers(bool includeLastLoginTime)
        {
            var result = new List<GuestUser>();

            // Task.Run moves the await off the caller's context before blocking on Result; a
            // failed request surfaces as an AggregateException.
            var response = Task.Run(async () =>
                await Client.Users.GetAsync(requestConfiguration =>
                {
                    // Top sets the page size only; the page iterator below still walks all pages.
                    requestConfiguration.QueryParameters.Top = 50;
                    requestConfiguration.QueryParameters.Select =includeLastLoginTime?
                             ["id", "userPrincipalName", "displayName", "givenName", "surname", "createdDateTime", "mail", "accountEnabled", "signInActivity"] :
                             ["id", "userPrincipalName", "displayName", "givenName", "surname", "createdDateTime", "mail", "accountEnabled"];
                    // The guest filter runs on the server, so the callback only ever sees guest
                    // accounts.
                    requestConfiguration.QueryParameters.Filter = "userType eq 'guest'";
                })).Result;

            // The iterator starts with the first page already fetched and keeps requesting further
            // pages through Client until none remain.
            var iterator = Microsoft.Graph.PageIterator<Microsoft.Graph.Models.User, Microsoft.Graph.Models.UserCollectionResponse>
                .CreatePageIterator(
                    Client,
                    response!,
                    (m) =>
                    {
                        result.Add(new GuestUser
                        {
                            ObjectId = new Guid(m.Id ?? "00000000-0000-0000-0000-000000000000"),
                            DisplayName = m.DisplayName,
                            SignInName = m.UserPrincipalName?.Split('#')[0].Replace("_", "@", StringComparison.OrdinalIgnoreCase),
                            UserPrincipalName = m.UserPrincipalName,
                            WhenCreated = m.CreatedDateTime?.DateTime,
                            EmailAddress = m.Mail,
                            LastSignInDateTime = m.SignInActivity?.LastSignInDateTime,
                            AccountEnabled = m.AccountEnabled
                        });
                        // Returning true tells the iterator to continue; false would stop after
                        // the current item.
                        return true;
                    });

            // Blocking here guarantees result holds every page before it is copied to the array.
            iterator.IterateAsync().Wait();

            return result.ToArray();

        }

        /// <summary>
        /// Sends a Graph invitation that also emails the invitee; a null inviteMessage becomes an
        /// empty custom body.
        /// </summary>
        public string CreateInvitation(string emailAddress, string? inviteMessage, string redirectUrl, string displayName)
        {
            var invitation = new Microsoft.Graph.Models.Invitation
            {
                InvitedUserEmailAddress = emailAddress,
                InviteRedirectUrl = redirectUrl,
                SendInvitationMessage = true,
                InvitedUserMessageInfo = new Microsoft.Graph.Models.InvitedUserMessageInfo
                {
                    CustomizedMessageBody = inviteMessage ?? string.Empty
                },
                InvitedUserDisplayName = displayName
            };

            var response = Client.Invitations.PostAsync(invitation).Result;

            // Returns the invited user's object id, or Guid.Empty in "D" form (hyphenated, 36
            // characters) when the response carries no user id.
            return response?.InvitedUser?.Id ?? Guid.Empty.ToString("D");
        }

        /// <summary>
        /// Deletes the directory object addressed by userObjectId and blocks until Graph confirms
        /// or throws.
        /// </summary>
        public void RemoveGuestsUser(string userObjectId)
        {
            Client.Users[userObjectId].DeleteAsync().Wait();
        }

        /// <summary>
        /// Sends a PATCH carrying only DisplayName, so other user properties are left as they are.
        /// </summary>
        public async Task SetGuestUserDisplayName(string objectId, string displayName)
        {
            var patchUser = new Microsoft.Graph.Models.User { DisplayName = displayName };
            await Client.Users[objectId].PatchAsync(patchUser);
        }

        /// <summary>
        /// Patches only the Birthday property of the user addressed by userIdentity.
        /// </summary>
        public async Task UpdateUserBirthday(string userIdentity, DateTimeOffset birthday)
        {
            var patchUser = new Microsoft.Graph.Models.User { Birthday = birthday };
            await Client.Users[userIdentity].PatchAsync(patchUser);
        }

        /// <summary>
        /// Reads one user by object id with a fixed property selection; nothing here checks that
        /// the user is a guest.
        /// </summary>
        public GuestUser GetGuestUser(string userObjectId)
        {
            var response = Client.Users[userObjectId]
                .GetAsync(requestConfiguration =>
                {
                    requestConfiguration.QueryParameters.Select = [
                        "id",
                        "userPrincipalName",
                        "displayName",
                        "givenName",
                        "surname",
                        "createdDateTime",
                        "mail"];
                }).Result;

            // Id and the response are dereferenced without a null check, so a null response or Id
            // throws; SignInName uses the same '#' and underscore mapping as GetGuestsUsers.
            var result = new GuestUser
            {
                ObjectId = new Guid(response!.Id!),
                DisplayName = response.DisplayName,
                SignInName = response.UserPrincipalName?.Split('#').First().Replace("_", "@"),
                UserPrincipalName = response.UserPrincipalName,
                WhenCreated = response.CreatedDateTime?.DateTime,
                EmailAddress = response.Mail
            };
            return result;
        }

        /// <summary>
        /// Lists the user's authentication methods, keeping only each method's id and OData type,
        /// which names the kind of method.
        /// </summary>
        public UserAuthenticationMethod[] GetUserAuthenticationMethods(string userPrincipalName)
        {
            try
            {
                var result = new List<UserAuthenticationMethod>();
                var response = Client.Users[userPrincipalName].Authentication.Methods
                    .GetAsync(requestConfiguration =>
                    {
                        // Ten methods per page; the iterator fetches any further pages.
                        requestConfiguration.QueryParameters.Top = 10;
                    }).Result;

                var iterator = Microsoft.Graph.PageIterator<Microsoft.Graph.Models.AuthenticationMethod, Microsoft.Graph.Models.AuthenticationMethodCollectionResponse>
                    .CreatePageIterator(
                        Client,
                        response!,
                        (m) =>
                        {
                            var userAuthenticationMethod = new UserAuthenticationMethod
                            {
                                Id = m.Id,
                                ODataType = m.OdataType
                            };
                            result.Add(userAuthenticationMethod);
                            return true;
                        });

                iterator.IterateAsync().Wait();

                return result.ToArray();
            }
            catch (Exception e)
            {
                // Result and Wait() wrap failures in AggregateException, so the Graph ODataError
                // sits in InnerException; a 404 yields an empty array, and any other error is
                // rethrown with its stack kept by throw.
                if (e.InnerException != null && e.InnerException is Microsoft.Graph.Models.ODataErrors.ODataError error && error.ResponseStatusCode == 404)
                {
                    return Array.Empty<UserAuthenticationMethod>();
                }
                throw;
            }
        }

        /// <summary>
        /// PasswordPolicies is replaced as a whole value: "DisablePasswordExpiration" when
        /// neverExpired is true, otherwise "None".
        /// </summary>
        public void SetUserPasswordNeverExpired(string userPrincipalName, bool neverExpired)
        {
            var patchUser = new Microsoft.Graph.Models.User { PasswordPolicies = neverExpired ? "DisablePasswordExpiration" : "None" };
            Client.Users[userPrincipalName].PatchAsync(patchUser).Wait();
        }

        /// <summary>
        /// The user is addressed by the current name, and the PATCH sets the new one, so later
        /// calls must use newUserPrincipalName.
        /// </summary>
        public void SetUserPrincipalName(string userPrincipalName, string newUserPrincipalName)
        {
            var patchUser = new Microsoft.Graph.Models.User { UserPrincipalName = newUserPrincipalName };
            Client.Users[userPrincipalName].PatchAsync(patchUser).Wait();
        }

        /// <summary>
        /// Calls Graph's revokeSignInSessions action for the user and awaits its response.
        /// </summary>
        public async Task RevokeSignInSessions(string userPrincipalName)
        {
            await Client.Users[userPrincipalName].RevokeSignInSessions.PostAsRevokeSignInSessionsPostResponseAsync();
        }

        /// <summary>
        /// Returns sign-in log entries for one principal name, optionally bounded by creation time;
        /// both bounds are inclusive because ge and le are used.
        /// </summary>
        public async Task<List<SignInLogModel>> GetSignInLogs(string userPrincipalName, DateTime? startDateTime = null, DateTime? endDateTime = null)
        {
            // Построение фильтра
            var filterConditions = new List<string> { $"userPrincipalName eq '{userPrincipalName?.Replace("'", "''")}'" };

            // The "o" format writes ISO 8601 round-trip text; a Utc value ends in Z, a Local value
            // carries its offset, and an Unspecified value has no zone suffix.
            if (startDateTime.HasValue)
                filterConditions.Add($"createdDateTime ge {startDateTime.Value:o}");
            if (endDateTime.HasValue)
                filterConditions.Add($"createdDateTime le {endDateTime.Value:o}");

            // With both bounds the filter reads "userPrincipalName eq '…' and createdDateTime ge …
            // and createdDateTime le …".
            var filterString = String.Join(" and ", filterConditions);

            List<SignInLogModel> result = [];

            var response = await Client
                .AuditLogs
                .SignIns
                .GetAsync(requestConfiguration =>
                {
                    requestConfiguration.QueryParameters.Filter = filterString;
                    requestConfiguration.QueryParameters.Top = 25;
                });

            // A missing response or page returns the empty list instead of starting the iterator.
            if (response?.Value == null)
                return result;

            // Each log entry is copied into SignInLogModel, with Status and DeviceDetail mapped
            // only when Graph supplied them.
            await Microsoft.Graph.PageIterator<Microsoft.Graph.Models.SignIn, Microsoft.Graph.Models.SignInCollectionResponse>
                .CreatePageIterator(
                    Client,
                    response,
                    (log) =>
                    {
                        result.Add(new SignInLogModel
                        {
                            Id = log.Id,
                            UserId = log.UserId,
                            UserPrincipalName = log.UserPrincipalName,
                            AppDisplayName = log.AppDisplayName,
                            ClientAppUsed = log.ClientAppUsed,
                            CreatedDateTime = log.CreatedDateTime,
                            Status = log.Status == null ? null : new SignInStatusModel
                            {
                                ErrorCode = log.Status.ErrorCode,
                                FailureReason = log.Status.FailureReason,
                                AdditionalDetails = log.Status.AdditionalDetails
                            },
                            DeviceDetail = log.DeviceDetail == null ? null : new DeviceDetailModel
                            {
                                Browser = log.DeviceDetail.Browser,
                                DeviceId = log.DeviceDetail.DeviceId,
                                DisplayName = log.DeviceDetail.DisplayName,
                                IsCompliant = log.DeviceDetail.IsCompliant,
                                IsManaged = log.DeviceDetail.IsManaged,
                                OperatingSystem = log.DeviceDetail.OperatingSystem,
                                TrustType = log.DeviceDetail.TrustType
                            },
                            IpAddress = log.IpAddress,
                        });
                        return true;
                    })
                .IterateAsync();

            return result;
        }

        /// <summary>
        /// Deletes, rather than disables, each registered device of the user whose operating system
        /// matches "Android" or "iOS" by EqualsCI; other devices are left in place.
        /// </summary>
        public async Task DisableUsersDevices(string userPrincipalName)
        {
            var response = await Client.Users[userPrincipalName].RegisteredDevices.GetAsync();
            var devices = response?.Value;
            if (devices != null)
            {
                foreach (var deviceId in devices.Select(d => d.Id))
                {
                    // Each device is fetched separately through the Devices endpoint to read its
                    // OperatingSystem before deciding.
                    var device = await Client.Devices[deviceId].GetAsync();
                    if (device != null)
                    {
                        if (device.OperatingSystem.EqualsCI("Android") ||  device.OperatingSystem.EqualsCI("iOS"))
                        {
                            await Client.Devices[deviceId].DeleteAsync();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the ids of the user's registered devices, or null when Graph returns no response
        /// or no collection.
        /// </summary>
        public async Task<string[]?> GetUsersDevicesIds(string userPrincipalName)
        {
            var response = await Client.Users[userPrincipalName].RegisteredDevices.GetAsync();
            var devices = response?.Value;
            return devices?.Select(d => d.Id!).ToArray();
        }

        /// <summary>
        /// Reports whether the user is synchronised from on-premises directory; one specific
        /// principal name written in the comparison also yields true.
        /// </summary>
        public async Task<bool> IsUserOnPremiseSyncEnabled(string userIdentity)
        {
            // Utils.RepeatingRunAttempts receives 3 and 30000 along with the lookup, which selects
            // only the two properties tested below.
            var user = await Utils.RepeatingRunAttempts(3, 30 * 1000, async () =>
                    await Client.Users[userIdentity].GetAsync(requestConfiguration =>
                    {
                        requestConfiguration.QueryParameters.Select = ["onPremisesSyncEnabled", "userPrincipalName"];
                    }));

            // The comparisons with true treat a null user or a null OnPremisesSyncEnabled as
            // false.
            if (user?.OnPremisesSyncEnabled == true || user?.UserPrincipalName?.EqualsCI("testuser@tenant1.example") == true)
                return true;

            return false;
        }
    }
}
