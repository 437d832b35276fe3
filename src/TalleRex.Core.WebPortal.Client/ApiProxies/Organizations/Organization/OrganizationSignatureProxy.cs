/*
 * Implements the organization signature controller interface on the client by handing each call to
 * ProxyBase's Post with a route string and a request body, so callers can use the same contract
 * whether they hold the controller or this proxy. Every route is the fixed prefix
 * Organizations/Organization/OrganizationSignature/ followed by the method's own name. Each
 * operation has two overloads: one with only the domain arguments, and one that also forwards an
 * optional cancellation token and timeout unchanged. A single value is sent as the body directly,
 * while several values are wrapped in one anonymous object whose member names are the parameter
 * names. The class keeps no state of its own beyond what ProxyBase holds.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization
{
    /// <summary>
    /// Derives from ProxyBase over the same interface it implements, so it can be injected wherever
    /// IOrganizationSignatureController is expected; the route strings are literals, so renaming an
    /// interface method does not change the route it posts to.
    /// </summary>
    public class OrganizationSignatureProxy : ProxyBase<IOrganizationSignatureController>, IOrganizationSignatureController
    {
        /// <summary>
        /// Takes no dependencies of its own; the HTTP client factory and navigation manager both go
        /// straight to ProxyBase.
        /// </summary>
        public OrganizationSignatureProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// Sends the bare organization item id as the body and returns the response read as
        /// EmailSignatureSettingsUi.
        /// </summary>
        public async Task<EmailSignatureSettingsUi> GetEmailSignatureSettings(int orgItemId)
        {
            return await Post<EmailSignatureSettingsUi>("Organizations/Organization/OrganizationSignature/GetEmailSignatureSettings", orgItemId);
        }
        /// <summary>
        /// Same request as the overload above with the token and timeout passed on; casting the id
        /// to object makes the compiler choose the Post overload by the static type object rather
        /// than int.
        /// </summary>
        public async Task<EmailSignatureSettingsUi> GetEmailSignatureSettings(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<EmailSignatureSettingsUi>("Organizations/Organization/OrganizationSignature/GetEmailSignatureSettings", (object)orgItemId, cancellationToken, timeout);
        }

        /// <summary>
        /// The three values travel in one anonymous object with members orgItemId,
        /// signatureSettings and updateAccountsWithoutSignatures, so renaming any of these
        /// parameters renames the matching member in the payload.
        /// </summary>
        public async Task UpdateOrganizationSignatureSettings(int orgItemId, EmailSignatureSettingsUi signatureSettings, bool updateAccountsWithoutSignatures)
        {
            await Post("Organizations/Organization/OrganizationSignature/UpdateOrganizationSignatureSettings", new { orgItemId, signatureSettings, updateAccountsWithoutSignatures });
        }
        /// <summary>
        /// Builds the same payload as the overload above; the call awaits Post without a type
        /// argument, so no result is read from the response.
        /// </summary>
        public async Task UpdateOrganizationSignatureSettings(int orgItemId, EmailSignatureSettingsUi signatureSettings, bool updateAccountsWithoutSignatures, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/OrganizationSignature/UpdateOrganizationSignatureSettings", new { orgItemId, signatureSettings, updateAccountsWithoutSignatures }, cancellationToken, timeout);
        }

        /// <summary>
        /// Posts the bare signature id and reads the reply as a single EmailSignatureUi.
        /// </summary>
        public async Task<EmailSignatureUi> GetEmailSignatureById(int signatureId)
        {
            return await Post<EmailSignatureUi>("Organizations/Organization/OrganizationSignature/GetEmailSignatureById", signatureId);
        }
        public async Task<EmailSignatureUi> GetEmailSignatureById(int signatureId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<EmailSignatureUi>("Organizations/Organization/OrganizationSignature/GetEmailSignatureById", (object)signatureId, cancellationToken, timeout);
        }

        /// <summary>
        /// The caller's EmailSignatureUi is the whole body, and the call completes with no value,
        /// unlike CreateSignatureGroup, which reads back an int.
        /// </summary>
        public async Task AddEmailSignature(EmailSignatureUi signature)
        {
            await Post("Organizations/Organization/OrganizationSignature/AddEmailSignature", signature);
        }
        public async Task AddEmailSignature(EmailSignatureUi signature, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/OrganizationSignature/AddEmailSignature", (object)signature, cancellationToken, timeout);
        }

        /// <summary>
        /// Same shape as AddEmailSignature, with the whole signature object as the body, but posted
        /// to the UpdateEmailSignature route.
        /// </summary>
        public async Task UpdateEmailSignature(EmailSignatureUi signature)
        {
            await Post("Organizations/Organization/OrganizationSignature/UpdateEmailSignature", signature);
        }
        public async Task UpdateEmailSignature(EmailSignatureUi signature, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/OrganizationSignature/UpdateEmailSignature", (object)signature, cancellationToken, timeout);
        }

        /// <summary>
        /// Both ids go in one object with members signatureId and orgItemId; because both are int,
        /// swapping the arguments still compiles and sends each value under the other's name.
        /// </summary>
        public async Task RemoveEmailSignatureById(int signatureId, int orgItemId)
        {
            await Post("Organizations/Organization/OrganizationSignature/RemoveEmailSignatureById", new { signatureId, orgItemId });
        }
        public async Task RemoveEmailSignatureById(int signatureId, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/OrganizationSignature/RemoveEmailSignatureById", new { signatureId, orgItemId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Only the organization item id is sent, and the reply is read as an array of
        /// OrganizationUserUi.
        /// </summary>
        public async Task<OrganizationUserUi[]> GetOrganizationUsers(int orgItemId)
        {
            return await Post<OrganizationUserUi[]>("Organizations/Organization/OrganizationSignature/GetOrganizationUsers", orgItemId);
        }
        public async Task<OrganizationUserUi[]> GetOrganizationUsers(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OrganizationUserUi[]>("Organizations/Organization/OrganizationSignature/GetOrganizationUsers", (object)orgItemId, cancellationToken, timeout);
        }

        /// <summary>
        /// The EmailSignatureUsersUi model is sent as the whole body with no wrapping.
        /// </summary>
        public async Task UpdateUsersWithSignature(EmailSignatureUsersUi model)
        {
            await Post("Organizations/Organization/OrganizationSignature/UpdateUsersWithSignature", model);
        }
        public async Task UpdateUsersWithSignature(EmailSignatureUsersUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/OrganizationSignature/UpdateUsersWithSignature", (object)model, cancellationToken, timeout);
        }

        /// <summary>
        /// Wraps orgItemId and signatureId in one object and reads back an array of
        /// EmailSignatureGroupAccountUi.
        /// </summary>
        public async Task<EmailSignatureGroupAccountUi[]> GetEmailSignatureGroupAccounts(int orgItemId, int signatureId)
        {
            return await Post<EmailSignatureGroupAccountUi[]>("Organizations/Organization/OrganizationSignature/GetEmailSignatureGroupAccounts", new { orgItemId, signatureId });
        }
        public async Task<EmailSignatureGroupAccountUi[]> GetEmailSignatureGroupAccounts(int orgItemId, int signatureId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<EmailSignatureGroupAccountUi[]>("Organizations/Organization/OrganizationSignature/GetEmailSignatureGroupAccounts", new { orgItemId, signatureId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Three int ids go in one object, so positional callers must keep the order orgItemId,
        /// accountId, signatureId: a call with (5, 12, 40) sends orgItemId 5, accountId 12 and
        /// signatureId 40.
        /// </summary>
        public async Task<EmailSignatureUi> GetEmailSignatureContentById(int orgItemId, int accountId, int signatureId)
        {
            return await Post<EmailSignatureUi>("Organizations/Organization/OrganizationSignature/GetEmailSignatureContentById", new { orgItemId, accountId, signatureId });
        }
        public async Task<EmailSignatureUi> GetEmailSignatureContentById(int orgItemId, int accountId, int signatureId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<EmailSignatureUi>("Organizations/Organization/OrganizationSignature/GetEmailSignatureContentById", new { orgItemId, accountId, signatureId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Returns the response read as an int array, with orgItemId and signatureId sent under
        /// those member names.
        /// </summary>
        public async Task<int[]> GetOrganizationAccountsBySignatureId(int orgItemId, int signatureId)
        {
            return await Post<int[]>("Organizations/Organization/OrganizationSignature/GetOrganizationAccountsBySignatureId", new { orgItemId, signatureId });
        }
        public async Task<int[]> GetOrganizationAccountsBySignatureId(int orgItemId, int signatureId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int[]>("Organizations/Organization/OrganizationSignature/GetOrganizationAccountsBySignatureId", new { orgItemId, signatureId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Same shape as GetOrganizationAccountsBySignatureId, except that the second member is
        /// named disclaimerId and the route differs.
        /// </summary>
        public async Task<int[]> GetOrganizationAccountsByDisclaimerId(int orgItemId, int disclaimerId)
        {
            return await Post<int[]>("Organizations/Organization/OrganizationSignature/GetOrganizationAccountsByDisclaimerId", new { orgItemId, disclaimerId });
        }
        public async Task<int[]> GetOrganizationAccountsByDisclaimerId(int orgItemId, int disclaimerId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int[]>("Organizations/Organization/OrganizationSignature/GetOrganizationAccountsByDisclaimerId", new { orgItemId, disclaimerId }, cancellationToken, timeout);
        }
        
        /// <summary>
        /// Sends only the organization item id and reads back an int array.
        /// </summary>
        public async Task<int[]> GetOrganizationAccountsWithDisclaimer(int orgItemId)
        {
            return await Post<int[]>("Organizations/Organization/OrganizationSignature/GetOrganizationAccountsWithDisclaimer", orgItemId);
        }
        public async Task<int[]> GetOrganizationAccountsWithDisclaimer(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int[]>("Organizations/Organization/OrganizationSignature/GetOrganizationAccountsWithDisclaimer", (object)orgItemId, cancellationToken, timeout);
        }

        /// <summary>
        /// Sends orgItemId, accountId, includeOrganization and the paging filter together;
        /// accountId is nullable and is placed in the payload as is, including when it is null. The
        /// reply is read as one TablePagedDataUi page of EmailSignatureUi.
        /// </summary>
        public async Task<TablePagedDataUi<EmailSignatureUi>> GetSignaturesPaged(int orgItemId, int? accountId, bool includeOrganization, TableSearchPagedFilter filter)
        {
            return await Post<TablePagedDataUi<EmailSignatureUi>>("Organizations/Organization/OrganizationSignature/GetSignaturesPaged", new { orgItemId, accountId, includeOrganization, filter });
        }
        public async Task<TablePagedDataUi<EmailSignatureUi>> GetSignaturesPaged(int orgItemId, int? accountId, bool includeOrganization, TableSearchPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TablePagedDataUi<EmailSignatureUi>>("Organizations/Organization/OrganizationSignature/GetSignaturesPaged", new { orgItemId, accountId, includeOrganization, filter }, cancellationToken, timeout);
        }

        /// <summary>
        /// Posts the organization, signature and account ids together; SetDefaultReplySignature
        /// below uses the same three members in the same order and differs only in its route.
        /// </summary>
        public async Task SetDefaultSignature(int orgItemId, int signatureId, int accountId)
        {
            await Post("Organizations/Organization/OrganizationSignature/SetDefaultSignature", new { orgItemId, signatureId, accountId });
        }
        public async Task SetDefaultSignature(int orgItemId, int signatureId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/OrganizationSignature/SetDefaultSignature", new { orgItemId, signatureId, accountId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Identical payload to SetDefaultSignature; only the route name selects reply rather than
        /// default handling.
        /// </summary>
        public async Task SetDefaultReplySignature(int orgItemId, int signatureId, int accountId)
        {
            await Post("Organizations/Organization/OrganizationSignature/SetDefaultReplySignature", new { orgItemId, signatureId, accountId });
        }
        public async Task SetDefaultReplySignature(int orgItemId, int signatureId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/OrganizationSignature/SetDefaultReplySignature", new { orgItemId, signatureId, accountId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Takes accountId before orgItemId, the reverse of the other methods here that take both
        /// ids; the payload members keep their names, so only the order of positional arguments is
        /// affected.
        /// </summary>
        public async Task<EmailSignatureSettingsUi> GetExchangeAccountEmailSignatureSettings(int accountId, int orgItemId)
        {
            return await Post<EmailSignatureSettingsUi>("Organizations/Organization/OrganizationSignature/GetExchangeAccountEmailSignatureSettings", new { accountId, orgItemId });
        }
        public async Task<EmailSignatureSettingsUi> GetExchangeAccountEmailSignatureSettings(int accountId, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<EmailSignatureSettingsUi>("Organizations/Organization/OrganizationSignature/GetExchangeAccountEmailSignatureSettings", new { accountId, orgItemId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Sends orgItemId with the paging filter and reads back a TablePagedDataUi page of
        /// EmailSignatureGroupUi.
        /// </summary>
        public async Task<TablePagedDataUi<EmailSignatureGroupUi>> GetSignatureGroupsPaged(int orgItemId, TableSearchPagedFilter filter)
        {
            return await Post<TablePagedDataUi<EmailSignatureGroupUi>>("Organizations/Organization/OrganizationSignature/GetSignatureGroupsPaged", new { orgItemId, filter });
        }
        public async Task<TablePagedDataUi<EmailSignatureGroupUi>> GetSignatureGroupsPaged(int orgItemId, TableSearchPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TablePagedDataUi<EmailSignatureGroupUi>>("Organizations/Organization/OrganizationSignature/GetSignatureGroupsPaged", new { orgItemId, filter }, cancellationToken, timeout);
        }

        /// <summary>
        /// Posts the bare group id and reads back one EmailSignatureGroupUi.
        /// </summary>
        public async Task<EmailSignatureGroupUi> GetSignatureGroup(int groupId)
        {
            return await Post<EmailSignatureGroupUi>("Organizations/Organization/OrganizationSignature/GetSignatureGroup", groupId);
        }
        public async Task<EmailSignatureGroupUi> GetSignatureGroup(int groupId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<EmailSignatureGroupUi>("Organizations/Organization/OrganizationSignature/GetSignatureGroup", (object)groupId, cancellationToken, timeout);
        }

        /// <summary>
        /// The only method here that reads a plain int from the response, which is whatever value
        /// the CreateSignatureGroup endpoint returns.
        /// </summary>
        public async Task<int> CreateSignatureGroup(EmailSignatureGroupUi group)
        {
            return await Post<int>("Organizations/Organization/OrganizationSignature/CreateSignatureGroup", group);
        }
        /// <summary>
        /// The group is passed without an object cast, so the compiler resolves Post against its
        /// EmailSignatureGroupUi type.
        /// </summary>
        public async Task<int> CreateSignatureGroup(EmailSignatureGroupUi group, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>("Organizations/Organization/OrganizationSignature/CreateSignatureGroup", group, cancellationToken, timeout);
        }

        /// <summary>
        /// The whole group object is the body, and nothing is read back from the response.
        /// </summary>
        public async Task UpdateSignatureGroup(EmailSignatureGroupUi group)
        {
            await Post("Organizations/Organization/OrganizationSignature/UpdateSignatureGroup", group);
        }
        public async Task UpdateSignatureGroup(EmailSignatureGroupUi group, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/OrganizationSignature/UpdateSignatureGroup", group, cancellationToken, timeout);
        }

        /// <summary>
        /// Posts the bare group id; the call completes with no value.
        /// </summary>
        public async Task DeleteSignatureGroup(int groupId)
        {
            await Post("Organizations/Organization/OrganizationSignature/DeleteSignatureGroup", groupId);
        }
        /// <summary>
        /// The int id is passed without an object cast, so the compiler resolves Post against the
        /// int type itself.
        /// </summary>
        public async Task DeleteSignatureGroup(int groupId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/OrganizationSignature/DeleteSignatureGroup", groupId, cancellationToken, timeout);
        }
    }
}
