/*
 * Sends the steps of importing directory users into an organization to the server. Two queries
 * list DirectoryEntryForImportUi candidates: GetADUsersForImport filters by an OU filter and an
 * import type, and GetADUsersForImportOrigin filters by the import type only. ImportAdUsers then
 * posts the chosen entries back with a location and a service level and returns a
 * MessageEventArgs. Every method builds its route from a shared prefix plus nameof of itself and
 * bundles its arguments into an anonymous object, so the payload's member names are the parameter
 * names.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using Microsoft.AspNetCore.Components;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Import;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers.SharedControls
{
    using MyNamespacedObjs = TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;

    public class ExchangeImportProxy:
        ProxyBase<MyNamespacedObjs.IExchangeImportController>,
        MyNamespacedObjs.IExchangeImportController
    {
        public ExchangeImportProxy(
            IHttpClientFactory httpClientFactory,
            NavigationManager navigationManager)  
            : base(httpClientFactory, navigationManager)
        { }   //constructor ExchangeImportProxy
               
        /// <summary>
        /// The payload is new { orgItemId, ouFilter, importType }, and anonymous-type members take
        /// the variable names, so renaming a parameter also renames the member that is sent.
        /// Example route:
        /// Organizations/Organization/ActiveUsers/SharedControls/ExchangeImport/GetADUsersForImport.
        /// </summary>
        public async Task<DirectoryEntryForImportUi[]> GetADUsersForImport(
        int orgItemId, string ouFilter, string importType) => 
            await this.Post<DirectoryEntryForImportUi[]>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/ExchangeImport/"
                    + nameof(GetADUsersForImport),
                new { orgItemId, ouFilter, importType });

        /// <summary>
        /// Passes cancellationToken and timeout straight to Post, beside the same three-member
        /// payload.
        /// </summary>
        public async Task<DirectoryEntryForImportUi[]> GetADUsersForImport(
        int orgItemId, string ouFilter, string importType,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post<DirectoryEntryForImportUi[]>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/ExchangeImport/"
                    + nameof(GetADUsersForImport),
                new { orgItemId, ouFilter, importType }, 
                cancellationToken, timeout);

        /// <summary>
        /// Unlike GetADUsersForImport, this payload has no ouFilter member at all, rather than one
        /// set to null.
        /// </summary>
        public async Task<DirectoryEntryForImportUi[]> GetADUsersForImportOrigin(
            int orgItemId, string importType) => 
		    await this.Post<DirectoryEntryForImportUi[]>(
			    "Organizations/Organization/"
				    + "ActiveUsers/SharedControls/ExchangeImport/"
				    + nameof(GetADUsersForImportOrigin),
			    new { orgItemId, importType });

        public async Task<DirectoryEntryForImportUi[]> GetADUsersForImportOrigin(
        int orgItemId, string importType,
        System.Nullable<System.Threading.CancellationToken> cancellationToken, 
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post<DirectoryEntryForImportUi[]>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/ExchangeImport/"
                    + nameof(GetADUsersForImportOrigin),
                new { orgItemId, importType }, cancellationToken, timeout);

        /// <summary>
        /// Sends the accounts array as-is inside the payload; nothing in this method checks it for
        /// null or emptiness before the request is made.
        /// </summary>
        public async Task<MessageEventArgs> ImportAdUsers(
                int orgItemId, DirectoryEntryForImportUi[] accounts,
                int locationId, int serviceLevelId) => await this.Post<
            MessageEventArgs>(
		"Organizations/Organization/"
			+ "ActiveUsers/SharedControls/ExchangeImport/"
			+ nameof(ImportAdUsers),
		new { orgItemId, accounts, locationId, serviceLevelId });

        /// <summary>
        /// Carries the same four payload members as the overload above. When a parameter is added,
        /// keep both anonymous objects in step, or the two overloads will send different shapes.
        /// </summary>
        public async Task<MessageEventArgs> ImportAdUsers(
        int orgItemId, DirectoryEntryForImportUi[] accounts,
        int locationId, int serviceLevelId,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post<MessageEventArgs>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/ExchangeImport/"
                    + nameof(ImportAdUsers),
                new { orgItemId, accounts, 
                locationId, serviceLevelId }, 
                cancellationToken, timeout);

    }   //class ExchangeImportProxy
}   //namespace TalleRex.  Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers.SharedControls
