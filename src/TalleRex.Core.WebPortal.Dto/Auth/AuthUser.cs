/*
 * Describes the signed-in user as the portal sees it: authentication state, identity, role, peer
 * and effective ids, account type, license, owner, and maps of permissions and claims.
 */
using TalleRex.Core.WebPortal.Dto.Users;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Auth
{
    public class AuthUser
    {
        public bool IsAuthenticated { get; set; }

        public string? UserName { get; set; }

        public string? CountryState { get; set; }

        public string? Email { get; set; }

        public UserRoleUi? Role { get; set; }

        /// <summary>
        /// The effective ids are kept as separate fields next to UserId and PeerRoleId, so code
        /// that reads one gets no fallback to the other.
        /// </summary>
        public int? EffectiveUserId { get; set; }
        public int? UserId { get; set; }
        public bool IsPeer { get; set; }
        public int? PeerRoleId { get; set; }
        public int? EffectivePeerRoleId { get; set; }
        
        public int? AccountType { get; set; }
        
        public LicenseUi? License { get; set; }
        
        public int? OwnerId { get; set; }

        /// <summary>
        /// Keyed by policy name with the default case-sensitive comparer; both maps start empty
        /// rather than null.
        /// </summary>
        public Dictionary<string, RoleAccessTypeUi> Permissions { get; set; } = new Dictionary<string, RoleAccessTypeUi>(); // key => policyName

        public Dictionary<string, string> Claims { get; set; } = new Dictionary<string, string>();
    }
}
