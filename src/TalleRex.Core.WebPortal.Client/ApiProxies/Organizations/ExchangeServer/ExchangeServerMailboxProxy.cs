/*
 * Client-side implementation of the mailbox controller interface that turns each call into an HTTP
 * POST to a route under Organizations/ExchangeServer/ExchangeServerMailbox, whose last segment is
 * the method's own name. The class keeps no state of its own. Sending, timeouts and response
 * handling are done in ProxyBase through Post, Post<T> and PostNullable<T>. Every operation comes
 * as a pair: a short overload, and a long one that also passes a nullable cancellation token and
 * timeout to the base call. A call with one integer argument posts that value as the bare body,
 * while a call with several arguments wraps them in an anonymous object whose property names are
 * the parameter names.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.ExchangeServer
{
    /// <summary>
    /// Because the class implements the controller interface, the compiler requires a public method
    /// here for each interface member. Adding a member to the interface therefore means writing
    /// both overloads here, each with its own copy of the route string.
    /// </summary>
    public class ExchangeServerMailboxProxy : ProxyBase<IExchangeServerMailboxController>, IExchangeServerMailboxController
    {
        /// <summary>
        /// The HTTP client factory and the navigation manager are only handed on to ProxyBase. No
        /// fields are set here, so every request depends on whatever client and address handling
        /// the base class builds from these two services.
        /// </summary>
        public ExchangeServerMailboxProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// The package id is posted as the bare integer body, not wrapped in an object. A call with
        /// 7 sends 7 itself, so the server endpoint has to bind the whole body to a single int
        /// rather than to a named property.
        /// </summary>
        public async Task<ExchangeAccountType[]> GetExchangeMailboxTypes(int packageId) => await Post<ExchangeAccountType[]>("Organizations/ExchangeServer/ExchangeServerMailbox/GetExchangeMailboxTypes", packageId);

        /// <summary>
        /// Uses the same route and body as the short overload. The cancellation token and timeout
        /// are passed on unchanged, null included, so any default used when they are absent comes
        /// from ProxyBase, not from this class.
        /// </summary>
        public async Task<ExchangeAccountType[]> GetExchangeMailboxTypes(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ExchangeAccountType[]>("Organizations/ExchangeServer/ExchangeServerMailbox/GetExchangeMailboxTypes", packageId, cancellationToken, timeout);
        }

        /// <summary>
        /// Statistics are keyed by the organization item id, which is posted as a bare integer. The
        /// generic Post returns the result typed as OrganizationStatisticsUi, so a change to that
        /// DTO must match what the endpoint returns.
        /// </summary>
        public async Task<OrganizationStatisticsUi> GetExchangeServerStatisticsByOrganization(int orgItemId) => await Post<OrganizationStatisticsUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetExchangeServerStatisticsByOrganization", orgItemId);

        /// <summary>
        /// The route text is written out again in full in this overload. If the server route
        /// changes, both strings have to be edited, or one overload keeps calling the old endpoint
        /// while the other moves to the new one.
        /// </summary>
        public async Task<OrganizationStatisticsUi> GetExchangeServerStatisticsByOrganization(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OrganizationStatisticsUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetExchangeServerStatisticsByOrganization", orgItemId, cancellationToken, timeout);
        }

        /// <summary>
        /// Unlike the nearby reads, this call goes through PostNullable instead of Post. How the
        /// two base methods differ on an empty or missing response is decided in ProxyBase; the
        /// declared return type is the same either way.
        /// </summary>
        public async Task<QuotaValueInfoUi> GetMailboxRulesQuota(int packageId) => await PostNullable<QuotaValueInfoUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxRulesQuota", packageId);

        /// <summary>
        /// The long overload also uses PostNullable, so both forms of the quota call treat the
        /// response the same way. Switching only one of them to Post would make the two overloads
        /// behave differently for the same server reply.
        /// </summary>
        public async Task<QuotaValueInfoUi> GetMailboxRulesQuota(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<QuotaValueInfoUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxRulesQuota", packageId, cancellationToken, timeout);
        }

        /// <summary>
        /// Returns the disclaimers of one organization item as an array. Whether an organization
        /// with no disclaimers yields an empty array or something else depends on the server and on
        /// Post, not on this method.
        /// </summary>
        public async Task<ExchangeDisclaimerUi[]> GetDisclaimers(int orgItemId) => await Post<ExchangeDisclaimerUi[]>("Organizations/ExchangeServer/ExchangeServerMailbox/GetDisclaimers", orgItemId);

        /// <summary>
        /// Same request as the short form, with the cancellation token and timeout passed through
        /// to Post unchanged.
        /// </summary>
        public async Task<ExchangeDisclaimerUi[]> GetDisclaimers(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ExchangeDisclaimerUi[]>("Organizations/ExchangeServer/ExchangeServerMailbox/GetDisclaimers", orgItemId, cancellationToken, timeout);
        }

        /// <summary>
        /// Reads the organization-wide disclaimer settings. UpdateOrganizationDisclaimerSettings
        /// further down posts the same DTO type back to its own route, so these two calls act as
        /// the read and write halves of one settings form.
        /// </summary>
        public async Task<ExchangeDisclaimerSettingsUi> GetOrganizationEmailDisclaimerSettings(int orgItemId) => await Post<ExchangeDisclaimerSettingsUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetOrganizationEmailDisclaimerSettings", orgItemId);

        public async Task<ExchangeDisclaimerSettingsUi> GetOrganizationEmailDisclaimerSettings(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ExchangeDisclaimerSettingsUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetOrganizationEmailDisclaimerSettings", orgItemId, cancellationToken, timeout);
        }

        /// <summary>
        /// Posts an anonymous object built with projection initializers, so each property name
        /// comes from a parameter name. DeleteDisclaimer(5, 12, true) sends orgItemId 5,
        /// disclaimerId 12 and exchangeOnline true. Renaming a parameter renames the property in
        /// the posted object, so parameters here must keep the names the endpoint binds to.
        /// </summary>
        public async Task DeleteDisclaimer(int orgItemId, int disclaimerId, bool exchangeOnline) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/DeleteDisclaimer", new { orgItemId, disclaimerId, exchangeOnline });

        /// <summary>
        /// The exchangeOnline flag travels with the two ids. This proxy does not act on the flag
        /// and leaves its effect to the server.
        /// </summary>
        public async Task DeleteDisclaimer(int orgItemId, int disclaimerId, bool exchangeOnline, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/DeleteDisclaimer", new { orgItemId, disclaimerId, exchangeOnline }, cancellationToken, timeout);
        }

        /// <summary>
        /// GetDisclaimer carries no exchangeOnline flag, unlike the delete, create and update calls
        /// for disclaimers. Only the organization item id and the disclaimer id go into the body.
        /// </summary>
        public async Task<ExchangeDisclaimerUi> GetDisclaimer(int orgItemId, int disclaimerId) => await Post<ExchangeDisclaimerUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetDisclaimer", new { orgItemId, disclaimerId });

        public async Task<ExchangeDisclaimerUi> GetDisclaimer(int orgItemId, int disclaimerId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ExchangeDisclaimerUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetDisclaimer", new { orgItemId, disclaimerId }, cancellationToken, timeout);
        }

        /// <summary>
        /// The whole disclaimer model is nested under a property named model, next to the id and
        /// the flag, instead of being posted as the body itself. The server therefore has to read
        /// the disclaimer one level down.
        /// </summary>
        public async Task CreateDisclaimer(int orgItemId, ExchangeDisclaimerUi model, bool exchangeOnline) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/CreateDisclaimer", new { orgItemId, model, exchangeOnline });

        public async Task CreateDisclaimer(int orgItemId, ExchangeDisclaimerUi model, bool exchangeOnline, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/CreateDisclaimer", new { orgItemId, model, exchangeOnline }, cancellationToken, timeout);
        }

        /// <summary>
        /// Has the same body shape as CreateDisclaimer and differs only in its route. No separate
        /// disclaimer id parameter is passed here, unlike DeleteDisclaimer and GetDisclaimer.
        /// </summary>
        public async Task UpdateDisclaimer(int orgItemId, ExchangeDisclaimerUi model, bool exchangeOnline) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/UpdateDisclaimer", new { orgItemId, model, exchangeOnline });

        public async Task UpdateDisclaimer(int orgItemId, ExchangeDisclaimerUi model, bool exchangeOnline, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/UpdateDisclaimer", new { orgItemId, model, exchangeOnline }, cancellationToken, timeout);
        }

        /// <summary>
        /// General settings need three ids in the order orgItemId, accountId, packageId. All three
        /// are int, so the compiler cannot catch swapped arguments at call sites, and a swap sends
        /// a wrong id under the right property name.
        /// </summary>
        public async Task<ExchangeMailboxSettingsUi> GetMailboxGeneralSettings(int orgItemId, int accountId, int packageId) => await Post<ExchangeMailboxSettingsUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxGeneralSettings", new { orgItemId, accountId, packageId });

        public async Task<ExchangeMailboxSettingsUi> GetMailboxGeneralSettings(int orgItemId, int accountId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ExchangeMailboxSettingsUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxGeneralSettings", new { orgItemId, accountId, packageId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Returns one account for an organization item and an account id. GetExchangeMailboxes at
        /// the end of the class returns an array of the same DTO type for a whole organization.
        /// </summary>
        public async Task<ExchangeAccountUi> GetExchangeAccount(int orgItemId, int accountId) => await Post<ExchangeAccountUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetExchangeAccount", new { orgItemId, accountId });

        public async Task<ExchangeAccountUi> GetExchangeAccount(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ExchangeAccountUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetExchangeAccount", new { orgItemId, accountId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Sends the full accountIds array in a single request, together with the one account type
        /// to apply to all of them. The proxy makes no check on the array, so an empty or
        /// duplicated list is posted as is.
        /// </summary>
        public async Task SetMailboxTypeForMultipleUsers(int orgItemId, int[] accountIds, ExchangeAccountType accountType) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/SetMailboxTypeForMultipleUsers", new { orgItemId, accountIds, accountType });

        public async Task SetMailboxTypeForMultipleUsers(int orgItemId, int[] accountIds, ExchangeAccountType accountType, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/SetMailboxTypeForMultipleUsers", new { orgItemId, accountIds, accountType }, cancellationToken, timeout);
        }

        /// <summary>
        /// The plan is looked up by planId within the given organization item. Both ids go in one
        /// object, and the result comes back typed as ExchangeMailboxPlanUi.
        /// </summary>
        public async Task<ExchangeMailboxPlanUi> GetMailboxPlanById(int orgItemId, int planId) => await Post<ExchangeMailboxPlanUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxPlanById", new { orgItemId, planId });

        public async Task<ExchangeMailboxPlanUi> GetMailboxPlanById(int orgItemId, int planId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ExchangeMailboxPlanUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxPlanById", new { orgItemId, planId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Per-account statistics use the same two ids as GetExchangeAccount. They are a separate
        /// read against their own route.
        /// </summary>
        public async Task<ExchangeMailboxStatsUi> GetExchangeStatistics(int orgItemId, int accountId) => await Post<ExchangeMailboxStatsUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetExchangeStatistics", new { orgItemId, accountId });

        public async Task<ExchangeMailboxStatsUi> GetExchangeStatistics(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ExchangeMailboxStatsUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetExchangeStatistics", new { orgItemId, accountId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Uses a block body instead of an expression body, which changes nothing here: it awaits
        /// the same non-generic Post and returns no value. The settings model is sent under the
        /// property name model, next to the three ids.
        /// </summary>
        public async Task SaveSettings(int orgItemId, int accountId, int packageId, ExchangeMailboxSettingsUi model)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/SaveSettings", new { orgItemId, accountId, packageId, model });
        }

        /// <summary>
        /// Matches the short SaveSettings except that the cancellation token and timeout are passed
        /// to Post.
        /// </summary>
        public async Task SaveSettings(int orgItemId, int accountId, int packageId, ExchangeMailboxSettingsUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/SaveSettings", new { orgItemId, accountId, packageId, model }, cancellationToken, timeout);
        }

        // Mailbox Email Addresses
        public async Task<ExchangeEmailAddressUi[]> GetMailboxEmailAddresses(int orgItemId, int mailboxId) => await Post<ExchangeEmailAddressUi[]>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxEmailAddresses", new { orgItemId, mailboxId });

        /// <summary>
        /// The email address calls name their id mailboxId, where the settings calls above say
        /// accountId. That name matters because it becomes the property name in the posted object.
        /// </summary>
        public async Task<ExchangeEmailAddressUi[]> GetMailboxEmailAddresses(int orgItemId, int mailboxId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ExchangeEmailAddressUi[]>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxEmailAddresses", new { orgItemId, mailboxId }, cancellationToken, timeout);
        }

        /// <summary>
        /// The rule calls from here down to GetRuleInstance are keyed by mailboxId alone, with no
        /// orgItemId. This read posts the mailbox id as a bare integer.
        /// </summary>
        public async Task<ExchangeMailboxRuleInstanceUi[]> GetMailboxAssociatedRules(int mailboxId) => await Post<ExchangeMailboxRuleInstanceUi[]>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxAssociatedRules", mailboxId);

        public async Task<ExchangeMailboxRuleInstanceUi[]> GetMailboxAssociatedRules(int mailboxId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ExchangeMailboxRuleInstanceUi[]>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxAssociatedRules", mailboxId, cancellationToken, timeout);
        }

        /// <summary>
        /// Message classifications belong to an organization item, not a mailbox. The id is posted
        /// as a bare integer, like the other single-id reads.
        /// </summary>
        public async Task<MailboxrRuleMessageClassificationUi[]> GetMessageClassifications(int orgItemId) => await Post<MailboxrRuleMessageClassificationUi[]>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMessageClassifications", orgItemId);

        public async Task<MailboxrRuleMessageClassificationUi[]> GetMessageClassifications(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<MailboxrRuleMessageClassificationUi[]>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMessageClassifications", orgItemId, cancellationToken, timeout);
        }

        /// <summary>
        /// Creating a rule sends only the mailbox id and the rule model. The update, move, enable,
        /// disable and get calls below address an existing rule by its identity string instead.
        /// </summary>
        public async Task CreateRuleInstance(int mailboxId, ExchangeMailboxRuleUi model) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/CreateRuleInstance", new { mailboxId, model });

        public async Task CreateRuleInstance(int mailboxId, ExchangeMailboxRuleUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/CreateRuleInstance", new { mailboxId, model }, cancellationToken, timeout);
        }

        /// <summary>
        /// The identity picks the existing rule instance and the model carries its new values. All
        /// three are sent in one object.
        /// </summary>
        public async Task UpdateRuleInstance(int mailboxId, string identity, ExchangeMailboxRuleUi model) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/UpdateRuleInstance", new { mailboxId, identity, model });

        public async Task UpdateRuleInstance(int mailboxId, string identity, ExchangeMailboxRuleUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/UpdateRuleInstance", new { mailboxId, identity, model }, cancellationToken, timeout);
        }

        /// <summary>
        /// Association takes integer rule ids, while DissociateMailboxRules takes string
        /// identities. Callers therefore need a different key for each direction.
        /// </summary>
        public async Task AssociateMailboxRules(int mailboxId, int[] ruleIds) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/AssociateMailboxRules", new { mailboxId, ruleIds });

        public async Task AssociateMailboxRules(int mailboxId, int[] ruleIds, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/AssociateMailboxRules", new { mailboxId, ruleIds }, cancellationToken, timeout);
        }

        /// <summary>
        /// Several identities go in one request. The array is posted as given, so duplicates or an
        /// empty array reach the server unchanged.
        /// </summary>
        public async Task DissociateMailboxRules(int mailboxId, string[] identities) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/DissociateMailboxRules", new { mailboxId, identities });

        public async Task DissociateMailboxRules(int mailboxId, string[] identities, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/DissociateMailboxRules", new { mailboxId, identities }, cancellationToken, timeout);
        }

        /// <summary>
        /// The request carries only the rule identity and the moveUp flag, with no distance. How
        /// far the rule moves is left to the server.
        /// </summary>
        public async Task MoveRule(int mailboxId, string identity, bool moveUp) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/MoveRule", new { mailboxId, identity, moveUp });

        public async Task MoveRule(int mailboxId, string identity, bool moveUp, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/MoveRule", new { mailboxId, identity, moveUp }, cancellationToken, timeout);
        }

        /// <summary>
        /// EnableRules and DisableRules share the same parameters and body shape and differ only by
        /// route. The compiler cannot catch a call to the wrong one of the two.
        /// </summary>
        public async Task EnableRules(int mailboxId, string[] identities) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/EnableRules", new { mailboxId, identities });

        public async Task EnableRules(int mailboxId, string[] identities, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/EnableRules", new { mailboxId, identities }, cancellationToken, timeout);
        }

        /// <summary>
        /// The identities array is sent as is, like EnableRules, and the route alone selects the
        /// opposite action.
        /// </summary>
        public async Task DisableRules(int mailboxId, string[] identities) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/DisableRules", new { mailboxId, identities });

        public async Task DisableRules(int mailboxId, string[] identities, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/DisableRules", new { mailboxId, identities }, cancellationToken, timeout);
        }

        /// <summary>
        /// Fetches a single rule by mailbox id and identity. Its DTO type is the same one that
        /// CreateRuleInstance and UpdateRuleInstance post, so a fetched rule can be edited and
        /// posted back.
        /// </summary>
        public async Task<ExchangeMailboxRuleUi> GetRuleInstance(int mailboxId, string identity) => await Post<ExchangeMailboxRuleUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetRuleInstance", new { mailboxId, identity });

        public async Task<ExchangeMailboxRuleUi> GetRuleInstance(int mailboxId, string identity, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ExchangeMailboxRuleUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetRuleInstance", new { mailboxId, identity }, cancellationToken, timeout);
        }

        /// <summary>
        /// The proxy does no format check on address. Any string, empty included, is posted along
        /// with the organization item and mailbox ids.
        /// </summary>
        public async Task SetPrimaryEmailAddress(int orgItemId, int mailboxId, string address) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/SetPrimaryEmailAddress", new { orgItemId, mailboxId, address });

        public async Task SetPrimaryEmailAddress(int orgItemId, int mailboxId, string address, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/SetPrimaryEmailAddress", new { orgItemId, mailboxId, address }, cancellationToken, timeout);
        }

        /// <summary>
        /// Same three-part body as SetPrimaryEmailAddress with a different route. The route name
        /// alone decides whether the address is added or made primary.
        /// </summary>
        public async Task AddEmailAddress(int orgItemId, int mailboxId, string address) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/AddEmailAddress", new { orgItemId, mailboxId, address });

        public async Task AddEmailAddress(int orgItemId, int mailboxId, string address, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/AddEmailAddress", new { orgItemId, mailboxId, address }, cancellationToken, timeout);
        }

        /// <summary>
        /// Removes several addresses in one request. The addresses array is posted without
        /// filtering, so an empty array still causes a request.
        /// </summary>
        public async Task DeleteEmailAddresses(int orgItemId, int mailboxId, string[] addresses) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/DeleteEmailAddresses", new { orgItemId, mailboxId, addresses });

        public async Task DeleteEmailAddresses(int orgItemId, int mailboxId, string[] addresses, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/DeleteEmailAddresses", new { orgItemId, mailboxId, addresses }, cancellationToken, timeout);
        }

        /// <summary>
        /// Same parameters and body shape as DeleteEmailAddresses, but sent to its own route. The
        /// server tells the two apart only by the URL, even though both name the id mailboxId.
        /// </summary>
        public async Task DeleteDistributionListEmailAddresses(int orgItemId, int mailboxId, string[] addresses) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/DeleteDistributionListEmailAddresses", new { orgItemId, mailboxId, addresses });

        public async Task DeleteDistributionListEmailAddresses(int orgItemId, int mailboxId, string[] addresses, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/DeleteDistributionListEmailAddresses", new { orgItemId, mailboxId, addresses }, cancellationToken, timeout);
        }

        // Mail Flow
        public async Task<MailboxMailFlowUi> GetMailboxMailFlowSettings(int orgItemId, int mailboxId) => await Post<MailboxMailFlowUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxMailFlowSettings", new { orgItemId, mailboxId });

        /// <summary>
        /// Mail flow settings are read per mailbox and returned as one MailboxMailFlowUi object.
        /// </summary>
        public async Task<MailboxMailFlowUi> GetMailboxMailFlowSettings(int orgItemId, int mailboxId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<MailboxMailFlowUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxMailFlowSettings", new { orgItemId, mailboxId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Posts a changed MailboxMailFlowUi back under the property name model. The model read by
        /// GetMailboxMailFlowSettings is the type this call expects.
        /// </summary>
        public async Task UpdateMailboxMailFlowSettings(int orgItemId, int mailboxId, MailboxMailFlowUi model) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/UpdateMailboxMailFlowSettings", new { orgItemId, mailboxId, model });

        public async Task UpdateMailboxMailFlowSettings(int orgItemId, int mailboxId, MailboxMailFlowUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/UpdateMailboxMailFlowSettings", new { orgItemId, mailboxId, model }, cancellationToken, timeout);
        }

        // Mailbox Permissions
        public async Task<MailboxPermissionsUi> GetMailboxPermissions(int orgItemId, int mailboxId) => await Post<MailboxPermissionsUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxPermissions", new { orgItemId, mailboxId });

        /// <summary>
        /// Permissions are read as one MailboxPermissionsUi object for the mailbox, not as a list.
        /// </summary>
        public async Task<MailboxPermissionsUi> GetMailboxPermissions(int orgItemId, int mailboxId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<MailboxPermissionsUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxPermissions", new { orgItemId, mailboxId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Sends the whole permissions model in one request. What a partial model does on the
        /// server is not decided here.
        /// </summary>
        public async Task UpdateMailboxPermissions(int orgItemId, int mailboxId, MailboxPermissionsUi model) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/UpdateMailboxPermissions", new { orgItemId, mailboxId, model });

        public async Task UpdateMailboxPermissions(int orgItemId, int mailboxId, MailboxPermissionsUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/UpdateMailboxPermissions", new { orgItemId, mailboxId, model }, cancellationToken, timeout);
        }

        // Mailbox Out of Office
        public async Task<MailboxOutOfOfficeUi> GetMailboxOutOfOfficeSettings(int orgItemId, int mailboxId) => await Post<MailboxOutOfOfficeUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxOutOfOfficeSettings", new { orgItemId, mailboxId });

        /// <summary>
        /// Reads the out-of-office settings for one mailbox within an organization item.
        /// </summary>
        public async Task<MailboxOutOfOfficeUi> GetMailboxOutOfOfficeSettings(int orgItemId, int mailboxId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<MailboxOutOfOfficeUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxOutOfOfficeSettings", new { orgItemId, mailboxId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Writes back the full out-of-office model under the property name model, with the same
        /// two ids as the read.
        /// </summary>
        public async Task UpdateMailboxOutOfOfficeSettings(int orgItemId, int mailboxId, MailboxOutOfOfficeUi model) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/UpdateMailboxOutOfOfficeSettings", new { orgItemId, mailboxId, model });

        public async Task UpdateMailboxOutOfOfficeSettings(int orgItemId, int mailboxId, MailboxOutOfOfficeUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/UpdateMailboxOutOfOfficeSettings", new { orgItemId, mailboxId, model }, cancellationToken, timeout);
        }

        // Mailbox Setup Instructions
        public async Task<MailboxSetupInstructionsUi> GetMailboxSetupInstructions(int orgItemId, int packageId, int mailboxId) => await Post<MailboxSetupInstructionsUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxSetupInstructions", new { orgItemId, packageId, mailboxId });

        /// <summary>
        /// Here packageId comes between orgItemId and mailboxId, while GetMailboxGeneralSettings
        /// puts it last. Positional mix-ups between these int arguments still compile.
        /// </summary>
        public async Task<MailboxSetupInstructionsUi> GetMailboxSetupInstructions(int orgItemId, int packageId, int mailboxId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<MailboxSetupInstructionsUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxSetupInstructions", new { orgItemId, packageId, mailboxId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Sending takes the instructions model back with the organization item and mailbox ids but
        /// no packageId, unlike the read above.
        /// </summary>
        public async Task SendMailboxSetupInstructions(int orgItemId, int mailboxId, MailboxSetupInstructionsUi model) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/SendMailboxSetupInstructions", new { orgItemId, mailboxId, model });

        public async Task SendMailboxSetupInstructions(int orgItemId, int mailboxId, MailboxSetupInstructionsUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/SendMailboxSetupInstructions", new { orgItemId, mailboxId, model }, cancellationToken, timeout);
        }

        // Mobile Devices
        public async Task<MobileDeviceUi[]> GetMobileDevices(int orgItemId, int mailboxId) => await Post<MobileDeviceUi[]>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMobileDevices", new { orgItemId, mailboxId });

        /// <summary>
        /// Lists the mobile devices for a mailbox. Later device calls address a single device by
        /// its string deviceId instead.
        /// </summary>
        public async Task<MobileDeviceUi[]> GetMobileDevices(int orgItemId, int mailboxId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<MobileDeviceUi[]>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMobileDevices", new { orgItemId, mailboxId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Single-device calls drop the mailbox id and send only orgItemId and the string deviceId.
        /// </summary>
        public async Task<MobileDeviceUi> GetMobileDevice(int orgItemId, string deviceId) => await Post<MobileDeviceUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMobileDevice", new { orgItemId, deviceId });

        public async Task<MobileDeviceUi> GetMobileDevice(int orgItemId, string deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<MobileDeviceUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMobileDevice", new { orgItemId, deviceId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Removing a device posts the same two values as GetMobileDevice to a different route.
        /// </summary>
        public async Task RemoveDevice(int orgItemId, string deviceId) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/RemoveDevice", new { orgItemId, deviceId });

        public async Task RemoveDevice(int orgItemId, string deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/RemoveDevice", new { orgItemId, deviceId }, cancellationToken, timeout);
        }

        /// <summary>
        /// WipeDataFromDevice and CancelRemoteWipeRequest post identical bodies. Only the route
        /// decides which of the two actions runs.
        /// </summary>
        public async Task WipeDataFromDevice(int orgItemId, string deviceId) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/WipeDataFromDevice", new { orgItemId, deviceId });

        public async Task WipeDataFromDevice(int orgItemId, string deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/WipeDataFromDevice", new { orgItemId, deviceId }, cancellationToken, timeout);
        }

        /// <summary>
        /// Posts orgItemId and deviceId to the cancel route. A mistaken route string here would
        /// send the same body to a different device action without any compile error.
        /// </summary>
        public async Task CancelRemoteWipeRequest(int orgItemId, string deviceId) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/CancelRemoteWipeRequest", new { orgItemId, deviceId });

        public async Task CancelRemoteWipeRequest(int orgItemId, string deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/CancelRemoteWipeRequest", new { orgItemId, deviceId }, cancellationToken, timeout);
        }

        // Mailbox Members
        public async Task<MailboxMembersUi> GetMailboxMembers(int orgItemId, int packageId, int mailboxId) => await Post<MailboxMembersUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxMembers", new { orgItemId, packageId, mailboxId });

        /// <summary>
        /// Member reads need the package id as well, in the order orgItemId, packageId, mailboxId.
        /// </summary>
        public async Task<MailboxMembersUi> GetMailboxMembers(int orgItemId, int packageId, int mailboxId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<MailboxMembersUi>("Organizations/ExchangeServer/ExchangeServerMailbox/GetMailboxMembers", new { orgItemId, packageId, mailboxId }, cancellationToken, timeout);
        }

        /// <summary>
        /// The update drops packageId and sends the members model under the property name model,
        /// with the organization item and mailbox ids.
        /// </summary>
        public async Task UpdateMailboxMembers(int orgItemId, int mailboxId, MailboxMembersUi model) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/UpdateMailboxMembers", new { orgItemId, mailboxId, model });

        public async Task UpdateMailboxMembers(int orgItemId, int mailboxId, MailboxMembersUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/UpdateMailboxMembers", new { orgItemId, mailboxId, model }, cancellationToken, timeout);
        }

        /// <summary>
        /// The settings object is sent under the property name settings, not model as in the other
        /// update calls, together with the updateAccountsWithoutDisclaimer flag.
        /// </summary>
        public async Task UpdateOrganizationDisclaimerSettings(int orgItemId, ExchangeDisclaimerSettingsUi settings, bool updateAccountsWithoutDisclaimer) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/UpdateOrganizationDisclaimerSettings", new { orgItemId, settings, updateAccountsWithoutDisclaimer });

        public async Task UpdateOrganizationDisclaimerSettings(int orgItemId, ExchangeDisclaimerSettingsUi settings, bool updateAccountsWithoutDisclaimer, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/UpdateOrganizationDisclaimerSettings", new { orgItemId, settings, updateAccountsWithoutDisclaimer }, cancellationToken, timeout);
        }

        /// <summary>
        /// Posts the model itself as the body without wrapping it, unlike the other calls that
        /// carry a model. The server receives the DTO directly rather than nested under a model
        /// property.
        /// </summary>
        public async Task UpdateDisclaimerUsers(ExchangeDisclaimerUsersUi model) => await Post("Organizations/ExchangeServer/ExchangeServerMailbox/UpdateDisclaimerUsers", model);

        public async Task UpdateDisclaimerUsers(ExchangeDisclaimerUsersUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/ExchangeServer/ExchangeServerMailbox/UpdateDisclaimerUsers", model, cancellationToken, timeout);
        }

        /// <summary>
        /// Lists the organization's mailboxes as an array of the same account DTO that
        /// GetExchangeAccount returns for one account. The organization item id is posted as a bare
        /// integer.
        /// </summary>
        public async Task<ExchangeAccountUi[]> GetExchangeMailboxes(int orgItemId) => await Post<ExchangeAccountUi[]>("Organizations/ExchangeServer/ExchangeServerMailbox/GetExchangeMailboxes", orgItemId);

        /// <summary>
        /// Same request as the short overload, with the cancellation token and timeout passed
        /// through to Post.
        /// </summary>
        public async Task<ExchangeAccountUi[]> GetExchangeMailboxes(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ExchangeAccountUi[]>("Organizations/ExchangeServer/ExchangeServerMailbox/GetExchangeMailboxes", orgItemId, cancellationToken, timeout);
        }
    }
}
