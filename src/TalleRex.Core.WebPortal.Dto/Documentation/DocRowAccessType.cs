/*
 * Holds three distinct values, 0 to 2; every other member is an alias that compares equal to one
 * of them.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation
{
    /// <summary>
    /// HasAccess is 0, the default value.
    /// </summary>
    public enum DocRowAccessType
    {
        HasAccess,
        RequestSent,
        NoAccess,
        Allowed = HasAccess,
        Available = HasAccess,
        Show = HasAccess,
        ReadWrite = HasAccess,
        Full = HasAccess,
        /// <summary>
        /// Both aliases of RequestSent, value 1.
        /// </summary>
        Requested = RequestSent,
        ReadRequested = RequestSent,
        None = NoAccess,
    }
}
