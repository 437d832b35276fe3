using System;
using System.Linq;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers
{
    /// <summary>
    /// Maps the user consent setting of the Entra ID authorization policy to and from the
    /// "ManagePermissionGrantsForSelf.*" ids in defaultUserRolePermissions.permissionGrantPoliciesAssigned.
    /// Ids of other kinds (e.g. ManagePermissionGrantsForOwnedResource.*) are not consent for self.
    /// </summary>
    public static class AuthorizationPolicyUserConsentHelper
    {
        private const string ForSelfPrefix = "ManagePermissionGrantsForSelf.";
        private const string LowImpactPolicyId = ForSelfPrefix + "microsoft-user-default-low";
        private const string RecommendedPolicyId = ForSelfPrefix + "microsoft-user-default-recommended";

        /// <summary>
        /// The consent option the assigned ids stand for: no self-consent id means consent is not
        /// allowed. Null for a missing list, or for a self-consent policy none of the options names
        /// (e.g. the legacy "allow all" policy).
        /// </summary>
        public static AuthorizationPolicyUserConsent? MapFromGraph(string[]? permissionGrantPoliciesAssigned)
        {
            if (permissionGrantPoliciesAssigned == null)
                return null;

            var forSelf = permissionGrantPoliciesAssigned
                .Where(id => id != null && id.StartsWith(ForSelfPrefix, StringComparison.OrdinalIgnoreCase))
                .ToArray();

            if (forSelf.Length == 0)
                return AuthorizationPolicyUserConsent.DoNotAllowUserConsent;
            if (forSelf.Contains(RecommendedPolicyId, StringComparer.OrdinalIgnoreCase))
                return AuthorizationPolicyUserConsent.MicrosoftManagedRecommended;
            if (forSelf.Contains(LowImpactPolicyId, StringComparer.OrdinalIgnoreCase))
                return AuthorizationPolicyUserConsent.AllowUserConsentLowImpact;

            return null;
        }

        /// <summary>
        /// The ids to assign for <paramref name="userConsent"/>: the current ids other than the
        /// self-consent ones are kept, and the self-consent id of the option (none for
        /// DoNotAllowUserConsent) is added.
        /// </summary>
        public static string[] UpdatePermissionGrantPoliciesAssigned(string[]? permissionGrantPoliciesAssigned, AuthorizationPolicyUserConsent userConsent)
        {
            var result = (permissionGrantPoliciesAssigned ?? [])
                .Where(id => id != null && !id.StartsWith(ForSelfPrefix, StringComparison.OrdinalIgnoreCase))
                .ToList();

            switch (userConsent)
            {
                case AuthorizationPolicyUserConsent.AllowUserConsentLowImpact:
                    result.Add(LowImpactPolicyId);
                    break;
                case AuthorizationPolicyUserConsent.MicrosoftManagedRecommended:
                    result.Add(RecommendedPolicyId);
                    break;
            }

            return result.ToArray();
        }
    }
}
