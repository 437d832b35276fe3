/*
 * Gives a user's display name and primary address with service level, a VIP flag, and Office 365,
 * mailbox and read-only flags.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

public class UserDisplayNameServiceLevel
{
    public string DisplayName { get; set; }

    public string PrimaryEmailAddress { get; set; }

    public ServiceLevelUi ServiceLevel { get; set; }
    public bool IsVip { get; set; }

    public bool IsO365Account { get; set; }
    public bool HasExchangeOnlineMailbox { get; set; }
    public bool AppPermissionsReadOnly { get; set; }
}
