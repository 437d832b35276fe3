/*
 * Carries a single switch that turns the account summary letter on or off.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class AccountSummaryLetter
{
    public bool EnableLetter { get; set; }
}
