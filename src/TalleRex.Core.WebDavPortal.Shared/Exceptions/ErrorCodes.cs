/*
 * Names the integer error code -52 as a constant for shared use.
 */
namespace TalleRex.Core.WebDavPortal.Shared.Exceptions;

public static class ErrorCodes
{
    public const int PeerHasNoAccess = -52;
}
