/*
 * Holds the editable fields of a guest user identified by ObjectId, including an optional
 * expiration in days.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.GuestUsers
{
    public class EditGuestUserUi
    {
        public Guid ObjectId { get; set; }
        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }
        public int? ExpirationTimeInDays { get; set; }
        public bool IsExpirationDefined { get; set; }
    }
}
