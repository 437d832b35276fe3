/*
 * Implements the Office 365 license controller interface on the client by turning each call into
 * an HTTP POST through ProxyBase. Each method posts to a route under
 * Organizations/Organization/ActiveUsers/UserOffice365Licenses whose last segment is the method's
 * name, and sends its arguments as the request body. Every operation exists twice: a short form
 * that calls Post with only route and body, and a form that also passes a nullable cancellation
 * token and timeout. Both forms of a pair use the same route and the same body shape. The class
 * declares no fields of its own, so all transport behaviour comes from ProxyBase.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.ActiveUsers
{
    /// <summary>
    /// The interface type argument given to ProxyBase is the same interface this class implements,
    /// so the proxy can be handed to any code that expects the controller contract.
    /// </summary>
    public class UserOffice365LicensesProxy : ProxyBase<IUserOffice365LicensesController>, IUserOffice365LicensesController
    {
        /// <summary>
        /// Arguments are packed into an anonymous object whose property names are the parameter
        /// names, so renaming a parameter renames the matching property in the body. The server's
        /// reply is read back as an OrgUserOffice365Model.
        /// </summary>
        public async Task<OrgUserOffice365Model> SetUserOffice365ModelLicenses(int orgItemId, int accountId, OrgUserOffice365Model model, int packageId)
        {
            return await Post<OrgUserOffice365Model>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/SetUserOffice365ModelLicenses", new { orgItemId, accountId, model, packageId });
        }

        /// <summary>
        /// The parameter order differs from SetUserOffice365ModelLicenses, but the body is built
        /// from named properties, so only the names matter: orgItemId, packageId, accountId and
        /// model.
        /// </summary>
        public async Task<OrgUserOffice365Model> GetAssignedLicenses(int orgItemId, int packageId, int accountId, OrgUserOffice365Model model)
        {
            return await Post<OrgUserOffice365Model>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/GetAssignedLicenses", new { orgItemId, packageId, accountId, model });
        }

        /// <summary>
        /// Nothing is returned. Awaiting Post means any exception it raises reaches the caller
        /// instead of being lost in an unobserved task.
        /// </summary>
        public async Task SyncUserO365Licenses(int orgItemId, int accountId)
        {
            await Post("Organizations/Organization/ActiveUsers/UserOffice365Licenses/SyncUserO365Licenses", new { orgItemId, accountId });
        }

        /// <summary>
        /// The offer id is sent as a string property named selectedLicenseOfferId next to the whole
        /// model, and the reply is an OrgUserOffice365Model.
        /// </summary>
        public async Task<OrgUserOffice365Model> AddLicenseToUser(OrgUserOffice365Model model, string selectedLicenseOfferId)
        {
            return await Post<OrgUserOffice365Model>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/AddLicenseToUser", new { model, selectedLicenseOfferId });
        }

        /// <summary>
        /// Unlike AddLicenseToUser, which names an offer by string, this identifies the license by
        /// an integer id.
        /// </summary>
        public async Task<OrgUserOffice365Model> DeleteUserLicense(OrgUserOffice365Model model, int licenseId)
        {
            return await Post<OrgUserOffice365Model>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/DeleteUserLicense", new { model, licenseId });
        }

        /// <summary>
        /// Returns the list of ListItem entries that Post reads from the response. The proxy does
        /// no filtering of its own against currentOfferId or currentLicenseId; both are only copied
        /// into the body.
        /// </summary>
        public async Task<List<TalleRex.Core.WebPortal.Dto.Shared.ListItem>> GetLicensesForChange(OrgUserOffice365Model model, string currentOfferId, int currentLicenseId)
        {
            return await Post<List<TalleRex.Core.WebPortal.Dto.Shared.ListItem>>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/GetLicensesForChange", new { model, currentOfferId, currentLicenseId });
        }

        /// <summary>
        /// The body pairs the model with changingLicenseId. GetLicensesForChange is the related
        /// call that returns a list of ListItem entries.
        /// </summary>
        public async Task<OrgUserOffice365Model> ChangeLicense(OrgUserOffice365Model model, int changingLicenseId)
        {
            return await Post<OrgUserOffice365Model>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/ChangeLicense", new { model, changingLicenseId });
        }

        /// <summary>
        /// The body holds the model and packageId, and the reply is an OrgUserOffice365Model.
        /// </summary>
        public async Task<OrgUserOffice365Model> SetUserSynchronizationWithAad(OrgUserOffice365Model model, int packageId)
        {
            return await Post<OrgUserOffice365Model>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/SetUserSynchronizationWithAad", new { model, packageId });
        }

        /// <summary>
        /// Unlike most methods here, the model is posted as the body itself, not wrapped in an
        /// anonymous object, so the body has no outer "model" property.
        /// </summary>
        public async Task UpdateLicensesServicePlans(OrgUserOffice365Model model)
        {
            await Post("Organizations/Organization/ActiveUsers/UserOffice365Licenses/UpdateLicensesServicePlans", model);
        }

        /// <summary>
        /// As with UpdateLicensesServicePlans, the bare model is the body, but the reply is read
        /// back as an OrgUserOffice365Model.
        /// </summary>
        public async Task<OrgUserOffice365Model> RecreateO365User(OrgUserOffice365Model model)
        {
            return await Post<OrgUserOffice365Model>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/RecreateO365User", model);
        }

        /// <summary>
        /// Sends the same { model, packageId } body as UpdateAzureObjectId, but reads a model from
        /// the reply, while UpdateAzureObjectId returns nothing.
        /// </summary>
        public async Task<OrgUserOffice365Model> AttachAzureObjectId(OrgUserOffice365Model model, int packageId)
        {
            return await Post<OrgUserOffice365Model>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/AttachAzureObjectId", new { model, packageId });
        }

        public async Task UpdateAzureObjectId(OrgUserOffice365Model model, int packageId)
        {
            await Post("Organizations/Organization/ActiveUsers/UserOffice365Licenses/UpdateAzureObjectId", new { model, packageId });
        }

        /// <summary>
        /// The body is the bare integer orgItemId, not an object with a named property.
        /// </summary>
        public async Task<O365ResourceGroupUi[]> GetOrgUsersO365ResourceGroups(int orgItemId)
        {
            return await Post<O365ResourceGroupUi[]>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/GetOrgUsersO365ResourceGroups", orgItemId);
        }

        /// <summary>
        /// The offerIdRegex string is passed through unchanged. The proxy neither checks nor
        /// compiles it, and the boolean answer comes from the reply.
        /// </summary>
        public async Task<bool> CheckExistenceActiveScheduleTaskForProcessLicenses(int itemId, string offerIdRegex)
        {
            return await Post<bool>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/CheckExistenceActiveScheduleTaskForProcessLicenses", new { itemId, offerIdRegex });
        }

        /// <summary>
        /// Same { itemId, offerIdRegex } body as the schedule-task check, sent to its own route.
        /// </summary>
        public async Task<bool> CheckExistenceActiveTaskForProcessLicenses(int itemId, string offerIdRegex)
        {
            return await Post<bool>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/CheckExistenceActiveTaskForProcessLicenses", new { itemId, offerIdRegex });
        }

        /// <summary>
        /// The constructor only passes the client factory and navigation manager on to ProxyBase.
        /// </summary>
        public UserOffice365LicensesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// From here on, each overload mirrors one above with the same route and body. The nullable
        /// token and timeout go to Post unchanged, so null leaves the choice to Post.
        /// </summary>
        public async Task<OrgUserOffice365Model> SetUserOffice365ModelLicenses(int orgItemId, int accountId, OrgUserOffice365Model model, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OrgUserOffice365Model>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/SetUserOffice365ModelLicenses", new { orgItemId, accountId, model, packageId }, cancellationToken, timeout);
        }

        public async Task<OrgUserOffice365Model> GetAssignedLicenses(int orgItemId, int packageId, int accountId, OrgUserOffice365Model model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OrgUserOffice365Model>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/GetAssignedLicenses", new { orgItemId, packageId, accountId, model }, cancellationToken, timeout);
        }

        public async Task SyncUserO365Licenses(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/ActiveUsers/UserOffice365Licenses/SyncUserO365Licenses", new { orgItemId, accountId }, cancellationToken, timeout);
        }

        public async Task<OrgUserOffice365Model> AddLicenseToUser(OrgUserOffice365Model model, string selectedLicenseOfferId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OrgUserOffice365Model>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/AddLicenseToUser", new { model, selectedLicenseOfferId }, cancellationToken, timeout);
        }

        public async Task<OrgUserOffice365Model> DeleteUserLicense(OrgUserOffice365Model model, int licenseId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OrgUserOffice365Model>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/DeleteUserLicense", new { model, licenseId }, cancellationToken, timeout);
        }

        public async Task<List<TalleRex.Core.WebPortal.Dto.Shared.ListItem>> GetLicensesForChange(OrgUserOffice365Model model, string currentOfferId, int currentLicenseId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<List<TalleRex.Core.WebPortal.Dto.Shared.ListItem>>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/GetLicensesForChange", new { model, currentOfferId, currentLicenseId }, cancellationToken, timeout);
        }

        public async Task<OrgUserOffice365Model> ChangeLicense(OrgUserOffice365Model model, int changingLicenseId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OrgUserOffice365Model>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/ChangeLicense", new { model, changingLicenseId }, cancellationToken, timeout);
        }

        public async Task<OrgUserOffice365Model> SetUserSynchronizationWithAad(OrgUserOffice365Model model, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OrgUserOffice365Model>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/SetUserSynchronizationWithAad", new { model, packageId }, cancellationToken, timeout);
        }

        public async Task UpdateLicensesServicePlans(OrgUserOffice365Model model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            // The bare model is posted here as well, matching the short form so both overloads
            // send the same body.
            await Post("Organizations/Organization/ActiveUsers/UserOffice365Licenses/UpdateLicensesServicePlans", model, cancellationToken, timeout);
        }

        public async Task<OrgUserOffice365Model> RecreateO365User(OrgUserOffice365Model model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OrgUserOffice365Model>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/RecreateO365User", model, cancellationToken, timeout);
        }

        public async Task<OrgUserOffice365Model> AttachAzureObjectId(OrgUserOffice365Model model, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OrgUserOffice365Model>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/AttachAzureObjectId", new { model, packageId }, cancellationToken, timeout);
        }

        public async Task UpdateAzureObjectId(OrgUserOffice365Model model, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/ActiveUsers/UserOffice365Licenses/UpdateAzureObjectId", new { model, packageId }, cancellationToken, timeout);
        }

        public async Task<O365ResourceGroupUi[]> GetOrgUsersO365ResourceGroups(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            // The bare integer body matches the short form of GetOrgUsersO365ResourceGroups.
            return await Post<O365ResourceGroupUi[]>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/GetOrgUsersO365ResourceGroups", orgItemId, cancellationToken, timeout);
        }

        public async Task<bool> CheckExistenceActiveScheduleTaskForProcessLicenses(int itemId, string offerIdRegex, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/CheckExistenceActiveScheduleTaskForProcessLicenses", new { itemId, offerIdRegex }, cancellationToken, timeout);
        }

        public async Task<bool> CheckExistenceActiveTaskForProcessLicenses(int itemId, string offerIdRegex, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>("Organizations/Organization/ActiveUsers/UserOffice365Licenses/CheckExistenceActiveTaskForProcessLicenses", new { itemId, offerIdRegex }, cancellationToken, timeout);
        }
    }
}
