/*
 * Implements ITalleRexAccountProfilePoliciesController on the client by sending each call through
 * the inherited ProxyBase.Post, with a command path of
 * Settings/Policies/TalleRexAccountProfilePolicies/ followed by the method's own name. Each
 * operation comes as a pair of overloads, and the second one also forwards a nullable
 * CancellationToken and a nullable TimeSpan timeout to Post. Get methods send the user id as a
 * bare int, save methods send an anonymous { userId, policyModel } object, and the Is... flag
 * queries send an empty anonymous object and read back a Boolean. The class holds no state of its
 * own.
 */
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies {
    /// <summary>
    /// Because it implements the controller interface as well as deriving from ProxyBase, this
    /// proxy can stand wherever ITalleRexAccountProfilePoliciesController is expected.
    /// </summary>
    public class TalleRexAccountProfilePoliciesProxy : ProxyBase<ITalleRexAccountProfilePoliciesController>, ITalleRexAccountProfilePoliciesController {
        /// <summary>
        /// Both injected services are only forwarded to the base constructor.
        /// </summary>
        public TalleRexAccountProfilePoliciesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }

        public async Task<AccountProfilePolicyUi> GetCustomerAccountProfilePolicySettings(int userId) {
            // The user id goes out as a bare int payload, and the result is deserialized as
            // AccountProfilePolicyUi by way of Post's type argument.
            return await Post<AccountProfilePolicyUi>(command: "Settings/Policies/TalleRexAccountProfilePolicies/GetCustomerAccountProfilePolicySettings", request: userId);
        }

        public async Task<AccountProfilePolicyUi> GetCustomerAccountProfilePolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout) {
            // This is the same command and payload as above, with the token and timeout passed to
            // Post unchanged, including when they are null.
            return await Post<AccountProfilePolicyUi>(command: "Settings/Policies/TalleRexAccountProfilePolicies/GetCustomerAccountProfilePolicySettings", request: userId, cancellationToken, timeout);
        }

        public async Task<AccountProfilePolicyUi> GetCustomerAccountProfilePolicyHostSettings(int userId) {
            // This takes the same argument and returns the same type as the customer settings
            // call, so the command path is the only thing that separates the two requests.
            return await Post<AccountProfilePolicyUi>(command: "Settings/Policies/TalleRexAccountProfilePolicies/GetCustomerAccountProfilePolicyHostSettings", request: userId);
        }

        public async Task<AccountProfilePolicyUi> GetCustomerAccountProfilePolicyHostSettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout) {
            return await Post<AccountProfilePolicyUi>(command: "Settings/Policies/TalleRexAccountProfilePolicies/GetCustomerAccountProfilePolicyHostSettings", request: userId, cancellationToken, timeout);
        }

        public async Task<AccountProfilePolicyUi> SaveCustomerAccountProfilePolicySettings(int userId, AccountProfilePolicyUi policyModel) {
            // The payload members are named userId and policyModel, taken from the parameter
            // names, whereas the Hyper-V proxy uses model, so each receiving endpoint expects its
            // own name.
            return await Post<AccountProfilePolicyUi>(command: "Settings/Policies/TalleRexAccountProfilePolicies/SaveCustomerAccountProfilePolicySettings", request: new { userId, policyModel });
        }

        public async Task<AccountProfilePolicyUi> SaveCustomerAccountProfilePolicySettings(int userId, AccountProfilePolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout) {
            return await Post<AccountProfilePolicyUi>(command: "Settings/Policies/TalleRexAccountProfilePolicies/SaveCustomerAccountProfilePolicySettings", request: new { userId, policyModel }, cancellationToken, timeout);
        }

        public async Task<ResellerPolicyUi> GetResellerAccountProfilePolicySettings(int userId) {
            // Reseller settings use their own type, ResellerPolicyUi, instead of
            // AccountProfilePolicyUi.
            return await Post<ResellerPolicyUi>(command: "Settings/Policies/TalleRexAccountProfilePolicies/GetResellerAccountProfilePolicySettings", request: userId);
        }

        public async Task<ResellerPolicyUi> GetResellerAccountProfilePolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout) {
            return await Post<ResellerPolicyUi>(command: "Settings/Policies/TalleRexAccountProfilePolicies/GetResellerAccountProfilePolicySettings", request: userId, cancellationToken, timeout);
        }

        public async Task<AccountProfilePolicyUi> GetResellerAccountProfilePolicyHostSettings(int userId) {
            // The reseller host-settings call is declared to return AccountProfilePolicyUi, not
            // ResellerPolicyUi, so its result cannot be passed straight to
            // SaveResellerAccountProfilePolicySettings.
            return await Post<AccountProfilePolicyUi>(command: "Settings/Policies/TalleRexAccountProfilePolicies/GetResellerAccountProfilePolicyHostSettings", request: userId);
        }

        public async Task<AccountProfilePolicyUi> GetResellerAccountProfilePolicyHostSettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout) {
            // This overload keeps the AccountProfilePolicyUi result type and the bare-int payload,
            // and only adds the token and timeout passed to Post.
            return await Post<AccountProfilePolicyUi>(command: "Settings/Policies/TalleRexAccountProfilePolicies/GetResellerAccountProfilePolicyHostSettings", request: userId, cancellationToken, timeout);
        }

        public async Task<ResellerPolicyUi> SaveResellerAccountProfilePolicySettings(int userId, ResellerPolicyUi policyModel) {
            // The save sends the { userId, policyModel } shape and hands back whatever
            // ResellerPolicyUi Post produces.
            return await Post<ResellerPolicyUi>(command: "Settings/Policies/TalleRexAccountProfilePolicies/SaveResellerAccountProfilePolicySettings", request: new { userId, policyModel });
        }

        public async Task<ResellerPolicyUi> SaveResellerAccountProfilePolicySettings(int userId, ResellerPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout) {
            return await Post<ResellerPolicyUi>(command: "Settings/Policies/TalleRexAccountProfilePolicies/SaveResellerAccountProfilePolicySettings", request: new { userId, policyModel }, cancellationToken, timeout);
        }

        public async Task<PeerAccountProfilePolicyUi> GetPeerAccountProfilePolicySettings(int userId) {
            // Peer settings have a third type, PeerAccountProfilePolicyUi, which is used by both
            // the get and the save pair.
            return await Post<PeerAccountProfilePolicyUi>(command: "Settings/Policies/TalleRexAccountProfilePolicies/GetPeerAccountProfilePolicySettings", request: userId);
        }

        public async Task<PeerAccountProfilePolicyUi> GetPeerAccountProfilePolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout) {
            return await Post<PeerAccountProfilePolicyUi>(command: "Settings/Policies/TalleRexAccountProfilePolicies/GetPeerAccountProfilePolicySettings", request: userId, cancellationToken, timeout);
        }

        public async Task<PeerAccountProfilePolicyUi> SavePeerAccountProfilePolicySettings(int userId, PeerAccountProfilePolicyUi policyModel) {
            // This is the same { userId, policyModel } save shape used by the customer and
            // reseller saves.
            return await Post<PeerAccountProfilePolicyUi>(command: "Settings/Policies/TalleRexAccountProfilePolicies/SavePeerAccountProfilePolicySettings", request: new { userId, policyModel });
        }

        public async Task<PeerAccountProfilePolicyUi> SavePeerAccountProfilePolicySettings(int userId, PeerAccountProfilePolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout) {
            return await Post<PeerAccountProfilePolicyUi>(command: "Settings/Policies/TalleRexAccountProfilePolicies/SavePeerAccountProfilePolicySettings", request: new { userId, policyModel }, cancellationToken, timeout);
        }

        public async Task<Boolean> IsHostingPlansHiddenForResellers() {
            // The flag queries carry no arguments, so an empty anonymous object is supplied as the
            // request and the answer is read as a Boolean.
            return await Post<Boolean>(command: "Settings/Policies/TalleRexAccountProfilePolicies/IsHostingPlansHiddenForResellers", request: new { });
        }

        public async Task<Boolean> IsHostingPlansHiddenForResellers(CancellationToken? cancellationToken, TimeSpan? timeout) {
            return await Post<Boolean>(command: "Settings/Policies/TalleRexAccountProfilePolicies/IsHostingPlansHiddenForResellers", request: new { }, cancellationToken, timeout);
        }

        public async Task<Boolean> IsPeerRolesHiddenForResellers() {
            // This follows the same empty-request, Boolean-result pattern, and only the command
            // path differs.
            return await Post<Boolean>(command: "Settings/Policies/TalleRexAccountProfilePolicies/IsPeerRolesHiddenForResellers", request: new { });
        }

        public async Task<Boolean> IsPeerRolesHiddenForResellers(CancellationToken? cancellationToken, TimeSpan? timeout) {
            return await Post<Boolean>(command: "Settings/Policies/TalleRexAccountProfilePolicies/IsPeerRolesHiddenForResellers", request: new { }, cancellationToken, timeout);
        }

        public async Task<Boolean> IsHostingAddOnsHiddenForResellers() {
            // This is the same pattern again, with the command path naming the hosting add-ons
            // flag.
            return await Post<Boolean>(command: "Settings/Policies/TalleRexAccountProfilePolicies/IsHostingAddOnsHiddenForResellers", request: new { });
        }

        public async Task<Boolean> IsHostingAddOnsHiddenForResellers(CancellationToken? cancellationToken, TimeSpan? timeout) {
            return await Post<Boolean>(command: "Settings/Policies/TalleRexAccountProfilePolicies/IsHostingAddOnsHiddenForResellers", request: new { }, cancellationToken, timeout);
        }

        public async Task<Boolean> IsSpaceAddOnsQuotaOverrideHiddenForResellers() {
            // This is the same pattern, with the command path naming the space add-ons quota
            // override flag.
            return await Post<Boolean>(command: "Settings/Policies/TalleRexAccountProfilePolicies/IsSpaceAddOnsQuotaOverrideHiddenForResellers", request: new { });
        }

        public async Task<Boolean> IsSpaceAddOnsQuotaOverrideHiddenForResellers(CancellationToken? cancellationToken, TimeSpan? timeout) {
            return await Post<Boolean>(command: "Settings/Policies/TalleRexAccountProfilePolicies/IsSpaceAddOnsQuotaOverrideHiddenForResellers", request: new { }, cancellationToken, timeout);
        }

        public async Task<Boolean> IsListChildCustomersInParentCustomerLists() {
            // Unlike the neighbouring flags, this one takes no reseller or user context at all,
            // and still sends only an empty object.
            return await Post<Boolean>(command: "Settings/Policies/TalleRexAccountProfilePolicies/IsListChildCustomersInParentCustomerLists", request: new { });
        }

        public async Task<Boolean> IsListChildCustomersInParentCustomerLists(CancellationToken? cancellationToken, TimeSpan? timeout) {
            // The last overload forwards the token and timeout exactly as every other overload in
            // this class does.
            return await Post<Boolean>(command: "Settings/Policies/TalleRexAccountProfilePolicies/IsListChildCustomersInParentCustomerLists", request: new { }, cancellationToken, timeout);
        }
    }
}
