/*
 * Integer error codes, one marking an expired peer invitation code.
 */
namespace TalleRex.Core.WebPortal.Shared.Exceptions
{
    public static class ErrorCodes
    {
        public const int PeerInvitationCodeExpired = -119;
    }
}
