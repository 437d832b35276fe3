/*
 * Implements IHyperVPoliciesController on the client by forwarding each interface call to the
 * inherited ProxyBase.Post, with a command path and a request payload, and returning the result
 * typed as the interface declares. Every operation comes as a pair of overloads: one passes only
 * its arguments, and the other also hands a nullable CancellationToken and a nullable TimeSpan
 * timeout to Post. Each command string is Settings/Policies/HyperVPolicies/ followed by the
 * method's own name. The payload is a bare id, an anonymous object built from the arguments, or an
 * empty anonymous object when there are no arguments.
 */
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies {
    /// <summary>
    /// Inheriting ProxyBase and implementing the controller interface means this class can be used
    /// wherever IHyperVPoliciesController is expected.
    /// </summary>
    public class HyperVPoliciesProxy : ProxyBase<IHyperVPoliciesController>, IHyperVPoliciesController {
        /// <summary>
        /// The constructor does nothing itself and passes both services straight to the base class.
        /// </summary>
        public HyperVPoliciesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }

        public async Task<VirtualPrivateServersPolicyUi> GetHyperVPolicySettings(int userId) {
            // The user id is sent as a bare int rather than wrapped in an object, and the overload
            // below keeps the same shape, so the two overloads must be changed together.
            return await Post<VirtualPrivateServersPolicyUi>(command: "Settings/Policies/HyperVPolicies/GetHyperVPolicySettings", request: userId);
        }

        public async Task<VirtualPrivateServersPolicyUi> GetHyperVPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout) {
            // This overload differs only in passing the token and timeout through to Post, and it
            // leaves them as they are, including when they are null.
            return await Post<VirtualPrivateServersPolicyUi>(command: "Settings/Policies/HyperVPolicies/GetHyperVPolicySettings", request: userId, cancellationToken, timeout);
        }

        public async Task<VirtualPrivateServersPolicyUi> GetHyperVPolicySettingsByPackageId(int packageId) {
            // The same bare-int payload as the user lookup is used here, so only the command path
            // tells the receiver that the number is a package id.
            return await Post<VirtualPrivateServersPolicyUi>(command: "Settings/Policies/HyperVPolicies/GetHyperVPolicySettingsByPackageId", request: packageId);
        }

        public async Task<VirtualPrivateServersPolicyUi> GetHyperVPolicySettingsByPackageId(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout) {
            return await Post<VirtualPrivateServersPolicyUi>(command: "Settings/Policies/HyperVPolicies/GetHyperVPolicySettingsByPackageId", request: packageId, cancellationToken, timeout);
        }

        public async Task<VirtualPrivateServersPolicyUi> SaveHyperVPolicySettings(int userId, VirtualPrivateServersPolicyUi model) {
            // C# takes anonymous-type member names from the variable names, so this payload has
            // members named userId and model, and renaming either parameter also renames the
            // payload member.
            return await Post<VirtualPrivateServersPolicyUi>(command: "Settings/Policies/HyperVPolicies/SaveHyperVPolicySettings", request: new { userId, model });
        }

        public async Task<VirtualPrivateServersPolicyUi> SaveHyperVPolicySettings(int userId, VirtualPrivateServersPolicyUi model, CancellationToken? cancellationToken, TimeSpan? timeout) {
            return await Post<VirtualPrivateServersPolicyUi>(command: "Settings/Policies/HyperVPolicies/SaveHyperVPolicySettings", request: new { userId, model }, cancellationToken, timeout);
        }

        public async Task<DvdLibraryPolicyUi> GetDVDLibraryPolicySettings(int userId) {
            return await Post<DvdLibraryPolicyUi>(command: "Settings/Policies/HyperVPolicies/GetDVDLibraryPolicySettings", request: userId);
        }

        public async Task<DvdLibraryPolicyUi> GetDVDLibraryPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout) {
            return await Post<DvdLibraryPolicyUi>(command: "Settings/Policies/HyperVPolicies/GetDVDLibraryPolicySettings", request: userId, cancellationToken, timeout);
        }

        public async Task<DvdLibraryPolicyUi> SaveDVDLibraryPolicySettings(int userId, DvdLibraryPolicyUi model) {
            // This uses the same { userId, model } shape as the other save methods, and the
            // updated DvdLibraryPolicyUi is returned to the caller.
            return await Post<DvdLibraryPolicyUi>(command: "Settings/Policies/HyperVPolicies/SaveDVDLibraryPolicySettings", request: new { userId, model });
        }

        public async Task<DvdLibraryPolicyUi> SaveDVDLibraryPolicySettings(int userId, DvdLibraryPolicyUi model, CancellationToken? cancellationToken, TimeSpan? timeout) {
            return await Post<DvdLibraryPolicyUi>(command: "Settings/Policies/HyperVPolicies/SaveDVDLibraryPolicySettings", request: new { userId, model }, cancellationToken, timeout);
        }

        public async Task<Boolean> IsLibrariesVisible() {
            // There are no arguments, so an empty anonymous object is still supplied as the
            // request.
            return await Post<Boolean>(command: "Settings/Policies/HyperVPolicies/IsLibrariesVisible", request: new { });
        }

        public async Task<Boolean> IsLibrariesVisible(CancellationToken? cancellationToken, TimeSpan? timeout) {
            return await Post<Boolean>(command: "Settings/Policies/HyperVPolicies/IsLibrariesVisible", request: new { }, cancellationToken, timeout);
        }

        public async Task<ServiceInfoUi[]> GetServicesWithExtendedDvdSupport() {
            // The result type is an array, so Post is asked to produce ServiceInfoUi[] directly.
            return await Post<ServiceInfoUi[]>(command: "Settings/Policies/HyperVPolicies/GetServicesWithExtendedDvdSupport", request: new { });
        }

        public async Task<ServiceInfoUi[]> GetServicesWithExtendedDvdSupport(CancellationToken? cancellationToken, TimeSpan? timeout) {
            return await Post<ServiceInfoUi[]>(command: "Settings/Policies/HyperVPolicies/GetServicesWithExtendedDvdSupport", request: new { }, cancellationToken, timeout);
        }

        public async Task<ScvmmDvdLibraryPolicyUi> GetScvmmDvdLibraryPolicySettings(int userId, int serviceId) {
            // Both ids travel together in one anonymous object, with members named userId and
            // serviceId.
            return await Post<ScvmmDvdLibraryPolicyUi>(command: "Settings/Policies/HyperVPolicies/GetScvmmDvdLibraryPolicySettings", request: new { userId, serviceId });
        }

        public async Task<ScvmmDvdLibraryPolicyUi> GetScvmmDvdLibraryPolicySettings(int userId, int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout) {
            return await Post<ScvmmDvdLibraryPolicyUi>(command: "Settings/Policies/HyperVPolicies/GetScvmmDvdLibraryPolicySettings", request: new { userId, serviceId }, cancellationToken, timeout);
        }

        public async Task SaveScvmmDvdLibraryPolicySettings(int userId, ScvmmDvdLibraryPolicyUi model) {
            // The non-generic Post is used here, so unlike the other save methods this one hands
            // no model back to the caller.
            await Post(command: "Settings/Policies/HyperVPolicies/SaveScvmmDvdLibraryPolicySettings", request: new { userId, model });
        }

        public async Task SaveScvmmDvdLibraryPolicySettings(int userId, ScvmmDvdLibraryPolicyUi model, CancellationToken? cancellationToken, TimeSpan? timeout) {
            // This overload also awaits the non-generic Post and returns nothing.
            await Post(command: "Settings/Policies/HyperVPolicies/SaveScvmmDvdLibraryPolicySettings", request: new { userId, model }, cancellationToken, timeout);
        }
    }
}
