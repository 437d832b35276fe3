/*
 * Disclaimer models: one assigns a disclaimer to a set of account ids within an organization item,
 * and the other holds a disclaimer's name and text.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    public class ExchangeDisclaimerUsersUi
    {
        public int DisclaimerId { get; set; }
        public int OrgItemId { get; set; }
        public int[] AccountIds { get; set; }
    }

    public class ExchangeDisclaimerUi
    {
        public int ItemId { get; set; }
        public int? ExchangeDisclaimerId { get; set; }
        public string DisclaimerName { get; set; }
        public string DisclaimerText { get; set; }
    }
}
