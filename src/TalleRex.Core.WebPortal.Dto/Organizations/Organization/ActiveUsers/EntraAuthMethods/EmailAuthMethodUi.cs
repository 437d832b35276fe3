/*
 * Email authentication method; its address carries the LocRequired and LocEmail validation
 * attributes.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods
{
    public class EmailAuthMethodUi : AuthMethodUi
    {
        [LocRequired]
        [LocEmail]
        public string EmailAddress { get; set; }
    }
}
