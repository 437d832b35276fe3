/*
 * Forwards the actions of the policies controller interface to the server as HTTP POST calls
 * through the inherited Post helpers. Each method builds its route by appending its own name, via
 * nameof, to one fixed prefix. Its arguments become the payload: the value itself when there is
 * one argument, an anonymous object when there are several, and an empty anonymous object when
 * there are none. Actions with a result call Post<T> with the declared return type, and actions
 * without one call the non-generic Post. The class has no state beyond the prefix constant, and
 * its calls do not depend on one another or on any order.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ScheduledTasks;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies
{
    /// <summary>
    /// Client-side implementation of ITalleRexPoliciesController. Each controller action maps to
    /// one POST through the base class, so callers can use the controller interface directly. Every
    /// action comes as a pair: one overload without timing options, and one that also takes an
    /// optional cancellation token and timeout and passes them to Post.
    /// </summary>
    public class TalleRexPoliciesProxy : ProxyBase<ITalleRexPoliciesController>
            , ITalleRexPoliciesController
    {
        /// <summary>
        /// Every route is this prefix followed by a method name, so GetBotPolicySettings posts to
        /// Settings/Policies/TalleRexPolicies/GetBotPolicySettings. The trailing slash is needed
        /// because the name is joined by plain string concatenation with no separator added.
        /// </summary>
        private const string RoutePrefix = "Settings/Policies/TalleRexPolicies/";

        /// <summary>
        /// Only hands the factory and navigation manager to ProxyBase. This class adds no fields
        /// and no setup of its own, so all request handling beyond route and payload building
        /// happens in the base class.
        /// </summary>
        public TalleRexPoliciesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager)
        {
        }


        /// <summary>
        /// Sends userId alone as the payload, not wrapped in an object, so Post receives the
        /// integer itself. Every getter here that takes only a userId follows this shape, so a
        /// server action bound to a named member would not match it.
        /// </summary>
        public async Task<TalleRexPolicyUi> GetTalleRexPolicySettings(int userId)
            => await Post<TalleRexPolicyUi>(RoutePrefix + nameof(GetTalleRexPolicySettings), userId);
        /// <summary>
        /// Builds the same route and payload as the overload above. A null token or timeout is
        /// passed to Post unchanged, so this proxy picks no defaults.
        /// </summary>
        public async Task<TalleRexPolicyUi> GetTalleRexPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<TalleRexPolicyUi>(RoutePrefix + nameof(GetTalleRexPolicySettings), userId, cancellationToken, timeout);


        /// <summary>
        /// Wraps both arguments in an anonymous object. C# takes the member names, userId and
        /// policyModel, from the parameter names, so renaming a parameter also renames the payload
        /// member. The result is typed as the same UI model that was sent, because
        /// Post&lt;TalleRexPolicyUi&gt; is called.
        /// </summary>
        public async Task<TalleRexPolicyUi> SaveTalleRexPolicySettings(int userId, TalleRexPolicyUi policyModel)
            => await Post<TalleRexPolicyUi>(RoutePrefix + nameof(SaveTalleRexPolicySettings), new { userId, policyModel });
        /// <summary>
        /// Identical payload and route to the saver above, plus the token and timeout passed
        /// straight to Post.
        /// </summary>
        public async Task<TalleRexPolicyUi> SaveTalleRexPolicySettings(int userId, TalleRexPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<TalleRexPolicyUi>(RoutePrefix + nameof(SaveTalleRexPolicySettings), new { userId, policyModel }, cancellationToken, timeout);


        /// <summary>
        /// The action takes no input, so an empty anonymous object is posted as the payload. The
        /// bool comes straight from Post&lt;bool&gt; without any change by this proxy.
        /// </summary>
        public async Task<bool> HidePoliciesMenuForResellers() => await Post<bool>(RoutePrefix + nameof(HidePoliciesMenuForResellers), new { });
        /// <summary>
        /// Same empty payload as the overload above, with the token and timeout added.
        /// </summary>
        public async Task<bool> HidePoliciesMenuForResellers(CancellationToken? cancellationToken, TimeSpan? timeout) => await Post<bool>(RoutePrefix + nameof(HidePoliciesMenuForResellers), new { }, cancellationToken, timeout);


        /// <summary>
        /// Posts the bare userId and types the result as ExternalLoginSettingsUi. The route comes
        /// from this method's name, so renaming it through the interface also moves the endpoint it
        /// calls.
        /// </summary>
        public async Task<ExternalLoginSettingsUi> GetExternalLoginSettings(int userId)
            => await Post<ExternalLoginSettingsUi>(RoutePrefix + nameof(GetExternalLoginSettings), userId);
        public async Task<ExternalLoginSettingsUi> GetExternalLoginSettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<ExternalLoginSettingsUi>(RoutePrefix + nameof(GetExternalLoginSettings), userId, cancellationToken, timeout);


        /// <summary>
        /// The payload member is again policyModel, as in most savers here, because the parameter
        /// has that name even though its type is a settings model rather than a policy.
        /// </summary>
        public async Task<ExternalLoginSettingsUi> SaveExternalLoginSettings(int userId, ExternalLoginSettingsUi policyModel)
            => await Post<ExternalLoginSettingsUi>(RoutePrefix + nameof(SaveExternalLoginSettings), new { userId, policyModel });
        public async Task<ExternalLoginSettingsUi> SaveExternalLoginSettings(int userId, ExternalLoginSettingsUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<ExternalLoginSettingsUi>(RoutePrefix + nameof(SaveExternalLoginSettings), new { userId, policyModel }, cancellationToken, timeout);


        /// <summary>
        /// Same single-integer payload shape as the other getters, typed to VerifiedIdSettingsUi.
        /// </summary>
        public async Task<VerifiedIdSettingsUi> GetVerifiedIdSettings(int userId)
            => await Post<VerifiedIdSettingsUi>(RoutePrefix + nameof(GetVerifiedIdSettings), userId);
        public async Task<VerifiedIdSettingsUi> GetVerifiedIdSettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<VerifiedIdSettingsUi>(RoutePrefix + nameof(GetVerifiedIdSettings), userId, cancellationToken, timeout);


        /// <summary>
        /// Posts userId and policyModel together and returns the VerifiedIdSettingsUi that
        /// Post&lt;T&gt; yields.
        /// </summary>
        public async Task<VerifiedIdSettingsUi> SaveVerifiedIdSettings(int userId, VerifiedIdSettingsUi policyModel)
            => await Post<VerifiedIdSettingsUi>(RoutePrefix + nameof(SaveVerifiedIdSettings), new { userId, policyModel });
        public async Task<VerifiedIdSettingsUi> SaveVerifiedIdSettings(int userId, VerifiedIdSettingsUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<VerifiedIdSettingsUi>(RoutePrefix + nameof(SaveVerifiedIdSettings), new { userId, policyModel }, cancellationToken, timeout);


        /// <summary>
        /// Bare-userId getter for the branding model; the two overloads differ only in the timing
        /// arguments.
        /// </summary>
        public async Task<BrandingPolicyUi> GetBrandingPolicySettings(int userId)
            => await Post<BrandingPolicyUi>(RoutePrefix + nameof(GetBrandingPolicySettings), userId);
        public async Task<BrandingPolicyUi> GetBrandingPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<BrandingPolicyUi>(RoutePrefix + nameof(GetBrandingPolicySettings), userId, cancellationToken, timeout);


        /// <summary>
        /// Sends the branding model as policyModel next to userId. The proxy does not check for a
        /// null model and passes it on as it is.
        /// </summary>
        public async Task<BrandingPolicyUi> SaveBrandingPolicySettings(int userId, BrandingPolicyUi policyModel)
            => await Post<BrandingPolicyUi>(RoutePrefix + nameof(SaveBrandingPolicySettings), new { userId, policyModel });
        public async Task<BrandingPolicyUi> SaveBrandingPolicySettings(int userId, BrandingPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<BrandingPolicyUi>(RoutePrefix + nameof(SaveBrandingPolicySettings), new { userId, policyModel }, cancellationToken, timeout);


        /// <summary>
        /// Bare-userId getter typed to BotPolicyUi.
        /// </summary>
        public async Task<BotPolicyUi> GetBotPolicySettings(int userId)
            => await Post<BotPolicyUi>(RoutePrefix + nameof(GetBotPolicySettings), userId);
        public async Task<BotPolicyUi> GetBotPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<BotPolicyUi>(RoutePrefix + nameof(GetBotPolicySettings), userId, cancellationToken, timeout);


        /// <summary>
        /// Saver with the usual userId and policyModel payload, returning the BotPolicyUi result.
        /// </summary>
        public async Task<BotPolicyUi> SaveBotPolicySettings(int userId, BotPolicyUi policyModel)
            => await Post<BotPolicyUi>(RoutePrefix + nameof(SaveBotPolicySettings), new { userId, policyModel });
        public async Task<BotPolicyUi> SaveBotPolicySettings(int userId, BotPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<BotPolicyUi>(RoutePrefix + nameof(SaveBotPolicySettings), new { userId, policyModel }, cancellationToken, timeout);


        /// <summary>
        /// Bare-userId getter typed to McpServerPolicyUi.
        /// </summary>
        public async Task<McpServerPolicyUi> GetMcpServerPolicySettings(int userId)
            => await Post<McpServerPolicyUi>(RoutePrefix + nameof(GetMcpServerPolicySettings), userId);
        public async Task<McpServerPolicyUi> GetMcpServerPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<McpServerPolicyUi>(RoutePrefix + nameof(GetMcpServerPolicySettings), userId, cancellationToken, timeout);


        /// <summary>
        /// Posts userId and policyModel and returns McpServerPolicyUi.
        /// </summary>
        public async Task<McpServerPolicyUi> SaveMcpServerPolicySettings(int userId, McpServerPolicyUi policyModel)
            => await Post<McpServerPolicyUi>(RoutePrefix + nameof(SaveMcpServerPolicySettings), new { userId, policyModel });
        public async Task<McpServerPolicyUi> SaveMcpServerPolicySettings(int userId, McpServerPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<McpServerPolicyUi>(RoutePrefix + nameof(SaveMcpServerPolicySettings), new { userId, policyModel }, cancellationToken, timeout);


        /// <summary>
        /// Bare-userId getter typed to CheckInPolicyUi.
        /// </summary>
        public async Task<CheckInPolicyUi> GetCheckInPolicySettings(int userId)
           => await Post<CheckInPolicyUi>(RoutePrefix + nameof(GetCheckInPolicySettings), userId);
        public async Task<CheckInPolicyUi> GetCheckInPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<CheckInPolicyUi>(RoutePrefix + nameof(GetCheckInPolicySettings), userId, cancellationToken, timeout);


        /// <summary>
        /// Saver with the usual two-member payload, returning CheckInPolicyUi.
        /// </summary>
        public async Task<CheckInPolicyUi> SaveCheckInPolicySettings(int userId, CheckInPolicyUi policyModel)
            => await Post<CheckInPolicyUi>(RoutePrefix + nameof(SaveCheckInPolicySettings), new { userId, policyModel });
        public async Task<CheckInPolicyUi> SaveCheckInPolicySettings(int userId, CheckInPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<CheckInPolicyUi>(RoutePrefix + nameof(SaveCheckInPolicySettings), new { userId, policyModel }, cancellationToken, timeout);


        /// <summary>
        /// Bare-userId getter typed to JwtAuthPolicyUi.
        /// </summary>
        public async Task<JwtAuthPolicyUi> GetJwtAuthPolicySettings(int userId)
          => await Post<JwtAuthPolicyUi>(RoutePrefix + nameof(GetJwtAuthPolicySettings), userId);
        public async Task<JwtAuthPolicyUi> GetJwtAuthPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<JwtAuthPolicyUi>(RoutePrefix + nameof(GetJwtAuthPolicySettings), userId, cancellationToken, timeout);


        /// <summary>
        /// Sends the JWT model as policyModel with userId and returns the model type from
        /// Post&lt;T&gt;.
        /// </summary>
        public async Task<JwtAuthPolicyUi> SaveJwtAuthPolicySettings(int userId, JwtAuthPolicyUi policyModel)
            => await Post<JwtAuthPolicyUi>(RoutePrefix + nameof(SaveJwtAuthPolicySettings), new { userId, policyModel });
        public async Task<JwtAuthPolicyUi> SaveJwtAuthPolicySettings(int userId, JwtAuthPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<JwtAuthPolicyUi>(RoutePrefix + nameof(SaveJwtAuthPolicySettings), new { userId, policyModel }, cancellationToken, timeout);


        /// <summary>
        /// Bare-userId getter typed to MailchimpPolicyUi.
        /// </summary>
        public async Task<MailchimpPolicyUi> GetMailchimpPolicySettings(int userId)
          => await Post<MailchimpPolicyUi>(RoutePrefix + nameof(GetMailchimpPolicySettings), userId);
        public async Task<MailchimpPolicyUi> GetMailchimpPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<MailchimpPolicyUi>(RoutePrefix + nameof(GetMailchimpPolicySettings), userId, cancellationToken, timeout);


        /// <summary>
        /// Posts userId and policyModel and returns MailchimpPolicyUi.
        /// </summary>
        public async Task<MailchimpPolicyUi> SaveMailchimpPolicySettings(int userId, MailchimpPolicyUi policyModel)
            => await Post<MailchimpPolicyUi>(RoutePrefix + nameof(SaveMailchimpPolicySettings), new { userId, policyModel });
        public async Task<MailchimpPolicyUi> SaveMailchimpPolicySettings(int userId, MailchimpPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<MailchimpPolicyUi>(RoutePrefix + nameof(SaveMailchimpPolicySettings), new { userId, policyModel }, cancellationToken, timeout);


        /// <summary>
        /// Bare-userId getter typed to SubscriptionsPolicyUi.
        /// </summary>
        public async Task<SubscriptionsPolicyUi> GetSubscriptionsPolicySettings(int userId)
            => await Post<SubscriptionsPolicyUi>(RoutePrefix + nameof(GetSubscriptionsPolicySettings), userId);
        public async Task<SubscriptionsPolicyUi> GetSubscriptionsPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<SubscriptionsPolicyUi>(RoutePrefix + nameof(GetSubscriptionsPolicySettings), userId, cancellationToken, timeout);


        /// <summary>
        /// Saver with the usual payload, returning SubscriptionsPolicyUi.
        /// </summary>
        public async Task<SubscriptionsPolicyUi> SaveSubscriptionsPolicySettings(int userId, SubscriptionsPolicyUi policyModel)
            => await Post<SubscriptionsPolicyUi>(RoutePrefix + nameof(SaveSubscriptionsPolicySettings), new { userId, policyModel });
        public async Task<SubscriptionsPolicyUi> SaveSubscriptionsPolicySettings(int userId, SubscriptionsPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<SubscriptionsPolicyUi>(RoutePrefix + nameof(SaveSubscriptionsPolicySettings), new { userId, policyModel }, cancellationToken, timeout);


        /// <summary>
        /// Bare-userId getter typed to CustomerAutomaticSignupPolicyUi.
        /// </summary>
        public async Task<CustomerAutomaticSignupPolicyUi> GetCustomerAutomaticSignupPolicySettings(int userId)
            => await Post<CustomerAutomaticSignupPolicyUi>(RoutePrefix + nameof(GetCustomerAutomaticSignupPolicySettings), userId);
        public async Task<CustomerAutomaticSignupPolicyUi> GetCustomerAutomaticSignupPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<CustomerAutomaticSignupPolicyUi>(RoutePrefix + nameof(GetCustomerAutomaticSignupPolicySettings), userId, cancellationToken, timeout);


        /// <summary>
        /// Sends userId and policyModel and returns CustomerAutomaticSignupPolicyUi.
        /// </summary>
        public async Task<CustomerAutomaticSignupPolicyUi> SaveCustomerAutomaticSignupPolicySettings(int userId, CustomerAutomaticSignupPolicyUi policyModel)
            => await Post<CustomerAutomaticSignupPolicyUi>(RoutePrefix + nameof(SaveCustomerAutomaticSignupPolicySettings), new { userId, policyModel });
        public async Task<CustomerAutomaticSignupPolicyUi> SaveCustomerAutomaticSignupPolicySettings(int userId, CustomerAutomaticSignupPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<CustomerAutomaticSignupPolicyUi>(RoutePrefix + nameof(SaveCustomerAutomaticSignupPolicySettings), new { userId, policyModel }, cancellationToken, timeout);


        /// <summary>
        /// Unlike the other userId getters, this one also sends a flag. The payload is therefore an
        /// anonymous object with members userId and isAddon instead of a bare integer, and the
        /// result is an array of key-value items rather than a policy model.
        /// </summary>
        public async Task<KeyValueUi[]> GetHostingPlans(int userId, bool isAddon)
            => await Post<KeyValueUi[]>(RoutePrefix + nameof(GetHostingPlans), new { userId, isAddon });
        /// <summary>
        /// Same two-member payload as above, with the token and timeout forwarded.
        /// </summary>
        public async Task<KeyValueUi[]> GetHostingPlans(int userId, bool isAddon, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<KeyValueUi[]>(RoutePrefix + nameof(GetHostingPlans), new { userId, isAddon }, cancellationToken, timeout);


        /// <summary>
        /// Bare-userId getter; this pair drops the Settings suffix, and the route follows the
        /// method name as declared.
        /// </summary>
        public async Task<ConnectWisePolicyUi> GetConnectWisePolicy(int userId)
            => await Post<ConnectWisePolicyUi>(RoutePrefix + nameof(GetConnectWisePolicy), userId);
        public async Task<ConnectWisePolicyUi> GetConnectWisePolicy(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<ConnectWisePolicyUi>(RoutePrefix + nameof(GetConnectWisePolicy), userId, cancellationToken, timeout);


        /// <summary>
        /// The payload member is named policy, not policyModel, because it comes from this
        /// parameter's name. Anything reading the body must expect that name for this action;
        /// SaveSmileBackPolicy does the same.
        /// </summary>
        public async Task<ConnectWisePolicyUi> SaveConnectWisePolicy(int userId, ConnectWisePolicyUi policy)
            => await Post<ConnectWisePolicyUi>(RoutePrefix + nameof(SaveConnectWisePolicy), new { userId, policy });
        /// <summary>
        /// Same policy-named payload as above, plus the timing arguments.
        /// </summary>
        public async Task<ConnectWisePolicyUi> SaveConnectWisePolicy(int userId, ConnectWisePolicyUi policy, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<ConnectWisePolicyUi>(RoutePrefix + nameof(SaveConnectWisePolicy), new { userId, policy }, cancellationToken, timeout);


        /// <summary>
        /// Bare-userId getter typed to ChatBeaconPolicyUi.
        /// </summary>
        public async Task<ChatBeaconPolicyUi> GetChatBeaconPolicy(int userId)
            => await Post<ChatBeaconPolicyUi>(RoutePrefix + nameof(GetChatBeaconPolicy), userId);
        public async Task<ChatBeaconPolicyUi> GetChatBeaconPolicy(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<ChatBeaconPolicyUi>(RoutePrefix + nameof(GetChatBeaconPolicy), userId, cancellationToken, timeout);


        /// <summary>
        /// Posts userId and policyModel and returns ChatBeaconPolicyUi.
        /// </summary>
        public async Task<ChatBeaconPolicyUi> SaveChatBeaconPolicy(int userId, ChatBeaconPolicyUi policyModel)
            => await Post<ChatBeaconPolicyUi>(RoutePrefix + nameof(SaveChatBeaconPolicy), new { userId, policyModel });
        public async Task<ChatBeaconPolicyUi> SaveChatBeaconPolicy(int userId, ChatBeaconPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<ChatBeaconPolicyUi>(RoutePrefix + nameof(SaveChatBeaconPolicy), new { userId, policyModel }, cancellationToken, timeout);


        /// <summary>
        /// The route uses GetChatBeaconWebDavPolicy while the result type is
        /// ChatBeaconWebDavPortalPolicyUi; only the method name decides the URL.
        /// </summary>
        public async Task<ChatBeaconWebDavPortalPolicyUi> GetChatBeaconWebDavPolicy(int userId)
            => await Post<ChatBeaconWebDavPortalPolicyUi>(RoutePrefix + nameof(GetChatBeaconWebDavPolicy), userId);
        public async Task<ChatBeaconWebDavPortalPolicyUi> GetChatBeaconWebDavPolicy(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<ChatBeaconWebDavPortalPolicyUi>(RoutePrefix + nameof(GetChatBeaconWebDavPolicy), userId, cancellationToken, timeout);


        /// <summary>
        /// Saver with the usual userId and policyModel payload, returning the WebDav portal model.
        /// </summary>
        public async Task<ChatBeaconWebDavPortalPolicyUi> SaveChatBeaconWebDavPolicy(int userId, ChatBeaconWebDavPortalPolicyUi policyModel)
            => await Post<ChatBeaconWebDavPortalPolicyUi>(RoutePrefix + nameof(SaveChatBeaconWebDavPolicy), new { userId, policyModel });
        public async Task<ChatBeaconWebDavPortalPolicyUi> SaveChatBeaconWebDavPolicy(int userId, ChatBeaconWebDavPortalPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<ChatBeaconWebDavPortalPolicyUi>(RoutePrefix + nameof(SaveChatBeaconWebDavPolicy), new { userId, policyModel }, cancellationToken, timeout);


        /// <summary>
        /// Bare-userId getter typed to DomainRegistrarPolicyUi.
        /// </summary>
        public async Task<DomainRegistrarPolicyUi> GetDomainRegistrarPolicy(int userId)
            => await Post<DomainRegistrarPolicyUi>(RoutePrefix + nameof(GetDomainRegistrarPolicy), userId);
        public async Task<DomainRegistrarPolicyUi> GetDomainRegistrarPolicy(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<DomainRegistrarPolicyUi>(RoutePrefix + nameof(GetDomainRegistrarPolicy), userId, cancellationToken, timeout);


        /// <summary>
        /// Posts userId and policyModel and returns DomainRegistrarPolicyUi.
        /// </summary>
        public async Task<DomainRegistrarPolicyUi> SaveDomainRegistrarPolicy(int userId, DomainRegistrarPolicyUi policyModel)
            => await Post<DomainRegistrarPolicyUi>(RoutePrefix + nameof(SaveDomainRegistrarPolicy), new { userId, policyModel });
        public async Task<DomainRegistrarPolicyUi> SaveDomainRegistrarPolicy(int userId, DomainRegistrarPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<DomainRegistrarPolicyUi>(RoutePrefix + nameof(SaveDomainRegistrarPolicy), new { userId, policyModel }, cancellationToken, timeout);


        /// <summary>
        /// Uses the non-generic Post, so the caller gets no result value and learns the outcome
        /// only from whether the awaited task completes or throws. The payload member is
        /// settingsModel, taken from the parameter name.
        /// </summary>
        public async Task TestGoDaddySettings(int userId, GoDaddySettingsUi settingsModel)
            => await Post(RoutePrefix + nameof(TestGoDaddySettings), new { userId, settingsModel });
        /// <summary>
        /// Same settingsModel payload, with the token and timeout passed to Post.
        /// </summary>
        public async Task TestGoDaddySettings(int userId, GoDaddySettingsUi settingsModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post(RoutePrefix + nameof(TestGoDaddySettings), new { userId, settingsModel }, cancellationToken, timeout);


        /// <summary>
        /// Unlike the other savers, this one returns nothing, because it calls the non-generic
        /// Post. A caller that needs the stored values afterwards has to call GetSmileBackPolicy.
        /// The payload member is policy.
        /// </summary>
        public async Task SaveSmileBackPolicy(int userId, SmileBackPolicyUi policy)
           => await Post(RoutePrefix + nameof(SaveSmileBackPolicy), new { userId, policy });
        /// <summary>
        /// Same policy-named payload and no result, with the timing arguments added.
        /// </summary>
        public async Task SaveSmileBackPolicy(int userId, SmileBackPolicyUi policy, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post(RoutePrefix + nameof(SaveSmileBackPolicy), new { userId, policy }, cancellationToken, timeout);


        /// <summary>
        /// Bare-userId getter typed to SmileBackPolicyUi. It comes after its saver here, which does
        /// not matter, since calls are independent.
        /// </summary>
        public async Task<SmileBackPolicyUi> GetSmileBackPolicy(int userId)
            => await Post<SmileBackPolicyUi>(RoutePrefix + nameof(GetSmileBackPolicy), userId);
        public async Task<SmileBackPolicyUi> GetSmileBackPolicy(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<SmileBackPolicyUi>(RoutePrefix + nameof(GetSmileBackPolicy), userId, cancellationToken, timeout);


        /// <summary>
        /// Takes no input, so it posts an empty anonymous object and returns the byte array that
        /// Post&lt;byte[]&gt; yields.
        /// </summary>
        public async Task<byte[]> GetServiceTemplatesExcelData()
            => await Post<byte[]>(RoutePrefix + nameof(GetServiceTemplatesExcelData), new { });
        /// <summary>
        /// Same empty payload with the timing arguments; a timeout here limits a download whose
        /// size the proxy does not control.
        /// </summary>
        public async Task<byte[]> GetServiceTemplatesExcelData(CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<byte[]>(RoutePrefix + nameof(GetServiceTemplatesExcelData), new { }, cancellationToken, timeout);


        /// <summary>
        /// Another no-input byte-array download, posted with an empty anonymous object.
        /// </summary>
        public async Task<byte[]> GetCompanyTeamsExcelReport()
            => await Post<byte[]>(RoutePrefix + nameof(GetCompanyTeamsExcelReport), new { });
        public async Task<byte[]> GetCompanyTeamsExcelReport(CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<byte[]>(RoutePrefix + nameof(GetCompanyTeamsExcelReport), new { }, cancellationToken, timeout);


        /// <summary>
        /// Sends the byte array itself as the payload, not wrapped, and reads back a bool. An empty
        /// or null array is passed on as it is, since no check is made here.
        /// </summary>
        public async Task<bool> SetCompanyTeamsExcelReport(byte[] report)
            => await Post<bool>(RoutePrefix + nameof(SetCompanyTeamsExcelReport), report);
        /// <summary>
        /// Same raw-array payload, plus the token and timeout.
        /// </summary>
        public async Task<bool> SetCompanyTeamsExcelReport(byte[] report, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<bool>(RoutePrefix + nameof(SetCompanyTeamsExcelReport), report, cancellationToken, timeout);


        /// <summary>
        /// Bare-userId getter typed to SpaceAddonsPolicyUi.
        /// </summary>
        public async Task<SpaceAddonsPolicyUi> GetSpaceAddonsPolicy(int userId)
            => await Post<SpaceAddonsPolicyUi>(RoutePrefix + nameof(GetSpaceAddonsPolicy), userId);
        public async Task<SpaceAddonsPolicyUi> GetSpaceAddonsPolicy(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<SpaceAddonsPolicyUi>(RoutePrefix + nameof(GetSpaceAddonsPolicy), userId, cancellationToken, timeout);


        /// <summary>
        /// Posts userId and policyModel and returns SpaceAddonsPolicyUi.
        /// </summary>
        public async Task<SpaceAddonsPolicyUi> SaveSpaceAddonsPolicy(int userId, SpaceAddonsPolicyUi policyModel)
            => await Post<SpaceAddonsPolicyUi>(RoutePrefix + nameof(SaveSpaceAddonsPolicy), new { userId, policyModel });
        public async Task<SpaceAddonsPolicyUi> SaveSpaceAddonsPolicy(int userId, SpaceAddonsPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<SpaceAddonsPolicyUi>(RoutePrefix + nameof(SaveSpaceAddonsPolicy), new { userId, policyModel }, cancellationToken, timeout);

        /// <summary>
        /// Bare-userId getter typed to IpAddressesSyncPolicyUi.
        /// </summary>
        public async Task<IpAddressesSyncPolicyUi> GetIpAddressesSyncPolicy(int userId)
            => await Post<IpAddressesSyncPolicyUi>(RoutePrefix + nameof(GetIpAddressesSyncPolicy), userId);
        public async Task<IpAddressesSyncPolicyUi> GetIpAddressesSyncPolicy(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<IpAddressesSyncPolicyUi>(RoutePrefix + nameof(GetIpAddressesSyncPolicy), userId, cancellationToken, timeout);


        /// <summary>
        /// Saver with the usual two-member payload, returning IpAddressesSyncPolicyUi.
        /// </summary>
        public async Task<IpAddressesSyncPolicyUi> SaveIpAddressesSyncPolicy(int userId, IpAddressesSyncPolicyUi policyModel)
            => await Post<IpAddressesSyncPolicyUi>(RoutePrefix + nameof(SaveIpAddressesSyncPolicy), new { userId, policyModel });
        public async Task<IpAddressesSyncPolicyUi> SaveIpAddressesSyncPolicy(int userId, IpAddressesSyncPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<IpAddressesSyncPolicyUi>(RoutePrefix + nameof(SaveIpAddressesSyncPolicy), new { userId, policyModel }, cancellationToken, timeout);



        /// <summary>
        /// No-input download, posted with an empty anonymous object and returning bytes.
        /// </summary>
        public async Task<byte[]> GetOpportunitiesTemplate()
            => await Post<byte[]>(RoutePrefix + nameof(GetOpportunitiesTemplate), new { });
        public async Task<byte[]> GetOpportunitiesTemplate(CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<byte[]>(RoutePrefix + nameof(GetOpportunitiesTemplate), new { }, cancellationToken, timeout);


        /// <summary>
        /// Uploads the raw byte array unwrapped and returns a bool, the same shape as
        /// SetCompanyTeamsExcelReport.
        /// </summary>
        public async Task<bool> SetOpportunitiesExcelReport(byte[] report)
            => await Post<bool>(RoutePrefix + nameof(SetOpportunitiesExcelReport), report);
        public async Task<bool> SetOpportunitiesExcelReport(byte[] report, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<bool>(RoutePrefix + nameof(SetOpportunitiesExcelReport), report, cancellationToken, timeout);

        /// <summary>
        /// Bare-userId getter typed to ScheduledTasksParametersPolicyUi.
        /// </summary>
        public async Task<ScheduledTasksParametersPolicyUi> GetScheduledTasksParametersPolicySettings(int userId)
            => await Post<ScheduledTasksParametersPolicyUi>(RoutePrefix + nameof(GetScheduledTasksParametersPolicySettings), userId);
        public async Task<ScheduledTasksParametersPolicyUi> GetScheduledTasksParametersPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<ScheduledTasksParametersPolicyUi>(RoutePrefix + nameof(GetScheduledTasksParametersPolicySettings), userId, cancellationToken, timeout);


        /// <summary>
        /// The payload member is model, taken from the parameter name. The route is this method's
        /// name exactly as declared, so changing the name in any way, spelling included, changes
        /// the URL it posts to.
        /// </summary>
        public async Task<ScheduledTasksParametersPolicyUi> SaveSchaduledTasksParametersPolicySettings(int userId, ScheduledTasksParametersPolicyUi model)
            => await Post<ScheduledTasksParametersPolicyUi>(RoutePrefix + nameof(SaveSchaduledTasksParametersPolicySettings), new { userId, model });
        /// <summary>
        /// Same model-named payload and route, with the timing arguments.
        /// </summary>
        public async Task<ScheduledTasksParametersPolicyUi> SaveSchaduledTasksParametersPolicySettings(int userId, ScheduledTasksParametersPolicyUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<ScheduledTasksParametersPolicyUi>(RoutePrefix + nameof(SaveSchaduledTasksParametersPolicySettings), new { userId, model }, cancellationToken, timeout);



        /// <summary>
        /// Bare-userId getter typed to UserAutomationIntegrationPolicyUi.
        /// </summary>
        public async Task<UserAutomationIntegrationPolicyUi> GetUserAutomationIntegrationPolicySettings(int userId)
            => await Post<UserAutomationIntegrationPolicyUi>(RoutePrefix + nameof(GetUserAutomationIntegrationPolicySettings), userId);
        public async Task<UserAutomationIntegrationPolicyUi> GetUserAutomationIntegrationPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<UserAutomationIntegrationPolicyUi>(RoutePrefix + nameof(GetUserAutomationIntegrationPolicySettings), userId, cancellationToken, timeout);


        /// <summary>
        /// Posts userId and policyModel and returns UserAutomationIntegrationPolicyUi.
        /// </summary>
        public async Task<UserAutomationIntegrationPolicyUi> SaveUserAutomationIntegrationPolicySettings(int userId, UserAutomationIntegrationPolicyUi policyModel)
            => await Post<UserAutomationIntegrationPolicyUi>(RoutePrefix + nameof(SaveUserAutomationIntegrationPolicySettings), new { userId, policyModel });
        public async Task<UserAutomationIntegrationPolicyUi> SaveUserAutomationIntegrationPolicySettings(int userId, UserAutomationIntegrationPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<UserAutomationIntegrationPolicyUi>(RoutePrefix + nameof(SaveUserAutomationIntegrationPolicySettings), new { userId, policyModel }, cancellationToken, timeout);


        /// <summary>
        /// Bare-userId getter typed to DnsCredentialsInfoUi.
        /// </summary>
        public async Task<DnsCredentialsInfoUi> GetDnsCredentialsInfo(int userId)
            => await Post<DnsCredentialsInfoUi>(RoutePrefix + nameof(GetDnsCredentialsInfo), userId);
        public async Task<DnsCredentialsInfoUi> GetDnsCredentialsInfo(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<DnsCredentialsInfoUi>(RoutePrefix + nameof(GetDnsCredentialsInfo), userId, cancellationToken, timeout);

        /// <summary>
        /// The payload member here is model rather than policyModel, taken from the parameter name;
        /// the result is the DnsCredentialsInfoUi from Post&lt;T&gt;.
        /// </summary>
        public async Task<DnsCredentialsInfoUi> SaveDnsCredentialsInfo(int userId, DnsCredentialsInfoUi model)
            => await Post<DnsCredentialsInfoUi>(RoutePrefix + nameof(SaveDnsCredentialsInfo), new { userId, model });
        public async Task<DnsCredentialsInfoUi> SaveDnsCredentialsInfo(int userId, DnsCredentialsInfoUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<DnsCredentialsInfoUi>(RoutePrefix + nameof(SaveDnsCredentialsInfo), new { userId, model }, cancellationToken, timeout);

        // Portal Let's Encrypt Policy
        public async Task<PortalLetsEncryptPolicyUi> GetPortalLetsEncryptPolicy(int userId)
            => await Post<PortalLetsEncryptPolicyUi>(RoutePrefix + nameof(GetPortalLetsEncryptPolicy), userId);
        /// <summary>
        /// Bare-userId getter with timing arguments, typed to PortalLetsEncryptPolicyUi.
        /// </summary>
        public async Task<PortalLetsEncryptPolicyUi> GetPortalLetsEncryptPolicy(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<PortalLetsEncryptPolicyUi>(RoutePrefix + nameof(GetPortalLetsEncryptPolicy), userId, cancellationToken, timeout);

        /// <summary>
        /// Posts userId and policyModel and returns PortalLetsEncryptPolicyUi.
        /// </summary>
        public async Task<PortalLetsEncryptPolicyUi> SavePortalLetsEncryptPolicy(int userId, PortalLetsEncryptPolicyUi policyModel)
            => await Post<PortalLetsEncryptPolicyUi>(RoutePrefix + nameof(SavePortalLetsEncryptPolicy), new { userId, policyModel });
        public async Task<PortalLetsEncryptPolicyUi> SavePortalLetsEncryptPolicy(int userId, PortalLetsEncryptPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<PortalLetsEncryptPolicyUi>(RoutePrefix + nameof(SavePortalLetsEncryptPolicy), new { userId, policyModel }, cancellationToken, timeout);

        // Portal IIS/HTTPS Operations
        public async Task<List<PortalDiscoveryResultUi>> DiscoverPortalInstances(string iisSiteName)
            => await Post<List<PortalDiscoveryResultUi>>(RoutePrefix + nameof(DiscoverPortalInstances), iisSiteName);
        /// <summary>
        /// Sends the site name string alone as the payload, the only string-only body in this
        /// proxy. It returns a List, whereas the other collection result here is an array.
        /// </summary>
        public async Task<List<PortalDiscoveryResultUi>> DiscoverPortalInstances(string iisSiteName, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<List<PortalDiscoveryResultUi>>(RoutePrefix + nameof(DiscoverPortalInstances), iisSiteName, cancellationToken, timeout);

        /// <summary>
        /// Puts all six values into one anonymous object, with members named after the parameters.
        /// The sans array is passed as it is, so a null or empty array reaches Post unchanged. The
        /// result is typed to PortalLetsEncryptInstallResultUi.
        /// </summary>
        public async Task<PortalLetsEncryptInstallResultUi> InstallPortalLetsEncrypt(int serviceId, string iisSiteName, string primaryHost, string[] sans, string email, int httpsPort)
            => await Post<PortalLetsEncryptInstallResultUi>(RoutePrefix + nameof(InstallPortalLetsEncrypt), new { serviceId, iisSiteName, primaryHost, sans, email, httpsPort });
        /// <summary>
        /// Same six-member payload; the timing overload lets a caller give this call its own
        /// timeout and cancellation.
        /// </summary>
        public async Task<PortalLetsEncryptInstallResultUi> InstallPortalLetsEncrypt(int serviceId, string iisSiteName, string primaryHost, string[] sans, string email, int httpsPort, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<PortalLetsEncryptInstallResultUi>(RoutePrefix + nameof(InstallPortalLetsEncrypt), new { serviceId, iisSiteName, primaryHost, sans, email, httpsPort }, cancellationToken, timeout);

        /// <summary>
        /// Takes the same six values and builds the same payload as InstallPortalLetsEncrypt, but
        /// calls the non-generic Post, so the caller gets no result object back.
        /// </summary>
        public async Task StartPortalLetsEncryptBackground(int serviceId, string iisSiteName, string primaryHost, string[] sans, string email, int httpsPort)
            => await Post(RoutePrefix + nameof(StartPortalLetsEncryptBackground), new { serviceId, iisSiteName, primaryHost, sans, email, httpsPort });
        /// <summary>
        /// Same payload as above with the token and timeout; it still returns nothing.
        /// </summary>
        public async Task StartPortalLetsEncryptBackground(int serviceId, string iisSiteName, string primaryHost, string[] sans, string email, int httpsPort, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post(RoutePrefix + nameof(StartPortalLetsEncryptBackground), new { serviceId, iisSiteName, primaryHost, sans, email, httpsPort }, cancellationToken, timeout);

        /// <summary>
        /// Posts only serviceId and iisSiteName, the first two values the install calls send, and
        /// returns a status model typed to PortalLetsEncryptInstallStatusUi.
        /// </summary>
        public async Task<PortalLetsEncryptInstallStatusUi> GetPortalLetsEncryptInstallStatus(int serviceId, string iisSiteName)
            => await Post<PortalLetsEncryptInstallStatusUi>(RoutePrefix + nameof(GetPortalLetsEncryptInstallStatus), new { serviceId, iisSiteName });
        /// <summary>
        /// Same two-member payload with the timing arguments, so repeated status calls can each be
        /// bounded by their own timeout.
        /// </summary>
        public async Task<PortalLetsEncryptInstallStatusUi> GetPortalLetsEncryptInstallStatus(int serviceId, string iisSiteName, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<PortalLetsEncryptInstallStatusUi>(RoutePrefix + nameof(GetPortalLetsEncryptInstallStatus), new { serviceId, iisSiteName }, cancellationToken, timeout);
    }
}
