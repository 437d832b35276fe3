/*
 * Proxies the O365 user import flow to the server. GetO365UsersForImport lists ExchangeAccountUi
 * candidates, and GetAlternateEmailsForAllUsers returns a string-to-string dictionary for the
 * organization. ClearAADUsersImportPending returns nothing. RunImportAadUsersTask posts the chosen
 * accounts with a location, a service level and a password-reset flag and returns an int. Calls
 * that take only an organization item id send that int as the whole payload, while calls with
 * several arguments wrap them in an anonymous object. The class keeps no state and enforces no
 * order between these calls.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using Microsoft.AspNetCore.Components;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers.SharedControls
{
    using MyNamespacedObjs = TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;

    public class O365UsersImportProxy:
        ProxyBase<MyNamespacedObjs.IO365UsersImportController>,
        MyNamespacedObjs.IO365UsersImportController
    {
        public O365UsersImportProxy(
            IHttpClientFactory httpClientFactory,
            NavigationManager navigationManager)  
            : base(httpClientFactory, navigationManager)
        { }   //constructor O365UsersImportProxy
               
        /// <summary>
        /// Example route:
        /// Organizations/Organization/ActiveUsers/SharedControls/O365UsersImport/GetO365UsersForImport.
        /// The organization item id is posted as a bare int, not wrapped in an object.
        /// </summary>
        public async Task<ExchangeAccountUi[]> GetO365UsersForImport(
        int orgItemId) => await this.Post<ExchangeAccountUi[]>(
            "Organizations/Organization/"
                + "ActiveUsers/SharedControls/O365UsersImport/"
                + nameof(GetO365UsersForImport),
            orgItemId);

        public async Task<ExchangeAccountUi[]> GetO365UsersForImport(
        int orgItemId,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post<ExchangeAccountUi[]>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/O365UsersImport/"
                    + nameof(GetO365UsersForImport),
                orgItemId, cancellationToken, timeout);

        /// <summary>
        /// This class does not fix what the dictionary's keys and values mean; it returns whatever
        /// Post yields for Dictionary&lt;string, string&gt;.
        /// </summary>
        public async Task<Dictionary<string, string>> GetAlternateEmailsForAllUsers(
        int orgItemId) => await this.Post<Dictionary<string, string>>(
            "Organizations/Organization/"
                + "ActiveUsers/SharedControls/O365UsersImport/"
                + nameof(GetAlternateEmailsForAllUsers),
            orgItemId);

        /// <summary>
        /// Overload with cancellation and timeout; the payload is still the bare organization item
        /// id.
        /// </summary>
        public async Task<Dictionary<string, string>> GetAlternateEmailsForAllUsers(
        int orgItemId,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post<Dictionary<string, string>>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/O365UsersImport/"
                    + nameof(GetAlternateEmailsForAllUsers),
                orgItemId, cancellationToken, timeout);

        /// <summary>
        /// Uses the Post overload with no type argument, so the caller gets completion only and no
        /// value back.
        /// </summary>
        public async Task ClearAADUsersImportPending(
        int orgItemId) => await this.Post(
            "Organizations/Organization/"
                + "ActiveUsers/SharedControls/O365UsersImport/"
                + nameof(ClearAADUsersImportPending),
            orgItemId);

        public async Task ClearAADUsersImportPending(
        int orgItemId,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/O365UsersImport/"
                    + nameof(ClearAADUsersImportPending),
                orgItemId, cancellationToken, timeout);

        /// <summary>
        /// sendPasswordReset travels as a payload member of the same name. The returned int is
        /// passed straight through from Post and is not interpreted here.
        /// </summary>
        public async Task<int> RunImportAadUsersTask(
                int orgItemId, ExchangeAccountUi[] accounts,
                int locationId, int serviceLevelId, 
                bool sendPasswordReset) => await this.Post<
            int>(
		"Organizations/Organization/"
			+ "ActiveUsers/SharedControls/O365UsersImport/"
			+ nameof(RunImportAadUsersTask),
		new { orgItemId, accounts, locationId, serviceLevelId, sendPasswordReset });

        /// <summary>
        /// Sends the same five payload members as the overload above, plus a cancellation token and
        /// timeout handed to Post unchanged.
        /// </summary>
        public async Task<int> RunImportAadUsersTask(
        int orgItemId, ExchangeAccountUi[] accounts,
        int locationId, int serviceLevelId, bool sendPasswordReset,
        System.Nullable<System.Threading.CancellationToken> cancellationToken,
        System.Nullable<System.TimeSpan> timeout)
            => await this.Post<int>(
                "Organizations/Organization/"
                    + "ActiveUsers/SharedControls/O365UsersImport/"
                    + nameof(RunImportAadUsersTask),
                new { orgItemId, accounts, 
                locationId, serviceLevelId, sendPasswordReset }, 
                cancellationToken, timeout);

    }   //class O365UsersImportProxy
}   //namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers.SharedControls
