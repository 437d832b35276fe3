/*
 * Rule scopes numbered 0 to 2; Global is 0 and the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;

public enum JournalingRuleScopeUi
{
    Global = 0,
    Internal = 1,
    External = 2
}
