/*
 * URI kinds numbered 0 to 2, with TelExtn as the default 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

public enum ExchangeOnlineUmDialPlanUriTypesUi
{
    TelExtn = 0,
    E164 = 1,
    SipName = 2
}
