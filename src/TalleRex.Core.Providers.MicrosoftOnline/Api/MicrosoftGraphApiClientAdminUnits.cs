/*
 * Wraps Microsoft Graph administrative-unit calls in blocking methods that list, create, update
 * and delete units and list, add and remove their user members. Every call goes through the
 * inherited Client inside Task.Run and blocks on Result or Wait, so a failing Graph request
 * surfaces as an AggregateException. The list methods fetch a first page of 25 and let a
 * PageIterator follow the next-page links, appending each item to a local list through its
 * callback. Member changes first resolve the Graph user, then post or delete a directory-object
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using TalleRex.Base.Exceptions;
using TalleRex.Base.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;


namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class MicrosoftGraphApiClientAdminUnits : MicrosoftGraphApiClient
    {
        public MicrosoftGraphApiClientAdminUnits(string clientId, string clientSecret, string tenantId) : 
            base(clientId, clientSecret, tenantId)
        {
        }

        /// <summary>
        /// The result holds units from every page, not only the first 25, because the iterator
        /// keeps requesting pages until none remain.
        /// </summary>
        public List<AadAdministrativeUnit> GetAllAdministrativeUnits()
        {
            var result = new List<AadAdministrativeUnit>();

            var first_page = Task.Run(async () => await Client.Directory.AdministrativeUnits.GetAsync(config =>
            {
                config.QueryParameters.Top = 25;
            })).Result;

            var pageIterator = PageIterator<AdministrativeUnit, AdministrativeUnitCollectionResponse>
                .CreatePageIterator(Client, first_page, administrativeUnit =>
                {
                    result.Add(Convert(administrativeUnit));
                    // Returning true tells the iterator to go on to the next item; returning false
                    // would end paging early and leave the list partial.
                    return true;
                });

            Task.Run(async () =>
            {
                await pageIterator.IterateAsync();
            }).Wait();

            return result;
        }

        public AadAdministrativeUnit CreateAdministrativeUnit(AadAdministrativeUnit administrativeUnit)
        {
            // Only the display name and description are sent, so any Id on the input is ignored
            // and the returned object carries the Id Graph assigns.
            var newAdministrativeUnit = new AdministrativeUnit()
            {
                DisplayName = administrativeUnit.DisplayName,
                Description = administrativeUnit.Description
            };

            var createdAdministrativeUnit = Task.Run(async () =>
            {
                return await Client.Directory.AdministrativeUnits.PostAsync(newAdministrativeUnit);
            }).Result;

            return Convert(createdAdministrativeUnit);
        }

        public void UpdateAdministrativeUnit(AadAdministrativeUnit administrativeUnit)
        {
            Task.Run(async () =>
            {
                // The unit is addressed by its Id in the request path, and the body repeats that
                // Id alongside the display name and description.
                return await Client.Directory.AdministrativeUnits[administrativeUnit?.Id].PatchAsync(
                    new AdministrativeUnit()
                    {
                        Id = administrativeUnit?.Id,
                        DisplayName = administrativeUnit?.DisplayName,
                        Description = administrativeUnit?.Description
                    });
            }).Wait();
        }

        public void DeleteAdministrativeUnit(string administrativeUnitId)
        {
            Task.Run(async () =>
            {
                await Client.Directory.AdministrativeUnits[administrativeUnitId].DeleteAsync();
            }).Wait();
        }

        public IEnumerable<O365User> GetAdministrativeUnitUsers(string administrativeUnitId)
        {
            var result = new List<O365User>();

            var first_page = Task.Run(async () => await Client.Directory.AdministrativeUnits[administrativeUnitId].Members.
                GetAsync(config => { config.QueryParameters.Top = 25; })).Result;

            var pageIterator = PageIterator<DirectoryObject, DirectoryObjectCollectionResponse>
                .CreatePageIterator(Client, first_page, m =>
                {
                    // Members can be any kind of directory object; only User entries are
                    // converted, so groups, devices and other member types are left out of the
                    // result.
                    if (m is User userObj)
                        result.Add(Convert(userObj));
                    return true;
                });

            Task.Run(async () =>
            {
                await Task.Run(async () => await pageIterator.IterateAsync());
            }).Wait();

            return result;
        }

        public void AddAdministrativeUnitMember(
            string administrativeUnitId, string userPrincipalName, string? azureObjectId = null)
        {
            // The user is resolved from the optional object id and the UPN; a null result means no
            // matching Graph user, and the add is refused before any request is made.
            var user = GetGraphUserByObjectId(azureObjectId, userPrincipalName);
            if (user is null)
                throw new Exception($"Attempt to add non-o365 user to Administrative Unit. upn='{userPrincipalName}', objectId='{azureObjectId}'");
            // Membership is created by reference: the body holds the OData URL of the user's
            // directory object, built from the resolved Id rather than from the UPN.
            var directoryObject = new ReferenceCreate
            {
                OdataId = "https://graph.microsoft.com/v1.0/directoryObjects/" + user.Id
            };

            Task.Run(async () =>
            {
                await Client.Directory.AdministrativeUnits[administrativeUnitId].Members.Ref.PostAsync(directoryObject);
            }).Wait();
        }


        public void RemoveMemberFromAdministrativeUnit(
            string administrativeUnitId, string userPrincipalName, string? azureObjectId = null)
        {
            // As in the add path, a user that cannot be found is reported with a clear error.
            var graphUser = GetGraphUserByObjectId(azureObjectId, userPrincipalName);
            if (graphUser is null)
                throw new Exception($"Attempt to remove non-o365 user from Administrative Unit. upn='{userPrincipalName}', objectId='{azureObjectId}'");
            Task.Run(async () =>
            {
                // Deleting through Ref removes only the membership link between unit and user; the
                // user object itself stays in the directory.
                await Client.Directory.AdministrativeUnits[administrativeUnitId].
                    Members[graphUser.Id].Ref.DeleteAsync();
            }).Wait();
        }

        /// <summary>
        /// Only Id, DisplayName and Description are copied, so any other properties Graph returns
        /// are dropped.
        /// </summary>
        private static AadAdministrativeUnit Convert(AdministrativeUnit administrativeUnit)
        {
            return new AadAdministrativeUnit()
            {
                Id = administrativeUnit.Id,
                DisplayName = administrativeUnit.DisplayName,
                Description = administrativeUnit.Description
            };
        }
    }
}
