using System;

namespace TalleRex.Base.Access {
    /// <summary>
    /// Kind strings used by the access layer to report refused requests.
    /// </summary>
    public static class AccessErrorKinds {
        /// <summary>Prefix shared by every access-layer kind.</summary>
        public const string Prefix = "Access.";

        /// <summary>The peer permission the operation requires is not granted.</summary>
        public const string PeerPermissionMissing = "Access.PeerPermissionMissing";

        /// <summary>The caller's scope is too low for the operation.</summary>
        public const string ScopeInsufficient = "Access.ScopeInsufficient";

        /// <summary>Access to the resource was denied.</summary>
        public const string ResourceDenied = "Access.ResourceDenied";

        /// <summary>The channel does not accept requests.</summary>
        public const string ChannelNotAllowed = "Access.ChannelNotAllowed";

        /// <summary>True when the kind string belongs to this taxonomy.</summary>
        public static bool IsAccessKind(string kind) {
            // Ordinal comparison, so culture rules never change the match; a null kind is simply
            // not an access kind rather than an error.
            return kind != null && kind.StartsWith(Prefix, StringComparison.Ordinal);
        }
    }
}
