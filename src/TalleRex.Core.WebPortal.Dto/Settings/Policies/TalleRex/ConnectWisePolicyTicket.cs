/*
 * Holds default ticket fields as names rather than ids, with every string starting empty and
 * BudgetHours nullable, so an unset budget stays distinct from zero.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class ConnectWisePolicyTicket
{
    public string BoardName { get; set; } = string.Empty;
    public string TypeName { get; set; } = string.Empty;
    public string SubTypeName { get; set; } = string.Empty;
    public double? BudgetHours { get; set; }
    public bool AutoCloseEnabled { get; set; }
    public string AutoCloseStatusName { get; set; } = string.Empty;
    public string PriorityName { get; set; } = string.Empty;
    public string StatusName { get; set; } = string.Empty;
}
