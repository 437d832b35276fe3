/*
 * Phone authentication method; the phone type is nullable, so it may be left unset.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods
{
    public class PhoneAuthMethodUi : AuthMethodUi
    {
        public string PhoneNumber { get; set; }
        public string SmsSignInState { get; set; }
        public AuthPhoneTypeUi? PhoneType { get; set; }
    }
}
