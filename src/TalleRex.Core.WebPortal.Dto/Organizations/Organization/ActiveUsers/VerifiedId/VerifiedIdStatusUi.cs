/*
 * Verified ID credential state for a user: status, optional issue time, URL, PIN code and an
 * expiry value.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.VerifiedId
{
    public class VerifiedIdStatusUi
    {
        public VerifiedIdCredentialStatusUi Status { get; set; }
        public DateTimeOffset? IssuedOn { get; set; }
        public string Url { get; set; }
        public string PinCode { get; set; }
        public long? Expiry { get; set; }
    }
}
