/*
 * Pairs a password change request for one account with the result the form shows afterwards: new
 * password dates, their string forms, a reminder flag and a message. The result fields mirror the
 * password fields of the user edit model.
 */
using System;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public sealed class OrgUserPasswordChangeModel
    {
        public int OrgItemId { get; set; }
        public int AccountId { get; set; }
        [WriteOnlySecret] public string Password { get; set; }
        [WriteOnlySecret] public string PasswordConfirmation { get; set; }
    }

    public sealed class OrgUserPasswordChangeResult
    {
        public DateTime RealPasswordExpirationDateTime { get; set; }
        public DateTime PasswordExpirationDateTime { get; set; }
        public DateTime PasswordSetDateTime { get; set; }
        public string PasswordAge { get; set; }
        public string PasswordExpirationDate { get; set; }
        public bool CancelPasswordRequestReminderVisible { get; set; }
        public string Message { get; set; }
    }
}
