/*
 * Holds one background action's message, severity type, optional exception and creation time,
 * under an identifier generated at construction.
 */
using TalleRex.Core.WebPortal.Dto.Shared;
using System;

namespace TalleRex.Core.WebPortal.Client.Shared.Notifications
{
    public class BackgroundActionItem
    {
        public string Id { get; set; }
        public string Message { get; set; }
        public MessageType Type { get; set; }
        public Exception Exception { get; set; }
        public DateTime ActionTime { get; set; }

        public BackgroundActionItem()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each new item gets a fresh
            // compact identifier.
            Id = Guid.NewGuid().ToString("N");
            ActionTime = DateTime.Now;
        }
    }
}
