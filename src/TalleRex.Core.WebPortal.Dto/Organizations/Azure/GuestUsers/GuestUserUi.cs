/*
 * Describes one guest user row, keyed by ObjectId.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.GuestUsers
{
    public class GuestUserUi
    {
        public Guid ObjectId { get; set; }
        public string DisplayName { get; set; }
        public string UserPrincipalName { get; set; }
        public string EmailAddress { get; set; }
        public string SignInName { get; set; }
        /// <summary>
        /// The dates and AccountEnabled are nullable, so each may be missing. LastSignInDateTime
        /// keeps its offset, while the other dates are plain DateTime.
        /// </summary>
        public DateTime? WhenCreated { get; set; }
        public DateTime? ExpirationTime { get; set; }
        public DateTimeOffset? LastSignInDateTime { get; set; }
        public bool? AccountEnabled { get; set; }
    }
}
