using System;

namespace TalleRex.Core.WebPortal.Components.LocationViewer
{
    /// <summary>
    /// Azure Maps access token, or the error that prevented fetching one
    /// </summary>
    public sealed record MapToken(string? Token, DateTime ExpiresOn, string? Error = null)
    {
        /// <summary>
        /// True when a token is present and no error was reported
        /// </summary>
        public bool IsAvailable => Error == null && !string.IsNullOrEmpty(Token);
    }
}
