/*
 * Describes a refused access request as a reason plus an optional account error code, with a
 * shared None value meaning nothing was refused.
 */
namespace TalleRex.Base.Access {
    /// <summary>
    /// Why an access request was refused.
    /// </summary>
    public enum AccessDenialReason {
        AccountNotActive,
        ChannelNotAllowed,
        ScopeInsufficient,
        ResourceDenied,
        PeerPermissionMissing,
        /// <summary>
        /// Pinned to int.MaxValue so it stays clear of the implicitly numbered reasons 0 to 4.
        /// </summary>
        None = int.MaxValue,
    }

    public readonly struct AccessDenial {
        public AccessDenial(AccessDenialReason reason, int accountErrorCode = 0) {
            Reason = reason;
            AccountErrorCode = accountErrorCode;
        }

        public AccessDenialReason Reason { get; }
        public int AccountErrorCode { get; }
        /// <summary>
        /// default(AccessDenial) has Reason AccountNotActive, since that member is 0, so test for
        /// no denial by comparing with this value rather than with default.
        /// </summary>
        public static readonly AccessDenial None = new AccessDenial(AccessDenialReason.None);
    }
}
