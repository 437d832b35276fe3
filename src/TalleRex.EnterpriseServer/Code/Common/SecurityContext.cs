using System.Linq;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;

namespace TalleRex.EnterpriseServer.Code.Common
{
    /// <summary>
    /// The security context of one Enterprise Server scope (one request), handed to the es* facades
    /// and their controllers. The portal server fills it from its sign-in (<see cref="SetUser"/>); a scope that
    /// nobody signed in to (sign-in, first install, password restore) keeps it empty.
    /// </summary>
    public class SecurityContext
    {
        /// <summary>
        /// Set once at start-up, process-wide, when the Enterprise Server layer runs inside the
        /// WebDav portal (<c>AddEsClient</c>).
        /// </summary>
        public static bool IsWebDav { get; set; }

        /// <summary>The signed-in user (a peer's own id).</summary>
        public int UserId { get; private set; }

        /// <summary>The account that the signed-in user acts for (a peer acts for its owner).</summary>
        public int EffectiveUserId { get; private set; }

        public UserRole Role { get; private set; }

        public bool IsPeer { get; private set; }

        public string? UserName { get; private set; }

        public bool IsAuthenticated => UserId > 0;

        public bool IsAdministrator => IsAuthenticated && Role == UserRole.Administrator;

        public void SetUser(int userId, int effectiveUserId, UserRole role, bool isPeer, string? userName)
        {
            UserId = userId;
            EffectiveUserId = effectiveUserId > 0 ? effectiveUserId : userId;
            Role = role;
            IsPeer = isPeer;
            UserName = userName;
        }

        /// <summary>
        /// Whether the signed-in user may reach the given user: an administrator reaches every user, a reseller its
        /// own account and the accounts below it in the owner tree, a customer its own account and its peers.
        /// </summary>
        public bool CanAccessUser(EnterpriseServerContext db, int userId)
        {
            if (!IsAuthenticated)
                return false;
            if (IsAdministrator || userId == EffectiveUserId || userId == UserId)
                return true;

            // Walks up the owner chain of the target until it meets the caller's account or the top of the tree.
            int? current = userId;
            for (var depth = 0; current.HasValue && depth < 64; depth++)
            {
                var user = db.Users.Where(u => u.UserID == current.Value).Select(u => new { u.OwnerID, u.IsPeer }).FirstOrDefault();
                if (user == null || user.OwnerID == null)
                    return false;
                if (user.OwnerID == EffectiveUserId)
                    return Role == UserRole.Reseller || user.IsPeer;
                current = user.OwnerID;
            }

            return false;
        }

        /// <summary>
        /// Throws <see cref="UnauthorizedAccessException"/> where <see cref="CanAccessUser"/> refuses.
        /// </summary>
        public void CheckUserAccess(EnterpriseServerContext db, int userId)
        {
            if (!CanAccessUser(db, userId))
                throw new UnauthorizedAccessException($"The signed-in user may not access user {userId}.");
        }
    }
}
